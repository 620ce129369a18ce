/*
 * Exercises the browser side end to end. This covers URL text correction, web script folders,
 * export of a page's code blocks, the profile dialog and its colour picker, and WebContent as
 * MainForm creates it: navigation, bookmarks, profile switching, the tab menu, full screen,
 * injected scripts, popups, page messages, suspension and compact mode. The web view used here
 * lets tests answer scripts through ScriptResponder, read what ran through ExecutedScripts and
 * DocumentCreatedScripts, and raise events such as RaiseNewWindowRequested and
 * RaiseWebMessageReceived. Private fields and protected handlers are reached by reflection. Modal
 * dialogs are answered from a forms timer that ticks inside their message loop.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationClasses;
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.GPT;
using MultiDocWebView.EventProcessing;
using MultiDocWebView.UI.BookmarkForms;
using MultiDocWebView.UI.ExportForms;
using MultiDocWebView.UI.ProfileForms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class WebTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the configuration is loaded before every
        /// test, including the validator tests that never start a MainForm.
        /// </summary>
        public WebTests()
        {
            GlobalVariable.InitializeConfigurationModel();
        }

        [Fact]
        public void UrlBoxTextKeepsASchemeAddsHttpsToAnAddressAndSearchesWords()
        {
            // A URL that has a scheme is kept as it is; one without a scheme is trimmed and gets
            // https.
            Assert.Equal("http://example.com/a", UrlValidators.ValidateAndCorrectUrl("http://example.com/a"));
            Assert.Equal("https://example.com/a?b=1", UrlValidators.ValidateAndCorrectUrl(" example.com/a?b=1 "));
            // Words with spaces become a search with each space encoded as %20. v1.2 has a dot but
            // is still treated as words and searched.
            Assert.Equal(GlobalVariable.UserData.DefaultSearchEngineURL + "what%20is%203.5",
                UrlValidators.ValidateAndCorrectUrl("what is 3.5"));
            Assert.Equal(GlobalVariable.UserData.DefaultSearchEngineURL + "v1.2", UrlValidators.ValidateAndCorrectUrl("v1.2"));
        }

        [Fact]
        public void WebScriptFoldersListTheirJsFilesInNameOrder()
        {
            // The post-event folder gets two scripts written out of name order, a non-.js file and
            // a script in a subfolder. Only the top-level .js files come back, sorted by name:
            // a.js, then b.js.
            var folder = GlobalVariable.CustomWebScriptPostEventDir;
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "b.js"), "b();");
            File.WriteAllText(Path.Combine(folder, "a.js"), "a();");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a script");
            File.WriteAllText(Path.Combine(folder, "sub", "c.js"), "c();");

            var scripts = ExternalJavaScript.GetAllExternalJavaScripts(folder);

            Assert.Equal(new[] { "a.js", "b.js" }, scripts.Select(s => s.FileName));
            Assert.Equal(new[] { "a();", "b();" }, scripts.Select(s => s.Script));
            // A folder that does not exist gives an empty list, not an exception.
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
                // CoreWebView2 is usable only after EnsureCoreWebView2Async finishes, so the test
                // pumps messages until it does.
                var init = webView.EnsureCoreWebView2Async();
                Assert.True(Ui.WaitUntil(() => init.IsCompleted));

                string asked = null;
                // The responder records the script it was asked to run. It answers with JSON for
                // three blocks: one tagged python, one with an empty language, and one whose code
                // is only spaces.
                webView.CoreWebView2.ScriptResponder = script =>
                {
                    asked = script;
                    return "[{\"language\":\"python\",\"code\":\"print('hi')\\n\"},{\"language\":\"\",\"code\":\"plain\"},{\"language\":\"js\",\"code\":\"  \"}]";
                };
                // Export folders that already exist are noted, so the single folder this run adds
                // can be picked out with Except.
                var before = Directory.Exists(GlobalVariable.ExportPath) ? Directory.GetDirectories(GlobalVariable.ExportPath) : new string[0];

                using var form = new ExportFileForm();
                // The true flag shows up in the script sent to the page as if (true). The later
                // test contrasts this with if (false) from the All entry.
                var download = form.StartDownloadDeepSeekCodeAsync(true, webView);
                Assert.True(Ui.WaitUntil(() => download.IsCompleted));
                // GetResult rethrows any exception from the download, which checking IsCompleted
                // alone would hide.
                download.GetAwaiter().GetResult();

                Assert.Contains("querySelectorAll('pre')", asked);
                Assert.Contains("if (true)", asked);
                var folder = Assert.Single(Directory.GetDirectories(GlobalVariable.ExportPath).Except(before));
                var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                // Only two files are written: the python block becomes code_01.py, the block with
                // no language becomes code_02.txt, and the block of spaces is skipped. The list
                // view shows the same two names.
                Assert.Equal(new[] { "code_01.py", "code_02.txt" }, files);
                // TrimEnd allows for the trailing newline the block's code carries.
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
                // Without a profile file, the list holds only what the form starts with plus this
                // test's add.
                File.Delete(GlobalVariable.BRIRIBEXProfileFile);
                using var form = new ManageProfileForm("Profile1");
                form.Show();
                form.Controls.Find("textBoxName", false).Single().Text = "Work 2";
                ((Button)form.Controls.Find("buttonAdd", false).Single()).PerformClick();
                ((Button)form.Controls.Find("buttonOk", false).Single()).PerformClick();

                // OK closes the form with DialogResult.OK and hands back the added profile through
                // SelectedProfile.
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Work 2", form.SelectedProfile.Name);
                Assert.Equal(new[] { "Profile1", "Work 2" }, GlobalVariable.LoadProfiles().Select(p => p.Name));
            });
        }

        // Clicks what opens a modal T, lets the user act in the shown T, then answers it with OK
        private static void InDialog<T>(System.Action click, System.Action<T> use) where T : Form
        {
            // An exception thrown inside use is kept here and rethrown on the test's own call path
            // once click returns. Even when use fails, the dialog is still answered with OK.
            System.Exception failed = null;
            // A forms timer ticks on the UI thread, so it also fires inside the modal loop that
            // click starts. Every 30 ms it looks for a visible dialog of type T.
            using var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Stopped before use runs, so a later tick cannot act on the same dialog a second
                // time.
                timer.Stop();
                try { use(dialog); } catch (System.Exception ex) { failed = ex; }
                // Setting DialogResult on a modal form closes it, which lets click return.
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();
            click();
            if (failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
        }

        [Fact]
        public void ProfileManagerShowsAllOfAMessageWhoseLineNearlyFillsTheBox()
        {
            Ui.Run(() =>
            {
                File.Delete(GlobalVariable.BRIRIBEXProfileFile);
                using var form = new ManageProfileForm("Profile1");
                form.Show();
                // Types a name and presses Add, expecting a message box; said receives that box's
                // only label.
                void Add(string name, System.Action<Label> said)
                {
                    form.Controls.Find("textBoxName", false).Single().Text = name;
                    InDialog<DarkMessageBox>(((Button)form.Controls.Find("buttonAdd", false).Single()).PerformClick,
                        box => said(box.Controls.OfType<Label>().Single()));
                }
                // Measures the height text wraps to at a given width, using the label's font.
                float Height(Label label, string text, int width)
                {
                    using var graphics = label.CreateGraphics();
                    return graphics.MeasureString(text, label.Font, width).Height;
                }

                // A name that makes the "already exists" line fit the label's width but not the width it draws in
                string name = null;
                // Grows a run of w characters from 1 to 200 letters. It takes the first run that
                // makes the duplicate message, with the run put in the name's place, wrap taller
                // at the label's width minus its padding than at its full width. Such a name fits
                // the label's width but not the width it draws in.
                Add("Profile1", label => name = Enumerable.Range(1, 200).Select(n => new string('w', n)).FirstOrDefault(n =>
                    Height(label, label.Text.Replace("Profile1", n), label.Width) <
                    Height(label, label.Text.Replace("Profile1", n), label.Width - label.Padding.Horizontal)));
                Assert.NotNull(name);
                // The first add of that name must show no message box. If one does show, the test
                // fails with its text.
                Add(name, label => Assert.Fail("added: " + label.Text));
                string shown = null;
                // Adding the same name again gives the duplicate message. Measured at the inner
                // width, its text must fit in the label's height, so no line is cut off.
                Add(name, label =>
                {
                    shown = label.Text;
                    Assert.InRange(Height(label, label.Text, label.Width - label.Padding.Horizontal), 0, label.Height);
                });
                Assert.Equal($"A profile named '{name}' already exists.", shown);
            });
        }

        [Fact]
        public void ProfileColorPickerPicksTheColorItDrawsMarksItThereAgainAndTakesATypedHexCode()
        {
            Ui.Run(() =>
            {
                File.Delete(GlobalVariable.BRIRIBEXProfileFile);
                using var form = new ManageProfileForm("Profile1");
                form.Show();
                var colorButton = (Button)form.Controls.Find("buttonColor", false).Single();
                // Reads a private field of the colour dialog by name. A wrong name makes GetField
                // return null, and the call then throws.
                T Field<T>(DarkColorDialog dialog, string name) =>
                    (T)typeof(DarkColorDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // Calls the protected OnMouseDown and then OnMouseUp with the left button at (x,
                // y), so the dialog's mouse handlers run as for a click without moving the real
                // cursor.
                void Click(Control control, int x, int y)
                {
                    foreach (var handler in new[] { "OnMouseDown", "OnMouseUp" })
                        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
                }
                // Allows up to 3 per channel between the expected and actual colours, ignoring
                // alpha.
                void Near(System.Drawing.Color expected, System.Drawing.Color actual)
                {
                    Assert.True(System.Math.Abs(expected.R - actual.R) <= 3 && System.Math.Abs(expected.G - actual.G) <= 3 &&
                                System.Math.Abs(expected.B - actual.B) <= 3, $"{expected} != {actual}");
                }

                // Full brightness, then a click low in the area takes the dark color drawn there
                var picked = System.Drawing.Color.Empty;
                InDialog<DarkColorDialog>(colorButton.PerformClick, dialog =>
                {
                    var area = Field<Panel>(dialog, "colorPanel");
                    // The colour area is drawn to a bitmap before any click, so the expected pixel
                    // is what was on screen at that point.
                    using var drawn = new System.Drawing.Bitmap(area.Width, area.Height);
                    area.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, area.Width, area.Height));
                    var bar = Field<Panel>(dialog, "brightnessPanel");
                    // A click at the right end of the brightness bar sets full brightness before
                    // the area is clicked low at (100, 230).
                    Click(bar, bar.Width - 1, bar.Height / 2);
                    Click(area, 100, 230);
                    picked = dialog.SelectedColor;
                    // The picked colour must match the pixel drawn at that same point.
                    Near(drawn.GetPixel(100, 230), picked);
                });
                // Closing with OK saved the colour into the first profile.
                Assert.Equal(picked, GlobalVariable.LoadProfiles()[0].Color);

                // Opened again on that color, the marker is where it was picked and a click on the brightness knob keeps it;
                // a hex code typed key by key stays as typed
                InDialog<DarkColorDialog>(colorButton.PerformClick, dialog =>
                {
                    var marker = Field<System.Drawing.Point>(dialog, "selectedPoint");
                    // The marker must lie within 8 pixels of the point clicked the first time,
                    // (100, 230).
                    Assert.InRange(marker.X, 92, 108);   // inside the marker's ring
                    Assert.InRange(marker.Y, 222, 238);
                    var bar = Field<Panel>(dialog, "brightnessPanel");
                    // brightness is read as a fraction of the bar's width. Clicking at that x sets
                    // the same brightness, so the colour must stay near the picked one.
                    Click(bar, (int)(Field<float>(dialog, "brightness") * bar.Width), bar.Height / 2);
                    Near(picked, dialog.SelectedColor);

                    var hex = Field<TextBox>(dialog, "hexTextBox");
                    hex.Focus();
                    hex.SelectAll();
                    // Replaces the selection one character at a time, as typing does, so any
                    // rewrite of the box on each change would show in the final text.
                    foreach (var key in "#123456")
                        hex.SelectedText = key.ToString();
                    Assert.Equal("#123456", hex.Text);
                });
                // Compared through ToArgb, so only the colour values count and not how the Color
                // was made.
                Assert.Equal(System.Drawing.Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), GlobalVariable.LoadProfiles()[0].Color.ToArgb());
            });
        }

        // ---- the jobs, through WebContent as MainForm makes it ----

        private static MainForm StartMainForm()
        {
            // The caller disposes the form; the tests do so through using.
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Follows a path of menu texts down the drop-downs, comparing with ampersand mnemonics
        /// removed. Single throws when a step matches no item or several.
        /// </summary>
        private static ToolStripMenuItem MenuItem(ToolStrip strip, params string[] path)
        {
            var items = strip.Items;
            ToolStripMenuItem item = null;
            foreach (var text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == text);
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Reads a private WebContent field by name; as T gives null when the value is not a T.
        /// </summary>
        private static T Part<T>(WebContent tab, string name) where T : class
        {
            return typeof(WebContent).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab) as T;
        }

        /// <summary>
        /// Invokes the protected OnKeyDown, so the control's KeyDown handling runs without a real
        /// key press.
        /// </summary>
        private static void Press(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        private static WebContent OpenTab(MainForm form, BookmarkModel bookmark = null)
        {
            // Creates the tab through MainForm with no parent argument, then waits for its first
            // page.
            return Loaded(form.CreateWebContent(bookmark, null));
        }

        // (a tab closed before its web view is made shows "Failed to initialize browser")
        private static WebContent Loaded(WebContent tab)
        {
            // Waits for a Source that starts with http; the null-conditionals cover the time
            // before the web view and its core exist.
            Assert.True(Ui.WaitUntil(() => tab.WebView2?.CoreWebView2?.Source?.StartsWith("http") == true));
            return tab;
        }

        [Fact]
        public void NewTabOpensTheDefaultUrlAndItsBarNavigates()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                // New Tab from the File menu opens the one tab here on the default URL.
                MenuItem(form.MainMenuStrip, "File", "New Tab").PerformClick();
                var tab = form.DockPanel.Contents.OfType<WebContent>().Single();
                Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2?.Source == GlobalVariable.UserData.DefaultURL));
                var core = tab.WebView2.CoreWebView2;
                Assert.Equal("chat.openai.com", tab.TabText);

                var urlBox = tab.Controls.Find("comboBoxUrl", true).Single();
                urlBox.Text = "www.example.org/page";
                // Enter in the URL box applies the same correction as the validator: https is
                // added, and the box then shows the full URL.
                Press(urlBox, Keys.Enter);
                Assert.True(Ui.WaitUntil(() => core.Source == "https://www.example.org/page"));
                Assert.Equal("example.org", tab.TabText);
                Assert.Equal("https://www.example.org/page", urlBox.Text);
                // Words go to the search engine with %20 in place of the space.
                urlBox.Text = "mono winforms";
                Press(urlBox, Keys.Enter);
                Assert.True(Ui.WaitUntil(() => core.Source == GlobalVariable.UserData.DefaultSearchEngineURL + "mono%20winforms"));

                ((Button)tab.Controls.Find("buttonBack", true).Single()).PerformClick();
                Assert.True(Ui.WaitUntil(() => core.Source == "https://www.example.org/page"));
                ((Button)tab.Controls.Find("buttonForward", true).Single()).PerformClick();
                Assert.True(Ui.WaitUntil(() => core.Source.StartsWith(GlobalVariable.UserData.DefaultSearchEngineURL)));

                // The handler is added just before Refresh, so only the reload is counted.
                var reloads = 0;
                core.NavigationStarting += (s, e) => reloads++;
                ((Button)tab.Controls.Find("buttonRefresh", true).Single()).PerformClick();
                Assert.True(Ui.WaitUntil(() => reloads == 1));

                // Home with no New Chat script for the site: the site's root
                ((Button)tab.Controls.Find("buttonHome", true).Single()).PerformClick();
                // With no New Chat script for the current site, Home goes to the root of the
                // search page's host.
                Assert.True(Ui.WaitUntil(() => core.Source == "https://www.google.com/"));
            });
        }

        [Fact]
        public void BookmarksOpenFromTheTabsButtonAndTheMainMenuGroupedByTag()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                // Three bookmarks: one with no tag, and two under the tag Work, one of which opens
                // in profile Work 2.
                GlobalVariable.SaveBookmarks(new List<BookmarkModel>
                {
                    new BookmarkModel { Name = "Plain", Url = "https://plain.example/", TagName = "" },
                    new BookmarkModel { Name = "Qwen", Url = "https://chat.qwen.ai/", TagName = "Work" },
                    new BookmarkModel { Name = "Claude", Url = "https://claude.ai/new", TagName = "Work", Profile = "Work 2" },
                });
                var tab = OpenTab(form);

                ((Button)tab.Controls.Find("buttonBookmark", true).Single()).PerformClick();
                var bookmarkMenu = Part<ContextMenuStrip>(tab, "contextMenuStripBookmark");
                // The menu shown by the button is hidden again; its items are then checked and
                // clicked while closed.
                bookmarkMenu.Hide();
                // The untagged bookmark is listed by name at the top level, and the tag becomes a
                // submenu.
                Assert.Equal(new[] { "Plain", "Work" }, bookmarkMenu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // A bookmark picked from the tab's menu navigates this same tab.
                MenuItem(bookmarkMenu, "Work", "Qwen").PerformClick();
                Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2.Source == "https://chat.qwen.ai/"));

                var bookmarks = MenuItem(form.MainMenuStrip, "Bookmarks");
                bookmarks.ShowDropDown();
                bookmarks.HideDropDown();
                MenuItem(form.MainMenuStrip, "Bookmarks", "Work", "Claude").PerformClick();
                // A bookmark picked from the main menu opens a new tab, and the bookmark's profile
                // sets the web view's user data folder under DefaultWebProfileDir.
                var claude = form.DockPanel.Contents.OfType<WebContent>().Last();
                Assert.NotSame(tab, claude);
                Assert.True(Ui.WaitUntil(() => claude.WebView2.CoreWebView2?.Source == "https://claude.ai/new"));
                Assert.Equal(Path.Combine(GlobalVariable.DefaultWebProfileDir, "Work 2"), claude.WebView2.CoreWebView2.Environment.UserDataFolder);
            });
        }

        [Fact]
        public void TheProfileButtonMovesTheTabToANewWebViewInThatProfile()
        {
            Ui.Run(() =>
            {
                // Without a profile file, Work 2 is a new profile for this test.
                File.Delete(GlobalVariable.BRIRIBEXProfileFile);
                using var form = StartMainForm();
                var tab = OpenTab(form);
                var oldView = tab.WebView2;
                var url = oldView.CoreWebView2.Source;

                // The dialog is modal: pick a new profile in it once it shows
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<ManageProfileForm>().FirstOrDefault();
                    if (dialog == null || !dialog.Visible) return;
                    timer.Stop();
                    dialog.Controls.Find("textBoxName", false).Single().Text = "Work 2";
                    ((Button)dialog.Controls.Find("buttonAdd", false).Single()).PerformClick();
                    ((Button)dialog.Controls.Find("buttonOk", false).Single()).PerformClick();
                };
                timer.Start();
                var button = (Button)tab.Controls.Find("buttonProfile", true).Single();
                button.PerformClick();
                // Disposed only after the click has returned, because the timer must keep ticking
                // while the dialog is open.
                timer.Dispose();

                // The tab keeps its URL but gets a new web view. The old view is disposed, and the
                // new one uses the Work 2 folder, which now exists on disk.
                Assert.True(Ui.WaitUntil(() => tab.WebView2?.CoreWebView2?.Source == url));
                Assert.NotSame(oldView, tab.WebView2);
                Assert.True(oldView.IsDisposed);
                var folder = Path.Combine(GlobalVariable.DefaultWebProfileDir, "Work 2");
                Assert.Equal(folder, tab.WebView2.CoreWebView2.Environment.UserDataFolder);
                Assert.True(Directory.Exists(folder));
                Assert.Equal("Work 2", tab.ProfileName);
                // The button shows the profile's first letter on the profile's colour.
                Assert.Equal("W", button.Text);
                Assert.Equal(GlobalVariable.LoadProfiles().Single(p => p.Name == "Work 2").Color.ToArgb(), button.BackColor.ToArgb());
            });
        }

        [Fact]
        public void AnInitializedEnhancedWebViewRefusesAnotherProfileAndKeepsItsOwn()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var first = Path.Combine(GlobalVariable.DefaultWebProfileDir, "Enhanced 1");
                // A web view created directly with a profile folder, outside any tab.
                var view = new MultiDocWebView.Controls.EnhancedWebView2 { UserProfileFolder = first };
                form.Controls.Add(view);
                var initializing = view.InitializeAsync();
                Assert.True(Ui.WaitUntil(() => initializing.IsCompleted));

                var switching = view.SwitchProfileAsync(Path.Combine(GlobalVariable.DefaultWebProfileDir, "Enhanced 2"));
                Assert.True(Ui.WaitUntil(() => switching.IsCompleted));
                // Once the view is initialised, switching profile faults the task with
                // InvalidOperationException. The view keeps its folder, its environment and its
                // initialised state.
                Assert.IsType<System.InvalidOperationException>(switching.Exception?.InnerException);
                Assert.Equal(first, view.UserProfileFolder);
                Assert.Equal(first, view.CoreWebView2.Environment.UserDataFolder);
                Assert.True(view.IsInitialized);
            });
        }

        [Fact]
        public void TheTabMenuOpensDuplicatesAndClosesTabsAndCtrlF4ClosesOne()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                // Lists the tabs in the dock panel's order, read again on each call.
                WebContent[] Tabs() => form.DockPanel.Contents.OfType<WebContent>().ToArray();
                var first = OpenTab(form);
                // Setting Url navigates the tab.
                first.Url = "https://example.org/one";
                Assert.True(Ui.WaitUntil(() => first.WebView2.CoreWebView2.Source == "https://example.org/one"));

                // New Tab on the tab menu adds a tab on the default URL. Duplicate Tab, used after
                // first is activated, copies first's URL and profile.
                MenuItem(first.TabPageContextMenuStrip, "New Tab").PerformClick();
                var second = Loaded(Tabs()[1]);
                Assert.Equal(GlobalVariable.UserData.DefaultURL, second.Url);
                first.Activate();
                MenuItem(first.TabPageContextMenuStrip, "Duplicate Tab").PerformClick();
                Assert.Equal(3, Tabs().Length);
                Assert.Equal("https://example.org/one", Loaded(Tabs()[2]).Url);
                Assert.Equal(first.ProfileName, Tabs()[2].ProfileName);

                // The menu is reached through first while second is active. The result shows the
                // close commands act on the active tab: only the third tab goes, and then every
                // tab except second.
                second.Activate();
                MenuItem(first.TabPageContextMenuStrip, "Close Tabs to the Right").PerformClick();
                Assert.Equal(new[] { first, second }, Tabs());
                MenuItem(first.TabPageContextMenuStrip, "Close Other Tabs").PerformClick();
                Assert.Equal(new[] { second }, Tabs());

                MenuItem(second.TabPageContextMenuStrip, "New Tab").PerformClick();
                // Ctrl+F4 on the new tab closes only that tab.
                Press(Loaded(Tabs()[1]), Keys.Control | Keys.F4);
                Assert.Equal(new[] { second }, Tabs());
                MenuItem(second.TabPageContextMenuStrip, "Close Tab").PerformClick();
                Assert.Empty(Tabs());
            });
        }

        [Fact]
        public void ClosingTheFirstOfTwoTabsFromItsTabMenuShowsTheOther()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var first = OpenTab(form);
                var second = OpenTab(form);
                first.Activate();

                // Closing the active first tab must show the other tab's page and make it the
                // active content.
                MenuItem(first.TabPageContextMenuStrip, "Close Tab").PerformClick();

                Assert.True(second.Visible);
                Assert.Same(second, form.DockPanel.ActiveContent);
            });
        }

        [Fact]
        public void FullScreenWithTheTabsButtonAndWithF11()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var tab = OpenTab(form);
                var button = (Button)tab.Controls.Find("buttonFullScreen", true).Single();

                // The button floats the tab in a window with the bounds of the screen the form is
                // on. A second press docks it back as a document and disposes that window.
                button.PerformClick();
                Assert.True(FullScreenHelper.IsFullScreen(tab));
                var window = tab.DockHandler.FloatPane.FloatWindow;
                Assert.Equal(Screen.FromControl(form).Bounds, window.Bounds);
                Assert.True(tab.Visible);

                button.PerformClick();
                Assert.False(FullScreenHelper.IsFullScreen(tab));
                Assert.Equal(DockState.Document, tab.DockState);
                Assert.True(window.IsDisposed);

                // F11 on the tab toggles full screen in the same way.
                Press(tab, Keys.F11);
                Assert.True(FullScreenHelper.IsFullScreen(tab));
                Press(tab, Keys.F11);
                Assert.Equal(DockState.Document, tab.DockState);
            });
        }

        [Fact]
        public void DownloadCodeFilesFromTheMoreMenuAndThePagesContextMenu()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var tab = OpenTab(form);
                var asked = new List<string>();
                // The responder answers only the code-block script and records it; any other
                // script gets the JSON null.
                tab.WebView2.CoreWebView2.ScriptResponder = script =>
                {
                    if (!script.Contains("querySelectorAll('pre')")) return "null";
                    asked.Add(script);
                    return "[{\"language\":\"python\",\"code\":\"print(1)\"}]";
                };
                ExportFileForm Shown() => Application.OpenForms.OfType<ExportFileForm>().FirstOrDefault();

                // The More menu item is a private field. Its click opens the export form for the
                // last answer and sends if (true).
                Part<ToolStripMenuItem>(tab, "downloadLastChatFilesStripMenuItem").PerformClick();
                Assert.True(Ui.WaitUntil(() => Shown() != null));
                Assert.Contains("if (true)", asked.Single());
                Assert.Equal("code_01.py", Shown().Controls.OfType<ListView>().Single().Items[0].Text);
                Shown().Close();

                // Raises the page's context menu. The inspect and more-tools items are removed,
                // and from the fifth item on come the two download entries and then an item with
                // no label.
                var menu = tab.WebView2.CoreWebView2.RaiseContextMenuRequested();
                Assert.DoesNotContain(menu.MenuItems, i => i.Name == "inspectElement" || i.Name == "moreTools");
                Assert.Equal(new[] { "Download Code Files", "Download All Code Files", null },
                    menu.MenuItems.Skip(4).Take(3).Select(i => i.Label));
                // Index 5 is Download All Code Files; it sends if (false).
                menu.MenuItems[5].RaiseCustomItemSelected();
                Assert.True(Ui.WaitUntil(() => Shown() != null));
                Assert.Contains("if (false)", asked.Last());
                Shown().Close();
            });
        }

        [Fact]
        public void CustomWebScriptsRunAtStartBeforeAndAfterEachNavigation()
        {
            Ui.Run(() =>
            {
                // One script per event folder: at document creation, before navigation and after
                // navigation.
                foreach (var (dir, script) in new[] { (GlobalVariable.CustomWebScriptInitEventDir, "/*INIT*/"),
                    (GlobalVariable.CustomWebScriptPreEventDir, "/*PRE*/"), (GlobalVariable.CustomWebScriptPostEventDir, "/*POST*/") })
                {
                    Directory.CreateDirectory(dir);
                    File.WriteAllText(Path.Combine(dir, "s.js"), script);
                }
                try
                {
                    using var form = StartMainForm();
                    var tab = OpenTab(form);
                    var core = tab.WebView2.CoreWebView2;
                    // The init script is registered to run on each new document. The pre and post
                    // scripts run once each for the first load, in that order.
                    Assert.Equal(new[] { "/*INIT*/" }, core.DocumentCreatedScripts);
                    Assert.True(Ui.WaitUntil(() => core.ExecutedScripts.Count == 2));
                    Assert.Contains("/*PRE*/", core.ExecutedScripts[0]);
                    Assert.Contains("/*POST*/", core.ExecutedScripts[1]);

                    // A script handed while another still runs: ExecuteScriptAsync returns once the page has run it
                    var item = new TriggerEventProcessItemModel { ChannelSwitch = tab.IsChannelSwitchChecked };
                    var first = tab.ExecuteScriptAsync("/*FIRST*/", item, CancellationToken.None);
                    var second = tab.ExecuteScriptAsync("/*SECOND*/", item, CancellationToken.None);
                    Assert.True(Ui.WaitUntil(() => second.IsCompleted));
                    Assert.Contains(core.ExecutedScripts, s => s.Contains("/*SECOND*/"));
                }
                finally
                {
                    // The script folders are removed even when an assertion fails, so tabs opened
                    // by later tests run none.
                    Directory.Delete(Path.Combine(GlobalVariable.AppFolder(), "CustomWebScripts"), true);
                }
            });
        }

        [Fact]
        public void APopupBecomesATabAndAnAnswerFromThePageGoesThroughTheEventProcessor()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var tab = OpenTab(form);
                var core = tab.WebView2.CoreWebView2;

                // A popup request is handled by opening a new tab. The request's deferral
                // completes once that tab's core is handed back as NewWindow.
                var popup = core.RaiseNewWindowRequested("https://example.net/popup");
                Assert.True(popup.Handled);
                var popupTab = form.DockPanel.Contents.OfType<WebContent>().Last();
                Assert.NotSame(tab, popupTab);
                Assert.True(Ui.WaitUntil(() => popup.GetDeferral().IsCompleted));
                Assert.Same(popupTab.WebView2.CoreWebView2, popup.NewWindow);
                Assert.True(Ui.WaitUntil(() => popupTab.TabText == "example.net"));

                // A chat sent from the prompt waits for the page's AIResponded message, then runs its script
                var script = Path.Combine(GlobalVariable.AppFolder(), "on-answer.js");
                // ^MESSAGE^ in the script is filled with the page's answer.
                File.WriteAllText(script, "save('^MESSAGE^')");
                // One queued step: wait for AIResponded, then run the script file.
                var process = new TriggerEventProcessModel
                {
                    channelSwitch = tab.IsChannelSwitchChecked,
                    ProcessQueue = new Queue<SendEvent>(new[] { new SendEvent { EventName = "AIResponded", FilePath = script } })
                };
                process.Data["Text"] = "question";
                var sent = tab.ChatSent(process, "question", CancellationToken.None);
                Assert.True(Ui.WaitUntil(() => sent.IsCompleted));
                string answered = null;
                // Subscribed after ChatSent completes, because the answer arrives only when the
                // page message below is raised.
                tab.OnAIResponded += (s, text, url, message) => answered = text + "|" + message;

                // The message content it's 42 reaches OnAIResponded together with the question
                // sent. The script then runs with the apostrophe escaped as \' inside the quoted
                // string, and the queue is left empty.
                core.RaiseWebMessageReceived("{\"type\":\"AIResponded\",\"turnId\":\"1\",\"content\":\"it's 42\"}");
                Assert.True(Ui.WaitUntil(() => answered != null));
                Assert.Equal("question|it's 42", answered);
                Assert.True(Ui.WaitUntil(() => core.ExecutedScripts.Any(s => s.Contains("save('it\\'s 42')"))));
                Assert.Empty(process.ProcessQueue);

                // A script queued for NewWindowRequested gets the address the page asked for, not the page's own
                File.WriteAllText(script, "open('^URL^')");
                process.ProcessQueue.Enqueue(new SendEvent { EventName = "NewWindowRequested", FilePath = script });
                core.RaiseNewWindowRequested("https://example.net/second");
                Assert.True(Ui.WaitUntil(() => core.ExecutedScripts.Any(s => s.Contains("open("))));
                Assert.Contains(core.ExecutedScripts, s => s.Contains("open('https://example.net/second')"));
                File.Delete(script);
            });
        }

        [Fact]
        public void ATabHiddenForThreeSecondsIsSuspendedAndResumedWhenShown()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var tab = OpenTab(form);
                var other = OpenTab(form);

                // The first tab is hidden behind the second one opened after it.
                Assert.False(tab.Visible);
                // (three seconds after it is hidden; in the whole suite the delay was seen to end a second late)
                Assert.True(Ui.WaitUntil(() => tab.WebView2.CoreWebView2.IsSuspended, 10000));
                Assert.False(other.WebView2.CoreWebView2.IsSuspended);
                // Showing the tab again must resume its web view.
                tab.Activate();
                Assert.True(Ui.WaitUntil(() => !tab.WebView2.CoreWebView2.IsSuspended));
            });
        }

        [Fact]
        public void CompactModeHidesAndShowsTheTopBarOfEveryTab()
        {
            Ui.Run(() =>
            {
                using var form = StartMainForm();
                var tabs = new[] { OpenTab(form), OpenTab(form) };
                // Compact Mode in the Windows menu hides the top bar of each open tab, and a
                // second click shows it again.
                var item = MenuItem(form.MainMenuStrip, "Windows", "Compact Mode");

                item.PerformClick();
                Assert.True(item.Checked);
                Assert.All(tabs, t => Assert.False(t.TopPanelVisible));
                item.PerformClick();
                Assert.False(item.Checked);
                // (a tab not shown reads every control as not visible: show each)
                Assert.All(tabs, t => { t.Activate(); Assert.True(t.TopPanelVisible); });
            });
        }
    }
}
