/*
 * UI tests for the main window. Each test builds a MainForm, drives it through its menus, tab
 * menus and the keys of a console tab, then checks what the window, the disk or a log file shows.
 * Key presses and tree-node clicks reach the controls by calling their protected On… handlers
 * through reflection, so the handlers run at once on the test's thread. Modal dialogs are answered
 * by a polling timer that runs while they are open. xUnit makes a new instance for each test, so
 * Dispose puts Console.Out and the working directory back after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses.WebContentClasses;
using MultiDocWebView.EventProcessing;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace BRIRIBEX.Tests
{
    /// <summary>
    /// The console, the variables and the plugins, as MainForm makes them. Test output goes to Console.Error:
    /// a console tab takes Console.Out.
    /// </summary>
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is made, before the test's cd commands move
        /// Environment.CurrentDirectory; Dispose restores it.
        /// </summary>
        private readonly string _workingDirectory = Environment.CurrentDirectory;

        /// <summary>
        /// Runs after each test and undoes the process-wide state a test changes, so the next test
        /// starts from the same output stream and directory.
        /// </summary>
        public void Dispose()
        {
            // A console tab keeps Console.Out until the active one closes: the test runner writes its summary there
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            // The cd commands change the process's current directory. Without this line, the next
            // test's relative paths would resolve against the folder the last test ended in.
            Environment.CurrentDirectory = _workingDirectory;
        }

        [Fact]
        public void TypedCommandsMoveAroundListShowAndPrint()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                // A variable tab is opened first, so the focus check below shows that the keys
                // move to the console that opens later.
                MenuItem(form.MainMenuStrip.Items, "New Variable").PerformClick();
                var console = NewConsole(form);
                Assert.True(Box(console).Focused, "the keys go to the new console");
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // Two lines of nine characters each, "line one\n" and "line two\n", make 18 bytes.
                // The cat check below expects exactly that size.
                File.WriteAllText(Path.Combine(home, "note.txt"), "line one\nline two\n");

                Assert.Contains("Available commands:", Type(console, "help"));
                // A new console starts in the temp folder. The cd .. on the next line lands in
                // AppFolder, so the temp folder sits directly under it.
                Assert.Equal(GlobalVariable.BRIRIBEXTempDir + "\n", Type(console, "pwd"));
                Assert.Equal($"Changed to: {GlobalVariable.AppFolder()}\n", Type(console, "cd .."));
                // Both ~ and %USERPROFILE% must expand to the same home folder. The cd .. between
                // them makes the second cd a real change.
                Assert.Equal($"Changed to: {home}\n", Type(console, "cd ~"));
                Type(console, "cd ..");
                Assert.Equal($"Changed to: {home}\n", Type(console, "cd %USERPROFILE%"));
                string listing = Type(console, "ls");
                Assert.Contains($"Directory of {home}", listing);
                Assert.Contains("<DIR>          CalraVoSoftwareData", listing);
                Assert.Contains(" note.txt\n", listing);
                // cat frames the text with header and footer lines and gives the size in bytes: 18
                // B, as worked out where the file is written.
                Assert.Equal("\n--- Content of note.txt ---\nline one\nline two\n--- End of file (18 B) ---\n", Type(console, "cat note.txt"));
                Assert.Equal("hello world\n", Type(console, "echo hello world"));
                // The missing name is reported as a full path, joined to the current folder, which
                // is home after the cd above.
                Assert.Equal($"File not found: {Path.Combine(home, "missing.txt")}\n", Type(console, "cat missing.txt"));
                Assert.Equal("Unknown command: 'frobnicate'. Type 'help' for available commands.\n", Type(console, "frobnicate"));
            });
        }

        [Fact]
        public void UpAndDownWalkTheHistoryClsClearsAndExitClosesTheTab()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                var console = NewConsole(form);
                Type(console, "echo one");
                Type(console, "echo two");

                // The history is walked from the newest entry: the first Up gives "echo two" and
                // the second gives "echo one".
                Key(Box(console), Keys.Up);
                Assert.Equal("echo two", CommandLine(console));
                Key(Box(console), Keys.Up);
                Assert.Equal("echo one", CommandLine(console));
                Key(Box(console), Keys.Down);
                Key(Box(console), Keys.Down);
                // Two Downs from the oldest entry pass the newest one, and the command line ends
                // up empty.
                Assert.Equal("", CommandLine(console));
                // The history command is listed as entry 3, so a command is recorded before its
                // own output is written.
                Assert.Equal("Command history:\n     1: echo one\n     2: echo two\n     3: history\n", Type(console, "history"));

                Type(console, "cls");
                // After cls only the new prompt is left, so Type returns "" for it: the start
                // index falls past the end index.
                Assert.Equal(">", Box(console).Text);

                Type(console, "exit");
                // exit disposes the tab, and Type then returns "" because it does not read the box
                // of a disposed console.
                Assert.True(console.IsDisposed);
                Assert.DoesNotContain(console, form.DockPanel.Contents);
            });
        }

        [Fact]
        public void OpenAndEditHandThePathToExplorerAndToTheEditorFoundOnPath()
        {
            // The log file lists the programs that the open and edit commands start. The check
            // fails early when the environment has not set it up.
            string log = Environment.GetEnvironmentVariable("BRIRIBEX_STUB_LOG");
            Assert.False(string.IsNullOrEmpty(log), "run-tests.sh puts stubs/bin on PATH and sets BRIRIBEX_STUB_LOG");
            // Deleting the log first means that the four lines counted below come only from this
            // test.
            File.Delete(log);
            Ui.Run(() =>
            {
                using var form = Start();
                var console = NewConsole(form);
                string dir = GlobalVariable.BRIRIBEXTempDir;
                string file = Path.Combine(dir, "edit-me.txt");
                File.WriteAllText(file, "x");

                Assert.Equal($"Opening Explorer at: {dir}\n", Type(console, "open"));
                Assert.Equal("Opening Explorer and selecting: edit-me.txt\n", Type(console, "open edit-me.txt"));
                Assert.Equal("Opening edit-me.txt in code...\n", Type(console, "edit edit-me.txt"));

                // edit looks the editor up with "where code" before starting it. open with no
                // argument shows the folder, and open with a file name selects that file.
                var expected = new[] { "where code", $"explorer.exe {dir}", $"explorer.exe /select,{file}", $"code {file}" };
                // The started processes write their lines on their own, so the test waits until
                // all four are there.
                Assert.True(Ui.WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Length == 4), "the stand-ins were not started");
                // Both sides are sorted, because the processes may write their lines in any order.
                Assert.Equal(expected.OrderBy(l => l), File.ReadAllLines(log).OrderBy(l => l));
            });
        }

        [Fact]
        public void BatchRunsItsLinesWithVariablesCallsChainsAndEndsWithTheSummary()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                var console = NewConsole(form);
                string dir = GlobalVariable.BRIRIBEXTempDir;
                File.WriteAllText(Path.Combine(dir, "sub.txt"), "echo in sub\n");
                File.WriteAllText(Path.Combine(dir, "build.txt"), string.Join("\n",
                    "# comment", "// comment", "REM comment", "set NAME=\"World\"", "echo Hello %NAME%", "@echo off",
                    "call sub.txt", "cat missing.txt || echo fallback", "echo first && echo second",
                    "cat missing.txt && echo never", "pause Waiting here", "exit", "echo not reached"));

                string output = Type(console, "batch build.txt");

                Assert.StartsWith("Executing batch file: build.txt\n", output);
                Assert.DoesNotContain("comment", output);
                // set drops the quotes around the value, and %NAME% is expanded before the
                // numbered line [5] is shown.
                Assert.Contains("Variable set: NAME = World\n[5] echo Hello World\nHello World\n", output);
                Assert.DoesNotContain("[7]", output);
                Assert.Contains("Calling sub-batch: sub.txt\n", output);
                Assert.Contains("[1] echo in sub\nin sub\n", output);
                Assert.Contains("Returned from: sub.txt\n", output);
                // || runs its right side only after the left side fails; here cat of a missing
                // file fails.
                Assert.Contains("Command failed, trying next alternative...\nfallback\n", output);
                Assert.Contains("first\nsecond\n", output);
                // With &&, a failed cat skips the rest of the chain, so "never" must not appear.
                Assert.Contains("Command failed, skipping remaining commands in chain.\n", output);
                Assert.DoesNotContain("never", output);
                // pause writes its text and the batch goes on, since the exit that follows is
                // still reached.
                Assert.Contains("Waiting here\nBatch execution stopped by exit command.\n", output);
                Assert.DoesNotContain("not reached", output);
                // The summary comes last, after the exit message, and counts the commands that ran
                // and those that failed.
                Assert.EndsWith("Batch execution completed.\n  Executed: 6 command(s)\n  Failed: 2 command(s)\n", output);
            });
        }

        [Fact]
        public void BatchStopsAtAFailedCommandWithOrExit()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                var console = NewConsole(form);
                // A failed command followed by || exit ends the batch at once, so the next line
                // never runs.
                File.WriteAllText(Path.Combine(GlobalVariable.BRIRIBEXTempDir, "stop.txt"), "cat missing.txt || exit\necho not reached\n");

                string output = Type(console, "batch stop.txt");

                Assert.Contains("Command failed. Stopping batch execution (|| exit).\n", output);
                Assert.DoesNotContain("not reached", output);
            });
        }

        [Fact]
        public void RunJsGoesToEveryWebTabWithChatOnOnChannelOne()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                // Only this tab has chat on while on channel one; the other two differ in one
                // setting each and must not get the script.
                var channelOne = Web(form, chatOn: true, channelTwo: false);
                var channelTwo = Web(form, chatOn: true, channelTwo: true);
                var chatOff = Web(form, chatOn: false, channelTwo: false);
                var console = NewConsole(form);
                // the tabs' Debug lines (a Debug build) would land on the prompt line: this test is about run
                foreach (var listener in System.Diagnostics.Trace.Listeners.Cast<System.Diagnostics.TraceListener>()
                             .Where(l => l.GetType().DeclaringType == typeof(ConsoleContent)).ToList())
                    System.Diagnostics.Trace.Listeners.Remove(listener);
                Ui.WaitUntil(() => false, 300);
                // Enter on an empty line lets the console clear the text that the tabs' output
                // left after the prompt.
                Type(console, "");   // what they left on the prompt line goes
                // ^TEXT^ in the script is replaced by the words typed after the file name, here
                // "hi there".
                File.WriteAllText(Path.Combine(GlobalVariable.BRIRIBEXTempDir, "hello.js"), "document.title = \"^TEXT^\";");

                Assert.Equal($"Running hello.js in {GlobalVariable.BRIRIBEXTempDir}...\nExecution completed successfully.\n",
                    Type(console, "run hello.js hi there"));

                // The exact line each tab should get. The check is Contains, because each tab
                // wraps the script before running it.
                const string sent = "document.title = \"hi there\";";
                // each tab wraps the script to run once the page is ready
                Assert.True(Ui.WaitUntil(() => Scripts(channelOne).Any(s => s.Contains(sent))));
                Ui.WaitUntil(() => false, 300);
                // Only the tab on channel one with chat on gets the script; the other two tabs
                // must not have it.
                Assert.DoesNotContain(Scripts(channelTwo), s => s.Contains(sent));
                Assert.DoesNotContain(Scripts(chatOff), s => s.Contains(sent));
            });
        }

        [Fact]
        public void RunCsAndASendModeCsStepAreRefusedWithoutASubscriptionAndCompileNothing()
        {
            Ui.Run(() =>
            {
                // Counted before the window exists, so any plugin compiled while the window starts
                // is also caught below.
                int compiledBefore = CompiledPlugins();
                using var form = Start();
                var console = NewConsole(form);
                string plugin = Path.Combine(GlobalVariable.BRIRIBEXTempDir, "plugin.cs");
                // The explorer's code template is written as the plugin, so the file itself is
                // valid source.
                File.WriteAllText(plugin, PluginSolutionExplorer.codeString);
                var messages = new List<string>();
                // Each subscription message box is recorded and closed as soon as it opens, so
                // neither call blocks on it.
                using var closer = Answer<DarkMessageBox>(box => { messages.Add(Label(box)); box.Close(); });

                string output = Type(console, "run plugin.cs Paris");

                var step = new TriggerEventProcessModel
                {
                    ProcessQueue = new Queue<SendEvent>(new[] { new SendEvent { FilePath = plugin, EventName = "Start" } }),
                    Data = new Dictionary<string, string> { ["Text"] = "Paris" }
                };
                // A send step from a queued event takes the same plugin path. The returned task is
                // awaited by polling its IsCompleted.
                var send = new EventProcessor(null).ProcessSpecificEvents(step, "Start", CancellationToken.None);
                Assert.True(Ui.WaitUntil(() => send.IsCompleted));

                // Two identical refusals are expected: one from the run command and one from the
                // send step.
                Assert.Equal(new[] { "This feature is only available to subscribed user.", "This feature is only available to subscribed user." }, messages);
                // Once refused, run reports exit code -1 and does not show a failure message.
                Assert.Equal($"Running plugin.cs in {GlobalVariable.BRIRIBEXTempDir}...\nExecution completed with exit code: -1\n", output);
                // The step was taken off the queue even though it was refused.
                Assert.Empty(step.ProcessQueue);
                Assert.False(GlobalVariable.IsSubscriptionActive());
                Assert.Null(GlobalVariable.LoginData);
                // An equal count of DynamicPlugin_ assemblies shows that neither path compiled
                // anything.
                Assert.Equal(compiledBefore, CompiledPlugins());
                Assert.Empty(form.DockPanel.Contents.OfType<VariableContent>());
            });
        }

        [Fact]
        public void VariablesComeFromTheMenuAndTheirTabMenuAndKeepTheirTextInTheLayout()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                MenuItem(form.MainMenuStrip.Items, "New Variable").PerformClick();
                var city = (VariableContent)form.DockPanel.ActiveContent;
                city.Variable = "City";
                city.Content = "Paris";
                // The tab's title follows the Variable property.
                Assert.Equal("City", city.TabText);

                MenuItem(city.TabPageContextMenuStrip.Items, "Duplicate Variable").PerformClick();
                MenuItem(city.TabPageContextMenuStrip.Items, "New Variable").PerformClick();

                var variables = form.DockPanel.Contents.OfType<VariableContent>().ToList();
                Assert.Equal(3, variables.Count);
                // The two tab-menu commands leave the original tab active.
                Assert.Same(city, form.DockPanel.ActiveContent);
                // Tab order is creation order: the duplicate is second, with both values, and the
                // new variable is third and empty.
                Assert.Equal(("City", "Paris"), (variables[1].Variable, variables[1].Content));
                Assert.Equal(("", ""), (variables[2].Variable, variables[2].Content));

                string layout = Path.Combine(GlobalVariable.BRIRIBEXTempDir, "variables.xml");
                form.DockPanel.SaveAsXml(layout);
                var saved = System.Xml.Linq.XDocument.Load(layout).Root.Elements("Content")
                    .Select(e => (string)e.Attribute("PersistString")).ToList();
                // Each tab saves its values as JSON inside PersistString. The original and its
                // duplicate match, and the empty one does not.
                Assert.Equal(2, saved.Count(s => s == "MultiDocWebView.VariableContent|{\"Variable\":\"City\",\"Content\":\"Paris\",\"CreatedByProgram\":false}"));

                // the tab's menu duplicates its own tab, though a tab a program opens became active while it was open
                city.Activate();
                // A tab opened by the program becomes active, yet the menu command below still
                // copies city, which makes three City/Paris tabs.
                form.CreateProgramContent(null, null);
                MenuItem(city.TabPageContextMenuStrip.Items, "Duplicate Variable").PerformClick();
                Assert.Equal(3, form.DockPanel.Contents.OfType<VariableContent>().Count(v => v.Variable == "City" && v.Content == "Paris"));
            });
        }

        [Fact]
        public void PluginExplorerAddsItemsFollowsTheDiskAndOpensAFileOnce()
        {
            Ui.Run(() =>
            {
                // The script folder is emptied first, so the tree shows only what this test makes.
                string dir = FreshScriptDir();
                using var form = Start();
                var tree = Explorer(form);

                // Prompt answers only a dialog titled "New Item", so other forms that open while
                // the timer runs are left alone.
                using (Answer<Form>(f => Prompt(f, "New Item", "Weather.cs")))
                    Click(MenuOf(tree, tree.Nodes[0]), "Add", "New Item");
                using (Answer<Form>(f => Prompt(f, "New Folder", "Lib")))
                    Click(MenuOf(tree, tree.Nodes[0]), "Add", "New Folder");
                // The file is made outside the explorer, so its node can only come from the
                // explorer following the disk.
                File.WriteAllText(Path.Combine(dir, "outside.txt"), "x");

                // A new item gets the plugin code template as its content.
                Assert.Equal(PluginSolutionExplorer.codeString, File.ReadAllText(Path.Combine(dir, "Weather.cs")));
                Assert.True(Directory.Exists(Path.Combine(dir, "Lib")));
                Assert.True(Ui.WaitUntil(() => Node(tree, "outside.txt") != null && Node(tree, "Weather.cs") != null && Node(tree, "Lib") != null));
                File.Delete(Path.Combine(dir, "outside.txt"));
                Assert.True(Ui.WaitUntil(() => Node(tree, "outside.txt") == null));

                DoubleClick(tree, Node(tree, "Weather.cs"));
                var editor = (PluginContent)form.DockPanel.ActiveContent;
                Assert.Equal(Path.Combine(dir, "Weather.cs"), editor.FilePath);
                // Another tab is made active first, so the second double-click has to bring the
                // existing editor back.
                MenuItem(form.MainMenuStrip.Items, "New Variable").PerformClick();
                DoubleClick(tree, Node(tree, "Weather.cs"));
                // Opening the same file again reuses its editor tab instead of opening a second
                // one.
                Assert.Same(editor, form.DockPanel.ActiveContent);
                Assert.Single(form.DockPanel.Contents.OfType<PluginContent>());
            });
        }

        [Fact]
        public void PluginExplorerCopiesMovesRenamesDeletesAndTheTreeFollows()
        {
            string log = Environment.GetEnvironmentVariable("BRIRIBEX_STUB_LOG");
            File.Delete(log);
            Ui.Run(() =>
            {
                string dir = FreshScriptDir();
                Directory.CreateDirectory(Path.Combine(dir, "Lib"));
                File.WriteAllText(Path.Combine(dir, "a.cs"), "a");
                File.WriteAllText(Path.Combine(dir, "b.cs"), "b");
                using var form = Start();
                var tree = Explorer(form);

                // Copy then Paste leaves a.cs in place, while Cut then Paste moves b.cs into Lib.
                Click(MenuOf(tree, Node(tree, "a.cs")), "Copy");
                Click(MenuOf(tree, Node(tree, "Lib")), "Paste");
                Click(MenuOf(tree, Node(tree, "b.cs")), "Cut");
                Click(MenuOf(tree, Node(tree, "Lib")), "Paste");
                // The tree follows the moves once they are on disk, so the test waits for all
                // three states.
                Assert.True(Ui.WaitUntil(() => Node(tree, "Lib", "a.cs") != null && Node(tree, "Lib", "b.cs") != null && Node(tree, "b.cs") == null));
                Assert.NotNull(Node(tree, "a.cs"));
                Assert.False(File.Exists(Path.Combine(dir, "b.cs")));

                // a folder pasted into itself is refused (its copy would be copied again, ever deeper)
                string message = null;
                Click(MenuOf(tree, Node(tree, "Lib")), "Copy");
                using (Answer<DarkMessageBox>(box => { message = Label(box); box.Close(); }))
                    Click(MenuOf(tree, Node(tree, "Lib")), "Paste");
                Assert.Equal("Cannot paste a folder into itself.", message);
                Assert.False(Directory.Exists(Path.Combine(dir, "Lib", "Lib")));

                using (Answer<Form>(f => Prompt(f, "Rename", "c.cs")))
                    Click(MenuOf(tree, Node(tree, "Lib", "b.cs")), "Rename");
                // Delete asks first, and this timer presses Yes in the dialog.
                using (Answer<DarkMessageBox>(box => Descendants(box).OfType<Button>().Single(b => b.Text == "Yes").PerformClick()))
                    Click(MenuOf(tree, Node(tree, "a.cs")), "Delete");
                Assert.True(Ui.WaitUntil(() => Node(tree, "Lib", "c.cs") != null && Node(tree, "Lib", "b.cs") == null && Node(tree, "a.cs") == null));
                // The renamed file still holds "b", so the file was moved in Cut/Paste and then
                // renamed, not copied afresh.
                Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "Lib", "c.cs")));

                Click(MenuOf(tree, Node(tree, "Lib", "c.cs")), "Copy Full Path");
                Assert.Equal(Path.Combine(dir, "Lib", "c.cs"), Clipboard.GetText());
                Click(MenuOf(tree, Node(tree, "Lib")), "Open Folder in File Explorer");
                // The explorer line ends with a newline, so a longer path that starts with the Lib
                // path does not match.
                Assert.True(Ui.WaitUntil(() => File.Exists(log) && File.ReadAllText(log).Contains($"explorer.exe {Path.Combine(dir, "Lib")}\n")));
            });
        }

        [Fact]
        public void PluginExplorerRefusesToDeleteItsRootFolder()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                var tree = Explorer(form);
                string message = null;

                // The root node is the script folder itself. Deleting it is refused with a
                // message, and the folder is kept.
                using (Answer<DarkMessageBox>(box => { message = Label(box); box.Close(); }))
                    Click(MenuOf(tree, tree.Nodes[0]), "Delete");

                Assert.Equal("Cannot delete root folder.", message);
                Assert.True(Directory.Exists(GlobalVariable.CustomScriptDir));
            });
        }

        [Fact]
        public void PluginEditorSavesAndItsTabMenuMakesANewPluginAndADuplicateTab()
        {
            Ui.Run(() =>
            {
                string dir = FreshScriptDir();
                string path = Path.Combine(dir, "Edit.cs");
                File.WriteAllText(path, "class A {}");
                using var form = Start();
                var tree = Explorer(form);
                Assert.True(Ui.WaitUntil(() => Node(tree, "Edit.cs") != null));
                DoubleClick(tree, Node(tree, "Edit.cs"));
                var editor = (PluginContent)form.DockPanel.ActiveContent;
                var code = editor.Controls.OfType<RichTextBox>().Single();
                Assert.Equal("class A {}", code.Text);

                code.Text = "class B {}";
                // Save writes the text box's current text back to the file the editor was opened
                // from.
                editor.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "Save").PerformClick();
                Assert.Equal("class B {}", File.ReadAllText(path));

                MenuItem(editor.TabPageContextMenuStrip.Items, "New Plugin").PerformClick();
                var added = (PluginContent)form.DockPanel.ActiveContent;
                // New Plugin creates NewFile.cs in the same folder as the editor's file and fills
                // it with the template.
                Assert.Equal(Path.Combine(dir, "NewFile.cs"), added.FilePath);
                Assert.Equal(PluginSolutionExplorer.codeString, added.Controls.OfType<RichTextBox>().Single().Text);

                editor.Activate();
                MenuItem(editor.TabPageContextMenuStrip.Items, "Duplicate Plugin").PerformClick();
                var twin = (PluginContent)form.DockPanel.ActiveContent;
                // Duplicate opens a second tab for the same path, with the text as saved.
                Assert.NotSame(editor, twin);
                Assert.Equal(path, twin.FilePath);
                Assert.Equal("class B {}", twin.Controls.OfType<RichTextBox>().Single().Text);

                // the tab's menu duplicates its own tab, though a tab a program opens became active while it was open
                editor.Activate();
                // A variable tab opened by the program becomes active. The following Duplicate
                // still copies the editor, which makes three tabs on the same path.
                form.CreateVariableContent(null, true);
                MenuItem(editor.TabPageContextMenuStrip.Items, "Duplicate Plugin").PerformClick();
                Assert.Equal(3, form.DockPanel.Contents.OfType<PluginContent>().Count(p => p.FilePath == path));
            });
        }

        [Fact]
        public void ConsoleTabMenuMakesDuplicatesAndClosesTabs()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                var first = NewConsole(form);
                Type(first, "echo kept");
                // The duplicate takes over the history of its source, so its history command lists
                // "echo kept".
                Click(first.TabPageContextMenuStrip, "Duplicate Console");
                var twin = (ConsoleContent)form.DockPanel.ActiveContent;
                Assert.NotSame(first, twin);
                Assert.Contains("1: echo kept", Type(twin, "history"));
                Click(twin.TabPageContextMenuStrip, "New Console");
                var third = (ConsoleContent)form.DockPanel.ActiveContent;
                Assert.Equal(3, Consoles(form).Count);

                twin.Activate();
                // Tabs keep creation order, so closing the tabs to the right of twin removes only
                // third.
                Click(twin.TabPageContextMenuStrip, "Close Tabs to The Right");
                Assert.Equal(new[] { first, twin }, Consoles(form));

                twin.Activate();
                Click(twin.TabPageContextMenuStrip, "Close All But This One");
                Assert.Equal(new[] { twin }, Consoles(form));

                Click(twin.TabPageContextMenuStrip, "Close");
                Assert.Empty(Consoles(form));
                // Each close disposes the tab, including third, which was closed two steps
                // earlier.
                Assert.True(first.IsDisposed && twin.IsDisposed && third.IsDisposed);
            });
        }

        [Fact]
        public void AConsoleRestoredAtStartShowsTheFailedUpdateCheck()
        {
            Ui.Run(() =>
            {
                // This first window is not disposed with using; closing it is what lets the next
                // window find the console tab again.
                var first = Start();
                NewConsole(first);
                first.Close();

                // run-tests.sh points the update checks at a port where nothing listens; meanwhile the UI thread
                // writes debug lines, as restored web tabs' events do
                using var form = new MainForm();
                form.Show();
                // The loop writes from the UI thread without pumping messages until the checks
                // finish, and the test then expects the failure text to still reach the console.
                while (!form.UpdateChecks.IsCompleted)
                    System.Diagnostics.Debug.WriteLine("restoring the tabs");
                // Exactly one console comes back: the one the first window had open.
                var console = Consoles(form).Single();
                Assert.True(Ui.WaitUntil(() => Box(console).Text.Contains("Script update check failed:")));
            });
        }

        // ---------- helpers ----------

        private static MainForm Start()
        {
            // Shown before waiting, since the update checks are kept in UpdateChecks, which this
            // method waits on.
            var form = new MainForm();
            form.Show();
            // the update check logs to the console when it fails: let it be over before a console opens
            Assert.True(Ui.WaitUntil(() => form.UpdateChecks.IsCompleted, 30000));
            return form;
        }

        /// <summary>
        /// Depth-first by text through all submenus; null when no item matches. The Select is lazy,
        /// so the search stops at the first match.
        /// </summary>
        private static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string text) =>
            items.OfType<ToolStripMenuItem>().Select(i => i.Text == text ? i : MenuItem(i.DropDownItems, text)).FirstOrDefault(i => i != null);

        /// <summary>
        /// Follows an exact path of item texts, one level per step. Single throws when a level has
        /// no match or more than one.
        /// </summary>
        private static void Click(ToolStrip menu, params string[] path)
        {
            var item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == path[0]);
            foreach (string text in path.Skip(1))
                item = item.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
            item.PerformClick();
            // A context menu is a drop-down; it is closed by hand unless the clicked command
            // already disposed it, for example by closing its own tab.
            if (menu is ToolStripDropDown dropDown && !dropDown.IsDisposed) dropDown.Close();
        }

        private static ConsoleContent NewConsole(MainForm form)
        {
            MenuItem(form.MainMenuStrip.Items, "New Console").PerformClick();
            // The new console becomes the active content, and the cast throws if something else
            // became active instead.
            return (ConsoleContent)form.DockPanel.ActiveContent;
        }

        private static List<ConsoleContent> Consoles(MainForm form) => form.DockPanel.Contents.OfType<ConsoleContent>().ToList();

        private static RichTextBox Box(ConsoleContent console) => console.Controls.OfType<RichTextBox>().Single();

        /// <summary>
        /// Calls the protected OnKeyDown, so the control's key handlers run at once without a real
        /// key message.
        /// </summary>
        private static void Key(Control control, Keys key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });

        /// <summary>Types the command after the prompt and presses Enter; gives what the console wrote up to its next prompt.</summary>
        private static string Type(ConsoleContent console, string command)
        {
            // The command is always inserted at the end of the text, after the prompt, whatever
            // the selection was.
            var box = Box(console);
            box.SelectionStart = box.TextLength;
            box.SelectedText = command;
            // Points past the newline Enter adds. Example: ">echo hi" is 8 long, so start is 9,
            // and after ">echo hi\nhi\n>" (13 long) end is 12, which gives "hi\n".
            int start = box.TextLength + 1;
            Key(box, Keys.Return);
            // end leaves out the new prompt character. A disposed console gives 0, so the method
            // returns "".
            int end = console.IsDisposed ? 0 : box.TextLength - 1;
            return start <= end ? box.Text.Substring(start, end - start) : "";
        }

        private static string CommandLine(ConsoleContent console)
        {
            string text = Box(console).Text;
            // Text after the last '>', which is the prompt. If the output contains a '>', only the
            // part after it is returned.
            return text.Substring(text.LastIndexOf('>') + 1);
        }

        private static WebContent Web(MainForm form, bool chatOn, bool channelTwo)
        {
            // The URL is the same for every call; the tab is only ready once the web view's Source
            // reports it.
            var web = form.CreateWebContent(null, new WebContentPersistData { Url = "https://example.com/", ChatToggle = chatOn, ChannelSwitch = channelTwo });
            Assert.True(Ui.WaitUntil(() => web.WebView2?.CoreWebView2?.Source == "https://example.com/"));
            Ui.WaitUntil(() => false, 200);   // the page's own events are over before a test types
            return web;
        }

        /// <summary>
        /// Plugins are compiled into assemblies named with the DynamicPlugin_ prefix, so comparing
        /// two counts shows whether any compile happened in between.
        /// </summary>
        private static int CompiledPlugins() => AppDomain.CurrentDomain.GetAssemblies().Count(a => a.GetName().Name.StartsWith("DynamicPlugin_"));

        private static List<string> Scripts(WebContent web)
        {
            var page = web.WebView2.CoreWebView2;
            // Copies the list while holding a lock on it, so the caller enumerates a snapshot
            // instead of the live list.
            lock (page.ExecutedScripts) return page.ExecutedScripts.ToList();
        }

        /// <summary>Answers each modal window of type <typeparamref name="T"/> that opens while the timer lives.</summary>
        private static Timer Answer<T>(Action<T> answer) where T : Form
        {
            // HashSet.Add returns false for a form already answered, so each window is answered
            // once even while it stays open over several ticks.
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            // A modal dialog runs its own message loop, so this timer keeps firing while the
            // dialog blocks the click that opened it.
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot first, because the answer may close forms and change
                // Application.OpenForms.
                foreach (var form in Application.OpenForms.OfType<T>().Where(f => f.Modal && answered.Add(f)).ToList())
                    answer(form);
            };
            timer.Start();
            // The caller disposes the timer with using, which stops the answering when the block
            // ends.
            return timer;
        }

        private static void Prompt(Form prompt, string title, string value)
        {
            // Dialogs with any other title are skipped, so several Answer<Form> calls can each
            // watch for their own prompt.
            if (prompt.Text != title) return;
            prompt.Controls.OfType<TextBox>().Single().Text = value;
            ((Button)prompt.AcceptButton).PerformClick();
        }

        /// <summary>
        /// Expects exactly one label in the whole box, nested ones included, and throws if there is
        /// none or more than one.
        /// </summary>
        private static string Label(Form box) => Descendants(box).OfType<Label>().Single().Text;

        /// <summary>
        /// Each control comes before its children, recursively, so deeply nested controls are found
        /// too.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static string FreshScriptDir()
        {
            string dir = GlobalVariable.CustomScriptDir;
            // The whole tree is removed first, so files from earlier tests never show up as nodes.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static TreeView Explorer(MainForm form)
        {
            MenuItem(form.MainMenuStrip.Items, "Plugin Explorer").PerformClick();
            var explorer = form.DockPanel.Contents.OfType<PluginSolutionExplorer>().Single();
            // Searches nested controls by name; Single throws unless exactly one tree has that
            // name.
            return (TreeView)explorer.Controls.Find("treeViewExplorer", true).Single();
        }

        /// <summary>
        /// The path starts below the root node; an empty path gives the root. null as soon as any
        /// name is not found at its level.
        /// </summary>
        private static TreeNode Node(TreeView tree, params string[] path)
        {
            var node = tree.Nodes[0];
            foreach (string name in path)
            {
                node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
                if (node == null) return null;
            }
            return node;
        }

        /// <summary>Right-clicks the node and gives the menu the explorer shows for it.</summary>
        private static ContextMenuStrip MenuOf(TreeView tree, TreeNode node)
        {
            // The right click goes through the tree's protected handler, so the explorer builds
            // and shows its menu for that node.
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 5, 5) });
            // The explorer makes a new menu for each click; Mono's ToolStripManager lists every tool strip made
            var all = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Each click makes a new menu, so the last visible one is the menu for this click.
            return all.Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
        }

        /// <summary>
        /// A left button with a click count of 2, sent through the protected handler, makes the
        /// explorer open the node's file.
        /// </summary>
        private static void DoubleClick(TreeView tree, TreeNode node) =>
            typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 5, 5) });
    }
}
