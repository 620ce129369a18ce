/*
 * Tests for the chat prompt side of the app, run as xUnit facts inside Ui.Run. The first tests
 * drive single controls and dialogs: the rich text box's paste hook, and the send, instruction and
 * chat prompt forms. The later tests build a MainForm with web tabs, API chat tabs and a chat
 * prompt panel, then check what each tab's CoreWebView2 records in ExecutedScripts. Helpers copy
 * the send scripts in before the form exists, create loaded web tabs with a cleared script log,
 * press keys through ProcessCmdKey by reflection, and answer modal dialogs with a polling timer.
 * Tests that write the send, instruction or chat prompt file, the settings or HiddenVersion undo
 * that in finally.
 */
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
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView.UI.SendForms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ChatPromptTests
    {
        /// <summary>
        /// Win32 paste message id, sent straight to the box's window target so the paste path runs
        /// without real keystrokes.
        /// </summary>
        private const int WM_PASTE = 0x302;

        /// <summary>
        /// Searches all descendants by control Name; Single throws on zero or several matches, so a
        /// renamed or duplicated control fails here and not at a later assertion.
        /// </summary>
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
                // Clipboard text is set first so the declined case has something to paste.
                Clipboard.SetText("pasted text");
                // One message is built here and reused for both deliveries below.
                var paste = Message.Create(box.Handle, WM_PASTE, IntPtr.Zero, IntPtr.Zero);

                int asked = 0;
                // Returning true means the handler took the paste, so it is asked once and no text
                // lands in the box.
                box.AttachmentPasteHandler = () => { asked++; return true; };
                // OnMessage on the control's window target passes the message to its WndProc,
                // where the paste is intercepted.
                box.WindowTarget.OnMessage(ref paste);
                Assert.Equal(1, asked);
                Assert.Equal("", box.Text);

                // Returning false still asks the handler first (count 2), then lets the normal
                // paste insert the clipboard text.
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
                // The user send is written to the send file and deleted in finally so it does not
                // reach other tests.
                var userSend = new SendModel { Name = "My Send", Description = "mine" };
                Assert.True(GlobalVariable.SaveSends(new List<SendModel> { userSend }));
                try
                {
                    // The constructor argument is the current send, which the list is expected to
                    // preselect.
                    using var form = new ManageSendForm("Send All 1");
                    form.Show();
                    var list = Find<ListView>(form, "listViewSends");
                    // The three fixed sends come first in this order, then the saved user sends.
                    Assert.Equal(new[] { "Send All", "Send All 1", "Send All 2", "My Send" },
                        list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                    Assert.Equal("Send All 1", list.SelectedItems[0].Text);

                    // Index 3 is the first user send, "My Send".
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
                // The file is removed up front so LoadInstructions().Single() sees only the entry
                // added here.
                File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                try
                {
                    using var owner = new Form();
                    var box = new PlainTextRichTextBox { Text = "Answer in French. " };
                    owner.Controls.Add(box);
                    owner.Show();

                    // The form is given the box: Add takes the instruction from the box's text,
                    // and Use writes the picked one back into it.
                    var form = new ManageInstructionForm(box);
                    form.Show(owner);
                    Find<TextBox>(form, "textBoxName").Text = "French";
                    Find<Button>(form, "buttonAdd").PerformClick();
                    var saved = GlobalVariable.LoadInstructions().Single();
                    Assert.Equal(("French", "Answer in French. "), (saved.Name, saved.Instruction));
                    // Closed so a second instance reloads the list from the saved file.
                    form.Close();

                    // The box is emptied so the final assertion proves the text came from the
                    // saved instruction.
                    box.Text = "";
                    form = new ManageInstructionForm(box);
                    form.Show(owner);
                    var list = Find<ListView>(form, "listViewInstructions");
                    list.Items[0].Selected = true;
                    Find<Button>(form, "buttonUse").PerformClick();

                    Assert.Equal("Answer in French. ", box.Text);
                    // Use may either close or only hide the form; both are accepted.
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
                // The set holds the tag choices the combo box is expected to offer.
                using var form = new ChatPromptForm(prompt, new HashSet<string> { "Code", "Mail" });
                form.Show();
                var tag = Find<ComboBox>(form, "comboBoxTag");
                Assert.Equal(new[] { "Code", "Mail" }, tag.Items.Cast<string>().ToArray());
                Assert.Equal("Review", Find<TextBox>(form, "textBoxName").Text);

                Find<TextBox>(form, "textBoxPrompt").Text = "Write a reply";
                // The tag is set through Text, the way a typed value would be.
                tag.Text = "Mail";
                Find<Button>(form, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The name was not touched, so it comes back as "Review" while prompt and tag
                // carry the edits.
                Assert.Equal(("Review", "Write a reply", "Mail"),
                    (form.ChatPrompt.Name, form.ChatPrompt.Prompt, form.ChatPrompt.TagName));
            });
        }

        // ---- the panel and web tabs as MainForm makes them ----

        /// <summary>Until the update issue installs them, the three send scripts are copied into CustomScriptDir.</summary>
        private static void InstallScripts()
        {
            // The source tree of shipped send scripts, kept beside the test binaries.
            var from = Path.Combine(Ui.TestFolder, "CustomScripts");
            // the folders hold just the shipped scripts, whatever an earlier test installed there
            foreach (var folder in Directory.GetDirectories(from))
            {
                // Each top-level folder name under CustomScriptDir is deleted whole, so stale
                // files from an earlier run are gone before the copy.
                var installed = Path.Combine(GlobalVariable.CustomScriptDir, Path.GetFileName(folder));
                if (Directory.Exists(installed)) Directory.Delete(installed, true);
            }
            foreach (var file in Directory.GetFiles(from, "*.js", SearchOption.AllDirectories))
            {
                // The path relative to the source keeps the subfolder layout, e.g.
                // ".../CustomScripts/A/send.js" becomes "A/send.js" under CustomScriptDir.
                var to = Path.Combine(GlobalVariable.CustomScriptDir, file.Substring(from.Length + 1));
                // Intermediate folders are created, and the copy overwrites existing files.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        }

        private static MainForm StartMainForm()
        {
            // Scripts are in place before MainForm is constructed and shown.
            InstallScripts();
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>A web tab from File › New Tab, loaded, with its CHAT toggle and channel set.</summary>
        private static WebContent WebTab(MainForm form, bool chatOn = true, bool channel2 = false)
        {
            // Called as the menu's event handler would be, with null sender and args.
            var tab = form.CreateWebContent(null, null);
            // Waits for the page to reach an http(s) address; the null-conditional covers a
            // CoreWebView2 that is not created yet.
            Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2?.Source.StartsWith("http") == true));
            Find<CheckBox>(tab, "chatToggleButton").Checked = chatOn;
            Find<CheckBox>(tab, "channelSwitchCheckBox").Checked = channel2;
            // A never-true wait used only as a 100 ms pause; its result is ignored.
            Ui.WaitUntil(() => false, 100);
            // Scripts recorded while loading and toggling are dropped so every test counts from
            // zero; the same lock guards the list in Scripts.
            lock (tab.WebView2.CoreWebView2.ExecutedScripts) tab.WebView2.CoreWebView2.ExecutedScripts.Clear();
            return tab;
        }

        private static ChatPromptContent ChatPrompt(MainForm form)
        {
            // The new panel is not returned, so the last ChatPromptContent in DockPanel.Contents
            // is taken as the one just made.
            form.CreateChatPromptContent(null, null);
            return form.DockPanel.Contents.OfType<ChatPromptContent>().Last();
        }

        private static List<string> Scripts(WebContent tab)
        {
            var scripts = tab.WebView2.CoreWebView2.ExecutedScripts;
            // A snapshot is copied under the lock so assertions work on a stable list.
            lock (scripts) return scripts.ToList();
        }

        /// <summary>A key pressed in the box (its ProcessCmdKey, where the box handles its Ctrl keys).</summary>
        private static void Press(PlainTextRichTextBox box, Keys keys)
        {
            // 0x100 is WM_KEYDOWN; wParam carries only the key code, e.g. Control|Enter gives 13,
            // while the full keys with modifiers go in as keyData.
            var msg = Message.Create(box.Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
            var args = new object[] { msg, keys };
            // ProcessCmdKey is protected, so it is reached by reflection; msg is passed by ref
            // through the args array.
            typeof(PlainTextRichTextBox).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(box, args);
        }

        private static void Click(Control parent, string name) => Find<Button>(parent, name).PerformClick();

        /// <summary>Runs the action and answers the modal DarkMessageBox it opens with OK; returns its text.</summary>
        private static string AnswerMessageBox(Action action)
        {
            string text = null;
            // The watcher is armed before the action, because an action that opens a modal box
            // does not return until the box closes.
            WhenShown<DarkMessageBox>(box =>
            {
                // All labels of the box are joined with spaces, so callers check with Contains.
                text = string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text));
                // Setting DialogResult on a modal form closes it and ends its loop.
                box.DialogResult = DialogResult.OK;
            });
            action();
            // Text stays null until the timer has seen the box, so this fails if none opened.
            Assert.True(Ui.WaitUntil(() => text != null));
            return text;
        }

        /// <summary>When a visible form of type T opens (also inside a modal loop), runs the action on it once.</summary>
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            // A WinForms Timer ticks on the UI thread even inside a ShowDialog loop, which lets it
            // find a dialog opened by a blocking call.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var open = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (open == null) return;
                // Stopped and disposed before the action runs, so it fires once even if the action
                // opens another modal form.
                timer.Stop();
                timer.Dispose();
                action(open);
            };
            timer.Start();
        }

        /// <summary>
        /// Exact text match, so mnemonics and ellipses must be written as the menu shows them.
        /// </summary>
        private static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string text) =>
            items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);

        /// <summary>
        /// Substrings that tell a new-chat script and a toggle script apart from a send script in
        /// ExecutedScripts.
        /// </summary>
        private const string NewChatScript = "window.location.assign";
        private const string ToggleScript = "sidebar";

        [Fact]
        public void SendAllRunsTheSendScriptInTheChatOnTabsOfTheChannelOnly()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                // Two chat-on tabs in channel 1, one in channel 2 and one with CHAT off; only the
                // first two should receive sends.
                var one = WebTab(form);
                var two = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var chatOff = WebTab(form, chatOn: false);
                var prompt = ChatPrompt(form);
                var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");

                // An empty box gives a message box and no scripts.
                string message = AnswerMessageBox(() => Click(prompt, "stylishButtonSendAll"));
                Assert.Contains("Please ensure send content is not empty", message);

                box.Text = "Say \"hi\"\nit's é";
                // Ctrl+Enter in the box sends like the Send All button.
                Press(box, Keys.Control | Keys.Enter);
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1 && Scripts(two).Count == 1));
                Assert.Contains("const text = \"Say \\\"hi\\\"\\nit\\'s \\u00E9\";", Scripts(one)[0]);
                Assert.Equal(Scripts(one), Scripts(two));
                Assert.Empty(Scripts(channel2));
                Assert.Empty(Scripts(chatOff));
                // With CLEAR off the box keeps its text after sending.
                Assert.Equal("Say \"hi\"\nit's é", box.Text);

                // With CLEAR ON the box is emptied after the send
                Find<CheckBox>(prompt, "stylishToggleButtonToggleClear").Checked = true;
                Click(prompt, "stylishButtonSendAll");
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 2));
                // Clearing may come after the script runs, so it is waited for separately.
                Assert.True(Ui.WaitUntil(() => box.Text == ""));

                // Send clicked again while a send runs: the running one is cancelled, not finished and then sent again
                Find<CheckBox>(prompt, "stylishToggleButtonToggleClear").Checked = false;
                box.Text = "again";
                Click(prompt, "stylishButtonSendAll");
                // The second click comes straight after the first, while that send is still
                // running.
                Click(prompt, "stylishButtonSendAll");
                // Tab one reaches 4: the two earlier sends, the first click's script before it was
                // cancelled, and the second click's.
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 4 && Scripts(two).Count >= 3));
                Ui.WaitUntil(() => false, 300);
                // After a 300 ms pause tab two still has 3, so the cancelled first send never
                // reached it and the second ran once.
                Assert.Equal(3, Scripts(two).Count);
            });
        }

        /// <summary>
        /// "Send All 1" sends after a new chat; "Send All 2" also runs the toggle script
        /// afterwards.
        /// </summary>
        [Theory]
        [InlineData("Send All 1", false)]
        [InlineData("Send All 2", true)]
        public void SendModesStartANewChatThenSendWhenThePageHasLoaded(string send, bool toggles)
        {
            // The send mode as DefaultSend in settings.json
            GlobalVariable.InitializeConfigurationModel();
            // Saved and reloaded before Ui.Run so the panel reads this default when created; reset
            // to null in finally.
            GlobalVariable.UserData.DefaultSend = send;
            GlobalVariable.SaveAndReloadConfigurationModel();
            try
            {
                SendModeRun(send, toggles);
            }
            finally
            {
                GlobalVariable.UserData.DefaultSend = null;
                GlobalVariable.SaveAndReloadConfigurationModel();
            }
        }

        private static void SendModeRun(string send, bool toggles)
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var prompt = ChatPrompt(form);
                // The Send All button shows the default send's name.
                Assert.Equal(send, Find<Button>(prompt, "stylishButtonSendAll").Text);
                Find<PlainTextRichTextBox>(prompt, "richTextBoxChat").Text = "fresh";
                Click(prompt, "stylishButtonSendAll");

                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                // The first script is the new chat, not the send.
                Assert.Contains(NewChatScript, Scripts(one)[0]);
                // The new chat's page loads: the send (and the toggle) follow on NavigationCompleted
                one.WebView2.CoreWebView2.Reload();
                // One new-chat script plus the send makes 2, plus the toggle makes 3 for "Send All
                // 2"; 12 s allows for the page load.
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == (toggles ? 3 : 2), 12000));
                Assert.Contains("const text = \"fresh\";", Scripts(one)[1]);
                if (toggles) Assert.Contains(ToggleScript, Scripts(one)[2]);
                Assert.Empty(Scripts(channel2));
            });
        }

        [Fact]
        public void NewAndMinimizeRunInTheMatchingWebTabsAndApiChatTabs()
        {
            // A local listener answering every request with a fixed OpenAI-style completion whose
            // content is "ok".
            using var server = new ApiTests.ApiListener(request =>
                (200, "{\"choices\":[{\"message\":{\"role\":\"assistant\",\"content\":\"ok\"}}]}"));
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                // Two API chat tabs on the same endpoint; the second is moved to channel 2 just
                // below.
                var api = form.CreateChatAPIContent(ApiTests.Configuration("Local", "OpenAI", server.Url + "openai/v1/chat/completions", "good"));
                var api2 = form.CreateChatAPIContent(ApiTests.Configuration("Local 2", "OpenAI", server.Url + "openai/v1/chat/completions", "good"));
                Find<CheckBox>(api2, "channelSwitchCheckBox").Checked = true;
                var prompt = ChatPrompt(form);
                var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");

                // Activates the tab, waits for its WebView2, sends text, then waits for one more
                // request and the button re-enabled.
                void Ask(ChatAPIContent tab, string text)
                {
                    int before = server.Requests.Count;
                    tab.Activate();
                    Assert.True(Ui.WaitUntil(() => Find<Panel>(tab, "panelWebView").Controls.OfType<WebView2>().Single().CoreWebView2 != null));
                    Find<TextBox>(tab, "textBoxPrompt").Text = text;
                    var send = Find<Button>(tab, "buttonSend");
                    send.PerformClick();
                    // The button is enabled again once the reply is in
                    Assert.True(Ui.WaitUntil(() => server.Requests.Count == before + 1 && send.Enabled), "no reply for " + text);
                }
                Ask(api, "one");
                Ask(api2, "one");

                // Ctrl+N runs New.
                Press(box, Keys.Control | Keys.N);
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                Assert.Contains(NewChatScript, Scripts(one)[0]);
                // New starts a new conversation in the API chat tab of the channel only
                Ask(api, "two");
                // The channel 1 API tab started over, so its request holds just the new user
                // message.
                Assert.Single(server.Requests.Last().Body["messages"]);
                Ask(api2, "two");
                // The channel 2 tab kept its history: user "one", assistant "ok", user "two" makes
                // 3.
                Assert.Equal(3, server.Requests.Last().Body["messages"].Count());

                // Ctrl+M runs Minimize: the toggle script in web tab one and a hidden bottom panel
                // in the channel 1 API tab only.
                Press(box, Keys.Control | Keys.M);
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 2));
                Assert.Contains(ToggleScript, Scripts(one)[1]);
                Assert.False(api.BottomPanelVisible);
                Assert.True(api2.BottomPanelVisible);
                Assert.Empty(Scripts(channel2));
            });
        }

        [Fact]
        public void ZoomButtonsChangeTheMatchingTabsZoom()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var prompt = ChatPrompt(form);

                // Steps of 0.1 from 1.0: minus gives 0.9, two pluses give 1.1; the channel 2 tab
                // stays at 1.0, compared to 3 decimals.
                Click(prompt, "buttonZoomMinus");
                Assert.Equal(0.9, one.WebView2.ZoomFactor, 3);
                Click(prompt, "buttonZoomPlus");
                Click(prompt, "buttonZoomPlus");
                Assert.Equal(1.1, one.WebView2.ZoomFactor, 3);
                Assert.Equal(1.0, channel2.WebView2.ZoomFactor, 3);
            });
        }

        [Fact]
        public void InstructionTabShowsAndHidesAndASendPutsThePickedInstructionFirst()
        {
            Ui.Run(() =>
            {
                // Saved before MainForm is made; the file is deleted in finally.
                GlobalVariable.SaveInstructions(new List<InstructionModel> { new InstructionModel { Name = "Brief", Instruction = "Answer briefly. " } });
                try
                {
                    using var form = StartMainForm();
                    var one = WebTab(form);
                    var prompt = ChatPrompt(form);
                    var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");
                    var tabs = Find<StylishTabControl>(prompt, "verticalTabControl");
                    Assert.Single(tabs.TabPages);

                    Press(box, Keys.Control | Keys.I);
                    Assert.Equal(2, tabs.TabPages.Count);
                    Click(prompt, "stylishButtonInstructionDropdown");
                    // The click has returned, so the manage form is open modeless and can be found
                    // among the open forms.
                    var manage = Application.OpenForms.OfType<ManageInstructionForm>().Single();
                    Find<ListView>(manage, "listViewInstructions").Items[0].Selected = true;
                    Find<Button>(manage, "buttonUse").PerformClick();
                    // Use fills the panel's instruction box, not the chat box.
                    Assert.Equal("Answer briefly. ", Find<PlainTextRichTextBox>(prompt, "richTextBoxInstruction").Text);

                    box.Text = "Hi";
                    Press(box, Keys.Control | Keys.Enter);
                    Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                    // The instruction is put directly before the chat text with nothing in
                    // between.
                    Assert.Contains("const text = \"Answer briefly. Hi\";", Scripts(one)[0]);

                    Press(box, Keys.Control | Keys.I);
                    Assert.Single(tabs.TabPages);
                    Press(box, Keys.Control | Keys.Enter);
                    Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 2));
                    Assert.Contains("const text = \"Hi\";", Scripts(one)[1]);
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                }
            });
        }

        [Fact]
        public void DroppedAndPastedFilesGoToTheAttachmentsFormWhichHandsThemToTheMatchingTabs()
        {
            // A unique temp folder for the three test files, deleted after the run.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string notes = Path.Combine(folder, "notes.md"), tool = Path.Combine(folder, "tool.exe"), log = Path.Combine(folder, "run.log");
            File.WriteAllText(notes, "# notes");
            File.WriteAllText(tool, "MZ");
            File.WriteAllText(log, "line");
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var channel2 = WebTab(form, channel2: true);
                var prompt = ChatPrompt(form);
                var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");
                // The attachments form is a shared instance, so it is cleared before use.
                var attachments = AttachmentsForm.Instance;
                Find<Button>(attachments, "buttonClear").PerformClick();

                var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { notes, tool }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                // OnDragDrop is protected on Control, so the drop is delivered by reflection.
                typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { drop });
                Assert.True(attachments.Visible);
                // A type missing from Attachment Types is refused, and the status line names the
                // file and the reason.
                Assert.Contains("tool.exe (the type .exe is not in the settings' Attachment Types)", Find<Label>(attachments, "labelStatus").Text);

                Clipboard.SetDataObject(new DataObject(DataFormats.FileDrop, new[] { log }));
                // Files on the clipboard go to the attachments form, leaving the box's text empty.
                Press(box, Keys.Control | Keys.V);
                Assert.Equal("", box.Text);
                var list = Find<ListView>(attachments, "listViewItems");
                // The second column holds the file name; the .exe is absent.
                Assert.Equal(new[] { "notes.md", "run.log" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

                Find<Button>(attachments, "buttonAttach").PerformClick();
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                // Each file goes as an object with name, type and the base64 of its bytes; a .md
                // file is sent as application/octet-stream.
                Assert.Contains("{ name: 'notes.md', type: 'application/octet-stream', b64: '" + Convert.ToBase64String(File.ReadAllBytes(notes)) + "' }", Scripts(one)[0]);
                Assert.Contains("name: 'run.log'", Scripts(one)[0]);
                Assert.Empty(Scripts(channel2));
                // Cleared so the next attach holds only the folder's files.
                Find<Button>(attachments, "buttonClear").PerformClick();

                // A file of an attached folder that can't be read (here a link to nothing) is left out; the others go
                var sub = Path.Combine(folder, "sub");
                Directory.CreateDirectory(sub);
                File.WriteAllText(Path.Combine(sub, "kept.txt"), "kept");
                // ln -s makes a link to a path that was never created, so reading it fails.
                System.Diagnostics.Process.Start("ln", "-s " + Path.Combine(folder, "none") + " " + Path.Combine(sub, "gone.txt")).WaitForExit();
                // TryAdd puts the folder in directly and reports it was accepted.
                Assert.True(attachments.TryAdd(AttachmentType.Folder, sub));
                Find<Button>(attachments, "buttonAttach").PerformClick();
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 2));
                Assert.Contains("name: 'kept.txt'", Scripts(one)[1]);
                Assert.DoesNotContain("gone.txt", Scripts(one)[1]);
            });
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CompactAndTopSetMainFormsCompactModeAndAlwaysOnTopAndTheHiddenVersionPicksTheSendMode()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var prompt = ChatPrompt(form);
                // The Windows menu is found by Name, not by its shown text.
                var windows = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "windowsToolStripMenuItem");
                // The send mode picker, CLEAR and Top are for the hidden version only
                Assert.False(Find<Button>(prompt, "stylishButtonSendAllDropdown").Enabled);
                // Top is not even shown outside the hidden version.
                Assert.False(Find<Button>(prompt, "stylishButtonTop").Visible);

                // Compact hides the web tab's top panel and checks the menu item; a second click
                // restores it.
                Click(prompt, "stylishButtonCompact");
                Assert.False(one.TopPanelVisible);
                Assert.True(MenuItem(windows.DropDownItems, "Compact Mode").Checked);
                Click(prompt, "stylishButtonCompact");
                Assert.True(one.TopPanelVisible);

                // HiddenVersion is global, so it is set back in finally for other tests.
                GlobalVariable.HiddenVersion = true;
                try
                {
                    // A new panel is made after the flag changes; the first was built with it off.
                    prompt = ChatPrompt(form);
                    // Armed before the click, since the dropdown opens the picker modally and the
                    // click blocks until it closes.
                    WhenShown<ManageSendForm>(picker =>
                    {
                        Find<ListView>(picker, "listViewSends").Items.Cast<ListViewItem>().Single(i => i.Text == "Send All 1").Selected = true;
                        Find<Button>(picker, "buttonOK").PerformClick();
                    });
                    Click(prompt, "stylishButtonSendAllDropdown");
                    Assert.Equal("Send All 1", Find<Button>(prompt, "stylishButtonSendAll").Text);
                    // The picked send also lands in the panel's data as DefaultSend.
                    Assert.Equal("Send All 1", prompt.GetData().DefaultSend);

                    Click(prompt, "stylishButtonTop");
                    Assert.True(form.TopMost);
                    Assert.True(MenuItem(windows.DropDownItems, "Always On Top").Checked);
                }
                finally
                {
                    GlobalVariable.HiddenVersion = false;
                }
            });
        }

        [Fact]
        public void ManageChatPromptsAddsEditsSortsDeletesAndOpensAPromptWhichTheMenuListsByTag()
        {
            Ui.Run(() =>
            {
                // The file is removed so the final saved list holds only this test's prompts.
                File.Delete(GlobalVariable.BRIRIBEXChatPromptFile);
                try
                {
                    using var form = StartMainForm();
                    var menu = MenuItem(form.MainMenuStrip.Items, "&Chat Prompts");
                    string[] sorted = null;
                    // Starts as OK so the assertion proves None was actually read from the form.
                    var okWithNone = DialogResult.OK;
                    // The manage form opens modally from the menu click below, so this whole
                    // script runs inside its modal loop through the timer.
                    WhenShown<ManageChatPromptForm>(manage =>
                    {
                        var list = Find<ListView>(manage, "lvChatPrompts");
                        // Arms a watcher that fills and confirms the edit dialog, then clicks the
                        // button that opens it.
                        void Edit(string button, string name, string text, string tag)
                        {
                            WhenShown<ChatPromptForm>(edit =>
                            {
                                Find<TextBox>(edit, "textBoxName").Text = name;
                                Find<TextBox>(edit, "textBoxPrompt").Text = text;
                                Find<ComboBox>(edit, "comboBoxTag").Text = tag;
                                Find<Button>(edit, "buttonOK").PerformClick();
                            });
                            Find<Button>(manage, button).PerformClick();
                        }
                        ListViewItem Item(string name) => list.Items.Cast<ListViewItem>().Single(i => i.Text == name);

                        Edit("btnAdd", "Review", "Review this code", "Code");
                        Edit("btnAdd", "Answer", "Plain prompt", "");
                        // OnColumnClick is protected; two clicks on column 2 must leave Review
                        // before Answer, as asserted after the form closes.
                        var sortBy = typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        sortBy.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                        sortBy.Invoke(list, new object[] { new ColumnClickEventArgs(2) });
                        sorted = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

                        Item("Review").Selected = true;
                        Edit("btnEdit", "Review", "Review this code carefully", "Code");
                        // Selection is cleared so only Answer is selected for Delete.
                        list.SelectedItems.Cast<ListViewItem>().ToList().ForEach(i => i.Selected = false);
                        Item("Answer").Selected = true;
                        WhenShown<DarkMessageBox>(confirm => confirm.DialogResult = DialogResult.Yes);
                        Find<Button>(manage, "btnDelete").PerformClick();
                        // OK with none selected asks for one and leaves the form open to choose it
                        WhenShown<DarkMessageBox>(note => note.DialogResult = DialogResult.OK);
                        Find<Button>(manage, "btnOK").PerformClick();
                        // None means OK left the form open.
                        okWithNone = manage.DialogResult;
                        Item("Review").Selected = true;
                        // OK with a prompt selected closes the form and opens that prompt in a
                        // panel.
                        Find<Button>(manage, "btnOK").PerformClick();
                    });
                    // Blocks until the modal manage form closes, so the assertions below see its
                    // final state.
                    MenuItem(menu.DropDownItems, "Manage Chat Prompts…").PerformClick();

                    Assert.Equal(new[] { "Review", "Answer" }, sorted);
                    Assert.Equal(DialogResult.None, okWithNone);
                    // Single: Answer was deleted and Review saved with its edited text.
                    var saved = GlobalVariable.LoadChatPrompts().Single();
                    Assert.Equal(("Review", "Review this code carefully", "Code"), (saved.Name, saved.Prompt, saved.TagName));
                    var opened = form.DockPanel.Contents.OfType<ChatPromptContent>().Single();
                    Assert.Equal("Review this code carefully", Find<PlainTextRichTextBox>(opened, "richTextBoxChat").Text);

                    // The menu groups prompts in a submenu per tag; opening Review again adds a
                    // second panel.
                    MenuItem(MenuItem(menu.DropDownItems, "Code").DropDownItems, "Review").PerformClick();
                    Assert.Equal(2, form.DockPanel.Contents.OfType<ChatPromptContent>().Count());
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXChatPromptFile);
                }
            });
        }

        [Fact]
        public void ClearResetCountNumberKeysAndTheTabMenu()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var one = WebTab(form);
                var prompt = ChatPrompt(form);
                var box = Find<PlainTextRichTextBox>(prompt, "richTextBoxChat");
                // The count covers both boxes: 3 + 2 gives 5.
                var count = Find<Label>(prompt, "lblCharCount");
                Press(box, Keys.Control | Keys.I);
                var instruction = Find<PlainTextRichTextBox>(prompt, "richTextBoxInstruction");

                box.Text = "abc";
                instruction.Text = "de";
                Assert.Equal("5", count.Text);
                // Ctrl+L clears only the chat box, leaving 2 characters.
                Press(box, Keys.Control | Keys.L);
                Assert.Equal(("", "de", "2"), (box.Text, instruction.Text, count.Text));

                // Ctrl+<n> clicks the n-th control of the button bar when it is a button: 8 is New, 1 the channel toggle
                Press(box, Keys.Control | Keys.D1);
                Press(box, Keys.Control | Keys.D8);
                Assert.True(Ui.WaitUntil(() => Scripts(one).Count == 1));
                Assert.Contains(NewChatScript, Scripts(one)[0]);
                Assert.False(prompt.IsChannelSwitchChecked);

                box.Text = "keep";
                Find<CheckBox>(prompt, "stylishToggleButtonInstruction").Checked = true;
                // Reset empties both boxes, sets the count to 0 and turns the instruction toggle
                // off.
                Click(prompt, "stylishButtonReset");
                Assert.Equal(("", "", "0"), (box.Text, instruction.Text, count.Text));
                Assert.False(Find<CheckBox>(prompt, "stylishToggleButtonInstruction").Checked);

                box.Text = "twin";
                prompt.Activate();
                // The tab menu acts on this panel: Duplicate copies its text, New gives an empty
                // panel, added after it in this order.
                var tabMenu = prompt.TabPageContextMenuStrip;
                MenuItem(tabMenu.Items, "Duplicate Chat Prompt").PerformClick();
                MenuItem(tabMenu.Items, "New Chat Prompt").PerformClick();
                var prompts = form.DockPanel.Contents.OfType<ChatPromptContent>().ToList();
                Assert.Equal(new[] { "twin", "twin", "" }, prompts.Select(p => Find<PlainTextRichTextBox>(p, "richTextBoxChat").Text));

                // The third panel is closed from its own tab menu.
                MenuItem(prompts[2].TabPageContextMenuStrip.Items, "Close").PerformClick();
                Assert.Equal(2, form.DockPanel.Contents.OfType<ChatPromptContent>().Count());
                prompt.Activate();
                // Leaves only the panel whose menu was used.
                MenuItem(tabMenu.Items, "Close All But This One").PerformClick();
                Assert.Same(prompt, form.DockPanel.Contents.OfType<ChatPromptContent>().Single());
            });
        }
    }
}
