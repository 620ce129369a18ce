using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationClasses;
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.GPT;
using MultiDocWebView.UI.ExportForms;
using MultiDocWebView.UI.ProfileForms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class WebTests
    {
        public WebTests()
        {
            GlobalVariable.InitializeConfigurationModel();
        }

        [Fact]
        public void UrlBoxTextKeepsASchemeAddsHttpsToAnAddressAndSearchesWords()
        {
            Assert.Equal("http://example.com/a", UrlValidators.ValidateAndCorrectUrl("http://example.com/a"));
            Assert.Equal("https://example.com/a?b=1", UrlValidators.ValidateAndCorrectUrl(" example.com/a?b=1 "));
            Assert.Equal(GlobalVariable.UserData.DefaultSearchEngineURL + "what%20is%203.5",
                UrlValidators.ValidateAndCorrectUrl("what is 3.5"));
            Assert.Equal(GlobalVariable.UserData.DefaultSearchEngineURL + "v1.2", UrlValidators.ValidateAndCorrectUrl("v1.2"));
        }

        [Fact]
        public void WebScriptFoldersListTheirJsFilesInNameOrder()
        {
            var folder = GlobalVariable.CustomWebScriptPostEventDir;
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "b.js"), "b();");
            File.WriteAllText(Path.Combine(folder, "a.js"), "a();");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a script");
            File.WriteAllText(Path.Combine(folder, "sub", "c.js"), "c();");

            var scripts = ExternalJavaScript.GetAllExternalJavaScripts(folder);

            Assert.Equal(new[] { "a.js", "b.js" }, scripts.Select(s => s.FileName));
            Assert.Equal(new[] { "a();", "b();" }, scripts.Select(s => s.Script));
            Assert.Empty(ExternalJavaScript.GetAllExternalJavaScripts(Path.Combine(folder, "missing")));
            Directory.Delete(Path.Combine(GlobalVariable.AppFolder(), "CustomWebScripts"), true);
        }

        [Fact]
        public void DownloadCodeFilesWritesThePagesCodeBlocksUnderExportPath()
        {
            Ui.Run(() =>
            {
                using var host = new Form();
                var webView = new WebView2 { Dock = DockStyle.Fill };
                host.Controls.Add(webView);
                host.Show();
                var init = webView.EnsureCoreWebView2Async();
                Assert.True(Ui.WaitUntil(() => init.IsCompleted));

                string asked = null;
                webView.CoreWebView2.ScriptResponder = script =>
                {
                    asked = script;
                    return "[{\"language\":\"python\",\"code\":\"print('hi')\\n\"},{\"language\":\"\",\"code\":\"plain\"},{\"language\":\"js\",\"code\":\"  \"}]";
                };
                var before = Directory.Exists(GlobalVariable.ExportPath) ? Directory.GetDirectories(GlobalVariable.ExportPath) : new string[0];

                using var form = new ExportFileForm();
                var download = form.StartDownloadDeepSeekCodeAsync(true, webView);
                Assert.True(Ui.WaitUntil(() => download.IsCompleted));
                download.GetAwaiter().GetResult();

                Assert.Contains("querySelectorAll('pre')", asked);
                Assert.Contains("if (true)", asked);
                var folder = Assert.Single(Directory.GetDirectories(GlobalVariable.ExportPath).Except(before));
                var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(new[] { "code_01.py", "code_02.txt" }, files);
                Assert.Equal("print('hi')", File.ReadAllText(Path.Combine(folder, "code_01.py")).TrimEnd());
                var list = form.Controls.OfType<ListView>().Single();
                Assert.Equal(new[] { "code_01.py", "code_02.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            });
        }

        [Fact]
        public void ProfileManagerAddsAValidProfileAndHandsItBack()
        {
            Ui.Run(() =>
            {
                File.Delete(GlobalVariable.BRIRIBEXProfileFile);
                using var form = new ManageProfileForm("Profile1");
                form.Show();
                form.Controls.Find("textBoxName", false).Single().Text = "Work 2";
                ((Button)form.Controls.Find("buttonAdd", false).Single()).PerformClick();
                ((Button)form.Controls.Find("buttonOk", false).Single()).PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Work 2", form.SelectedProfile.Name);
                Assert.Equal(new[] { "Profile1", "Work 2" }, GlobalVariable.LoadProfiles().Select(p => p.Name));
            });
        }
    }
}
