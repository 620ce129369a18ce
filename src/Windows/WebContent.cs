/*
 * Hosts one browser tab as a dockable document, with the WebView2 control, its toolbar, URL box,
 * bookmark menu and profile switching. Each instance creates its own WebView2, but tabs on the
 * same profile folder share one CoreWebView2Environment through a static cache. Initialization
 * starts in the constructor and finishes asynchronously, so the Url setter only navigates once
 * _webViewInitialized is set; until then the address waits for InitializeWebView2Async. Chat
 * automation comes in through ChatSent, SendAll, NewChat and related calls, which fill
 * placeholders into JavaScript files and run them one at a time through a shared script queue.
 * Browser events such as navigation, new windows and web messages are passed back to the event
 * processor using the process model and token stored by ChatSent.
 */
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.GPT;
using MultiDocWebView.ApplicationClasses.WebContentClasses;
using MultiDocWebView.EventProcessing;
using MultiDocWebView.UI.BookmarkForms;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.ExportForms;
using MultiDocWebView.UI.PopupHolderContent;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class WebContent : DockContent
    {
        // ---------- type holders ----------
        private sealed class CachedScripts
        {
            /// <summary>
            /// Holds a stamp for the scripts' folder: the newest write time in ticks, mixed with
            /// the hash of each file path. GetScriptsCached records it next to the loaded scripts.
            /// </summary>
            public long StampTicks;
            /// <summary>
            /// The scripts loaded from the folder when the stamp was taken.
            /// </summary>
            public List<ExternalJavaScript> Scripts;
        }

        /// <summary>
        /// Shape of the JSON posted by page scripts through window.chrome.webview.postMessage. The
        /// lower-case property names match the JSON keys, and only type and content are read here.
        /// </summary>
        private class AIChatMessage
        {
            public string type { get; set; }
            public string turnId { get; set; }
            public string content { get; set; }
            public string timestamp { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// Colours for the bookmark menu and the "more options" menu. Backgrounds use the shared
        /// menu colour, hover and press use a solid green, and both separator shades use one colour
        /// so separators draw as a single flat line.
        /// </summary>
        private class DarkMenuColorTable : ProfessionalColorTable
        {
            private static readonly Color Green = Color.FromArgb(26, 195, 139);

            public override Color ToolStripDropDownBackground => MenuBackColor;

            public override Color ImageMarginGradientBegin => MenuBackColor;
            public override Color ImageMarginGradientMiddle => MenuBackColor;
            public override Color ImageMarginGradientEnd => MenuBackColor;

            public override Color MenuItemSelected => Green;
            public override Color MenuItemSelectedGradientBegin => Green;
            public override Color MenuItemSelectedGradientEnd => Green;

            public override Color MenuItemBorder => Green;

            public override Color MenuItemPressedGradientBegin => Green;
            public override Color MenuItemPressedGradientEnd => Green;

            public override Color SeparatorDark => SeparatorColor;
            public override Color SeparatorLight => SeparatorColor;
        }

        /// <summary>
        /// Signature of OnAIResponded. text is the "Text" entry of the current process model, url
        /// is the page source and message is the content posted by the page.
        /// </summary>
        public delegate void OnAIRespondedEventHandler(object sender, string text, string url, string message);

        // ---------- style tokens ----------
        private static readonly Color MenuBackColor = Color.FromArgb(45, 45, 48);
        /// <summary>
        /// Default text colour for menu items. Bookmark items switch to white while hovered and
        /// back to this colour on leave.
        /// </summary>
        private static readonly Color MenuForeColor = Color.FromArgb(220, 220, 220);
        private static readonly Color SeparatorColor = Color.FromArgb(63, 63, 70);

        // ---------- responsive toolbar ----------
        // Below this many pixels available for the URL box, hide the prev/refresh/next/home group
        // to reclaim its 136px of reserved width and give the URL box the space back.
        private const int MinUrlBarWidth = 150;

        // Below this many pixels available for the URL box total, hide the entire URL box.
        // Icons to its right keep docking against the right edge.
        private const int UrlBarHideThreshold = 80;

        /// <summary>
        /// Sum of the four nav columns (40 + 32 + 32 + 32) that are set to zero width when the
        /// toolbar collapses.
        /// </summary>
        private const int NavButtonsReservedWidth = 136;
        /// <summary>
        /// Width taken off the toolbar total, together with the nav width, to estimate the space
        /// left for the URL column.
        /// </summary>
        private const int OtherFixedColumnsWidth = 270;
        /// <summary>
        /// Must stay in step with the designer, where comboBoxUrl is placed in column 7, the only
        /// Percent column.
        /// </summary>
        private const int UrlColumnIndex = 7; // URL ComboBox column position (0-based)

        /// <summary>
        /// Both flags start false, which matches the designer state where every control is visible.
        /// UpdateToolbarResponsiveState therefore only changes the layout when a threshold is
        /// actually crossed.
        /// </summary>
        private bool _navButtonsCollapsed;
        private bool _urlBarHidden;
        /// <summary>
        /// The URL column's style before it was squeezed to zero, so RestoreUrlColumnStyle can
        /// bring back its Percent sizing.
        /// </summary>
        private SizeType _urlColumnOriginalSizeType;
        private float _urlColumnOriginalWidth;
        /// <summary>
        /// Set on the first capture and left set, so the saved style is always the designer's
        /// Percent 100 rather than a collapsed Absolute 0.
        /// </summary>
        private bool _urlColumnStyleCaptured;

        /// <summary>
        /// Called from WebContent_Load, once the toolbar has its real size. The immediate update
        /// covers a first size that is already narrow.
        /// </summary>
        private void InitializeResponsiveToolbar()
        {
            ToptableLayoutPanel.Resize += ToptableLayoutPanel_Resize;
            UpdateToolbarResponsiveState();
        }

        private void ToptableLayoutPanel_Resize(object sender, EventArgs e)
        {
            UpdateToolbarResponsiveState();
        }

        /// <summary>
        /// Works in two tiers from the toolbar's client width. Example: at 500 px, othersWidth =
        /// 500 - 270 - 136 = 94, which is below 150, so the nav buttons collapse. allOthersWidth =
        /// 230 is not below 80, so the URL box stays. At 340 px, allOthersWidth = 70, so the URL
        /// box hides as well. Nav buttons therefore collapse below 556 px and the URL box hides
        /// below 350 px.
        /// </summary>
        private void UpdateToolbarResponsiveState()
        {
            var totalWidth = ToptableLayoutPanel.ClientSize.Width;
            var othersWidth = totalWidth - OtherFixedColumnsWidth - NavButtonsReservedWidth;
            var allOthersWidth = totalWidth - OtherFixedColumnsWidth;

            // Tier 1: hide nav buttons group when the URL box is about to go narrower than its minimum.
            var collapseNav = othersWidth < MinUrlBarWidth;
            // Only acts on a change of state, so repeated resize events at the same tier cost
            // nothing and don't rewrite the column styles.
            if (collapseNav != _navButtonsCollapsed)
            {
                _navButtonsCollapsed = collapseNav;
                buttonBack.Visible = !collapseNav;
                buttonForward.Visible = !collapseNav;
                buttonRefresh.Visible = !collapseNav;
                buttonHome.Visible = !collapseNav;
                // Zero-width Absolute columns leave no gap for the hidden buttons. On restore,
                // columns 3 to 6 get 40, 32, 32 and 32.
                SetNavColumnWidth(3, collapseNav ? 0 : 40);
                SetNavColumnWidth(4, collapseNav ? 0 : 32);
                SetNavColumnWidth(5, collapseNav ? 0 : 32);
                SetNavColumnWidth(6, collapseNav ? 0 : 32);
            }

            var hideUrlBar = allOthersWidth < UrlBarHideThreshold;
            // The column style is saved before it is changed to Absolute 0, because the Percent
            // setting would otherwise be lost.
            if (hideUrlBar != _urlBarHidden)
            {
                _urlBarHidden = hideUrlBar;
                comboBoxUrl.Visible = !hideUrlBar;
                if (hideUrlBar)
                {
                    CaptureUrlColumnStyle();
                    SetUrlColumnAbsoluteWidth(0);
                }
                else
                {
                    RestoreUrlColumnStyle();
                }
            }
        }

        /// <summary>
        /// Forces Absolute sizing so the given pixel width takes effect whatever the column's
        /// earlier size type was.
        /// </summary>
        private void SetNavColumnWidth(int columnIndex, float width)
        {
            ToptableLayoutPanel.ColumnStyles[columnIndex].SizeType = SizeType.Absolute;
            ToptableLayoutPanel.ColumnStyles[columnIndex].Width = width;
        }

        /// <summary>
        /// Returns early after the first capture, so a later hide can't overwrite the saved
        /// original with a collapsed style.
        /// </summary>
        private void CaptureUrlColumnStyle()
        {
            if (_urlColumnStyleCaptured)
            {
                return;
            }
            var style = ToptableLayoutPanel.ColumnStyles[UrlColumnIndex];
            _urlColumnOriginalSizeType = style.SizeType;
            _urlColumnOriginalWidth = style.Width;
            _urlColumnStyleCaptured = true;
        }

        private void SetUrlColumnAbsoluteWidth(float width)
        {
            var style = ToptableLayoutPanel.ColumnStyles[UrlColumnIndex];
            style.SizeType = SizeType.Absolute;
            style.Width = width;
        }

        /// <summary>
        /// Does nothing if no capture has happened yet, so a show without an earlier hide leaves
        /// the column as designed.
        /// </summary>
        private void RestoreUrlColumnStyle()
        {
            if (!_urlColumnStyleCaptured)
            {
                return;
            }
            var style = ToptableLayoutPanel.ColumnStyles[UrlColumnIndex];
            style.SizeType = _urlColumnOriginalSizeType;
            style.Width = _urlColumnOriginalWidth;
        }

        /// <summary>
        /// Raised from AIResponded_WebMessageReceived after the AIResponded events have run, and
        /// only while a process model is set.
        /// </summary>
        public event OnAIRespondedEventHandler OnAIResponded;

        // ---------- public state ----------
        public bool IsChatChecked => chatToggleButton.Checked;

        public bool CreatedByProgram { get; set; }

        public bool IsChannelSwitchChecked => channelSwitchCheckBox.Checked;

        /// <summary>
        /// Exposes the current control. SwitchProfileAsync replaces it and DisposeWebView sets it
        /// to null, so callers should not keep the reference.
        /// </summary>
        public WebView2 WebView2 => _webView;

        /// <summary>
        /// Reading returns the last address that was set or reported by SourceChanged. Setting it
        /// corrects the value through UrlValidators, then navigates only if the view is initialized
        /// and the result is not blank. Otherwise InitializeWebView2Async navigates once setup
        /// ends.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                _url = UrlValidators.ValidateAndCorrectUrl(value);

                if (_webViewInitialized && !string.IsNullOrWhiteSpace(_url))
                {
                    NavigateToUrl();
                }
            }
        }

        /// <summary>
        /// One environment Task per profile folder, compared case-insensitively. Storing the Task,
        /// not the result, lets tabs that open at the same time await the same creation instead of
        /// starting a second one on the same folder.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Task<CoreWebView2Environment>> _environmentCache =
            new ConcurrentDictionary<string, Task<CoreWebView2Environment>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stamped script lists keyed by folder path. GetScriptsCached writes to it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CachedScripts> _scriptCache =
            new ConcurrentDictionary<string, CachedScripts>(StringComparer.OrdinalIgnoreCase);

        public bool TopPanelVisible { get => ToptableLayoutPanel.Visible; set => ToptableLayoutPanel.Visible = value; }
        /// <summary>
        /// Unique per tab. The constructor generates it, and a restored session may replace it with
        /// the saved ID.
        /// </summary>
        public string ID { get; set; }

        // Profile name state
        public string ProfileName { get; private set; }

        // ---------- private state ----------
        private string _url;
        /// <summary>
        /// The profile name used to build the environment folder. It is set before CreateWebView
        /// and only changed again by SwitchProfileAsync.
        /// </summary>
        private string _defaultProfile;
        /// <summary>
        /// Root folder under which each profile gets a subfolder for its browser data.
        /// </summary>
        private string _defaultProfileFolder;

        /// <summary>
        /// Set by InitializeWebView2Async and cleared by SwitchProfileAsync. The Url setter checks
        /// it to choose between navigating now and navigating later.
        /// </summary>
        private bool _webViewInitialized;
        private WebView2 _webView;
        /// <summary>
        /// Set while DisposeWebView runs. Handlers check it to skip work on a view that is being
        /// torn down.
        /// </summary>
        private bool _isDisposing;
        /// <summary>
        /// Tracks whether TrySuspendAsync succeeded, so Resume is only called on a view that was
        /// actually suspended.
        /// </summary>
        private bool _isSuspended;

        /// <summary>
        /// Deferral and Args are set by the tab that asked for a new window.
        /// WebView_CoreWebView2InitializationCompleted uses them to hand this tab's CoreWebView2 to
        /// the request, then clears them.
        /// </summary>
        public CoreWebView2Deferral Deferral;

        public CoreWebView2NewWindowRequestedEventArgs Args;

        /// <summary>
        /// Jobs that each run one script. ProcessQueue empties it one job at a time, so scripts
        /// never overlap in the page.
        /// </summary>
        private readonly ConcurrentQueue<Func<Task>> _scriptQueue =
                    new ConcurrentQueue<Func<Task>>();

        /// <summary>
        /// Created in the constructor, and again in ProcessSpecificEvents if it is missing.
        /// </summary>
        private EventProcessor _eventProcessor;
        /// <summary>
        /// Stored by ChatSent. While it is null, the navigation, new-window and AIResponded hooks
        /// do not run any events.
        /// </summary>
        private TriggerEventProcessModel _processModel;
        /// <summary>
        /// The token from the last ChatSent, reused for every browser event handled after it.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// 0 when no drain loop is running and 1 while one is. It is changed with Interlocked so
        /// only one loop runs at a time.
        /// </summary>
        private int _running = 0;

        // ---------- constructors ----------
        public WebContent(BookmarkModel selectedBookmark = null, WebContentPersistData persistData = null)
        {
            // Must come first, because every later step uses designer controls.
            InitializeComponent();

            // Each menu gets its own renderer with the dark colour table. The tab context menu
            // keeps the designer's Professional mode.
            contextMenuStripBookmark.Renderer = new ToolStripProfessionalRenderer(
                new DarkMenuColorTable());

            chromeMenuStrip.Renderer = new ToolStripProfessionalRenderer(
                new DarkMenuColorTable());

            // May be overwritten below when a saved session carries its own ID.
            ID = Helper.GenerateUniqueId();

            Helper.MakeButtonRound(buttonProfile);
            Helper.MakeButtonRound(buttonRefresh);
            Helper.MakeButtonRound(buttonBack);
            Helper.MakeButtonRound(buttonForward);
            Helper.MakeButtonRound(buttonHome);

            SetupToolTip();
            SetupDocking();
            // Must be set before InitializeWebView2Async builds the environment path from it.
            _defaultProfileFolder = GlobalVariable.DefaultWebProfileDir;

            // A bookmark takes priority over saved session data, and both take priority over the
            // user defaults. Each branch sets _defaultProfile, which decides the browser data
            // folder.
            if (selectedBookmark != null)
            {
                // A bookmark with no profile opens in the user's default profile.
                ProfileName = string.IsNullOrEmpty(selectedBookmark?.Profile) ? GlobalVariable.UserData.DefaultProfile : selectedBookmark.Profile;
                _url = selectedBookmark.Url;
                _defaultProfile = ProfileName;
            }
            else if (persistData != null)
            {
                ProfileName = persistData?.ProfileName ?? GlobalVariable.UserData.DefaultProfile;

                _url = persistData?.Url;
                _defaultProfile = ProfileName;

                // Goes through the Url setter, which corrects the address. The view is not
                // initialized yet, so this only stores it. The saved ID is used when present,
                // otherwise the new one is kept.
                SetPersistString(
                    persistData?.Text,
                    persistData?.Url,
                    persistData?.ChannelSwitch,
                    persistData?.ChatToggle,
                    ProfileName,
                    persistData?.ID ?? ID,
                    persistData?.CreatedByProgram ?? false);
            }
            else
            {
                ProfileName = GlobalVariable.UserData.DefaultProfile;
                _url = GlobalVariable.UserData.DefaultURL;
                _defaultProfile = ProfileName;
            }

            // The control has to exist before the event processor and the async init use it.
            CreateWebView();
            _eventProcessor = new EventProcessor(this);

            // Apply profile settings
            var profiles = GlobalVariable.LoadProfiles();
            // If no profile has this name, ApplyProfile gets null and shows "P" on black.
            // ProfileName then falls back to the default profile, while _defaultProfile, and so
            // the data folder, keeps the earlier name.
            var profile = profiles.FirstOrDefault(x => x.Name == ProfileName);
            ApplyProfile(profile);

            // Typing or picking in the URL box goes through the Url setter, so it gets the same
            // correction and the same wait for initialization.
            comboBoxUrl.OnUrlChanged += (sender, args) =>
            {
                DebugEvent("comboBoxUrl.OnUrlChanged");
                Url = args.Url;
            };

            AttachButtonEvents();
            AttachMenuItemEvents();
            // Lets the form see Ctrl+F4 before the focused child control does.
            KeyPreview = true;
            KeyDown += WebContent_KeyDown;
            VisibleChanged += WebContent_VisibleChanged;

            // Not awaited, because a constructor cannot await. Failures are reported by
            // InitializeWebViewSafeAsync instead of being thrown here.
            _ = InitializeWebViewSafeAsync();
        }

        #region All Methods

        /// <summary>
        /// Writes a trace line with the tab ID, the time down to milliseconds, optional extra data
        /// and the current address when one is known.
        /// </summary>
        private void DebugEvent(string eventName, string extra = null)
        {
            Debug.WriteLine($"[WebContent:{ID}] [{DateTime.Now:HH:mm:ss.fff}] EVENT >> {eventName}" +
                (string.IsNullOrEmpty(extra) ? "" : " | " + extra) +
                (string.IsNullOrEmpty(_url) ? "" : " | Url=" + _url));
        }

        /// <summary>
        /// Reloads the folder's scripts on every call and records them in _scriptCache with a stamp
        /// built from file write times and path hashes. If anything throws, it logs and tries one
        /// plain load, whose own errors reach the caller.
        /// </summary>
        private static List<ExternalJavaScript> GetScriptsCached(string directory)
        {
            try
            {
                long stampTicks = 0;

                if (Directory.Exists(directory))
                {
                    foreach (var file in Directory.EnumerateFiles(directory, "*.js", SearchOption.TopDirectoryOnly))
                    {
                        var t = File.GetLastWriteTimeUtc(file).Ticks;
                        if (t > stampTicks) stampTicks = t;
                        // XOR mixes in each path's hash, so adding or renaming a file changes the
                        // stamp even when no write time is newer.
                        stampTicks ^= file.GetHashCode();
                    }
                }

                var scripts = ExternalJavaScript.GetAllExternalJavaScripts(directory);
                _scriptCache[directory] = new CachedScripts { StampTicks = stampTicks, Scripts = scripts };
                return scripts;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Script cache error for '" + directory + "': " + ex.Message);
                return ExternalJavaScript.GetAllExternalJavaScripts(directory);
            }
        }

        /// <summary>
        /// The top level of the async setup started by the constructor. Because nothing awaits it,
        /// it catches errors itself and shows them in a dark message box.
        /// </summary>
        private async Task InitializeWebViewSafeAsync()
        {
            try
            {
                await AttachWebViewEventsAsync();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(this, "Error during WebView2 initialization: " + ex.Message);
                DarkMessageBox.Show("Failed to initialize browser: " + ex.Message, "Initialization Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Does nothing before the core view exists or during disposal. The finally block gives
        /// focus back to the page, so keyboard input keeps going to it after the click.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonBack_Click");
            try
            {
                if (_isDisposing || _webView?.CoreWebView2 == null)
                    return;

                if (_webView.CoreWebView2.CanGoBack)
                {
                    _webView.CoreWebView2.GoBack();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error navigating back: " + ex.Message);
            }
            finally
            {
                // Runs even after the early return, so focus returns to the page in every case.
                WebView2?.Focus();
            }
        }

        private void buttonForward_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonForward_Click");
            try
            {
                if (_isDisposing || _webView?.CoreWebView2 == null)
                    return;

                if (_webView.CoreWebView2.CanGoForward)
                {
                    _webView.CoreWebView2.GoForward();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error navigating forward: " + ex.Message);
            }
            finally
            {
                WebView2?.Focus();
            }
        }

        /// <summary>
        /// On an http or https page, tries to start a new chat in place. It looks for a
        /// "_newchat.js" script whose name prefix matches the current host. With a match it runs
        /// that script and stays on the page. Otherwise it goes to the root of the current site.
        /// Any other page, or one that can't be parsed, goes to the default address, or about:blank
        /// if that is null.
        /// </summary>
        private async void buttonHome_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonHome_Click");
            try
            {
                if (_webView?.CoreWebView2 == null)
                {
                    Debug.WriteLine("CoreWebView2 is not yet initialized.");
                    return;
                }

                // Loads the folder fresh on each click rather than through GetScriptsCached. The
                // ?? guards against a null list.
                var homeScripts = ExternalJavaScript.GetAllExternalJavaScripts(Path.Combine(GlobalVariable.CustomScriptDir, @"2.New Chat")) ?? new List<ExternalJavaScript>();

                string homeUrl = GlobalVariable.UserData.DefaultURL ?? "about:blank";
                bool executed = false;

                // 1. Get the current active host URL
                string currentUrl = _webView.CoreWebView2.Source;
                if (!string.IsNullOrEmpty(currentUrl) && Uri.TryCreate(currentUrl, UriKind.Absolute, out var currentUri))
                {
                    if (currentUri.Scheme == Uri.UriSchemeHttp || currentUri.Scheme == Uri.UriSchemeHttps)
                    {
                        string currentHost = currentUri.Host;

                        // 2. Check directly for an ownership match (e.g., host: gemini-other.chat -> match _newchat.js file name)
                        var matchedScript = homeScripts.FirstOrDefault(js =>
                        {
                            // Example: "site_newchat.js" yields "site", which matches the hosts
                            // "site" and "app.site" but not "mysite". Comparison ignores case.
                            var fileName = js.FileName ?? string.Empty;
                            const string scriptFileSuffix = "_newchat.js";

                            // Ensure the script file strictly ends in '_newchat.js'
                            if (fileName.EndsWith(scriptFileSuffix, StringComparison.OrdinalIgnoreCase))
                            {
                                // Strip off the tail to isolate the social network's name (e.g., 'chat')
                                string extractedNetworkName = fileName.Substring(0, fileName.Length - scriptFileSuffix.Length)
                                                                      .ToLowerInvariant()
                                                                      .Trim();
                                if (string.IsNullOrEmpty(extractedNetworkName)) return false;

                                // 3. IMPORTANT: Check if the current host strictly resembles or belongs to this network
                                // Matches if host is exactly "chat" OR ends with ".chat" (e.g., "gemini.chat")
                                return currentHost.Equals(extractedNetworkName, StringComparison.OrdinalIgnoreCase) ||
                                       currentHost.EndsWith("." + extractedNetworkName, StringComparison.OrdinalIgnoreCase);
                            }
                            return false;
                        });

                        // 4. If a matching script is found for this environment, run it in-place
                        if (matchedScript != null)
                        {
                            // A matched script with empty content still counts as handled, so no
                            // navigation follows.
                            if (!string.IsNullOrEmpty(matchedScript.Script))
                            {
                                await _webView.CoreWebView2.ExecuteScriptAsync(matchedScript.Script);
                            }
                            executed = true;
                        }
                        else
                        {
                            // 5. Cross-site boundary detected safely
                            // e.g., Moving from "gemini.chat" to "chat.com". Return to base domain.
                            homeUrl = currentUri.Scheme + "://" + currentUri.Authority;
                        }
                    }
                }

                // Fallback: If no scripts were triggered in-place, force a standard Navigate
                if (!executed)
                {
                    // Reached for a non-http page, an unparsable address, or a site with no
                    // matching script.
                    _webView.CoreWebView2.Navigate(homeUrl);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error navigating home: " + ex.Message);
            }
            finally
            {
                _webView?.Focus();
            }
        }

        /// <summary>
        /// Mirrors the view's history into the Back and Forward buttons. It is called after
        /// initialization, source changes, history changes and completed navigations.
        /// </summary>
        private void UpdateNavigationButtonsState()
        {
            try
            {
                if (_isDisposing || _webView?.CoreWebView2 == null)
                    return;

                buttonBack.Enabled = _webView.CoreWebView2.CanGoBack;
                buttonForward.Enabled = _webView.CoreWebView2.CanGoForward;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error updating navigation buttons: " + ex.Message);
            }
        }

        /// <summary>
        /// Ctrl+F4 while a WinForms control has focus. When the page has focus,
        /// WebView_PreviewKeyDown handles it.
        /// </summary>
        private void WebContent_KeyDown(object sender, KeyEventArgs e)
        {
            DebugEvent("WebContent_KeyDown", $"Key={e.KeyCode}");
            if (e.KeyCode == Keys.F4 && e.Control)
            {
                Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hiding a tab starts a 3-second wait before suspending, so quick tab switches don't
        /// suspend the page. After the wait it checks again, and if the tab came back or is being
        /// disposed, it stops. Showing a suspended tab resumes it at once.
        /// </summary>
        private async void WebContent_VisibleChanged(object sender, EventArgs e)
        {
            DebugEvent("WebContent_VisibleChanged", $"Visible={Visible}");
            try
            {
                if (_isDisposing || _webView?.CoreWebView2 == null)
                    return;

                if (!Visible && !_isSuspended)
                {
                    await Task.Delay(3000);

                    if (_isDisposing || _webView?.CoreWebView2 == null || Visible)
                        return;

                    // TrySuspendAsync can return false, for example while the page is busy.
                    // _isSuspended then stays false and no Resume is attempted later.
                    bool suspended = await _webView.CoreWebView2.TrySuspendAsync();
                    _isSuspended = suspended;
                    Debug.WriteLine($"[WebContent:{ID}] TrySuspendAsync => {suspended}");
                }
                else if (Visible && _isSuspended)
                {
                    _webView.CoreWebView2.Resume();
                    _isSuspended = false;
                    Debug.WriteLine($"[WebContent:{ID}] Resumed");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Suspend/Resume error: " + ex.Message);
            }
        }

        /// <summary>
        /// Marking Tab and the arrow keys as input keys sends them to the page instead of letting
        /// WinForms move focus between controls. Ctrl+F4 closes the tab only when Alt and Shift are
        /// not held.
        /// </summary>
        private void WebView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            DebugEvent("WebView_PreviewKeyDown", $"Key={e.KeyCode}");
            if (e.KeyCode == Keys.F4 && e.Control && !e.Alt && !e.Shift)
            {
                Close();
                e.IsInputKey = true;
                return;
            }

            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Writes to _url directly rather than through the setter, because the setter would
        /// navigate again to the page that just loaded.
        /// </summary>
        private void WebView_SourceChangedHandler(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            DebugEvent("WebView_SourceChangedHandler");
            if (_webView?.CoreWebView2 != null)
            {
                _url = _webView.CoreWebView2.Source;
            }

            if (comboBoxUrl != null && !comboBoxUrl.IsDisposed)
            {
                // The combo box is updated through InvokeIfNeeded and checked again inside the
                // call, in case it was disposed before the marshalled call ran.
                comboBoxUrl.InvokeIfNeeded(() =>
                {
                    if (!comboBoxUrl.IsDisposed)
                        comboBoxUrl.Text = Url;
                });
            }

            // The tab title becomes the domain of the new address.
            TabText = Helper.ExtractDomainName(Url);
            UpdateNavigationButtonsState();
        }

        /// <summary>
        /// Runs once the core view exists. It applies settings and triggers the
        /// InitializationCompleted event. It then finishes any pending new-window handoff,
        /// registers the init scripts, and only after that subscribes to the core events, so no
        /// navigation handler runs before the init scripts are registered.
        /// </summary>
        private async void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs args)
        {
            DebugEvent("WebView_CoreWebView2InitializationCompleted", $"IsSuccess={args.IsSuccess}");
            if (!args.IsSuccess)
            {
                Debug.WriteLine("WebView2 initialization failed: " + args.InitializationException?.Message);
                return;
            }

            try
            {
                try
                {
                    _webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Error applying CoreWebView2 settings: " + ex.Message);
                }

                UpdateNavigationButtonsState();

                await ProcessEvent("InitializationCompleted");

                if (Deferral != null && Args != null)
                {
                    // NewWindow must be set before Complete. Completing first would let the opener
                    // go on without this view.
                    Args.NewWindow = _webView.CoreWebView2;
                    Deferral.Complete();
                    Deferral = null;
                    Args = null;
                }

                // Scripts registered here run in every document that loads later, including the
                // first navigation.
                var initScripts = GetScriptsCached(GlobalVariable.CustomWebScriptInitEventDir);
                foreach (var js in initScripts)
                {
                    if (_isDisposing || _webView.CoreWebView2 == null)
                        return;

                    await _webView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(js.Script);
                }

                _webView.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                _webView.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
                _webView.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
                _webView.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
                _webView.CoreWebView2.HistoryChanged += CoreWebView2_HistoryChanged;

                _webView.CoreWebView2.ContextMenuRequested += CoreWebView2_ContextMenuRequested;

                // F12 opens DevTools. This lambda is not removed by DetachWebViewEvents.
                _webView.PreviewKeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.F12)
                    {
                        _webView.CoreWebView2.OpenDevToolsWindow();
                    }
                };
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in WebView2 initialization completed handler: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the "More tools" and "Inspect" entries at every depth. It then inserts three
        /// custom entries at index 4. Each insert pushes the previous one down, so from position 4
        /// the order is "Download Code Files", "Download All Code Files", separator.
        /// </summary>
        private void CoreWebView2_ContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            RemoveMenuItemByName(e.MenuItems, "moreTools");
            RemoveMenuItemByName(e.MenuItems, "inspectElement");

            var separatorItem = this._webView.CoreWebView2.Environment.CreateContextMenuItem(
                null, null,
                CoreWebView2ContextMenuItemKind.Separator
            );
            e.MenuItems.Insert(4, separatorItem);

            var saveAllCodeItem = this._webView.CoreWebView2.Environment.CreateContextMenuItem(
                "Download All Code Files",
                null,
                CoreWebView2ContextMenuItemKind.Command
            );
            saveAllCodeItem.CustomItemSelected += SaveAllCodeItem_CustomItemSelected;
            e.MenuItems.Insert(4, saveAllCodeItem);

            var customItem = this._webView.CoreWebView2.Environment.CreateContextMenuItem(
                "Download Code Files",
                null,
                CoreWebView2ContextMenuItemKind.Command
            );
            customItem.CustomItemSelected += CustomItem_CustomItemSelected;
            e.MenuItems.Insert(4, customItem);
        }

        /// <summary>
        /// Exports only the last chat's code, with true as the first argument. The form is shown
        /// after the export has been prepared.
        /// </summary>
        private async void CustomItem_CustomItemSelected(object sender, object e)
        {
            var exportFileForm = new ExportFileForm();
            await exportFileForm.StartDownloadDeepSeekCodeAsync(true, WebView2);
            exportFileForm.Show(this);
        }

        /// <summary>
        /// Same as the single export but with false, which selects all code files. It matches the
        /// toolbar's "Download All Code Files" item.
        /// </summary>
        private async void SaveAllCodeItem_CustomItemSelected(object sender, object e)
        {
            var exportFileForm = new ExportFileForm();
            await exportFileForm.StartDownloadDeepSeekCodeAsync(false, WebView2);
            exportFileForm.Show(this);
        }

        /// <summary>
        /// Walking backwards means RemoveAt never shifts an item that is still to be checked.
        /// Submenus are searched by recursion, so a matching name is removed at any depth.
        /// </summary>
        private void RemoveMenuItemByName(IList<CoreWebView2ContextMenuItem> menuItems, string nameToRemove)
        {
            // Iterate backwards so we can safely remove items from the collection
            for (int i = menuItems.Count - 1; i >= 0; i--)
            {
                var item = menuItems[i];
                if (item.Name == nameToRemove)
                {
                    menuItems.RemoveAt(i);
                }
                else if (item.Kind == CoreWebView2ContextMenuItemKind.Submenu && item.Children != null)
                {
                    // Recursively clean up nested submenus if needed
                    RemoveMenuItemByName(item.Children, nameToRemove);
                }
            }
        }

        private void CoreWebView2_HistoryChanged(object sender, object e)
        {
            DebugEvent("CoreWebView2_HistoryChanged");
            UpdateNavigationButtonsState();
        }

        /// <summary>
        /// Triggers the NavigationStarting event and switches the refresh button to stop. It then
        /// queues each pre-navigation script without awaiting it. The queue still keeps them in
        /// file order and runs them one after another.
        /// </summary>
        private async void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs args)
        {
            DebugEvent("CoreWebView2_NavigationStarting", $"Uri={args.Uri}");
            try
            {
                await ProcessEvent("NavigationStarting");

                SetRefreshButtonState(true);

                var scripts = GetScriptsCached(GlobalVariable.CustomWebScriptPreEventDir);
                foreach (var js in scripts)
                {
                    try
                    {
                        if (_isDisposing || _webView.CoreWebView2 == null)
                            return;

                        _ = QueueScript(js.Script);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("Error executing navigation starting script: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in navigation starting: " + ex.Message);
            }
        }

        /// <summary>
        /// Resets the refresh button and history buttons even when navigation failed, so the stop
        /// state never sticks. Only successful loads queue the post-navigation scripts, awaiting
        /// each in turn, and then trigger the NavigationCompleted event.
        /// </summary>
        private async void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            DebugEvent("CoreWebView2_NavigationCompleted", $"IsSuccess={args.IsSuccess}");
            SetRefreshButtonState(false);
            UpdateNavigationButtonsState();

            if (!args.IsSuccess)
            {
                Debug.WriteLine($"Navigation failed with error: {args.WebErrorStatus}");
                return;
            }

            try
            {
                try
                {
                    var scripts = GetScriptsCached(GlobalVariable.CustomWebScriptPostEventDir);
                    foreach (var js in scripts)
                    {
                        if (_isDisposing || _webView.CoreWebView2 == null)
                            return;

                        await QueueScript(js.Script);
                    }

                    await ProcessEvent("NavigationCompleted");
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Error executing navigation completed script: " + ex.Message);
                }

                var form = DockPanel?.Parent as MainForm;
                if (form != null)
                {
                    var popupContent = form.DockPanel.Contents
                        .OfType<PopupHolderContent>()
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in navigation completed: " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the posted JSON. Messages of type "SendAll" and "NewChat" both trigger the
        /// WebMessageReceived event. Every message is then passed to
        /// AIResponded_WebMessageReceived, which parses it again. A message that parses to null
        /// fails on message.type and lands in the catch.
        /// </summary>
        private async void CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            DebugEvent("CoreWebView2_WebMessageReceived");
            try
            {
                var coreWebView = sender as CoreWebView2;

                var message = JsonConvert.DeserializeObject<AIChatMessage>(e.WebMessageAsJson);
                switch (message.type)
                {
                    case "SendAll":
                        await ProcessEvent("WebMessageReceived");
                        break;

                    case "NewChat":
                        await ProcessEvent("WebMessageReceived");
                        break;
                }

                var result = await AIResponded_WebMessageReceived(coreWebView, e);

                if (!string.IsNullOrEmpty(result))
                {
                    Debug.WriteLine(result);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error processing web message: " + ex.Message);
            }
        }

        /// <summary>
        /// Only "AIResponded" is acted on. The other known types are accepted and ignored. Returns
        /// an empty string after handling, or null when parsing fails or yields nothing.
        /// </summary>
        private async Task<string> AIResponded_WebMessageReceived(CoreWebView2 sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                var data = JsonConvert.DeserializeObject<AIChatMessage>(e.WebMessageAsJson);
                if (data == null) return null;
                var output = "";
                switch (data.type)
                {
                    case "AIReady":
                        break;

                    case "started":
                        break;

                    case "streaming":
                        break;

                    case "AIResponded":
                        DebugEvent("AIResponded_WebMessageReceived", $"TurnId={data.turnId}");
                        if (_processModel != null)
                        {
                            // Extract Text from processModel.Data
                            string text = "";
                            // This url, and the Url written by ProcessAIResponded, is replaced
                            // inside ProcessSpecificEvents by the view's own Source, because the
                            // event name is not "NewWindowRequested".
                            string url = sender.Source?.ToString() ?? string.Empty;
                            string msg = data?.content;

                            // The text is whatever the last ChatSent left in the process model. It
                            // is empty when there is no "Text" entry or the entry is empty.
                            if (_processModel.Data.TryGetValue("Text", out var textValue) && !string.IsNullOrEmpty(textValue))
                            {
                                text = textValue;
                            }

                            // Events run before OnAIResponded is raised, so subscribers see the
                            // state after the event scripts.
                            await ProcessAIResponded("AIResponded", url, msg);

                            // Invoke the event with all arguments in one call
                            OnAIResponded?.Invoke(sender, text, url, msg);
                        }
                        break;
                }

                return output;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error processing message: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Triggers the NewWindowRequested event first. Requests to a fixed sign-in address, and
        /// all requests when popups are allowed, are left to WebView2's own popup window. Otherwise
        /// the request is marked handled and a new tab is opened with this tab's data. The new tab
        /// receives the args and a deferral, so its core view becomes the new window once it
        /// finishes initializing.
        /// </summary>
        private async void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            DebugEvent("CoreWebView2_NewWindowRequested", $"Uri={e.Uri}");
            try
            {
                await ProcessNewWindowRequested("NewWindowRequested", e.Uri.ToString());

                if (e.Uri.Contains("https://accounts.google.com/o/"))
                    return;

                if (GlobalVariable.UserData.AllowBrowserPopup == true)
                    return;

                e.Handled = true;

                var form = DockPanel?.Parent as MainForm;
                if (form != null)
                {
                    // GetData carries no ID, so the new tab keeps the fresh ID from its
                    // constructor.
                    var newTab = form.CreateWebContent(null, GetData());
                    newTab.Args = e;
                    newTab.Deferral = e.GetDeferral();
                    // Set after Args and Deferral. If the new tab is already initialized, the
                    // setter navigates at once. Otherwise the address waits for initialization.
                    newTab.Url = e.Uri;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error handling new window request: " + ex.Message);
            }
        }

        private void chatToggleButton_CheckedChanged(object sender, EventArgs e)
        {
            DebugEvent("chatToggleButton_CheckedChanged", $"Checked={chatToggleButton.Checked}");
        }

        /// <summary>
        /// The toolbar is set up on Load, not in the constructor, so the first width check uses the
        /// size the tab is shown at.
        /// </summary>
        private void WebContent_Load(object sender, EventArgs e)
        {
            DebugEvent("WebContent_Load");
            InitializeResponsiveToolbar();
        }

        private void buttonFullScreen_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonFullScreen_Click");
            FullScreenHelper.ToggleFullScreen(this);
            WebView2?.Focus();
        }

        /// <summary>
        /// After OK with a chosen profile, the button is updated first and then the whole view is
        /// rebuilt under that profile's data folder. The current address is kept, so the same page
        /// reloads in the new profile.
        /// </summary>
        private async void buttonProfile_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonProfile_Click");
            using (var profileForm = new MultiDocWebView.UI.ProfileForms.ManageProfileForm(this.ProfileName))
            {
                if (profileForm.ShowDialog(this) == DialogResult.OK && profileForm.SelectedProfile != null)
                {
                    try
                    {
                        ApplyProfile(profileForm.SelectedProfile);
                        await SwitchProfileAsync(profileForm.SelectedProfile.Name);
                    }
                    catch (Exception ex)
                    {
                        DarkMessageBox.Show(this, "An error occurred while switching profile: " + ex.Message,
                            "Profile Switch Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            this.WebView2?.Focus();
        }

        private void channelSwitchCheckBox_Click(object sender, EventArgs e)
        {
            DebugEvent("channelSwitchCheckBox_Click", $"Checked={channelSwitchCheckBox.Checked}");
            WebView2?.Focus();
        }

        /// <summary>
        /// Replaces whatever is in the content panel with a new, uninitialized control. The caller
        /// must attach events and run initialization afterwards.
        /// </summary>
        private void CreateWebView()
        {
            _webView = new WebView2
            {
                Dock = DockStyle.Fill
            };

            panel1.Controls.Clear();
            panel1.Controls.Add(_webView);
        }

        /// <summary>
        /// Browser arguments apply per environment. Because environments are cached per folder, the
        /// first tab to open a profile fixes them for every tab on that profile.
        /// </summary>
        private static CoreWebView2EnvironmentOptions CreateEnvironmentOptions()
        {
            return new CoreWebView2EnvironmentOptions()
            {
                AdditionalBrowserArguments =
                    "--enable-features=msWebView2BrowserHitTransparent " +
                    "--disable-features=msWebView2DragAndDrop "
            };
        }

        /// <summary>
        /// GetOrAdd can run the factory twice when two calls race. Only one Task is stored, and
        /// callers get back the stored one.
        /// </summary>
        private static Task<CoreWebView2Environment> GetOrCreateEnvironmentAsync(string profileFolder)
        {
            return _environmentCache.GetOrAdd(profileFolder, folder =>
            {
                var options = CreateEnvironmentOptions();
                return CoreWebView2Environment.CreateAsync(null, folder, options);
            });
        }

        /// <summary>
        /// Gets or creates the environment for &lt;profile root&gt;\&lt;profile name&gt;, binds the
        /// control to it and navigates to any waiting address. If it fails, the cached environment
        /// Task is dropped so a later attempt creates it again, and the error is rethrown to the
        /// caller.
        /// </summary>
        private async Task InitializeWebView2Async()
        {
            try
            {
                var environment = await GetOrCreateEnvironmentAsync(Path.Combine(_defaultProfileFolder, _defaultProfile));

                await _webView.EnsureCoreWebView2Async(environment);

                _webViewInitialized = true;

                if (!string.IsNullOrWhiteSpace(_url))
                {
                    NavigateToUrl();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to initialize WebView2: " + ex.Message);
                // Without this removal, a failed creation Task would stay cached, and every later
                // tab on this profile would get the same failure.
                _environmentCache.TryRemove(Path.Combine(_defaultProfileFolder, _defaultProfile), out _);
                throw;
            }
            finally
            {
                _webViewInitialized = true;
            }
        }

        /// <summary>
        /// Rejects a blank name and trims the rest. It then detaches and disposes the old control,
        /// resets the initialization and suspension flags, and builds a new control. Because the
        /// flags are reset before the new control exists, a Url set meanwhile is stored instead of
        /// being sent to a dead view.
        /// </summary>
        private async Task SwitchProfileAsync(string newProfile)
        {
            if (string.IsNullOrWhiteSpace(newProfile))
                throw new ArgumentException("Profile folder cannot be null or whitespace.", nameof(newProfile));

            newProfile = newProfile.Trim();

            try
            {
                // Events come off before Dispose, so no handler runs against the control while it
                // is being torn down.
                DetachWebViewEvents();
                panel1.Controls.Remove(_webView);
                _webView.Dispose();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error disposing previous WebView2: " + ex.Message);
            }

            _defaultProfile = newProfile;

            _webViewInitialized = false;
            _isSuspended = false;

            CreateWebView();

            await AttachWebViewEventsAsync();
        }

        /// <summary>
        /// Does nothing without a core view or an address. A suspended view is resumed first, so
        /// the navigation actually happens in a running page.
        /// </summary>
        private void NavigateToUrl()
        {
            if (_webView != null && _webView.CoreWebView2 != null &&
                !string.IsNullOrWhiteSpace(_url))
            {
                try
                {
                    if (_isSuspended)
                    {
                        _webView.CoreWebView2.Resume();
                        _isSuspended = false;
                    }

                    _webView.CoreWebView2.Navigate(_url);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Navigation failed: " + ex.Message);
                }
            }
        }

        // Public method to release WebView resources
        public void DisposeWebView()
        {
            // The _isDisposing guard stops a second call from starting while the first is still
            // running, and handlers check the same flag to skip work meanwhile. _webView is null
            // afterwards, so later calls return at once.
            if (_webView != null && !_isDisposing)
            {
                _isDisposing = true;
                try
                {
                    DetachWebViewEvents();
                    _webView.Dispose();
                    _webView = null;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Error disposing WebView2: " + ex.Message);
                }
                finally
                {
                    _isDisposing = false;
                }
            }
        }

        #endregion All Methods

        #region Setup Methods

        /// <summary>
        /// Sets the tooltip timings, then overrides the chat toggle's designer tooltip. Setting
        /// AutomaticDelay last recalculates the other delays from it: the tooltip shows after 500
        /// ms, hides after 5000 ms, and re-shows after 100 ms.
        /// </summary>
        private void SetupToolTip()
        {
            toolTip.AutoPopDelay = 100;
            toolTip.InitialDelay = 100;
            toolTip.AutomaticDelay = 500;
            toolTip.ReshowDelay = 100;

            toolTip.SetToolTip(chatToggleButton, "Allows the chat window to interact with this browser.");
        }

        /// <summary>
        /// The tab can be a document or float on its own. It cannot dock to a side panel.
        /// </summary>
        private void SetupDocking()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            DockAreas = DockAreas.Float | DockAreas.Document;
        }

        #endregion Setup Methods

        #region WebView Event Methods

        /// <summary>
        /// Handlers are attached before initialization so that the
        /// CoreWebView2InitializationCompleted event raised during it is caught.
        /// </summary>
        private async Task AttachWebViewEventsAsync()
        {
            _webView.SourceChanged += WebView_SourceChangedHandler;
            _webView.PreviewKeyDown += WebView_PreviewKeyDown;
            _webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;

            await InitializeWebView2Async();
        }

        /// <summary>
        /// Removes the control-level handlers, then the core handlers if the core view exists.
        /// ContextMenuRequested and the F12 lambda are not removed here.
        /// </summary>
        private void DetachWebViewEvents()
        {
            if (_webView == null) return;

            try
            {
                _webView.SourceChanged -= WebView_SourceChangedHandler;
                _webView.PreviewKeyDown -= WebView_PreviewKeyDown;
                _webView.CoreWebView2InitializationCompleted -= WebView_CoreWebView2InitializationCompleted;

                if (_webView.CoreWebView2 != null)
                {
                    _webView.CoreWebView2.HistoryChanged -= CoreWebView2_HistoryChanged;
                    _webView.CoreWebView2.NewWindowRequested -= CoreWebView2_NewWindowRequested;
                    _webView.CoreWebView2.NavigationStarting -= CoreWebView2_NavigationStarting;
                    _webView.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                    _webView.CoreWebView2.WebMessageReceived -= CoreWebView2_WebMessageReceived;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error detaching WebView2 events: " + ex.Message);
            }
        }

        #endregion WebView Event Methods

        #region Button Events

        private void AttachButtonEvents()
        {
            // Logic attached in designer
        }

        /// <summary>
        /// Close Other Tabs and Close Tabs to the Right act on the dock panel's active document and
        /// its pane, which is not necessarily the tab whose menu was opened.
        /// </summary>
        private void AttachMenuItemEvents()
        {
            menuItemClose.Click += (s, e) =>
            {
                DebugEvent("menuItemClose.Click");
                DockHandler.Close();
            };

            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                DebugEvent("menuItemCloseAllButThisOne.Click");
                var activeDocument = DockPanel.ActiveDocument;
                if (activeDocument == null || activeDocument.DockHandler == null) return;
                var pane = activeDocument.DockHandler.Pane;
                if (pane == null) return;
                // Contents are copied to an array first, because closing a tab changes the pane's
                // live collection.
                var contents = pane.Contents.ToArray();
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    if (contents[i] != activeDocument)
                        contents[i].DockHandler.Close();
                }
            };

            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                DebugEvent("closeTabsToTheRightToolStripMenuItem.Click");
                var activeDocument = DockPanel.ActiveDocument;
                if (activeDocument == null || activeDocument.DockHandler == null) return;
                var pane = activeDocument.DockHandler.Pane;
                if (pane == null) return;
                var contents = pane.Contents.ToArray();
                // idx stays -1 if the active document is not in its own pane's list, and then
                // nothing is closed.
                int idx = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (contents[i] == activeDocument) { idx = i; break; }
                }
                if (idx >= 0)
                {
                    // Closes from the last tab back towards the active one, so earlier indexes in
                    // the snapshot still point at the same tabs.
                    for (int i = contents.Length - 1; i > idx; i--)
                        contents[i].DockHandler.Close();
                }
            };

            newToolStripMenuItem.Click += (s, e) =>
            {
                DebugEvent("newToolStripMenuItem.Click");
                var form = DockPanel.FindForm() as MainForm;
                if (form != null)
                    form.CreateWebContent(null, null);
            };

            duplicateToolStripMenuItem.Click += (s, e) =>
            {
                DebugEvent("duplicateToolStripMenuItem.Click");
                // Copies the active document, not necessarily this tab. If that document is not a
                // WebContent, current is null and a default tab opens.
                var current = DockPanel.ActiveDocument as WebContent;
                var form = DockPanel.FindForm() as MainForm;
                if (form != null)
                    form.CreateWebContent(null, current?.GetData());
            };
        }

        #endregion Button Events

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #endregion Painting

        #region Persistence

        /// <summary>
        /// Produces "Full.Type.Name|{json}". The text before the first '|' names the content type,
        /// and the JSON after it carries the data from GetData.
        /// </summary>
        protected override string GetPersistString()
        {
            string json = JsonConvert.SerializeObject(GetData());

            // Combine the class name and your data with a forbidden character like '|'
            return GetType().FullName + "|" + json;
        }

        /// <summary>
        /// Restores saved tab state. The Url setter is used so the address is corrected. A missing
        /// channel switch defaults to on and a missing chat toggle to off.
        /// </summary>
        private void SetPersistString(string text, string url, bool? channelSwitch, bool? chatToggle, string profileName, string Id, bool createdByProgram)
        {
            TabText = text;
            Url = url;
            channelSwitchCheckBox.Checked = channelSwitch ?? true;
            chatToggleButton.Checked = chatToggle ?? false;
            ProfileName = profileName;
            ID = Id;
            CreatedByProgram = createdByProgram;
        }

        /// <summary>
        /// Snapshot used for saving, duplicating and new-window tabs. It has no ID, so each copy
        /// made from it keeps its own ID.
        /// </summary>
        public WebContentPersistData GetData()
        {
            return new WebContentPersistData
            {
                Text = TabText,
                Url = Url,
                ChannelSwitch = channelSwitchCheckBox.Checked,
                ChatToggle = chatToggleButton.Checked,
                ProfileName = ProfileName,
                CreatedByProgram = CreatedByProgram
            };
        }

        #endregion Persistence

        #region Profiles

        /// <summary>
        /// Shows the first letter of the profile name on the round button, or "P" when there is no
        /// profile or no name. The button colour is the profile's colour, or black.
        /// </summary>
        private void ApplyProfile(global::ApplicationClasses.ProfileModel profile)
        {
            if (profile != null && !string.IsNullOrEmpty(profile.Name))
            {
                buttonProfile.Text = profile.Name[0].ToString();
            }
            else
            {
                buttonProfile.Text = "P";
            }

            buttonProfile.BackColor = profile?.Color ?? Color.Black;
            ProfileName = profile?.Name ?? GlobalVariable.UserData.DefaultProfile;
        }

        #endregion Profiles

        #region Public API

        /// <summary>
        /// Factory method for creating a new <see cref="WebContent"/> dock document pre-initialized from a bookmark or saved session state.
        /// </summary>
        public static WebContent Create(BookmarkModel selectedBookmark = null, WebContentPersistData persistData = null)
        {
            // Goes through the main form, so the tab is created and placed in the dock panel the
            // same way as tabs opened from the UI.
            return GlobalVariable.MainForm.CreateWebContent(selectedBookmark, persistData);
        }

        /// <summary>
        /// Executes a JavaScript payload in the browser, handling channel switching and event token replacement.
        /// </summary>
        /// <param name="script">JS code that may contain placeholders ("^EVENT^", "^TEXT^", etc.).</param>
        /// <param name="item">Metadata payload describing the processing context (dictionary of tokens).</param>
        /// <param name="cancellationToken">Token to cancel the execution.</param>
        public async Task ExecuteScriptAsync(string script, TriggerEventProcessItemModel item, CancellationToken cancellationToken)
        {
            // Returns quietly when chat is off or the channel doesn't match. It throws only if the
            // view isn't ready. Example: a script "type('^TEXT^')" with Text "it's" becomes
            // "type('it\'s')". Placeholders with no value are removed.
            cancellationToken.ThrowIfCancellationRequested();

            if (!IsChatChecked)
            {
                return;
            }

            // A tab only runs scripts sent to its own channel. With the switch showing "2"
            // (Checked), only items with ChannelSwitch true run here.
            if (IsChannelSwitchChecked != item.ChannelSwitch)
            {
                return;
            }

            if (WebView2?.CoreWebView2 == null)
            {
                throw new InvalidOperationException("WebView2 is not initialized");
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (item.Data != null)
            {
                // Replace ^EVENT^ placeholder if event name is provided
                if (item.Data.TryGetValue("Event", out var eventValue) && !string.IsNullOrEmpty(eventValue))
                {
                    // Values are escaped before insertion, so quotes, backslashes and newlines in
                    // the data can't end the JavaScript string they are placed in.
                    script = script.Replace("^EVENT^", EscapeTextForScript(eventValue));
                }

                // Replace ^TEXT^ placeholder if text is provided
                if (item.Data.TryGetValue("Text", out var textValue) && !string.IsNullOrEmpty(textValue))
                {
                    script = script.Replace("^TEXT^", EscapeTextForScript(textValue));
                }

                // Replace ^URL^ placeholder if url is provided
                if (item.Data.TryGetValue("Url", out var urlValue) && !string.IsNullOrEmpty(urlValue))
                {
                    script = script.Replace("^URL^", EscapeTextForScript(urlValue));
                }

                // Replace ^MESSAGE^ placeholder if message is provided
                if (item.Data.TryGetValue("Message", out var messageValue) && !string.IsNullOrEmpty(messageValue))
                {
                    script = script.Replace("^MESSAGE^", EscapeTextForScript(messageValue));
                }
            }

            // Clean up any unused placeholders
            script = script.Replace("^EVENT^", "").Replace("^TEXT^", "").Replace("^URL^", "").Replace("^MESSAGE^", "");

            cancellationToken.ThrowIfCancellationRequested();

            if (_isDisposing || _webView.CoreWebView2 == null)
                return;

            var executeTask = QueueScript(script);
            // Task.Delay(-1, token) never finishes on its own and only ends on cancellation, so
            // the race below ends early only when cancelled. The queued job stays in the queue and
            // is not removed.
            var cancellationTask = Task.Delay(-1, cancellationToken);
            if (await Task.WhenAny(executeTask, cancellationTask) == cancellationTask)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            // Awaited again so that a failure in the script job reaches the caller instead of
            // being dropped with the WhenAny result.
            await executeTask;
        }

        /// <summary>
        /// Loads all external *.js scripts within the specified folder (under CustomScriptDir),
        /// replaces event tokens with the given payload, and executes them in this WebView2.
        /// </summary>
        /// <param name="folderName">Relative subfolder within CustomScriptDir containing the scripts.</param>
        /// <param name="sendText">Text to inject into the scripts (replaced with ^TEXT^ token).</param>
        /// <param name="channelSwitch">Whether to filter execution by the target channel switch state.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>Returns true if scripts were executed; otherwise false if skipped or invalid.</returns>
        public async Task<bool> ExecuteScriptsAsync(string folderName, string sendText, bool channelSwitch, CancellationToken token)
        {
            // Returns false when gated off or when folderName is empty. Otherwise it returns true
            // even if the folder holds no scripts. Scripts run one after another, each with the
            // same Text, and a cancellation or failure stops the rest.
            if (!IsChatChecked)
            {
                return false;
            }

            if (IsChannelSwitchChecked != channelSwitch)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(folderName))
            {
                var scripts = GetScriptsCached(Path.Combine(GlobalVariable.CustomScriptDir, folderName));
                foreach (var js in scripts)
                {
                    var item = new TriggerEventProcessItemModel
                    {
                        ChannelSwitch = channelSwitch,
                        Data = new Dictionary<string, string> { { "Text", sendText } }
                    };
                    await ExecuteScriptAsync(js.Script, item, token);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trigger the "Send All" operation which executes all scripts configured in the '1.Send All' directory.
        /// </summary>
        public async Task<bool> SendAll(string sendText, bool channelSwitch, CancellationToken token)
        {
            return await ExecuteScriptsAsync(@"1.Send All", sendText, channelSwitch, token);
        }

        /// <summary>
        /// Trigger the "New Chat" operation which executes scripts from the '2.New Chat' directory.
        /// </summary>
        public async Task<bool> NewChat(string sendText, bool channelSwitch, CancellationToken token)
        {
            return await ExecuteScriptsAsync(@"2.New Chat", sendText, channelSwitch, token);
        }

        /// <summary>
        /// Execute the scripts from the '3.Toggle Chat' directory.
        /// </summary>
        public async Task<bool> ToggleChat(string sendText, bool channelSwitch, CancellationToken token)
        {
            return await ExecuteScriptsAsync(@"3.Toggle Chat", sendText, channelSwitch, token);
        }

        /// <summary>
        /// Simple convenience wrapper to directly execute a custom script with an optional text replacement,
        /// targeting the first channel.
        /// </summary>
        public async Task ExecuteScript(string script, string sendText)
        {
            // Always targets channel false, so it does nothing on a tab whose channel switch is
            // checked, and nothing when chat is off.
            var item = new TriggerEventProcessItemModel
            {
                ChannelSwitch = false,
                Data = new Dictionary<string, string>()
            };
            if (!string.IsNullOrEmpty(sendText))
            {
                item.Data["Text"] = sendText;
            }
            await ExecuteScriptAsync(script, item, CancellationToken.None);
        }

        private string EscapeTextForScript(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (char.IsControl(c) || c > 127)
                            sb.AppendFormat("\\u{0:X4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        #endregion Public API

        #region Event Processing Methods

        /// <summary>
        /// Stores the model and token for later browser events, runs the ChatSent event, and
        /// reports true only when this tab is taking part: chat is on and its channel matches the
        /// sender's. A cancelled run returns false instead of throwing.
        /// </summary>
        public async Task<bool> ChatSent(TriggerEventProcessModel triggerEventProcessModel, string sendText, CancellationToken token)
        {
            DebugEvent("ChatSent");
            try
            {
                _cancellationToken = token;
                _processModel = triggerEventProcessModel;

                await ProcessSpecificEvents(_processModel, "ChatSent", token);

                // Sent only where the scripts run: CHAT ON, on the sender's channel
                return IsChatChecked && IsChannelSwitchChecked == triggerEventProcessModel.channelSwitch;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs a named event against the model from the last ChatSent. Before any ChatSent it does
        /// nothing. Cancellation is logged and swallowed, because these calls come from browser
        /// event handlers with no caller to tell.
        /// </summary>
        private async Task ProcessEvent(string eventName)
        {
            DebugEvent("ProcessEvent", $"EventName={eventName}");
            if (_processModel != null)
            {
                try
                {
                    await ProcessSpecificEvents(_processModel, eventName, _cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Debug.WriteLine("Operation Canceled");
                }
            }
        }

        /// <summary>
        /// Writes the requested address into the model before processing. ProcessSpecificEvents
        /// leaves that Url alone for this event name, so the scripts see the new window's address
        /// rather than this page's.
        /// </summary>
        private async Task ProcessNewWindowRequested(string eventName, string url)
        {
            DebugEvent("ProcessNewWindowRequested", $"EventName={eventName} | TargetUrl={url}");
            if (_processModel != null)
            {
                try
                {
                    _processModel.Data["Url"] = url;

                    await ProcessSpecificEvents(_processModel, eventName, _cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Debug.WriteLine("Operation Canceled");
                }
            }
        }

        /// <summary>
        /// Puts the page address and the posted message into the shared model's data, so scripts
        /// run for this event can use ^URL^ and ^MESSAGE^.
        /// </summary>
        private async Task ProcessAIResponded(string eventName, string url, string message)
        {
            DebugEvent("ProcessAIResponded", $"EventName={eventName}");
            if (_processModel != null)
            {
                try
                {
                    _processModel.Data["Url"] = url;
                    _processModel.Data["Message"] = message;

                    await ProcessSpecificEvents(_processModel, eventName, _cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Debug.WriteLine("Operation Canceled");
                }
            }
        }

        /// <summary>
        /// For every event except NewWindowRequested, Data["Url"] is overwritten with the view's
        /// current source, or null when there is no view. Any Url set by the caller is lost for
        /// those events.
        /// </summary>
        private async Task ProcessSpecificEvents(TriggerEventProcessModel processModel, string eventName, CancellationToken token)
        {
            if (_eventProcessor == null)
            {
                _eventProcessor = new EventProcessor(this);
            }

            // A new window's event keeps the address it asked for (ProcessNewWindowRequested sets it)
            if (eventName != "NewWindowRequested")
                processModel.Data["Url"] = _webView?.Source?.ToString();

            await _eventProcessor.ProcessSpecificEvents(processModel, eventName, token);
        }

        #endregion Event Processing Methods

        #region Script

        /// <summary>
        /// Wraps the code in a function that runs at once if the DOM is ready, or else on
        /// DOMContentLoaded. The wrapper itself returns nothing, so a successful call yields the
        /// JSON for undefined, not a value from the script. Errors and an unavailable view give an
        /// empty string.
        /// </summary>
        public async Task<string> Script(string script)
        {
            if (!_isDisposing && _webView?.CoreWebView2 != null)
            {
                // Wraps script so it runs after document is ready
                var wrappedScript = $@"
                    (function() {{
                        function run() {{
                            {script}
                        }}
                        if (document.readyState === 'complete' || document.readyState === 'interactive') {{
                            run();
                        }} else {{
                            document.addEventListener('DOMContentLoaded', run, {{ once: true }});
                        }}
                    }})();
                    ";
                try
                {
                    return await _webView.CoreWebView2.ExecuteScriptAsync(wrappedScript);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Script execution error: " + ex.Message);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds a job to the shared queue and returns a Task that finishes when that job's script
        /// has run. RunContinuationsAsynchronously keeps the awaiting caller's code from running
        /// inside the drain loop, where it would hold up the next script.
        /// </summary>
        private Task QueueScript(string script)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _scriptQueue.Enqueue(async () =>
            {
                try
                {
                    await Script(script);
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                    // Rethrown after failing the Task, so ProcessQueue also logs the error. The
                    // caller sees it through the completion source.
                    throw;
                }
            });

            _ = ProcessQueue();
            return done.Task;
        }

        /// <summary>
        /// Only one drain loop runs at a time: Exchange returns 1 to any caller that arrives while
        /// a loop is active, and that caller returns. Jobs run in the order they were queued, and
        /// each is awaited before the next starts.
        /// </summary>
        private async Task ProcessQueue()
        {
            if (Interlocked.Exchange(ref _running, 1) == 1)
                return;

            try
            {
                while (_scriptQueue.TryDequeue(out var job))
                {
                    try
                    {
                        await job();
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine($"Queue job failed: {ex}");
                    }
                }
            }
            finally
            {
                // Reset first, then checked again. A job queued after the last TryDequeue but
                // before the reset would otherwise stay in the queue until the next QueueScript
                // call.
                _running = 0;

                // safety: if something got enqueued while we were finishing
                if (!_scriptQueue.IsEmpty)
                    _ = ProcessQueue();
            }
        }

        #endregion Script

        #region Enhanced Features

        /// <summary>
        /// Mirrors whether a navigation is in progress. SetRefreshButtonState sets it on navigation
        /// start and completion, and on a manual stop.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// The same button stops or reloads depending on isLoading. Stop resets the state at once,
        /// because a stopped load may not report completion before the next click.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            DebugEvent("buttonRefresh_Click", $"isLoading={isLoading}");
            try
            {
                if (_isDisposing || _webView?.CoreWebView2 == null)
                    return;

                if (isLoading)
                {
                    // Stop loading
                    _webView.Stop();
                    SetRefreshButtonState(false);
                }
                else
                {
                    // Refresh page
                    _webView.Reload();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                WebView2?.Focus();
            }
        }

        /// <summary>
        /// Swaps the button between its stop icon and refresh icon, with the matching tooltip, so
        /// the label always matches what the next click will do.
        /// </summary>
        private void SetRefreshButtonState(bool loading)
        {
            isLoading = loading;
            if (loading)
            {
                buttonRefresh.Text = "✕";
                toolTip.SetToolTip(buttonRefresh, "Stop loading");
            }
            else
            {
                buttonRefresh.Text = "↻";
                toolTip.SetToolTip(buttonRefresh, "Refresh page");
            }
        }

        private void buttonMoreOptions_Click(object sender, EventArgs e)
        {
            // Opens the menu 220 px left of the button's left edge and 10 px below it, so it stays
            // within the toolbar's right-hand area.
            if (sender is Button btn)
            {
                // Show context menu below button
                var point = btn.PointToScreen(new Point(-220, btn.Height + 10));
                chromeMenuStrip.Show(point);
            }
            WebView2?.Focus();
        }

        private async void downloadLastChatFilesStripMenuItem_Click(object sender, EventArgs e)
        {
            var exportFileForm = new ExportFileForm();
            await exportFileForm.StartDownloadDeepSeekCodeAsync(true, WebView2);
            exportFileForm.Show(this);
        }

        private async void downloadAllCodeFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var exportFileForm = new ExportFileForm();
            await exportFileForm.StartDownloadDeepSeekCodeAsync(false, WebView2);
            exportFileForm.Show(this);
        }

        private void buttonBookmark_Click(object sender, EventArgs e)
        {
            // Bookmarks are reloaded and the menu rebuilt on every click, so changes made
            // elsewhere show up without a restart.
            var items = GlobalVariable.LoadBookmarks();
            BuildBookmarkMenu(contextMenuStripBookmark, items);
            if (sender is Button btn)
            {
                // The offset of -187 (-102 - 85) moves the menu left of the button, 5 px below its
                // bottom edge.
                var point = btn.PointToScreen(new Point(-102 - 85, btn.Height + 5));
                contextMenuStripBookmark.Show(point);
            }
            WebView2?.Focus();
        }

        /// <summary>
        /// Builds a ContextMenuStrip from a flat sequence of bookmarks, grouping them by TagName.
        /// </summary>
        private void BuildBookmarkMenu(ContextMenuStrip targetMenu, IEnumerable<BookmarkModel> items)
        {
            targetMenu.BackColor = MenuBackColor;
            targetMenu.ForeColor = MenuForeColor;

            targetMenu.Items.Clear();

            var tagMenus = new Dictionary<string, ToolStripMenuItem>();

            foreach (var bookmark in items)
            {
                var item = new ToolStripMenuItem(bookmark.Name)
                {
                    Tag = bookmark,
                    BackColor = MenuBackColor,
                    ForeColor = MenuForeColor
                };

                item.Click += BookmarkItem_Click;
                // The hover colour is set per item, because the dark colour table only changes the
                // background of a selected item.
                item.MouseEnter += (s, e) => ((ToolStripMenuItem)s).ForeColor = Color.White;
                item.MouseLeave += (s, e) => ((ToolStripMenuItem)s).ForeColor = MenuForeColor;

                var tag = bookmark.TagName?.Trim();
                if (string.IsNullOrWhiteSpace(tag))
                {
                    targetMenu.Items.Add(item);
                    continue;
                }

                if (!tagMenus.TryGetValue(tag, out var tagMenu))
                {
                    tagMenu = new ToolStripMenuItem(tag)
                    {
                        BackColor = MenuBackColor,
                        ForeColor = MenuForeColor
                    };

                    tagMenus.Add(tag, tagMenu);
                    targetMenu.Items.Add(tagMenu);
                }

                tagMenu.DropDownItems.Add(item);
            }
        }

        private void BookmarkItem_Click(object sender, EventArgs e)
        {
            // Navigates the core view directly, bypassing the Url setter and its correction. _url
            // is updated later by the SourceChanged handler.
            var bookmark = (BookmarkModel)((ToolStripMenuItem)sender).Tag;
            if (!string.IsNullOrWhiteSpace(bookmark?.Url))
            {
                _webView?.CoreWebView2?.Navigate(bookmark.Url);
            }
        }

        #endregion Enhanced Features

        #region Dispose

        /// <summary>
        /// Releases the WebView and the designer components, then lets the full-screen helper drop
        /// any state it holds for this tab, before the base class finishes disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                DisposeWebView();
                components.Dispose();
                FullScreenHelper.CleanupContent(this);
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
