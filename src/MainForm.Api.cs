using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using System;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    /// <summary>
    /// The API menu: one entry per configuration of api_configs.json (grouped by TagName), each opening an API chat tab.
    /// </summary>
    public partial class MainForm
    {
        private ToolStripMenuItem apiToolStripMenuItem;

        public ChatAPIContent CreateChatAPIContent(ApiConfiguration configuration, ChatAPIPersistData persistData = null)
        {
            var content = new ChatAPIContent(configuration, persistData);
            content.Show(dockPanel, DockState.Document);
            return content;
        }

        private void InitializeApiMenu()
        {
            apiToolStripMenuItem = new ToolStripMenuItem { Name = "apiToolStripMenuItem", Text = "&API" };
            apiToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem());   // so the menu opens: filled when it opens
            apiToolStripMenuItem.DropDownOpening += apiToolStripMenuItem_DropDownOpening;
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(windowsToolStripMenuItem), apiToolStripMenuItem);
        }

        /// <summary>Reads api_configs.json each time the menu opens, so edits to it show without a restart.</summary>
        private void apiToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            apiToolStripMenuItem.DropDownItems.Clear();
            var configurations = GlobalVariable.LoadApiConfiguration();
            if (configurations.Count == 0)
            {
                apiToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("No entries in " + GlobalVariable.BRIRIBEXApiSettingFile) { Enabled = false });
                return;
            }

            AddGroupedByTag(apiToolStripMenuItem, configurations.GroupBy(x => x.TagName ?? string.Empty), configuration =>
            {
                var item = new ToolStripMenuItem(configuration.Name);
                item.Click += (s, args) => CreateChatAPIContent(configuration);
                return item;
            });
        }
    }
}
