// A plain stand-in for Microsoft's WebView2 written for BRIRIBEX: it renders no page and runs no JavaScript.
// The environment, settings, event arguments, menu items and enums that BRIRIBEX's code uses.

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Data holders that imitate the WebView2 environment, settings, event arguments, context menu
    /// items and enums, which the stub control and CoreWebView2 fill in and pass to their event
    /// handlers; IsCompleted and RaiseCustomItemSelected let a test check or drive them.
    /// </summary>
    public class CoreWebView2EnvironmentOptions
    {
        public string AdditionalBrowserArguments { get; set; }
    }

    public class CoreWebView2Environment
    {
        private CoreWebView2Environment(string userDataFolder)
        {
            UserDataFolder = userDataFolder;
        }

        public string UserDataFolder { get; }

        /// <summary>Keeps the user data folder; with none, the real one's default: "&lt;exe name&gt;.WebView2" beside the exe.</summary>
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null,
            CoreWebView2EnvironmentOptions options = null)
        {
            // Unlike the real CreateAsync, which needs an installed WebView2 runtime and fails
            // without one, this always succeeds at once and ignores browserExecutableFolder and
            // options.
            if (string.IsNullOrEmpty(userDataFolder))
            {
                string exeName = Assembly.GetEntryAssembly()?.GetName().Name ?? "WebView2";
                userDataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName + ".WebView2");
            }
            return Task.FromResult(new CoreWebView2Environment(userDataFolder));
        }

        internal static CoreWebView2Environment CreateDefault() => CreateAsync().Result;

        /// <summary>A custom menu item (Name "custom", as the real one names them). The icon is not kept.</summary>
        public CoreWebView2ContextMenuItem CreateContextMenuItem(string label, Stream iconStream, CoreWebView2ContextMenuItemKind kind)
        {
            return new CoreWebView2ContextMenuItem("custom", label, kind);
        }
    }

    public class CoreWebView2Settings
    {
        public bool IsStatusBarEnabled { get; set; } = true;
    }

    public class CoreWebView2ContextMenuItem
    {
        internal CoreWebView2ContextMenuItem(string name, string label, CoreWebView2ContextMenuItemKind kind)
        {
            Name = name;
            Label = label;
            Kind = kind;
            if (kind == CoreWebView2ContextMenuItemKind.Submenu)
                Children = new List<CoreWebView2ContextMenuItem>();
        }

        public string Name { get; }
        public string Label { get; }
        public CoreWebView2ContextMenuItemKind Kind { get; }

        /// <summary>The items of a submenu; null for any other kind.</summary>
        public IList<CoreWebView2ContextMenuItem> Children { get; }

        public event EventHandler<object> CustomItemSelected;

        /// <summary>Test hook: as if the user picked this item.</summary>
        public void RaiseCustomItemSelected() => CustomItemSelected?.Invoke(this, null);
    }

    public class CoreWebView2Deferral
    {
        internal CoreWebView2Deferral() { }

        /// <summary>Test hook: whether Complete() was called.</summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Here Complete only records the call; in the real library it ends the deferral, so the
        /// new-window request goes on with the Handled and NewWindow values the handler set.
        /// </summary>
        public void Complete() => IsCompleted = true;
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2InitializationCompletedEventArgs(bool isSuccess, Exception initializationException)
        {
            IsSuccess = isSuccess;
            InitializationException = initializationException;
        }

        public bool IsSuccess { get; }
        public Exception InitializationException { get; }
    }

    public class CoreWebView2SourceChangedEventArgs : EventArgs
    {
        internal CoreWebView2SourceChangedEventArgs() { }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs(string uri, bool isRedirected, bool isUserInitiated)
        {
            Uri = uri;
            IsRedirected = isRedirected;
            IsUserInitiated = isUserInitiated;
        }

        public string Uri { get; }
        public bool IsRedirected { get; }
        public bool IsUserInitiated { get; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool isSuccess, CoreWebView2WebErrorStatus webErrorStatus)
        {
            IsSuccess = isSuccess;
            WebErrorStatus = webErrorStatus;
        }

        public bool IsSuccess { get; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; }
    }

    public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
    {
        private CoreWebView2Deferral _deferral;

        internal CoreWebView2NewWindowRequestedEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
        public bool Handled { get; set; }
        public CoreWebView2 NewWindow { get; set; }

        /// <summary>The one deferral of this request (a test reads IsCompleted on it).</summary>
        public CoreWebView2Deferral GetDeferral() => _deferral ??= new CoreWebView2Deferral();
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        internal CoreWebView2WebMessageReceivedEventArgs(string webMessageAsJson)
        {
            WebMessageAsJson = webMessageAsJson;
        }

        public string WebMessageAsJson { get; }
    }

    public class CoreWebView2ContextMenuRequestedEventArgs : EventArgs
    {
        internal CoreWebView2ContextMenuRequestedEventArgs(IList<CoreWebView2ContextMenuItem> menuItems)
        {
            MenuItems = menuItems;
        }

        public IList<CoreWebView2ContextMenuItem> MenuItems { get; }
    }

    public class CoreWebView2ProcessFailedEventArgs : EventArgs
    {
        internal CoreWebView2ProcessFailedEventArgs(CoreWebView2ProcessFailedKind processFailedKind)
        {
            ProcessFailedKind = processFailedKind;
        }

        public CoreWebView2ProcessFailedKind ProcessFailedKind { get; }
    }

    // Numeric values as in Microsoft's library.
    public enum CoreWebView2WebErrorStatus
    {
        Unknown = 0,
        Timeout = 7,
        ConnectionAborted = 9,
        Disconnected = 11,
        CannotConnect = 12,
        HostNameNotResolved = 13,
        OperationCanceled = 14,
        UnexpectedError = 16,
    }

    public enum CoreWebView2ProcessFailedKind
    {
        BrowserProcessExited = 0,
        RenderProcessExited = 1,
        RenderProcessUnresponsive = 2,
        UnknownProcessExited = 9,
    }

    public enum CoreWebView2ContextMenuItemKind
    {
        Command = 0,
        CheckBox = 1,
        Radio = 2,
        Separator = 3,
        Submenu = 4,
    }
}
