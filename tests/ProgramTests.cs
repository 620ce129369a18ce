using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MultiDocWebView;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.ProgramForms;
using WinformsUI.TitleBar;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ProgramTests
    {
        private static List<string> Suggestions(CodeCompletePopupForm popup) =>
            popup.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToList();

        [Fact]
        public void CodeCompletionOffersWordsOfTheBoxAndKeywordsAndInsertsTheChosenOne()
        {
            Ui.Run(() =>
            {
                using var form = new Form();
                var box = new RichTextBox { Dock = DockStyle.Fill, Text = "MessageBox.Show(\"hi\");\nMes" };
                form.Controls.Add(box);
                form.Show();
                var popup = new CodeCompletePopupForm(box);
                box.SelectionStart = box.TextLength;

                popup.ShowSuggestions("Mes");
                Assert.True(popup.Visible);
                Assert.Equal(new[] { "MessageBox" }, Suggestions(popup));
                popup.InsertSelectedSuggestion();
                Assert.Equal("MessageBox.Show(\"hi\");\nMessageBox", box.Text);
                Assert.False(popup.Visible);

                // C#'s keywords from Roslyn; Down picks the next one
                box.AppendText(" pr");
                box.SelectionStart = box.TextLength;
                popup.ShowSuggestions("pr");
                Assert.Equal(new[] { "private", "property", "protected" }, Suggestions(popup));
                popup.SelectNext();
                popup.SelectNext();
                popup.SelectPrevious();
                popup.InsertSelectedSuggestion();
                Assert.EndsWith("MessageBox property", box.Text);
            });
        }

        [Fact]
        public void CodeCompletionCompletesTheWordAfterTheDotAndHidesWhenNothingMatches()
        {
            Ui.Run(() =>
            {
                using var form = new Form();
                var box = new RichTextBox { Dock = DockStyle.Fill, Text = "Console.WriteLine();\nConsole.Wri" };
                form.Controls.Add(box);
                form.Show();
                var popup = new CodeCompletePopupForm(box);
                box.SelectionStart = box.TextLength;

                popup.ShowSuggestions("Console.Wri");
                Assert.Equal(new[] { "WriteLine" }, Suggestions(popup));
                popup.InsertSelectedSuggestion();
                Assert.EndsWith("\nConsole.WriteLine", box.Text);

                popup.ShowSuggestions("Zq");
                Assert.False(popup.Visible);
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

                tabs.ShowTab(1);
                Assert.Equal(new[] { chat, instruction, other }, tabs.TabPages.Cast<TabPage>());
            });
        }

        [Fact]
        public void ProgramFormEditsAProgramAndOffersTheExistingTags()
        {
            Ui.Run(() =>
            {
                var program = new ProgramModel { Name = "Hello", Code = "class A {}", Library = "", TagName = "Tools" };
                using var form = new ProgramForm(program, new HashSet<string> { "Tools", "Web" });
                form.Show();
                var name = (TextBox)form.Controls.Find("textBoxName", true).Single();
                var code = (TextBox)form.Controls.Find("textBoxCode", true).Single();
                var tag = (ComboBox)form.Controls.Find("comboBoxTag", true).Single();
                Assert.Equal("Hello", name.Text);
                Assert.Equal(new[] { "Tools", "Web" }, tag.Items.Cast<string>());

                name.Text = "Hello2";
                code.Text = "public class B { public void Main() {} }";
                tag.Text = "Web";
                ((Button)form.Controls.Find("btnOK", true).Single()).PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Hello2", form.Program.Name);
                Assert.Equal("public class B { public void Main() {} }", form.Program.Code);
                Assert.Equal("Web", form.Program.TagName);
            });
        }

        [Fact]
        public void ProgramFormWithoutANameSaysSoAndStaysOpen()
        {
            Ui.Run(() =>
            {
                using var form = new ProgramForm(null, new HashSet<string>());
                form.Show();
                string caption = null;
                var closer = new Timer { Interval = 50 };
                closer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.OfType<DarkMessageBox>().FirstOrDefault();
                    if (box == null) return;
                    caption = box.Text;
                    box.Close();
                    closer.Stop();
                };
                closer.Start();

                ((Button)form.Controls.Find("btnOK", true).Single()).PerformClick();

                Assert.Equal("Missing Name", caption);
                Assert.Null(form.Program);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.True(form.Visible);
            });
        }
    }
}
