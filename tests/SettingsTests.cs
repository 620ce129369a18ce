/*
 * Drives the program's main window through its menus and dialogs to check that settings edits are
 * kept on OK and dropped on Cancel. It also checks that Restore Default brings back both the
 * default settings and the default bookmarks. Further tests check that start-up update checks
 * fetch a script package and a newer installer from a local HTTP server, and that File Search
 * indexes, finds and cancels. Each UI test runs inside Ui.Run on the shared Windows Forms thread.
 * A modal dialog is handled by queuing the in-dialog work with BeginInvoke before the click that
 * opens it, so the work runs inside the dialog's own message loop. The update tests point the
 * program at the server through an environment variable and restore the global version-file URLs
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationClasses;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using MultiDocWebView;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using Xunit;

namespace BRIRIBEX.Tests
{
    /// <summary>
    /// These tests change GlobalVariable state and files in the app folder, so they rely on the
    /// assembly running tests one at a time.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Looks only one level down: it checks the direct drop-down items of each top-level menu,
        /// so a deeper item is not found. Single throws when the text matches no item or several,
        /// which fails the test at the lookup itself.
        /// </summary>
        private static ToolStripMenuItem MenuItem(MainForm form, string text) =>
            form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                .Single(i => i.Text == text);

        /// <summary>
        /// Depth first: direct children of type T are checked before any descendant, then each
        /// child's subtree in order. It returns null when nothing matches, and a null match accepts
        /// the first T found.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control =>
            parent.Controls.OfType<T>().FirstOrDefault(c => match == null || match(c))
            ?? parent.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

        /// <summary>Opens File › Settings… and, inside the dialog, runs <paramref name="inDialog"/> on its property grid
        /// and clicks the button named <paramref name="button"/>.</summary>
        private static void EditSettings(MainForm form, Action<PropertyGrid, SettingsForm> inDialog, string button)
        {
            // BeginInvoke only queues the lambda, so it runs once the modal dialog opened by the
            // menu click below is pumping messages. This call must come before the click, because
            // the click does not return until the dialog ends; called directly here, no
            // SettingsForm would be open and Single would throw.
            form.BeginInvoke((Action)(() =>
            {
                // Assumes exactly one settings dialog is open; none or two makes Single throw
                // inside the queued call.
                var dialog = Application.OpenForms.OfType<SettingsForm>().Single();
                inDialog(Find<PropertyGrid>(dialog), dialog);
                // The test relies on this button ending the dialog, so that PerformClick on the
                // menu item below returns and the assertions run.
                Find<Button>(dialog, b => b.Text == button).PerformClick();
            }));
            MenuItem(form, "Settings...").PerformClick();
        }

        /// <summary>
        /// Writes through the TypeDescriptor property descriptor, as the grid itself does, rather
        /// than through a typed property. An unknown name gives a null descriptor from the indexer,
        /// and the call then throws.
        /// </summary>
        private static void SetProperty(PropertyGrid grid, string name, object value) =>
            TypeDescriptor.GetProperties(grid.SelectedObject)[name].SetValue(grid.SelectedObject, value);

        [Fact]
        public void SettingsOkSavesNewTabUrlAndSearchEngineAndReloads()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Kept so the test can check that the grid shows this very object and that OK
                // later replaces it.
                var before = GlobalVariable.UserData;

                EditSettings(form, (grid, dialog) =>
                {
                    // The dialog puts the live UserData instance into its grid, not a copy.
                    Assert.Same(before, grid.SelectedObject);
                    SetProperty(grid, "DefaultURL", "https://example.org/start");
                    SetProperty(grid, "DefaultSearchEngineURL", "https://duckduckgo.com/?q=");
                }, "OK");

                // OK replaces UserData with a new instance instead of only changing the one that
                // was shown, so any reference taken before the dialog still points at the old
                // object.
                Assert.NotSame(before, GlobalVariable.UserData);
                Assert.Equal("https://example.org/start", GlobalVariable.UserData.DefaultURL);
                Assert.Equal("https://duckduckgo.com/?q=", GlobalVariable.UserData.DefaultSearchEngineURL);
                // Reads the settings file back from disk to prove that OK saved the change and did
                // not only update memory.
                var saved = ClassToJsonHelper.LoadFromFile<GlobalVariable.ConfigurationModel>(GlobalVariable.DefaultSettingFile);
                Assert.Equal("https://example.org/start", saved.DefaultURL);
                Assert.Equal("https://duckduckgo.com/?q=", saved.DefaultSearchEngineURL);

                // a new tab uses them
                var tab = form.CreateWebContent(null, null);
                // A tab created with no bookmark must open the new DefaultURL. Navigation
                // completes asynchronously, so WaitUntil pumps messages until Source matches.
                Assert.True(Ui.WaitUntil(() => tab.WebView2?.CoreWebView2?.Source == "https://example.org/start"));
                // Text with spaces is not an address, so the validator builds a search URL from
                // the newly saved engine prefix.
                Assert.StartsWith("https://duckduckgo.com/?q=", MultiDocWebView.ApplicationClasses.UrlValidators.ValidateAndCorrectUrl("plain words"));
            });
        }

        [Fact]
        public void SettingsCancelDiscardsTheEdits()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                string savedUrl = GlobalVariable.UserData.DefaultURL;

                // Cancel must leave both the in-memory settings and the saved file with the URL
                // they had before the dialog.
                EditSettings(form, (grid, dialog) => SetProperty(grid, "DefaultURL", "https://discarded.example/"), "Cancel");

                Assert.Equal(savedUrl, GlobalVariable.UserData.DefaultURL);
                Assert.Equal(savedUrl, ClassToJsonHelper.LoadFromFile<GlobalVariable.ConfigurationModel>(GlobalVariable.DefaultSettingFile).DefaultURL);
            });
        }

        [Fact]
        public void RestoreDefaultBringsBackDefaultsAndDefaultBookmarks()
        {
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Stores a non-default URL and an empty bookmark list first, so the assertions
                // below can pass only if Restore Default puts both back.
                GlobalVariable.UserData.DefaultURL = "https://example.org/start";
                GlobalVariable.SaveAndReloadConfigurationModel();
                GlobalVariable.SaveBookmarks(new System.Collections.Generic.List<MultiDocWebView.UI.BookmarkForms.BookmarkModel>());

                object shownAfterRestore = null;
                EditSettings(form, (grid, dialog) =>
                {
                    // Restore Default is pressed inside the dialog, and the grid's object is read
                    // right after it, so the test sees what the grid shows after restoring but
                    // before OK.
                    Find<Button>(dialog, b => b.Text == "Restore Default").PerformClick();
                    shownAfterRestore = grid.SelectedObject;
                }, "OK");

                var defaults = new GlobalVariable.ConfigurationModel();
                // The grid must still show an object of the same type as UserData, so the cast on
                // the next line holds and the URL can be compared.
                Assert.Same(GlobalVariable.UserData.GetType(), shownAfterRestore.GetType());
                Assert.Equal(defaults.DefaultURL, ((GlobalVariable.ConfigurationModel)shownAfterRestore).DefaultURL);
                Assert.Equal(defaults.DefaultURL, GlobalVariable.UserData.DefaultURL);
                Assert.Equal(defaults.DefaultSearchEngineURL, GlobalVariable.UserData.DefaultSearchEngineURL);
                // The bookmarks were emptied above, so finding the default entry proves the
                // restore rewrote the bookmark file.
                Assert.Contains(GlobalVariable.LoadBookmarks(), b => b.Name == "ChatGPT");
            });
        }

        /// <summary>A small update server on 127.0.0.1: the two version files name the package and the installer.</summary>
        private sealed class UpdateServer : IDisposable
        {
            /// <summary>
            /// Closed in Dispose; closing it also makes the blocking GetContext in Serve throw,
            /// which ends the serving thread.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();
            private readonly byte[] _package;
            private readonly byte[] _installer;
            /// <summary>
            /// Public and mutable: the first-start test raises it between two starts so the version
            /// file names a different installer URL.
            /// </summary>
            public string AppVersion = "1.0.0";
            public string BaseUrl { get; }

            public UpdateServer(byte[] package, byte[] installer)
            {
                _package = package;
                _installer = installer;
                // Prefixes for HttpListener must end with a slash, which this one does. The port
                // was found free just before.
                BaseUrl = $"http://127.0.0.1:{FreePort()}/";
                _listener.Prefixes.Add(BaseUrl);
                _listener.Start();
                // Serve runs on a thread-pool thread and handles one request at a time until the
                // listener closes.
                Task.Run(Serve);
            }

            private void Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext blocks until a request arrives. Once Dispose closes the listener
                    // the call throws, and returning here ends the loop.
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    string path = context.Request.Url.AbsolutePath;
                    // Each version file answers with a download URL whose path ends in a name that
                    // the two later branches match. The installer URL contains AppVersion, so a
                    // new version gives a new URL, for example app/1.0.1/briribex_installer.exe
                    // after the change from 1.0.0. Any other path gets null, which becomes a 404.
                    byte[] body = path == "/briribex_version.txt" ? Encoding.UTF8.GetBytes($"{BaseUrl}app/{AppVersion}/briribex_installer.exe")
                        : path == "/briribex_js_version.txt" ? Encoding.UTF8.GetBytes($"{BaseUrl}scripts/1/briribex_javascript.zip")
                        : path.EndsWith("/briribex_installer.exe") ? _installer
                        : path.EndsWith("/briribex_javascript.zip") ? _package : null;
                    context.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                    // Closing the response sends it; without this the client would wait for the
                    // body to end.
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose an unused loopback port. The socket is stopped at
        /// once, so the port can be taken by the HttpListener or, in the down-server test, left
        /// with nothing listening on it.
        /// </summary>
        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        /// <summary>
        /// Builds a zip in memory holding one script under CustomScripts/1.Send All, the path the
        /// first-start test later expects under CustomScriptDir.
        /// </summary>
        private static byte[] ScriptPackage()
        {
            using var memory = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the archive is disposed. The archive
            // must be disposed before ToArray, because the zip's central directory is written only
            // on dispose.
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(zip.CreateEntry("CustomScripts/1.Send All/send.js").Open()))
                writer.Write("// send");
            return memory.ToArray();
        }

        /// <summary>The installer stand-in of stubs/updateserver, compiled: it writes briribex_installer_ran.log beside itself.</summary>
        private static byte[] Installer()
        {
            // Walks up four folders from the test build folder to reach the source file under
            // stubs/updateserver.
            string source = Path.Combine(Ui.TestFolder, "..", "..", "..", "..", "stubs", "updateserver", "Installer.cs");
            // Compiled as a console application with only the core library referenced. If the
            // source needs anything more, Emit fails and the assertion below stops the test.
            var compilation = CSharpCompilation.Create("briribex_installer",
                new[] { CSharpSyntaxTree.ParseText(File.ReadAllText(source)) },
                new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) },
                new CSharpCompilationOptions(OutputKind.ConsoleApplication));
            using var output = new MemoryStream();
            Assert.True(compilation.Emit(output).Success);
            return output.ToArray();
        }

        /// <summary>
        /// The form's start-up update checks run as a task. The test waits up to 30 seconds for it
        /// and asserts that it did not fault. The caller owns the returned form.
        /// </summary>
        private static MainForm StartWithUpdateServer()
        {
            var form = new MainForm();
            form.Show();
            Assert.True(Ui.WaitUntil(() => form.UpdateChecks.IsCompleted, 30000));
            Assert.False(form.UpdateChecks.IsFaulted);
            return form;
        }

        /// <summary>
        /// Runs body with the update URL variable set, then clears the variable and restores both
        /// global version-file URLs. A start with the variable set rewrites those URLs, as the
        /// first-start test asserts.
        /// </summary>
        private static void WithUpdateUrl(string url, Action body)
        {
            string appUrl = GlobalVariable.AppVersionFileUrl, scriptsUrl = GlobalVariable.AppJavascriptVersionFileUrl;
            Environment.SetEnvironmentVariable(MainForm.UpdateUrlVariable, url);
            try { body(); }
            finally
            {
                Environment.SetEnvironmentVariable(MainForm.UpdateUrlVariable, null);
                GlobalVariable.AppVersionFileUrl = appUrl;
                GlobalVariable.AppJavascriptVersionFileUrl = scriptsUrl;
            }
        }

        [Fact]
        public void FirstStartInstallsScriptsAndANewerVersionIsDownloadedAndRunOnExit()
        {
            using var server = new UpdateServer(ScriptPackage(), Installer());
            string ranLog = Path.Combine(GlobalVariable.AppFolder(), "briribex_installer_ran.log");
            // Deleting both last-version files, the installer log and the scripts folder makes the
            // next start a first start.
            File.Delete(GlobalVariable.AppLastVersionFile);
            File.Delete(GlobalVariable.AppJavascriptLastVersionFile);
            File.Delete(ranLog);
            if (Directory.Exists(GlobalVariable.CustomScriptDir)) Directory.Delete(GlobalVariable.CustomScriptDir, true);

            WithUpdateUrl(server.BaseUrl, () => Ui.Run(() =>
            {
                // First start: the script package is unpacked and the installer URL is recorded.
                // Closing the form then runs no installer, which the check of ranLog confirms.
                var first = StartWithUpdateServer();
                Assert.Equal(server.BaseUrl + "briribex_js_version.txt", GlobalVariable.AppJavascriptVersionFileUrl);
                Assert.True(File.Exists(Path.Combine(GlobalVariable.CustomScriptDir, "1.Send All", "send.js")));
                Assert.Equal(server.BaseUrl + "app/1.0.0/briribex_installer.exe", File.ReadAllText(GlobalVariable.AppLastVersionFile));
                first.Close();
                Assert.False(File.Exists(ranLog));

                // The version file now names a URL different from the recorded one, so the second
                // start downloads the installer to AppTempDownloadPath.
                server.AppVersion = "1.0.1";
                var second = StartWithUpdateServer();
                Assert.True(File.Exists(GlobalVariable.AppTempDownloadPath));
                second.Close();
            }));

            // The installer runs only after the form has closed and outside Ui.Run, so the test
            // polls its log with SpinWait for up to 30 seconds. It also checks that the installer
            // was given the silent-install switches.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(ranLog) && File.ReadAllText(ranLog).Contains("ran with: /VERYSILENT /SUPPRESSMSGBOXES"), 30000));
            // After the run, the recorded URL is the newer one.
            Assert.Equal(server.BaseUrl + "app/1.0.1/briribex_installer.exe", File.ReadAllText(GlobalVariable.AppLastVersionFile));
        }

        [Fact]
        public void ProgramStartsWhenTheUpdateServerIsDown()
        {
            // A port that was free moments ago, with nothing listening on it, makes every update
            // request fail. The form must still open, and the settings must still load.
            WithUpdateUrl($"http://127.0.0.1:{FreePort()}/", () => Ui.Run(() =>
            {
                using var form = StartWithUpdateServer();
                Assert.True(form.Visible);
                Assert.NotNull(GlobalVariable.UserData);
            }));
        }

        private static FileSearch OpenFileSearch(MainForm form)
        {
            // Opens a File Search tab from the menu; the test then checks that this new tab became
            // the active content before returning its search control.
            MenuItem(form, "File Search").PerformClick();
            var content = form.DockPanel.Contents.OfType<FileSearchContent>().Last();
            Assert.Same(content, form.DockPanel.ActiveContent);
            return content.FileSearch;
        }

        /// <summary>
        /// StartIndexing is non-public, so it is called by reflection. The Task it returns is what
        /// the tests wait on.
        /// </summary>
        private static Task StartIndexing(FileSearch search, string folder) =>
            (Task)typeof(FileSearch).GetMethod("StartIndexing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search, new object[] { folder });

        [Fact]
        public void FileSearchIndexesAFolderAndFindsByNameAndByContent()
        {
            // A random folder under temp holds one file in a subfolder and one at its top, so a
            // total of 2 proves the indexing recursed.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "notes.txt"), "the quick banana ledger");
            File.WriteAllText(Path.Combine(folder, "alpha_report.md"), "nothing here");

            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var search = OpenFileSearch(form);
                var indexing = StartIndexing(search, folder);
                Assert.True(Ui.WaitUntil(() => indexing.IsCompleted));
                Assert.Equal("Status: Indexing complete. Total files: 2", Find<Label>(search, l => l.Text.StartsWith("Status")).Text);

                var box = Find<TextBox>(search);
                var results = Find<ListBox>(search);
                // banana appears only in the text of notes.txt, so this checks search by content.
                box.Text = "banana";
                Assert.True(Ui.WaitUntil(() => results.Items.Count == 1));
                Assert.Equal(Path.Combine(folder, "sub", "notes.txt"), results.Items[0].ToString());

                // ALPHA in capitals matches only the name alpha_report.md, so this checks that
                // name search ignores case.
                box.Text = "ALPHA";
                Assert.True(Ui.WaitUntil(() => results.Items.Count == 1 && results.Items[0].ToString().EndsWith("alpha_report.md")));
            });
        }

        [Fact]
        public void FileSearchCancelStopsAnIndexing()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // 50 folders of 100 files each, 5000 in all, so indexing is still running when Cancel
            // is clicked.
            for (int d = 0; d < 50; d++)
            {
                Directory.CreateDirectory(Path.Combine(folder, "d" + d));
                for (int f = 0; f < 100; f++)
                    File.WriteAllText(Path.Combine(folder, "d" + d, f + ".txt"), "x");
            }

            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var search = OpenFileSearch(form);
                var indexing = StartIndexing(search, folder);
                var cancel = Find<Button>(search, b => b.Text == "Cancel");
                // Cancel is enabled only while indexing runs, so this check confirms the click
                // lands mid-run.
                Assert.True(cancel.Enabled);
                cancel.PerformClick();

                Assert.True(Ui.WaitUntil(() => indexing.IsCompleted, 30000));
                // After cancelling, the status says so, Start Indexing is enabled again and Cancel
                // is disabled.
                Assert.Equal("Status: Indexing cancelled.", Find<Label>(search, l => l.Text.StartsWith("Status")).Text);
                Assert.True(Find<Button>(search, b => b.Text == "Start Indexing").Enabled);
                Assert.False(cancel.Enabled);
            });
        }
    }
}
