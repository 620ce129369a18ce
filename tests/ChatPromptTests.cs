using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.UI.ChatPromptForms;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using MultiDocWebView.UI.InstructionForms;
using MultiDocWebView.UI.SendForms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ChatPromptTests
    {
        private const int WM_PASTE = 0x302;

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void PasteAsksTheAttachmentHandlerFirstAndPastesTextOnlyWhenItDeclines()
        {
            Ui.Run(() =>
            {
                using var form = new Form();
                var box = new PlainTextRichTextBox();
                form.Controls.Add(box);
                form.Show();
                Clipboard.SetText("pasted text");
                var paste = Message.Create(box.Handle, WM_PASTE, IntPtr.Zero, IntPtr.Zero);

                int asked = 0;
                box.AttachmentPasteHandler = () => { asked++; return true; };
                box.WindowTarget.OnMessage(ref paste);
                Assert.Equal(1, asked);
                Assert.Equal("", box.Text);

                box.AttachmentPasteHandler = () => { asked++; return false; };
                box.WindowTarget.OnMessage(ref paste);
                Assert.Equal(2, asked);
                Assert.Equal("pasted text", box.Text);
            });
        }

        [Fact]
        public void ManageSendFormListsTheFixedSendsFirstAndHandsBackThePickedOne()
        {
            Ui.Run(() =>
            {
                var userSend = new SendModel { Name = "My Send", Description = "mine" };
                Assert.True(GlobalVariable.SaveSends(new List<SendModel> { userSend }));
                try
                {
                    using var form = new ManageSendForm("Send All 1");
                    form.Show();
                    var list = Find<ListView>(form, "listViewSends");
                    Assert.Equal(new[] { "Send All", "Send All 1", "Send All 2", "My Send" },
                        list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                    Assert.Equal("Send All 1", list.SelectedItems[0].Text);

                    list.Items[3].Selected = true;
                    Find<Button>(form, "buttonOK").PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal("My Send", form.SelectedSend.Name);
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXSendFile);
                }
            });
        }

        [Fact]
        public void ManageInstructionFormSavesTheBoxTextAndPutsAPickedInstructionIntoTheBox()
        {
            Ui.Run(() =>
            {
                File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                try
                {
                    using var owner = new Form();
                    var box = new PlainTextRichTextBox { Text = "Answer in French. " };
                    owner.Controls.Add(box);
                    owner.Show();

                    var form = new ManageInstructionForm(box);
                    form.Show(owner);
                    Find<TextBox>(form, "textBoxName").Text = "French";
                    Find<Button>(form, "buttonAdd").PerformClick();
                    var saved = GlobalVariable.LoadInstructions().Single();
                    Assert.Equal(("French", "Answer in French. "), (saved.Name, saved.Instruction));
                    form.Close();

                    box.Text = "";
                    form = new ManageInstructionForm(box);
                    form.Show(owner);
                    var list = Find<ListView>(form, "listViewInstructions");
                    list.Items[0].Selected = true;
                    Find<Button>(form, "buttonUse").PerformClick();

                    Assert.Equal("Answer in French. ", box.Text);
                    Assert.True(form.IsDisposed || !form.Visible);
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                }
            });
        }

        [Fact]
        public void ChatPromptFormOffersTheExistingTagsAndHandsBackTheEditedPrompt()
        {
            Ui.Run(() =>
            {
                var prompt = new ChatPromptModel { Name = "Review", Prompt = "Review this code", TagName = "Code" };
                using var form = new ChatPromptForm(prompt, new HashSet<string> { "Code", "Mail" });
                form.Show();
                var tag = Find<ComboBox>(form, "comboBoxTag");
                Assert.Equal(new[] { "Code", "Mail" }, tag.Items.Cast<string>().ToArray());
                Assert.Equal("Review", Find<TextBox>(form, "textBoxName").Text);

                Find<TextBox>(form, "textBoxPrompt").Text = "Write a reply";
                tag.Text = "Mail";
                Find<Button>(form, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(("Review", "Write a reply", "Mail"),
                    (form.ChatPrompt.Name, form.ChatPrompt.Prompt, form.ChatPrompt.TagName));
            });
        }

        // ---- the panel and web tabs as MainForm makes them ----

        /// <summary>Until the update issue installs them, the three send scripts are copied into CustomScriptDir.</summary>
        private static void InstallScripts()
        {
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomScripts");
            foreach (var file in Directory.GetFiles(from, "*.js", SearchOption.AllDirectories))
            {
                var to = Path.Combine(GlobalVariable.CustomScriptDir, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        }

        private static MainForm StartMainForm()
        {
            InstallScripts();
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>A web tab from File › New Tab, loaded, with its CHAT toggle and channel set.</summary>
        private static WebContent WebTab(MainForm form, bool chatOn = true, bool channel2 = false)
        {
            var tab = form.CreateWebContent(null, null);
            Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2?.Source.StartsWith("http") == true));
            Find<CheckBox>(tab, "chatToggleButton").Checked = chatOn;
            Find<CheckBox>(tab, "channelSwitchCheckBox").Checked = channel2;
            Ui.WaitUntil(() => false, 100);
            lock (tab.WebView2.CoreWebView2.ExecutedScripts) tab.WebView2.CoreWebView2.ExecutedScripts.Clear();
            return tab;
        }

        private static ChatPromptContent ChatPrompt(MainForm form)
        {
            form.CreateChatPromptContent(null, null);
            return form.DockPanel.Contents.OfType<ChatPromptContent>().Last();
        }

        private static List<string> Scripts(WebContent tab)
        {
            var scripts = tab.WebView2.CoreWebView2.ExecutedScripts;
            lock (scripts) return scripts.ToList();
        }

        /// <summary>A key pressed in the box (its ProcessCmdKey, where the box handles its Ctrl keys).</summary>
        private static void Press(PlainTextRichTextBox box, Keys keys)
        {
            var msg = Message.Create(box.Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
            var args = new object[] { msg, keys };
            typeof(PlainTextRichTextBox).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(box, args);
        }

        private static void Click(Control parent, string name) => Find<Button>(parent, name).PerformClick();

        /// <summary>Runs the action and answers the modal DarkMessageBox it opens with OK; returns its text.</summary>
        private static string AnswerMessageBox(Action action)
        {
            string text = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.OfType<DarkMessageBox>().FirstOrDefault();
                if (box == null) return;
                timer.Stop();
                text = string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text));
                box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            action();
            Assert.True(Ui.WaitUntil(() => text != null));
            timer.Dispose();
            return text;
        }

        private const string SendScriptOf = "const text = ";
        private const string NewChatScript = "window.location.assign";
        private const string ToggleScript = "sidebar";

        [Fact]
        public void SendAllRunsTheSendScriptInTheChatOnTabsOfTheChannelOnly()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var two = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var chatOff = WebTab(form, chatOn: false);
                var prompt = ChatPrompt(form);
                var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");

                string message = AnswerMessageBox(() => Click(prompt, "stylishButtonSendAll"));
                Assert.Contains("Please ensure send content is not empty", message);

                box.Text = "Say \"hi\"\nit's me";
                Press(box, Keys.Control | Keys.Enter);
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1 && Scripts(two).Count == 1));
                Assert.Contains("const text = \"Say \\\"hi\\\"\\nit\\'s me\";", Scripts(one)[0]);
                Assert.Equal(Scripts(one), Scripts(two));
                Assert.Empty(Scripts(channel2));
                Assert.Empty(Scripts(chatOff));
                Assert.Equal("Say \"hi\"\nit's me", box.Text);

                // With CLEAR ON the box is emptied after the send
                Find<CheckBox>(prompt, "stylishToggleButtonToggleClear").Checked = true;
                Click(prompt, "stylishButtonSendAll");
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 2));
                Assert.Equal("", box.Text);
            });
        }

        [Theory]
        [InlineData("Send All 1", false)]
        [InlineData("Send All 2", true)]
        public void SendModesStartANewChatThenSendWhenThePageHasLoaded(string send, bool toggles)
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                GlobalVariable.UserData.DefaultSend = send;
                var one = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var prompt = ChatPrompt(form);
                Assert.Equal(send, Find<Button>(prompt, "stylishButtonSendAll").Text);
                Find<PlainTextRichTextBox>(prompt, "richTextBoxChat").Text = "fresh";
                Click(prompt, "stylishButtonSendAll");

                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                Assert.Contains(NewChatScript, Scripts(one)[0]);
                // The new chat's page loads: the send (and the toggle) follow on NavigationCompleted
                one.WebView2.CoreWebView2.Reload();
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == (toggles ? 3 : 2), 12000));
                Assert.Contains("const text = \"fresh\";", Scripts(one)[1]);
                if (toggles) Assert.Contains(ToggleScript, Scripts(one)[2]);
                Assert.Empty(Scripts(channel2));
                GlobalVariable.UserData.DefaultSend = null;
            });
        }
    }
}
