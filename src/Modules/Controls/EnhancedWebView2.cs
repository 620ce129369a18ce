/*
 * Wraps the WinForms WebView2 control so that a URL and a user data folder can be set before the
 * browser core exists. Once the core is ready, it builds the core environment from that folder and
 * navigates. InitializeAsync or SwitchProfileAsync must finish before navigation, history or
 * script calls take effect; until then, setting Url only stores the corrected address. The
 * CoreWebView2 navigation and process-failure callbacks are turned into the control's own events,
 * carried by the small argument classes below. The SourceChanged handler keeps the stored URL in
 * step with the page actually shown, and setup failures are logged and rethrown wrapped in
 * InvalidOperationException.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace MultiDocWebView.Controls

{
    /// <summary>
    /// Enhanced WebView2 control with properties compatible with the designer
    /// </summary>
    [ToolboxItem(true)]
    [Description("Enhanced WebView2 control with profile management and navigation events")]
    public class EnhancedWebView2 : WebView2
    {
        // Store properties locally to ensure designer compatibility
        private string _url;
        /// <summary>
        /// Read only when the core environment is created, so changing it after initialization has
        /// no effect on the running browser.
        /// </summary>
        private string _userProfileFolder;
        /// <summary>
        /// Becomes true only after EnsureCoreWebView2Async completes; every navigation, history and
        /// script member checks it before touching CoreWebView2.
        /// </summary>
        private bool _webViewInitialized = false;
        /// <summary>
        /// True from a NavigationStarting callback until the next NavigationCompleted callback.
        /// </summary>
        private bool _isNavigating = false;

        // Events
        public event EventHandler<NavigationStartingEventArgs> NavigationStarting;
        /// <summary>
        /// Raised on every completed navigation, successful or not, and always before
        /// NavigationError for the same navigation.
        /// </summary>
        public event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<ProfileChangedEventArgs> ProfileChanged;
        /// <summary>
        /// Raised once the core exists and its handlers are attached, just before the initial
        /// navigation to the stored URL.
        /// </summary>
        public event EventHandler WebViewInitialized;
        public event EventHandler<NavigationErrorEventArgs> NavigationError;

        // Public properties for navigation
        [Category("Behavior")]
        [Description("The Url to navigate to")]
        [DefaultValue("about:blank")]
        public string Url
        {
            get => _url;
            set
            {
                string validatedUrl = ValidateAndCorrectUrl(value);
                if (_url != validatedUrl)
                {
                    _url = validatedUrl;
                    // Before initialization the URL is only kept; InitializeAsync navigates to it
                    // later.
                    if (_webViewInitialized && !string.IsNullOrWhiteSpace(_url))
                    {
                        NavigateToUrl();
                    }
                }
            }
        }

        // Profile folder path
        [Category("Behavior")]
        [Description("The user profile folder path for WebView2")]
        public string UserProfileFolder
        {
            get => _userProfileFolder;
            // Stored as given, with no trimming or check; SwitchProfileAsync is the path that
            // trims and compares.
            set => _userProfileFolder = value;
        }

        // Additional properties
        [Browsable(false)]
        public bool IsInitialized => _webViewInitialized;

        [Browsable(false)]
        public bool IsNavigating => _isNavigating;

        /// <summary>
        /// Docks to fill its parent and starts at "about:blank" with a profile folder under the
        /// roaming application data folder, so InitializeAsync can run with no further setup.
        /// </summary>
        public EnhancedWebView2()
        {
            // Set default properties
            Dock = DockStyle.Fill;
            _url = "about:blank";
            
            // At this point no value has been assigned yet, so the default folder is always
            // applied.
            if (string.IsNullOrEmpty(_userProfileFolder))
            {
                _userProfileFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "EnhancedWebView2Profile");
            }

            // Attach event handlers
            AttachEventHandlers();
        }

        /// <summary>
        /// Initialize WebView2 with the current profile
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                // A null browser folder makes WebView2 use the installed runtime; the second
                // argument is the user data folder that holds cookies, cache and storage.
                var environment = await CoreWebView2Environment.CreateAsync(
                    null,
                    _userProfileFolder);

                await EnsureCoreWebView2Async(environment);
                // Set before the handlers are attached and before the event is raised, so
                // subscribers to WebViewInitialized can already navigate or run scripts.
                _webViewInitialized = true;

                // Attach CoreWebView2 event handlers
                if (CoreWebView2 != null)
                {
                    CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
                    CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
                    CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
                }

                // Initial navigation
                WebViewInitialized?.Invoke(this, EventArgs.Empty);

                // Navigates to whatever Url held before initialization, by default "about:blank".
                if (!string.IsNullOrWhiteSpace(_url))
                {
                    NavigateToUrl();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"WebView2 initialization failed: {ex.Message}");
                // The original exception stays available as InnerException for callers.
                throw new InvalidOperationException("Failed to initialize WebView2.", ex);
            }
        }

        /// <summary>
        /// Switch user profile and initialize WebView2 with it. A control whose CoreWebView2 exists keeps the
        /// environment it was created with: another profile then needs a new control.
        /// </summary>
        public async Task SwitchProfileAsync(string newProfileFolder)
        {
            if (string.IsNullOrWhiteSpace(newProfileFolder))
            {
                throw new ArgumentException("Profile folder cannot be null or whitespace.", nameof(newProfileFolder));
            }

            // Trimming before the comparison makes " C:\Profiles\A " equal to "c:\profiles\a"
            // under the case-insensitive check below, so the method returns without doing
            // anything.
            newProfileFolder = newProfileFolder.Trim();

            if (string.Equals(_userProfileFolder, newProfileFolder, StringComparison.OrdinalIgnoreCase))
            {
                return; // Already using this profile
            }

            // Fail before anything changes: the control's one environment can't be replaced
            if (CoreWebView2 != null)
            {
                // Thrown before any field changes, so a failed call leaves the profile folder and
                // URL as they were; in effect, the profile can only change before the core is
                // created.
                throw new InvalidOperationException("Failed to switch WebView2 profile: the control is already initialized with another profile.");
            }

            // Kept so that the page shown before the switch is loaded again under the new profile.
            string currentUrl = _url;

            // Detach current event handlers
            try
            {
                // SourceChanged is detached here and attached again after the folder change, so
                // the control ends with exactly one subscription.
                DetachEventHandlers();
                if (CoreWebView2 != null)
                {
                    CoreWebView2.NavigationStarting -= CoreWebView2_NavigationStarting;
                    CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                    CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error detaching WebView2 event handlers: {ex.Message}");
            }

            // Switch profile
            string oldProfileFolder = _userProfileFolder;
            // Initialization is marked false until the new environment is ready, so Url changes in
            // between are only stored.
            _userProfileFolder = newProfileFolder;
            _webViewInitialized = false;

            // Reattach event handlers
            AttachEventHandlers();

            try
            {
                // Follows the same creation sequence as InitializeAsync, but raises ProfileChanged
                // instead of WebViewInitialized.
                var environment = await CoreWebView2Environment.CreateAsync(
                    null,
                    _userProfileFolder);

                await EnsureCoreWebView2Async(environment);
                _webViewInitialized = true;

                if (CoreWebView2 != null)
                {
                    CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
                    CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
                    CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
                }

                // Receives the folder used before the call and the trimmed new folder.
                ProfileChanged?.Invoke(this, new ProfileChangedEventArgs(oldProfileFolder, newProfileFolder));

                // The saved URL is written back to the field directly, so the Url setter's
                // comparison cannot skip the navigation.
                if (!string.IsNullOrWhiteSpace(currentUrl))
                {
                    _url = currentUrl;
                    NavigateToUrl();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Profile switch failed: {ex.Message}");
                throw new InvalidOperationException("Failed to switch WebView2 profile.", ex);
            }
        }

        /// <summary>
        /// Reload the current page
        /// </summary>
        public void Refresh()
        {
            // Does nothing until the core is initialized; calls made earlier are simply ignored.
            if (_webViewInitialized && CoreWebView2 != null)
            {
                CoreWebView2.Reload();
            }
        }

        /// <summary>
        /// Navigate back in history
        /// </summary>
        public void GoBack()
        {
            if (_webViewInitialized && CoreWebView2 != null && CoreWebView2.CanGoBack)
            {
                CoreWebView2.GoBack();
            }
        }

        /// <summary>
        /// Navigate forward in history
        /// </summary>
        public void GoForward()
        {
            if (_webViewInitialized && CoreWebView2 != null && CoreWebView2.CanGoForward)
            {
                CoreWebView2.GoForward();
            }
        }
 
        /// <summary>
        /// Execute JavaScript in the WebView2 control
        /// </summary>
        public async Task<string> ExecuteScriptAsync(string javaScript)
        {
            // Unlike the navigation helpers, script execution fails loudly before initialization
            // instead of doing nothing.
            if (!_webViewInitialized || CoreWebView2 == null)
            {
                throw new InvalidOperationException("WebView2 is not initialized.");
            }

            try
            {
                // WebView2 returns the script's result as a JSON-encoded string, for example
                // "\"abc\"" for a string result or "null" when there is no value.
                return await CoreWebView2.ExecuteScriptAsync(javaScript);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"JavaScript execution error: {ex.Message}");
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Attach event handlers for WebView2 events
        /// </summary>
        private void AttachEventHandlers()
        {
            // Subscribes to the base control's SourceChanged event so that the stored URL follows
            // redirects and in-page navigation.
            SourceChanged += EnhancedWebView2_SourceChanged;
        }

        /// <summary>
        /// Detach event handlers for WebView2 events
        /// </summary>
        private void DetachEventHandlers()
        {
            SourceChanged -= EnhancedWebView2_SourceChanged;
        }

        /// <summary>
        /// Handle source changed event (URL change)
        /// </summary>
        private void EnhancedWebView2_SourceChanged(object sender, Microsoft.Web.WebView2.Core.CoreWebView2SourceChangedEventArgs e)
        {
            if (CoreWebView2 != null)
            {
                // The field is written directly rather than through Url, so following a page
                // change never starts another navigation.
                _url = CoreWebView2.Source;
            }
        }

        /// <summary>
        /// Handle CoreWebView2 navigation starting event
        /// </summary>
        private void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The event arguments are copied into this control's own type, so subscribers do not
            // depend on the core argument object.
            _isNavigating = true;
            NavigationStarting?.Invoke(this, new NavigationStartingEventArgs(
                e.Uri, e.IsRedirected, e.IsUserInitiated));
        }

        /// <summary>
        /// Handle CoreWebView2 navigation completed event
        /// </summary>
        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Cleared before the events are raised, so handlers see IsNavigating as false.
            _isNavigating = false;
            NavigationCompleted?.Invoke(this, new NavigationCompletedEventArgs(
                e.IsSuccess, e.WebErrorStatus));

            if (!e.IsSuccess)
            {
                // Reports the address the core currently shows, which may differ from the
                // requested Url after a redirect.
                NavigationError?.Invoke(this, new NavigationErrorEventArgs(
                    CoreWebView2?.Source, e.WebErrorStatus));
            }
        }

        /// <summary>
        /// Handle CoreWebView2 process failed event
        /// </summary>
        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            // Only logged: no event reaches subscribers, and the control does not restart the core
            // after a process failure.
            Debug.WriteLine($"WebView2 process failed: {e.ProcessFailedKind}");
        }

        /// <summary>
        /// Navigate to the current URL
        /// </summary>
        private void NavigateToUrl()
        {
            if (CoreWebView2 != null && !string.IsNullOrWhiteSpace(_url))
            {
                try
                {
                    // Navigate rejects malformed URIs by throwing; the catch turns that into a
                    // NavigationError event instead of an exception for the caller.
                    CoreWebView2.Navigate(_url);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Navigation failed: {ex.Message}");
                    // The requested URL and UnexpectedError stand in for the page and status that
                    // a failed Navigate call cannot provide.
                    NavigationError?.Invoke(this, new NavigationErrorEventArgs(_url, 
                        CoreWebView2WebErrorStatus.UnexpectedError));
                }
            }
        }

        /// <summary>
        /// Validates and corrects a URL string
        /// </summary>
        private string ValidateAndCorrectUrl(string url)
        {
            // Null, empty or whitespace input maps to "about:blank", so Url is never left null
            // through the setter.
            if (string.IsNullOrWhiteSpace(url)) return "about:blank";

            url = url.Trim();

            // Add https:// if missing scheme
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
            {
                url = "https://" + url;
            }

            return url;
        }

        /// <summary>
        /// Clean up resources when control is disposed
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the base disposes the core, so no callback reaches
                // this control during or after teardown.
                DetachEventHandlers();
                
                if (CoreWebView2 != null)
                {
                    try
                    {
                        CoreWebView2.NavigationStarting -= CoreWebView2_NavigationStarting;
                        CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                        CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine($"Error detaching CoreWebView2 event handlers: {ex.Message}");
                    }
                }
            }
            
            // Called on every path, including finalization, so the base control always releases
            // its own resources.
            base.Dispose(disposing);
        }
    }

    #region Event Args Classes

    /// <summary>
    /// Carries a copy of the core NavigationStarting data; it has no Cancel member, so subscribers
    /// cannot stop the navigation through it.
    /// </summary>
    public class NavigationStartingEventArgs : EventArgs
    {
        public string Uri { get; }
        public bool IsRedirected { get; }
        public bool IsUserInitiated { get; }

        public NavigationStartingEventArgs(string uri, bool isRedirected, bool isUserInitiated)
        {
            Uri = uri;
            IsRedirected = isRedirected;
            IsUserInitiated = isUserInitiated;
        }
    }

    /// <summary>
    /// IsSuccess and WebErrorStatus are copied from the core event; the status tells the cause when
    /// IsSuccess is false.
    /// </summary>
    public class NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; }

        public NavigationCompletedEventArgs(bool isSuccess, CoreWebView2WebErrorStatus webErrorStatus)
        {
            IsSuccess = isSuccess;
            WebErrorStatus = webErrorStatus;
        }
    }

    /// <summary>
    /// Both folders are given as passed to the switch, with the new one already trimmed.
    /// </summary>
    public class ProfileChangedEventArgs : EventArgs
    {
        public string OldProfileFolder { get; }
        public string NewProfileFolder { get; }

        public ProfileChangedEventArgs(string oldProfileFolder, string newProfileFolder)
        {
            OldProfileFolder = oldProfileFolder;
            NewProfileFolder = newProfileFolder;
        }
    }

    /// <summary>
    /// Uri is the address shown when the failure happened, or the requested URL when Navigate
    /// itself threw.
    /// </summary>
    public class NavigationErrorEventArgs : EventArgs
    {
        public string Uri { get; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; }

        public NavigationErrorEventArgs(string uri, CoreWebView2WebErrorStatus webErrorStatus)
        {
            Uri = uri;
            WebErrorStatus = webErrorStatus;
        }
    }
    #endregion
}
