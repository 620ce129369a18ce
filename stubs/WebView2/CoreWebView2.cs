// A plain stand-in for Microsoft's WebView2 written for BRIRIBEX: it renders no page and runs no JavaScript.
// CoreWebView2 keeps a back/forward history and the scripts it is handed; the Raise… methods let a test or a run
// play the page's part.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebView2Control = Microsoft.Web.WebView2.WinForms.WebView2;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private sealed class Entry
        {
            public string Url;
            public string Html;
        }

        private readonly WebView2Control _owner;
        private readonly List<Entry> _history = new List<Entry>();
        private int _index = -1;
        private int _scriptId;

        internal CoreWebView2(WebView2Control owner, CoreWebView2Environment environment)
        {
            _owner = owner;
            Environment = environment;
        }

        public CoreWebView2Environment Environment { get; }
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

        /// <summary>The current address ("about:blank" before any navigation and after NavigateToString).</summary>
        public string Source { get; private set; } = "about:blank";
        public bool CanGoBack => _index > 0;
        public bool CanGoForward => _index >= 0 && _index < _history.Count - 1;
        public bool IsSuspended { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<object> HistoryChanged;
        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
        public event EventHandler<CoreWebView2ContextMenuRequestedEventArgs> ContextMenuRequested;
        public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;

        // ---- what the page was asked to do (read these in a test or a run) ----

        /// <summary>Every script handed to ExecuteScriptAsync, in order. Lock on the list when reading from another thread.</summary>
        public List<string> ExecutedScripts { get; } = new List<string>();

        /// <summary>Every script handed to AddScriptToExecuteOnDocumentCreatedAsync, in order.</summary>
        public List<string> DocumentCreatedScripts { get; } = new List<string>();

        /// <summary>The HTML given to NavigateToString for the current page; null for a page reached by address.</summary>
        public string DocumentHtml { get; private set; }

        /// <summary>When set, answers ExecuteScriptAsync (the script in, the JSON result out) instead of "null".</summary>
        public Func<string, string> ScriptResponder { get; set; }

        // ---- navigation ----

        public void Navigate(string uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed))
                throw new ArgumentException("Value does not fall within the expected range.", nameof(uri));
            Go(new Entry { Url = parsed.AbsoluteUri }, -1);   // normalized, as the real Source is ("https://a.b/")
        }

        public void NavigateToString(string htmlContent)
        {
            if (htmlContent == null) throw new ArgumentNullException(nameof(htmlContent));
            Go(new Entry { Url = "about:blank", Html = htmlContent }, -1);
        }

        public void GoBack()
        {
            if (CanGoBack) Go(_history[_index - 1], _index - 1);
        }

        public void GoForward()
        {
            if (CanGoForward) Go(_history[_index + 1], _index + 1);
        }

        public void Reload()
        {
            string url = Source;
            IsSuspended = false;
            _owner.Post(() =>
            {
                if (_owner.IsDisposed) return;
                NavigationStarting?.Invoke(this, new CoreWebView2NavigationStartingEventArgs(url, false, false));
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true, CoreWebView2WebErrorStatus.Unknown));
            });
        }

        // historyIndex: -1 adds a new entry (dropping the forward ones); otherwise moves to that entry.
        private void Go(Entry entry, int historyIndex)
        {
            IsSuspended = false;
            _owner.Post(() =>
            {
                if (_owner.IsDisposed) return;
                NavigationStarting?.Invoke(this, new CoreWebView2NavigationStartingEventArgs(entry.Url, false, false));

                if (historyIndex < 0 || historyIndex >= _history.Count)
                {
                    if (_index < _history.Count - 1)
                        _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                    _history.Add(entry);
                    _index = _history.Count - 1;
                }
                else
                {
                    _index = historyIndex;
                }
                Source = entry.Url;
                DocumentHtml = entry.Html;

                _owner.RaiseSourceChanged();
                HistoryChanged?.Invoke(this, null);
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true, CoreWebView2WebErrorStatus.Unknown));
            });
        }

        // ---- scripts ----

        /// <summary>Keeps the script and answers, asynchronously, as a page with no result would: "null"
        /// (or what ScriptResponder says).</summary>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            lock (ExecutedScripts) ExecutedScripts.Add(javaScript);
            return Answer(() => ScriptResponder?.Invoke(javaScript) ?? "null");
        }

        public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
        {
            string id;
            lock (DocumentCreatedScripts)
            {
                DocumentCreatedScripts.Add(javaScript);
                id = (++_scriptId).ToString();
            }
            return Answer(() => id);
        }

        // ---- suspension and tools ----

        public Task<bool> TrySuspendAsync()
        {
            IsSuspended = true;
            return Answer(() => true);
        }

        public void Resume() => IsSuspended = false;

        /// <summary>There are no developer tools here.</summary>
        public void OpenDevToolsWindow() { }

        private Task<T> Answer<T>(Func<T> result)
        {
            var done = new TaskCompletionSource<T>();
            _owner.Post(() =>
            {
                try { done.TrySetResult(result()); }
                catch (Exception ex) { done.TrySetException(ex); }
            });
            return done.Task;
        }

        // ---- test hooks: the page's part (raised at once, on the calling thread; call them on the UI thread) ----

        /// <summary>As if the page called window.chrome.webview.postMessage(value) with this JSON.</summary>
        public CoreWebView2WebMessageReceivedEventArgs RaiseWebMessageReceived(string webMessageAsJson)
        {
            var args = new CoreWebView2WebMessageReceivedEventArgs(webMessageAsJson);
            WebMessageReceived?.Invoke(this, args);
            return args;
        }

        /// <summary>As if the page opened a new window at this address; read Handled, NewWindow and the deferral afterwards.</summary>
        public CoreWebView2NewWindowRequestedEventArgs RaiseNewWindowRequested(string uri)
        {
            var args = new CoreWebView2NewWindowRequestedEventArgs(uri);
            NewWindowRequested?.Invoke(this, args);
            return args;
        }

        /// <summary>As if the page was right-clicked: the handlers edit a default page menu, returned in MenuItems.
        /// Pick an item with CoreWebView2ContextMenuItem.RaiseCustomItemSelected().</summary>
        public CoreWebView2ContextMenuRequestedEventArgs RaiseContextMenuRequested()
        {
            var moreTools = new CoreWebView2ContextMenuItem("moreTools", "More tools", CoreWebView2ContextMenuItemKind.Submenu);
            moreTools.Children.Add(new CoreWebView2ContextMenuItem("inspectElement", "Inspect", CoreWebView2ContextMenuItemKind.Command));
            var items = new List<CoreWebView2ContextMenuItem>
            {
                new CoreWebView2ContextMenuItem("back", "Back", CoreWebView2ContextMenuItemKind.Command),
                new CoreWebView2ContextMenuItem("forward", "Forward", CoreWebView2ContextMenuItemKind.Command),
                new CoreWebView2ContextMenuItem("reload", "Refresh", CoreWebView2ContextMenuItemKind.Command),
                new CoreWebView2ContextMenuItem("other", null, CoreWebView2ContextMenuItemKind.Separator),
                new CoreWebView2ContextMenuItem("saveAs", "Save as", CoreWebView2ContextMenuItemKind.Command),
                new CoreWebView2ContextMenuItem("print", "Print", CoreWebView2ContextMenuItemKind.Command),
                new CoreWebView2ContextMenuItem("other", null, CoreWebView2ContextMenuItemKind.Separator),
                moreTools,
                new CoreWebView2ContextMenuItem("inspectElement", "Inspect", CoreWebView2ContextMenuItemKind.Command),
            };
            var args = new CoreWebView2ContextMenuRequestedEventArgs(items);
            ContextMenuRequested?.Invoke(this, args);
            return args;
        }
    }
}
