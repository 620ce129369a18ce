/*
 * Checks that MainForm's tabs come back with their data in three cases: after a close and restart,
 * from a named state picked in Recent States, and from a file chosen in the Save State… and Load
 * State… dialogs outside the workspace folder. Tabs are made through MainForm's Create methods or
 * menu items and read back by type. Boxes and dialogs that a click opens modally are answered by
 * Forms timers, whose ticks still run inside the modal loop.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.WebContentClasses;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.ProgramForms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Makes a new MainForm and shows it; the caller closes or disposes it.
        /// </summary>
        private static MainForm Start()
        {
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Single fails on none or on several, so each read also asserts that exactly one docked
        /// tab is of type T.
        /// </summary>
        private static T Only<T>(MainForm form) => form.DockPanel.Contents.OfType<T>().Single();

        [Fact]
        public void TheTabsComeBackWithTheirDataAfterARestart()
        {
            Ui.Run(() =>
            {
                var form = Start();
                var web = form.CreateWebContent(null, new WebContentPersistData { Url = "https://example.org/", Text = "example.org" });
                form.CreateChatPromptContent(null, new ChatPromptPersistData { Title = "Ask", Chat = "hello all" });
                form.CreateConsoleContent(new ConsoleContent.ConsoleModePersistData { Title = "Shell" }, true);
                form.CreateProgramContent(null, new ProgramPersistData { Name = "P1", Code = "public class A { public void Main() {} }" });
                form.CreateVariableContent(new VariableContentPersistData { Variable = "City", Content = "Paris" }, true);
                // File Search is opened through the menu: the items of every top-level menu are
                // searched, and exactly one must carry that text.
                form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "File Search").PerformClick();
                Assert.True(Ui.WaitUntil(() => web.WebView2?.CoreWebView2?.Source == "https://example.org/"));
                form.Close();
                Assert.True(File.Exists(GlobalVariable.BRIRIBEXStateFile));

                using var again = Start();
                var restored = Only<WebContent>(again);
                Assert.True(Ui.WaitUntil(() => restored.WebView2?.CoreWebView2?.Source == "https://example.org/"));
                Assert.Equal("hello all", Only<ChatPromptContent>(again).GetData().Chat);
                Assert.Equal("Shell", Only<ConsoleContent>(again).GetData().Title);
                Assert.Equal("P1", Only<ProgramContent>(again).GetData().Name);
                Assert.Equal("Paris", Only<VariableContent>(again).Content);
                Assert.Equal("File Search", Only<FileSearchContent>(again).Text);
            });
        }

        [Fact]
        public void ANamedStateLoadsBackAndAGoneOneDropsOutOfRecentStates()
        {
            Ui.Run(() =>
            {
                using var form = Start();
                // The Recent States item is found once and kept; its drop-down is read again after
                // the loads, so this same item must show the changes.
                var recent = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "Recent States");
                form.CreateVariableContent(new VariableContentPersistData { Variable = "Kept", Content = "1" }, true);
                // The named state holds only the Kept tab; Later is added after the save, so
                // loading work must drop it.
                form.SaveState("work");
                form.CreateVariableContent(new VariableContentPersistData { Variable = "Later", Content = "2" }, true);

                recent.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "work").PerformClick();
                Assert.Equal("Kept", Only<VariableContent>(form).Variable);

                // Named states sit in the workspace folder as the name plus .briribex; removing
                // the file makes the next load of work fail.
                File.Delete(Path.Combine(GlobalVariable.DefaultWorkspaceDir, "work.briribex"));
                // If LoadState shows a DarkMessageBox, this Forms timer still ticks inside the
                // box's modal loop and closes it within about 200 ms, so the call returns.
                using (var closer = new Timer { Interval = 200 })
                {
                    closer.Tick += (s, e) => Application.OpenForms.OfType<DarkMessageBox>().ToList().ForEach(b => b.Close());
                    closer.Start();
                    form.LoadState("work");
                }
                // After the failed load, work is gone from Recent States and the tabs are left as
                // they were.
                Assert.DoesNotContain(recent.DropDownItems.OfType<ToolStripMenuItem>(), i => i.Text == "work");
                Assert.Equal("Kept", Only<VariableContent>(form).Variable);
            });
        }

        [Fact]
        public void SaveAndLoadStateUseTheFileTheDialogNamesOutsideTheWorkspaceFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "mine.briribex");
            Ui.Run(() =>
            {
                using var form = Start();
                ToolStripMenuItem Item(string text) => form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == text);
                form.CreateVariableContent(new VariableContentPersistData { Variable = "Mine", Content = "1" }, true);
                // The timer answers the Save dialog with the file path while the click waits, and
                // it is disposed once the click returns.
                using (AnswerFileDialogs(file))
                    Item("Save State…").PerformClick();
                Assert.True(File.Exists(file));
                Assert.False(File.Exists(Path.Combine(GlobalVariable.DefaultWorkspaceDir, "mine.briribex")));

                form.CreateVariableContent(new VariableContentPersistData { Variable = "Later", Content = "2" }, true);
                using (AnswerFileDialogs(file))
                    Item("Load State…").PerformClick();
                Assert.Equal("Mine", Only<VariableContent>(form).Variable);
            });
            Directory.Delete(folder, true);
        }

        /// <summary>Until disposed, types the path into each file dialog's file name box and presses Save or Open;
        /// closes the message boxes.</summary>
        private static Timer AnswerFileDialogs(string path)
        {
            // Flattens a control tree depth first, each control before its children, so boxes and
            // buttons nested in a dialog are found.
            IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The ToList snapshot lets forms close during the loop without changing the
                // collection being enumerated.
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (dialog is DarkMessageBox) dialog.Close();
                    else if (answered.Add(dialog))
                    {
                        // The exact-type check skips subclasses of ComboBox, and the editable
                        // DropDown style picks the file name box; Single fails unless exactly one
                        // control matches.
                        All(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                        // One button text covers both dialogs: Save for Save State… and Open for
                        // Load State….
                        All(dialog).OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                    }
                }
            };
            timer.Start();
            return timer;
        }
    }
}
