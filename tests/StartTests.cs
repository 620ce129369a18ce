/*
 * Checks the main window's start-up state and two window features, each test building its own
 * MainForm inside Ui.Run. First-run files must be created, Always On Top must toggle, and full
 * screen must float a document and dock it back in its place.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormStartsWithDockPanelAndFirstRunFiles()
        {
            Ui.Run(() =>
            {
                // Deleting the settings and bookmark files makes this a first run, so the asserts
                // below show that MainForm writes both.
                File.Delete(GlobalVariable.DefaultSettingFile);
                File.Delete(GlobalVariable.BRIRIBEXBookmarkFile);
                using var form = new MainForm();
                form.Show();

                Assert.Same(form, GlobalVariable.MainForm);
                // The dock panel must sit directly on the form.
                Assert.Same(form, form.DockPanel.Parent);
                Assert.NotNull(GlobalVariable.UserData);
                Assert.True(File.Exists(GlobalVariable.DefaultSettingFile));
                Assert.Contains(GlobalVariable.LoadBookmarks(), b => b.Name == "ChatGPT");
                Assert.NotNull(form.MainMenuStrip);
            });
        }

        [Fact]
        public void AlwaysOnTopTogglesTheWindowAndTheMenuCheck()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Searches only the items one level under each top menu; Single throws if the text
                // is missing or repeated.
                var item = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "Always On Top");

                // Two clicks check that the item toggles both ways and keeps its check mark in
                // step with TopMost.
                item.PerformClick();
                Assert.True(form.TopMost);
                Assert.True(item.Checked);

                item.PerformClick();
                Assert.False(form.TopMost);
                Assert.False(item.Checked);
            });
        }

        [Fact]
        public void FullScreenFloatsAContentAndDocksItBack()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var content = new DockContent { Text = "doc" };
                content.Show(form.DockPanel, DockState.Document);
                // A second document in the same pane, after the first, lets the test check both
                // the order and which page shows after docking back.
                var next = new DockContent { Text = "next" };
                next.Show(form.DockPanel, DockState.Document);
                content.Activate();
                // Kept to check that the content returns to this same pane rather than to a new
                // one.
                var pane = content.DockHandler.Pane;

                // ToggleFullScreen returns true each time it switches; the first call floats the
                // content.
                Assert.True(FullScreenHelper.ToggleFullScreen(content));
                Assert.True(FullScreenHelper.IsFullScreen(content));
                Assert.Equal(DockState.Float, content.DockHandler.DockState);

                Assert.True(FullScreenHelper.ToggleFullScreen(content));
                Assert.False(FullScreenHelper.IsFullScreen(content));
                Assert.Equal(DockState.Document, content.DockHandler.DockState);
                Assert.Same(pane, content.DockHandler.Pane);
                // back in its place before the next tab, and its page is the one shown
                Assert.Equal(0, pane.Contents.IndexOf(content));
                Assert.True(content.Visible);
                Assert.False(next.Visible);
            });
        }
    }
}
