using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.UI.Forms;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    /// <summary>
    /// The chat prompt panels and the "Chat Prompts" menu: New Chat Prompt, Manage Chat Prompts… and the saved prompts by tag.
    /// </summary>
    public partial class MainForm
    {
        private ToolStripMenuItem _chatPromptsToolStripMenuItem;

        private void InitializeChatPromptMenu()
        {
            _chatPromptsToolStripMenuItem = new ToolStripMenuItem("&Chat Prompts") { Name = "chatPromptsToolStripMenuItem" };
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(fileToolStripMenuItem) + 1, _chatPromptsToolStripMenuItem);
            BuildChatPromptMenu();
        }

        /// <summary>Opens a chat prompt panel, docked at the bottom: empty, with a saved prompt's text, or from saved panel data.</summary>
        public void CreateChatPromptContent(ChatPromptModel chatPrompt, ChatPromptPersistData persistData)
        {
            var content = new ChatPromptContent(chatPrompt, persistData);
            content.Show(dockPanel, DockState.DockBottom);
        }

        /// <summary>Rebuilds the Chat Prompts menu from the saved prompts, grouped by their tag.</summary>
        public void BuildChatPromptMenu()
        {
            _chatPromptsToolStripMenuItem.DropDownItems.Clear();

            var newItem = new ToolStripMenuItem("New Chat Prompt") { Name = "newChatPromptToolStripMenuItem" };
            newItem.Click += (s, e) => CreateChatPromptContent(null, null);
            var manageItem = new ToolStripMenuItem("Manage Chat Prompts…") { Name = "manageChatPromptsToolStripMenuItem" };
            manageItem.Click += (s, e) =>
            {
                using (var form = new ManageChatPromptForm { Owner = this })
                {
                    form.ShowDialog();
                }
            };
            _chatPromptsToolStripMenuItem.DropDownItems.Add(newItem);
            _chatPromptsToolStripMenuItem.DropDownItems.Add(manageItem);

            var chatPrompts = GlobalVariable.LoadChatPrompts();
            if (chatPrompts.Count == 0)
                return;
            _chatPromptsToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

            AddGroupedByTag(_chatPromptsToolStripMenuItem,
                chatPrompts.OrderBy(p => p.Name).GroupBy(p => p.TagName ?? string.Empty).OrderBy(g => g.Key),
                chatPrompt =>
                {
                    var item = new ToolStripMenuItem(chatPrompt.Name) { ToolTipText = chatPrompt.Prompt };
                    item.Click += (s, e) => CreateChatPromptContent(chatPrompt, null);
                    return item;
                });
        }
    }
}
