using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace MultiDocWebView.ApplicationClasses.ProgramAPI
{
    /// <summary>
    /// Provides a safe, consistent wrapper around the WebView2 control
    /// for navigation, script execution, and state management.
    /// </summary>
    public class WebViewWrapperApi : IDisposable
    {
        private readonly WebView2 _webView;
        private readonly SemaphoreSlim _navigationLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _initializationLock = new SemaphoreSlim(1, 1);

        private TaskCompletionSource<bool> _currentNavigationCompletionSource;
        // Navigations given up on (timed out or cancelled) whose completion is still to come
        private int _abandonedNavigations;
        private bool _isInitialized;
        private bool _disposed;
        /// <summary>
        /// Used whenever a caller passes -1 as timeoutMs.
        /// </summary>
        private readonly int _defaultTimeoutMs = 30000;

        /// <summary>
        /// Creates a wrapper for interacting with a WebView2 control.
        /// </summary>
        /// <param name="webViewControl">The WebView2 control to wrap.</param>
        /// <exception cref="ArgumentNullException">Thrown if webViewControl is null.</exception>
        public WebViewWrapperApi(WebView2 webViewControl)
        {
            _webView = webViewControl ?? throw new ArgumentNullException(nameof(webViewControl));

            // Subscribe to initialization events to handle async setup
            _webView.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;

            // If already initialized, set up events immediately
            if (_webView.CoreWebView2 != null)
            {
                // The control may already have been initialized before this wrapper was created,
                // in which case the completion event will not fire again.
                InitializeCoreWebView2Events();
            }
        }

        /// <summary>
        /// Handles WebView2 initialization completion event.
        /// </summary>
        private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            try
            {
                if (e.IsSuccess)
                {
                    InitializeCoreWebView2Events();
                }
                else
                {
                    // Log initialization failure
                    Console.Error.WriteLine($"WebView2 initialization failed: {e.InitializationException?.Message}");

                    // Fail any pending navigation
                    lock (this) // Using lock for synchronous parts as this is an event handler
                    {
                        // A navigation waiting on a failed initialization is faulted instead of
                        // being left to time out.
                        _currentNavigationCompletionSource?.TrySetException(
                            new InvalidOperationException($"WebView2 failed to initialize: {e.InitializationException?.Message}",
                            e.InitializationException));
                    }
                }
            }
            catch (Exception ex)
            {
                // Log any exception during initialization event handling
                Console.Error.WriteLine($"Error in OnCoreWebView2InitializationCompleted: {ex.Message}");
            }
        }

        /// <summary>
        /// Initializes event handlers for the CoreWebView2.
        /// </summary>
        private void InitializeCoreWebView2Events()
        {
            lock (this) // Using lock for synchronous parts as this is called from an event handler
            {
                // Both the constructor and the initialization event can reach this, so the guard
                // prevents a second NavigationCompleted subscription.
                if (_isInitialized)
                    return;

                if (_webView.CoreWebView2 != null)
                {
                    // Subscribe to the navigation completed event
                    _webView.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
                    _isInitialized = true;
                }
            }
        }

        /// <summary>
        /// Handles navigation completion events.
        /// </summary>
        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                TaskCompletionSource<bool> tcs;

                lock (this) // Using lock for synchronous parts as this is an event handler
                {
                    // The late completion of a navigation given up on is not the current navigation's
                    if (_abandonedNavigations > 0)
                    {
                        // A late completion from a navigation given up on is swallowed here, so it
                        // never completes the next navigation's source. For example, A times out
                        // and the count becomes 1; B starts; A's event arrives and the count drops
                        // to 0; B's own event then completes B.
                        _abandonedNavigations--;
                        return;
                    }

                    // Take and clear the source under the lock, but complete it outside.
                    // Continuations of the source may run synchronously on this thread and must
                    // not run while the lock is held.
                    tcs = _currentNavigationCompletionSource;
                    _currentNavigationCompletionSource = null;
                }

                if (tcs != null)
                {
                    if (e.IsSuccess)
                    {
                        tcs.TrySetResult(true);
                    }
                    else
                    {
                        tcs.TrySetException(new NavigationFailedException(
                            $"Navigation failed with status: {e.WebErrorStatus}",
                            e.WebErrorStatus));
                    }
                }
            }
            catch (Exception ex)
            {
                // Log any exception during navigation completion event handling
                Console.Error.WriteLine($"Error in CoreWebView2_NavigationCompleted: {ex.Message}");
            }
        }

        /// <summary>
        /// Ensures the WebView2 control is initialized before use.
        /// </summary>
        private async Task EnsureInitializedAsync()
        {
            ThrowIfDisposed();

            // Fast path without taking the lock. The check is repeated under the lock because
            // another caller may have finished initialization while this one waited.
            if (_isInitialized && _webView.CoreWebView2 != null)
                return;

            await _initializationLock.WaitAsync();
            try
            {
                if (_isInitialized && _webView.CoreWebView2 != null)
                    return;

                // Ensure CoreWebView2 is created if not already
                if (_webView.CoreWebView2 == null)
                {
                    // This raises CoreWebView2InitializationCompleted, which subscribes the
                    // navigation handler.
                    await _webView.EnsureCoreWebView2Async();
                }

                // Wait a bit for initialization to complete
                // The actual setup happens in the OnCoreWebView2InitializationCompleted event
                int retries = 50; // Up to 5 seconds (50 * 100ms)
                // _isInitialized is set by the initialization event handler rather than here, so
                // poll for it: 50 tries × 100 ms = 5 s at most.
                while (!_isInitialized && retries > 0)
                {
                    await Task.Delay(100);
                    retries--;
                }

                if (!_isInitialized || _webView.CoreWebView2 == null)
                {
                    throw new InvalidOperationException("WebView2 CoreWebView2 failed to initialize.");
                }
            }
            finally
            {
                // Dispose disposes this semaphore, and releasing a disposed SemaphoreSlim throws
                // ObjectDisposedException.
                if (!_disposed)
                    _initializationLock.Release();
            }
        }

        /// <summary>
        /// Navigates to the specified URL asynchronously.
        /// </summary>
        /// <param name="url">The URL to navigate to.</param>
        /// <param name="timeoutMs">Maximum time to wait for navigation to complete in milliseconds. Default is 30000 (30 seconds).</param>
        /// <param name="cancellationToken">Optional token to cancel the operation.</param>
        /// <returns>A task that completes when navigation is finished.</returns>
        /// <exception cref="ArgumentException">Thrown if the URL is null or empty.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if called after object has been disposed.</exception>
        /// <exception cref="TimeoutException">Thrown if navigation times out.</exception>
        /// <exception cref="OperationCanceledException">Thrown if operation is cancelled.</exception>
        /// <exception cref="NavigationFailedException">Thrown if navigation fails.</exception>
        public async Task Go(string url, int timeoutMs = -1, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentException("Url cannot be null or empty.", nameof(url));

            ThrowIfDisposed(); // Explicit check early on public method

            // Use default timeout if not specified
            if (timeoutMs == -1) timeoutMs = _defaultTimeoutMs;

            // Ensure initialization is complete
            await EnsureInitializedAsync();

            // Only one navigation runs at a time, and the wait for the lock honours the caller's
            // token.
            await _navigationLock.WaitAsync(cancellationToken);
            try
            {
                ThrowIfDisposed();

                // Make sure we don't have an ongoing navigation
                if (_currentNavigationCompletionSource != null)
                    throw new InvalidOperationException("A navigation is already in progress.");

                var tcs = new TaskCompletionSource<bool>();
                lock (this)
                {
                    _currentNavigationCompletionSource = tcs;
                }

                try
                {
                    // Navigate is called only after the source is published, so a fast
                    // NavigationCompleted event already finds it.
                    _webView.CoreWebView2.Navigate(url);

                    // Wait for navigation to complete with timeout
                    using (var timeoutCts = new CancellationTokenSource(timeoutMs))
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token))
                    {
                        var cancellationTcs = new TaskCompletionSource<bool>();
                        using (var registration = linkedCts.Token.Register(
                            () => cancellationTcs.TrySetCanceled()))
                        {
                            // A TaskCompletionSource cannot be cancelled from outside, so the wait
                            // races it against a second source that the linked token cancels.
                            var completedTask = await Task.WhenAny(tcs.Task, cancellationTcs.Task);

                            if (completedTask == cancellationTcs.Task)
                            {
                                // Cancellation or timeout occurred
                                lock (this)
                                {
                                    // A completion that raced with the timeout has already cleared
                                    // the source, so it is not current here.
                                    if (_currentNavigationCompletionSource == tcs)
                                    {
                                        _currentNavigationCompletionSource = null;
                                        // Count only when the source is still current. If the
                                        // completion handler already took it, no late event is
                                        // pending, and counting it would swallow the next real
                                        // completion.
                                        _abandonedNavigations++;
                                    }
                                }

                                // When the caller's token and the timeout both fire, the caller's
                                // cancellation wins and OperationCanceledException is thrown.
                                if (timeoutCts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
                                    throw new TimeoutException($"Navigation to '{url}' timed out after {timeoutMs}ms.");
                                else
                                    throw new OperationCanceledException("Navigation was cancelled.");
                            }

                            // Propagate any exception from the navigation task
                            await tcs.Task;
                        }
                    }
                }
                catch
                {
                    lock (this)
                    {
                        // Clear the slot only if it still holds this call's source. Otherwise the
                        // next Go throws "already in progress".
                        if (_currentNavigationCompletionSource == tcs)
                        {
                            _currentNavigationCompletionSource = null;
                        }
                    }
                    throw;
                }
            }
            finally
            {
                // Dispose (which cancels the navigation) has disposed the lock already
                if (!_disposed)
                    _navigationLock.Release();
            }
        }

        /// <summary>
        /// Executes JavaScript and returns the raw JSON string result.
        /// </summary>
        /// <param name="javaScript">The JavaScript code to execute.</param>
        /// <param name="timeoutMs">Maximum time to wait for execution to complete in milliseconds. Default is 30000 (30 seconds).</param>
        /// <param name="cancellationToken">Optional token to cancel the operation.</param>
        /// <returns>A task that resolves to the raw JSON string result.</returns>
        /// <exception cref="ArgumentException">Thrown if the JavaScript is null or empty.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if called after object has been disposed.</exception>
        /// <exception cref="TimeoutException">Thrown if execution times out.</exception>
        /// <exception cref="OperationCanceledException">Thrown if operation is cancelled.</exception>
        public async Task<string> GetResult(string javaScript, int timeoutMs = -1, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(javaScript))
                throw new ArgumentException("JavaScript cannot be null or empty.", nameof(javaScript));

            ThrowIfDisposed(); // Explicit check early on public method

            // Use default timeout if not specified
            if (timeoutMs == -1) timeoutMs = _defaultTimeoutMs;

            // Ensure initialization is complete
            await EnsureInitializedAsync();

            // Check disposed status again after potential async wait
            ThrowIfDisposed();

            // timeoutMs of -1 has already been replaced by the default. Values below -1 make
            // CancellationTokenSource throw ArgumentOutOfRangeException.
            using (var cts = new CancellationTokenSource(timeoutMs))
            using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token))
            {
                // The script is started before the wait. On timeout or cancellation it is not
                // stopped, and its result is dropped.
                var executeTask = _webView.CoreWebView2.ExecuteScriptAsync(javaScript);

                var cancellationTcs = new TaskCompletionSource<string>();
                using (var registration = linkedCts.Token.Register(() => cancellationTcs.TrySetCanceled()))
                {
                    var completedTask = await Task.WhenAny(executeTask, cancellationTcs.Task);
                    if (completedTask == cancellationTcs.Task)
                    {
                        if (cts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
                            throw new TimeoutException($"Script execution timed out after {timeoutMs}ms.");
                        else
                            throw new OperationCanceledException("Script execution was cancelled.");
                    }

                    // The result is JSON text; for example, a script returning the string a gives
                    // "a" with the quotes included.
                    return await executeTask;
                }
            }
        }

        /// <summary>
        /// Executes JavaScript and deserializes the result to the specified type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="javaScript">The JavaScript code to execute.</param>
        /// <param name="timeoutMs">Maximum time to wait for execution to complete in milliseconds. Default is 30000 (30 seconds).</param>
        /// <param name="cancellationToken">Optional token to cancel the operation.</param>
        /// <returns>A task that resolves to the deserialized result.</returns>
        /// <exception cref="ArgumentException">Thrown if the JavaScript is null or empty.</exception>
        /// <exception cref="JsonException">Thrown if deserialization fails.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if called after object has been disposed.</exception>
        /// <exception cref="TimeoutException">Thrown if execution times out.</exception>
        /// <exception cref="OperationCanceledException">Thrown if operation is cancelled.</exception>
        public async Task<T> GetResultAs<T>(string javaScript, int timeoutMs = -1, CancellationToken cancellationToken = default)
        {
            // Exceptions from GetResult will propagate here: ArgumentException, ObjectDisposedException, etc.
            var json = await GetResult(javaScript, timeoutMs, cancellationToken);
            // A script whose result is undefined yields the text null, which deserializes to
            // default(T).
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Throws if the object has been disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(WebViewWrapperApi));
        }

        /// <summary>
        /// Disposes the wrapper and releases resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        /// <param name="disposing">True if called from Dispose(), false if called from finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // _disposed is set only at the end, so the disposing branch runs once.
            if (_disposed) // Check only, _disposed set at the end
                return;

            if (disposing)
            {
                // Unsubscribe from events if _webView is still alive
                if (_webView != null)
                {
                    _webView.CoreWebView2InitializationCompleted -= OnCoreWebView2InitializationCompleted;
                    // Also unsubscribe from _webView.CoreWebView2.NavigationCompleted if initialized
                    if (_isInitialized && _webView.CoreWebView2 != null)
                    {
                        _webView.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                    }
                }

                // Cancel and clear any pending navigation state under lock
                lock (this) // Using lock for synchronous parts
                {
                    // A Go still waiting on this source is woken; its await then throws, and its
                    // finally skips releasing the disposed lock.
                    _currentNavigationCompletionSource?.TrySetCanceled();
                    _currentNavigationCompletionSource = null;
                }

                // Dispose synchronization primitives
                _navigationLock?.Dispose();
                _initializationLock?.Dispose();
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// Exception thrown when navigation fails.
    /// </summary>
    public class NavigationFailedException : Exception
    {
        /// <summary>
        /// The WebView2 status reported by the failed NavigationCompleted event.
        /// </summary>
        public CoreWebView2WebErrorStatus ErrorStatus { get; }

        public NavigationFailedException(string message, CoreWebView2WebErrorStatus errorStatus)
            : base(message)
        {
            ErrorStatus = errorStatus;
        }
    }
}
