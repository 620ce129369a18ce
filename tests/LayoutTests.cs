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
        private static MainForm Start()
        {
            var form = new MainForm();
            form.Show();
            return form;
        }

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
                var recent = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "Recent States");
                form.CreateVariableContent(new VariableContentPersistData { Variable = "Kept", Content = "1" }, true);
                form.SaveState("work");
                form.CreateVariableContent(new VariableContentPersistData { Variable = "Later", Content = "2" }, true);

                recent.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "work").PerformClick();
                Assert.Equal("Kept", Only<VariableContent>(form).Variable);

                File.Delete(Path.Combine(GlobalVariable.DefaultWorkspaceDir, "work.briribex"));
                using (var closer = new Timer { Interval = 200 })
                {
                    closer.Tick += (s, e) => Application.OpenForms.OfType<DarkMessageBox>().ToList().ForEach(b => b.Close());
                    closer.Start();
                    form.LoadState("work");
                }
                Assert.DoesNotContain(recent.DropDownItems.OfType<ToolStripMenuItem>(), i => i.Text == "work");
                Assert.Equal("Kept", Only<VariableContent>(form).Variable);
            });
        }
    }
}
