/*
 * Drives MainForm's program features through its own menus, buttons and dialogs: running and
 * saving C# programs, the Manage Programs list, the program tab menu, code completion in the
 * editor, tab hiding and the README example program. The constructor removes the saved programs
 * file, so each test starts with no saved programs except those it seeds. Modal boxes that a click
 * opens are answered by Answering, whose timer sets each box's result and records its caption and
 * text while the click waits. Stored programs are read back with GlobalVariable.LoadPrograms and
 * compared with the menus and the list. Protected OnXxx handlers are called by reflection to feed
 * keys and column clicks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using MultiDocWebView.UI.ProgramForms;
using WinformsUI.TitleBar;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test; File.Delete
        /// does nothing when the file is absent.
        /// </summary>
        public ProgramTests()
        {
            File.Delete(GlobalVariable.BRIRIBEXProgramFile);
        }

        // ---------- the program's own classes, as MainForm makes them ----------

        private static ToolStripMenuItem ProgramsMenu(MainForm form) =>
            form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Programs");

        /// <summary>
        /// Single fails unless exactly one item has the text, so a bare call also serves as an
        /// assertion that the entry exists, as in the Save and Manage tests.
        /// </summary>
        private static ToolStripMenuItem Item(ToolStripItemCollection items, string text) =>
            items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);

        private static ProgramContent NewProgram(MainForm form)
        {
            Item(ProgramsMenu(form).DropDownItems, "New Program").PerformClick();
            return Assert.IsType<ProgramContent>(form.DockPanel.ActiveContent);
        }

        private static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        private static RichTextBox Code(ProgramContent content) => Find<RichTextBox>(content, "richTextBoxCode");

        private static void Execute(ProgramContent content) => Find<Button>(content, "stylishButtonExecute").PerformClick();

        private static void Save(ProgramContent content) => Find<Button>(content, "stylishButtonSave").PerformClick();

        /// <summary>
        /// Calls a protected OnXxx handler by reflection, matching the parameter by the runtime
        /// type of e. The control raises its event as real input would, without a window message
        /// being sent.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs e) =>
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });

        /// <summary>Answers each message box (and form of type T) that opens while a click waits on it.</summary>
        private sealed class Answering : IDisposable
        {
            /// <summary>
            /// Each entry is the caption, a colon and a space, then the label texts joined by
            /// spaces, as in the Confirm Delete text checked below.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            private readonly Timer _timer = new Timer { Interval = 30 };
            /// <summary>
            /// Forms already handled; a box that stays open for a tick after being answered is not
            /// counted twice.
            /// </summary>
            private readonly HashSet<Form> _answered = new HashSet<Form>();

            public Answering(DialogResult answer = DialogResult.OK, Func<Form, bool> other = null)
            {
                _timer.Tick += (s, e) =>
                {
                    // Only visible modal forms are taken, so forms shown with Show, such as the
                    // main form, are skipped.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (!_answered.Add(form)) continue;
                        if (form is DarkMessageBox box)
                        {
                            Messages.Add(box.Text + ": " + string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text)));
                            // Setting DialogResult on a modal form closes it and makes ShowDialog
                            // return this answer.
                            box.DialogResult = answer;
                        }
                        else if (other != null && other(form))
                        {
                            // Only the first form that other accepts is handled; a form it turns
                            // down is still recorded as answered and is not offered again.
                            other = null;
                        }
                    }
                };
                _timer.Start();
            }

            public void Dispose() => _timer.Dispose();
        }

        // ---------- 1. New Program, Execute ----------

        [Fact]
        public void NewProgramRunsItsMainAndReportsACompileErrorAndAMissingMain()
        {
            // The program writes this file from its Main, and finding the text in the file is the
            // proof that Main ran.
            var written = Path.Combine(GlobalVariable.AppFolder(), "written-by-program.txt");
            File.Delete(written);
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var content = NewProgram(form);
                Assert.Contains("public void Main()", Code(content).Text);

                // The answering timer stays for all four runs, so both error messages are checked
                // together at the end.
                using var answering = new Answering();
                Code(content).Text = "public class W { public void Main() { System.IO.File.WriteAllText(@\"" + written + "\", \"ran\"); } }";
                Execute(content);
                Assert.Equal("ran", File.ReadAllText(written));
                // the Main of the first public class that has one, though another public class comes first
                Code(content).Text = "public class V { } public class W { public void Main() { System.IO.File.WriteAllText(@\"" + written + "\", \"ran W\"); } }";
                Execute(content);
                Assert.Equal("ran W", File.ReadAllText(written));

                // Assigning a string to an int is a compile error, reported as CS0029.
                Code(content).Text = "public class W { public void Main() { int x = \"no\"; } }";
                Execute(content);
                Code(content).Text = "public class V { public void Run() { } }";
                Execute(content);

                // The two runs that succeeded added no messages, so exactly two are expected, in
                // run order.
                Assert.Equal(2, answering.Messages.Count);
                Assert.StartsWith("Plugin Error: Compilation failed:", answering.Messages[0]);
                Assert.Contains("error CS0029", answering.Messages[0]);
                Assert.Equal("Plugin Error: No public method named 'Main' found in V.", answering.Messages[1]);
            });
        }

        // ---------- 2. Save ----------

        [Fact]
        public void SaveKeepsTheProgramInProgramsJsonAndTheMenuAndSavingAgainUpdatesItKeepingItsTag()
        {
            // Seeds one program tagged Web before the form is made; the Programs menu then has a
            // Web submenu holding Tool.
            GlobalVariable.SavePrograms(new List<ProgramModel>
            {
                new ProgramModel { Name = "Tool", Code = "class T {}", Library = "", TagName = "Web" },
            });
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();

                var content = NewProgram(form);
                Save(content);
                // The first save of the new program gives it the name Program1, shown as the tab
                // text.
                Assert.Equal("Program1", content.TabText);
                Assert.Contains(GlobalVariable.LoadPrograms(), p => p.Name == "Program1" && p.Code == Code(content).Text);
                // Program1 must now be an item directly on the Programs menu.
                Item(ProgramsMenu(form).DropDownItems, "Program1");

                // a tagged program opened from its tag's submenu, changed and saved again
                Item(Item(ProgramsMenu(form).DropDownItems, "Web").DropDownItems, "Tool").PerformClick();
                var tool = Assert.IsType<ProgramContent>(form.DockPanel.ActiveContent);
                Assert.Equal("Tool", tool.TabText);
                Code(tool).Text = "class T2 {}";
                Save(tool);

                var programs = GlobalVariable.LoadPrograms();
                // Tool stays first and Program1 second: saving Tool again updates its entry in
                // place instead of adding a new one.
                Assert.Equal(new[] { "Tool", "Program1" }, programs.Select(p => p.Name));
                Assert.Equal("class T2 {}", programs[0].Code);
                // The tag from the seeded list survives the save from the editor, and the Web
                // submenu still holds Tool.
                Assert.Equal("Web", programs[0].TagName);
                Item(Item(ProgramsMenu(form).DropDownItems, "Web").DropDownItems, "Tool");
            });
        }

        // ---------- 3. Manage Programs ----------

        private static Func<Form, bool> FillProgramForm(string name, string tag, string code, Action<ProgramForm> look = null) => f =>
        {
            // Serves as the other answer for Answering: forms that are not a ProgramForm are
            // turned down. The look callback runs before any field is filled, so it sees the form
            // as opened.
            if (!(f is ProgramForm programForm)) return false;
            look?.Invoke(programForm);
            Find<TextBox>(programForm, "textBoxName").Text = name;
            Find<ComboBox>(programForm, "comboBoxTag").Text = tag;
            Find<TextBox>(programForm, "textBoxCode").Text = code;
            Find<Button>(programForm, "btnOK").PerformClick();
            // Returning true makes Answering drop this filler, so it runs once.
            return true;
        };

        [Fact]
        public void ManageProgramsAddsEditsMovesSortsDeletesAndOpensAProgram()
        {
            GlobalVariable.SavePrograms(new List<ProgramModel>
            {
                new ProgramModel { Name = "Beta", Code = "class B {}", Library = "", TagName = "Tools" },
            });
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Opened with Show and the main form as Owner; its changes are checked both in the
                // stored list and in the owner's Programs menu.
                using var manage = new ManageProgramsForm { Owner = form };
                manage.Show();
                var list = Find<ListView>(manage, "lvPrograms");
                // Names reads the list view as shown, while Saved reads the stored order, so the
                // two can differ after a sort.
                string[] Names() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                string[] Saved() => GlobalVariable.LoadPrograms().Select(p => p.Name).ToArray();

                // Add opens a ProgramForm modally; the filler names the program Alpha in Tools,
                // and it is stored after Beta.
                using (new Answering(other: FillProgramForm("Alpha", "Tools", "class A {}")))
                    Find<Button>(manage, "btnAdd").PerformClick();
                Assert.Equal(new[] { "Beta", "Alpha" }, Saved());
                Assert.Equal("Tools", GlobalVariable.LoadPrograms()[1].TagName);
                // OrderBy keeps the check free of the submenu's own order; both Tools programs
                // must be listed.
                Assert.Equal(new[] { "Alpha", "Beta" }, Item(ProgramsMenu(form).DropDownItems, "Tools").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).OrderBy(n => n));

                // Edit (Alpha is selected after the add); the form offers the tags in use
                string[] offered = null;
                // Before filling, look records the tag choices offered; Gamma is then saved with
                // no tag.
                using (new Answering(other: FillProgramForm("Gamma", "", "class G {}", f => offered = Find<ComboBox>(f, "comboBoxTag").Items.Cast<string>().ToArray())))
                    Find<Button>(manage, "btnEdit").PerformClick();
                Assert.Equal(new[] { "Tools" }, offered);
                // Edit renames Alpha to Gamma in its own place, second, and replaces its code.
                Assert.Equal(new[] { "Beta", "Gamma" }, Saved());
                Assert.Equal("class G {}", GlobalVariable.LoadPrograms()[1].Code);
                // With an empty tag, Gamma sits directly on the Programs menu.
                Item(ProgramsMenu(form).DropDownItems, "Gamma");

                // Move Up acts on the selected Gamma and changes both the stored order and the
                // list.
                Find<Button>(manage, "buttonMoveUp").PerformClick();
                Assert.Equal(new[] { "Gamma", "Beta" }, Saved());
                Assert.Equal(new[] { "Gamma", "Beta" }, Names());
                Find<Button>(manage, "buttonMoveDown").PerformClick();
                Assert.Equal(new[] { "Beta", "Gamma" }, Saved());

                // Sorting by a column orders the list only; each click on the column turns the order round
                Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
                // Starting from Beta, Gamma, the first click on column 0 gives Gamma, Beta, and
                // the second turns it back.
                Assert.Equal(new[] { "Gamma", "Beta" }, Names());
                Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
                Assert.Equal(new[] { "Beta", "Gamma" }, Names());
                // A click on column 2 sorts anew and gives Gamma, Beta, while the stored order
                // stays Beta, Gamma.
                Raise(list, "OnColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "Gamma", "Beta" }, Names());
                Assert.Equal(new[] { "Beta", "Gamma" }, Saved());

                // Delete asks first: No keeps it, Yes deletes it
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "Beta").Selected = true;
                using (var no = new Answering(DialogResult.No))
                {
                    Find<Button>(manage, "btnDelete").PerformClick();
                    // Assert.Single runs before the using ends, while the No answer is still in
                    // force; the message names the program.
                    Assert.Equal("Confirm Delete: Are you sure you want to delete the program 'Beta'?", Assert.Single(no.Messages));
                }
                Assert.Equal(new[] { "Beta", "Gamma" }, Saved());
                using (new Answering(DialogResult.Yes))
                    Find<Button>(manage, "btnDelete").PerformClick();
                Assert.Equal(new[] { "Gamma" }, Saved());
                Assert.Equal(new[] { "Gamma" }, Names());

                // OK opens the selected program in an editor
                list.Items[0].Selected = true;
                // OK opens the selected program in a new editor tab that becomes active, with its
                // name and code.
                Find<Button>(manage, "btnOK").PerformClick();
                var opened = Assert.IsType<ProgramContent>(form.DockPanel.ActiveContent);
                Assert.Equal("Gamma", opened.TabText);
                Assert.Equal("class G {}", Code(opened).Text);
            });
        }

        [Fact]
        public void ProgramFormWithoutANameSaysSoAndStaysOpen()
        {
            Ui.Run(() =>
            {
                // A ProgramForm for no program and with no tags in use, shown without a modal
                // loop.
                using var form = new ProgramForm(null, new HashSet<string>());
                form.Show();
                using var answering = new Answering();

                ((Button)form.Controls.Find("btnOK", true).Single()).PerformClick();

                // Clicking OK with an empty name shows one Missing Name box; the form sets no
                // Program, gives no OK result and stays visible.
                Assert.StartsWith("Missing Name: ", Assert.Single(answering.Messages));
                Assert.Null(form.Program);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.True(form.Visible);
            });
        }

        // ---------- 4. The program tab menu ----------

        [Fact]
        public void ProgramTabMenuOpensADuplicatesAndClosesTabs()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var first = NewProgram(form);
                var pane = first.DockHandler.Pane;
                // Lists the program tabs of the first tab's pane in the pane's order.
                List<ProgramContent> Programs() => pane.Contents.OfType<ProgramContent>().ToList();
                first.TabText = "First";
                Code(first).Text = "class First {}";
                // Activates the tab, then clicks an item of that tab's own context menu.
                void Click(ProgramContent tab, string text)
                {
                    tab.DockHandler.Activate();
                    Item(tab.TabPageContextMenuStrip.Items, text).PerformClick();
                }

                // The duplicate is a new tab object with the same tab text and code, and it
                // becomes active.
                Click(first, "Duplicate Program");
                var copy = Assert.IsType<ProgramContent>(form.DockPanel.ActiveContent);
                Assert.NotSame(first, copy);
                Assert.Equal("First", copy.TabText);
                Assert.Equal("class First {}", Code(copy).Text);

                Click(first, "New Program");
                Click(first, "New Program");
                var tabs = Programs();
                Assert.Equal(4, tabs.Count);
                // The two new tabs follow first and copy, four in all; the last holds the
                // new-program template with a Main.
                Assert.Contains("public void Main()", Code(tabs[3]).Text);

                // Closing the tabs to the right of copy, the second tab, removes both new ones.
                Click(tabs[1], "Close Tabs to The Right");
                Assert.Equal(new[] { first, copy }, Programs());

                Click(first, "New Program");
                // Close All But This One on copy closes first and the new tab, leaving copy alone.
                Click(copy, "Close All But This One");
                Assert.Equal(new[] { copy }, Programs());

                // a tab's menu acts on its own tab, though another tab (one a program opens) became active while it was open
                copy.DockHandler.Activate();
                form.CreateVariableContent(null, true);
                Item(copy.TabPageContextMenuStrip.Items, "Duplicate Program").PerformClick();
                // The new duplicate, second in pane order, carries the code of copy, not that of
                // the variable tab.
                Assert.Equal("class First {}", Code(Programs()[1]).Text);
                copy.DockHandler.Activate();
                form.CreateVariableContent(null, true);
                Item(copy.TabPageContextMenuStrip.Items, "Close All But This One").PerformClick();
                Assert.Equal(new[] { copy }, Programs());
                // The variable tab is closed along with the program tabs, so the menu reaches tabs
                // that are not programs too.
                Assert.Empty(form.DockPanel.Contents.OfType<VariableContent>());
                copy.DockHandler.Activate();
                form.CreateVariableContent(null, true);
                Item(copy.TabPageContextMenuStrip.Items, "Close Tabs to The Right").PerformClick();
                Assert.Empty(form.DockPanel.Contents.OfType<VariableContent>());

                Click(copy, "Close");
                Assert.Empty(form.DockPanel.Contents.OfType<ProgramContent>());
                // Both tabs are disposed: first by Close All But This One, and copy by Close.
                Assert.True(first.IsDisposed && copy.IsDisposed);
            });
        }

        // ---------- 5. Code completion in the program editor ----------

        private static CodeCompletePopupForm Popup(Form owner) =>
            Application.OpenForms.OfType<CodeCompletePopupForm>().Single(p => p.Owner == owner);

        private static List<string> Suggestions(Form owner) =>
            Popup(owner).Controls.OfType<ListBox>().Single().Items.Cast<string>().ToList();

        /// <summary>Types as the keyboard does: the key press reaches the box, then the character goes in.</summary>
        private static void Type(RichTextBox box, string text)
        {
            foreach (var ch in text)
            {
                Raise(box, "OnKeyPress", new KeyPressEventArgs(ch));
                // SelectedText inserts at the caret, replacing any selection, and moves the caret
                // past the character.
                box.SelectedText = ch.ToString();
            }
            // Lets queued window messages run before the test reads the popup.
            Application.DoEvents();
        }

        /// <summary>
        /// Only the key down is raised and no character is inserted, as for Enter, Escape, the
        /// arrows and Ctrl+Space.
        /// </summary>
        private static void Key(RichTextBox box, Keys keys) => Raise(box, "OnKeyDown", new KeyEventArgs(keys));

        [Fact]
        public void CodeCompletionInTheProgramEditorShowsChoosesInsertsAndHides()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var box = Code(NewProgram(form));
                box.Text = "MessageBox.Show(\"hi\");\n";
                box.SelectionStart = box.TextLength;

                // a letter shows the words of the box and C#'s keywords that start with the word being typed
                Type(box, "Mes");
                Assert.True(Popup(form).Visible);
                // Of the words in the box, only MessageBox starts with Mes, and no keyword does.
                Assert.Equal(new[] { "MessageBox" }, Suggestions(form));
                // Enter replaces the typed Mes with the chosen word and hides the popup.
                Key(box, Keys.Enter);
                Assert.Equal("MessageBox.Show(\"hi\");\nMessageBox", box.Text);
                Assert.False(Popup(form).Visible);

                // The space ends the word, so only pr is matched; the three choices come in
                // alphabetical order.
                Type(box, " pr");
                Assert.Equal(new[] { "private", "property", "protected" }, Suggestions(form));
                Key(box, Keys.Escape);
                Assert.False(Popup(form).Visible);

                // Ctrl+Space shows them again; Down, Down, Up and Enter insert the second
                Key(box, Keys.Control | Keys.Space);
                Assert.True(Popup(form).Visible);
                Key(box, Keys.Down);
                Key(box, Keys.Down);
                Key(box, Keys.Up);
                Key(box, Keys.Enter);
                Assert.EndsWith("\nMessageBox property", box.Text);
            });
        }

        [Fact]
        public void CodeCompletionAfterADotListsTheMembersOfWhatStandsBeforeIt()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var box = Code(NewProgram(form));
                // The code carries using lines and a value app of type AppApi, which the lookups
                // after a dot depend on.
                box.Text = "using System;\nusing System.Linq;\nusing System.Windows.Forms;\nusing MultiDocWebView;\nusing MultiDocWebView.ApplicationClasses.ProgramAPI;\n" +
                           "public class AskAllChats\n{\n    public void Main()\n    {\n        var app = new AppApi(Application.OpenForms.OfType<ProgramContent>().First());\n" +
                           "        \n    }\n}\n";
                // IndexOf finds the blank line of eight spaces; adding 8 puts the caret after
                // those spaces, before that line's newline.
                box.SelectionStart = box.Text.IndexOf("        \n    }") + 8;

                // a type: its members, then those that start with what follows the dot
                Type(box, "Environment.");
                Assert.Contains("GetEnvironmentVariable", Suggestions(form));
                Assert.DoesNotContain("MessageBox", Suggestions(form));
                Type(box, "GetEnvironmentV");
                Assert.Equal(new[] { "GetEnvironmentVariable", "GetEnvironmentVariables" }, Suggestions(form));
                Key(box, Keys.Enter);
                // Enter swaps GetEnvironmentV for the full name, and the newline after the caret
                // stays.
                Assert.Contains("        Environment.GetEnvironmentVariable\n", box.Text);

                // a value: the members of its type
                Type(box, "(\"HOME\");\n        app.");
                // After app., the members of AppApi are offered, such as SendAll and GetMainForm,
                // but not the static ReferenceEquals of object.
                Assert.Contains("SendAll", Suggestions(form));
                Assert.Contains("GetMainForm", Suggestions(form));
                Assert.DoesNotContain("ReferenceEquals", Suggestions(form));
                Type(box, "S");
                Key(box, Keys.Down);
                Key(box, Keys.Enter);
                Assert.Contains("        app.ShowMessage\n", box.Text);

                // a name that is not known before the dot: no list
                Type(box, "(\"hi\");\n        nothing.");
                // The name nothing is not declared before the dot, so no members are known and the
                // popup stays hidden.
                Assert.False(Popup(form).Visible);
            });
        }

        [Fact]
        public void HiddenTabComesBackAtItsOwnIndex()
        {
            Ui.Run(() =>
            {
                using var tabs = new StylishTabControl();
                var chat = new TabPage("Chat");
                var instruction = new TabPage("Instruction");
                var other = new TabPage("Other");
                tabs.TabPages.AddRange(new[] { chat, instruction, other });

                tabs.HideTab(1);
                Assert.Equal(new[] { chat, other }, tabs.TabPages.Cast<TabPage>());

                // ShowTab(1) puts Instruction back between Chat and Other, at the index it had,
                // not at the end.
                tabs.ShowTab(1);
                Assert.Equal(new[] { chat, instruction, other }, tabs.TabPages.Cast<TabPage>());
            });
        }

        // ---------- 6. The README's example program ----------

        private static string ReadmeExample()
        {
            // Climbs from Ui.TestFolder through parent folders until one holds README.md. It then
            // takes the first csharp fence after the Example program heading; Singleline lets the
            // lazy group span lines and stop at the first closing fence.
            var folder = new DirectoryInfo(Ui.TestFolder);
            while (!File.Exists(Path.Combine(folder.FullName, "README.md")))
                folder = folder.Parent;
            var readme = File.ReadAllText(Path.Combine(folder.FullName, "README.md"));
            var section = readme.Substring(readme.IndexOf("## Example program", StringComparison.Ordinal));
            return Regex.Match(section, "```csharp\n(.*?)```", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void ReadmeExampleSendsItsTextToTheWebTabsWithChatOn()
        {
            // the send scripts ship beside the program; copy them where BRIRIBEX reads them
            var sendAll = Path.Combine(GlobalVariable.CustomScriptDir, "1.Send All");
            if (Directory.Exists(sendAll)) Directory.Delete(sendAll, true);
            Directory.CreateDirectory(sendAll);
            foreach (var file in Directory.GetFiles(Path.Combine(Ui.TestFolder, "CustomScripts", "1.Send All")))
                File.Copy(file, Path.Combine(sendAll, Path.GetFileName(file)), true);
            var code = ReadmeExample();
            Assert.Contains("SendAll(", code);

            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var on = form.CreateWebContent(null, null);
                var off = form.CreateWebContent(null, null);
                Assert.True(Ui.WaitUntil(() => on.WebView2.CoreWebView2 != null && off.WebView2.CoreWebView2 != null));
                Find<CheckBox>(off, "chatToggleButton").Checked = false;
                Assert.True(on.IsChatChecked);
                // The first tab answers location.href with a JSON string holding a chat URL, and
                // answers null to any other script.
                on.WebView2.CoreWebView2.ScriptResponder = s => s == "location.href" ? "\"https://chat.example/c/1\"" : "null";

                var content = NewProgram(form);
                Code(content).Text = code;
                using var answering = new Answering();
                Execute(content);

                List<string> Sent(WebContent tab)
                {
                    // Reads under a lock on the script list and keeps only the scripts that
                    // contain const text.
                    lock (tab.WebView2.CoreWebView2.ExecutedScripts)
                        return tab.WebView2.CoreWebView2.ExecutedScripts.Where(s => s.Contains("const text")).ToList();
                }
                // The collected box texts serve as the failure message, so a program error shows
                // up in the test output.
                Assert.True(Ui.WaitUntil(() => Sent(on).Count > 0), string.Join("\n", answering.Messages));
                var script = Assert.Single(Sent(on));
                // The sent text carries the URL the first tab returned for location.href, so the
                // program read the page's address.
                Assert.Contains("const text = \"Hello from a BRIRIBEX program, sent from https://chat.example/c/1\";", script);
                Assert.StartsWith("(function() {", script);
                Assert.Empty(Sent(off));
                Assert.Empty(answering.Messages);
            });
        }

        [Fact]
        public void AProgramsNavigationAfterACancelledOneEndsOnItsOwnPage()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var tab = form.CreateWebContent(null, null);
                Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2 != null));
                var page = new MultiDocWebView.ApplicationClasses.ProgramAPI.WebViewWrapperApi(tab.WebView2);

                // Given up on before its page has loaded: with no synchronization context the cancelled Go ends at
                // once, before the stand-in (whose pages load at once) raises the first page's events
                var context = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(null);
                using var cancel = new System.Threading.CancellationTokenSource();
                var first = page.Go("https://example.org/first", -1, cancel.Token);
                cancel.Cancel();
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                Assert.True(first.IsCanceled);
                string sourceWhenDone = null;
                // ExecuteSynchronously reads the source in the very step that completes the second
                // Go, so a later navigation cannot change what is recorded.
                var second = page.Go("https://example.org/second")
                    .ContinueWith(t => sourceWhenDone = tab.WebView2.CoreWebView2.Source, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
                Assert.True(Ui.WaitUntil(() => second.IsCompleted));
                // The tab ends on the second page, not on the first one that the cancelled Go left
                // behind.
                Assert.Equal("https://example.org/second", sourceWhenDone);
            });
        }
    }
}
