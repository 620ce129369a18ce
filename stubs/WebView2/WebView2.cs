// A plain stand-in for Microsoft's WebView2 written for BRIRIBEX: it renders no page and runs no JavaScript.
// The control only paints the address it is at. Everything it raises is posted to the UI thread, as the real one does.

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly SynchronizationContext _uiContext;
        private Task _initTask;
        private Uri _pendingSource;
        private double _zoomFactor = 1.0;

        public WebView2()
        {
            // Like any .NET Framework control: make sure the creating (UI) thread has a WinForms context,
            // so work posted before the message loop starts runs on this thread once it does.
            var current = SynchronizationContext.Current;
            if (current == null || current.GetType() == typeof(SynchronizationContext))
            {
                current = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(current);
            }
            _uiContext = current;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;

        /// <summary>The current address. Set before initialization it is kept and navigated to once the CoreWebView2 exists.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Uri Source
        {
            get
            {
                if (CoreWebView2 != null && Uri.TryCreate(CoreWebView2.Source, UriKind.Absolute, out var uri))
                    return uri;
                return _pendingSource;
            }
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (!value.IsAbsoluteUri) throw new ArgumentException("Only absolute URIs can be navigated to.", nameof(value));
                if (CoreWebView2 == null)
                {
                    _pendingSource = value;
                    Invalidate();
                }
                else
                {
                    CoreWebView2.Navigate(value.AbsoluteUri);
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double ZoomFactor
        {
            get => _zoomFactor;
            set => _zoomFactor = value;
        }

        /// <summary>Creates the user data folder and the CoreWebView2 asynchronously on the UI thread, raises CoreWebView2InitializationCompleted
        /// (IsSuccess = true), navigates to a Source set beforehand, then completes. Later calls return the same task.</summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (_initTask != null)
                return _initTask;

            var done = new TaskCompletionSource<bool>();
            _initTask = done.Task;
            var env = environment ?? CoreWebView2Environment.CreateDefault();

            Post(() =>
            {
                if (IsDisposed)
                {
                    done.TrySetException(new ObjectDisposedException(nameof(WebView2)));
                    return;
                }
                try
                {
                    Directory.CreateDirectory(env.UserDataFolder);   // the browser keeps its profile there
                    CoreWebView2 = new CoreWebView2(this, env);
                    CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(true, null));
                    if (_pendingSource != null)
                    {
                        var pending = _pendingSource;
                        _pendingSource = null;
                        CoreWebView2.Navigate(pending.AbsoluteUri);
                    }
                    Invalidate();
                }
                finally
                {
                    done.TrySetResult(true);
                }
            });
            return _initTask;
        }

        public void Reload()
        {
            if (CoreWebView2 == null) throw new InvalidOperationException("CoreWebView2 is not initialized yet.");
            CoreWebView2.Reload();
        }

        /// <summary>Navigations here finish at once: there is nothing to stop.</summary>
        public void Stop()
        {
            if (CoreWebView2 == null) throw new InvalidOperationException("CoreWebView2 is not initialized yet.");
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string address = CoreWebView2?.Source ?? _pendingSource?.AbsoluteUri ?? string.Empty;
            TextRenderer.DrawText(e.Graphics, address, Font, ClientRectangle, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        internal void Post(Action action) => _uiContext.Post(_ => action(), null);

        internal void RaiseSourceChanged()
        {
            Invalidate();
            SourceChanged?.Invoke(this, new CoreWebView2SourceChangedEventArgs());
        }
    }
}
