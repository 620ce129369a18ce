using System;
using System.Net;

namespace MultiDocWebView.ApplicationClasses.ApplicationUpdate
{
    /// <summary>
    /// Concrete implementation of IWebClient that wraps System.Net.WebClient
    /// </summary>
    public class WebClientWrapper : IWebClient, IDisposable
    {
        private readonly TimeoutWebClient _webClient;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the WebClientWrapper class
        /// </summary>
        public WebClientWrapper()
        {
            // Try to enable TLS 1.2 and 1.3 for modern HTTPS; fall back
            // gracefully when the runtime does not support TLS 1.3.
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            }
            catch
            {
                // TLS 1.3 unsupported by the runtime - fall back to TLS 1.2
                ServicePointManager.SecurityProtocol =
                    ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
            }
            _webClient = new TimeoutWebClient();
        }

        /// <summary>
        /// Downloads the string from the resource with timeout protection
        /// </summary>
        public string DownloadString(string address)
        {
            return _webClient.DownloadString(address);
        }

        /// <summary>
        /// Downloads a file from the specified address with timeout protection
        /// </summary>
        public void DownloadFile(string address, string fileName)
        {
            _webClient.DownloadFile(address, fileName);
        }

        /// <summary>
        /// Sets the timeout for web requests in milliseconds
        /// </summary>
        public void SetTimeout(int milliseconds)
        {
            _webClient.TimeoutMilliseconds = milliseconds;
        }

        /// <summary>
        /// Sets the User-Agent header for HTTP requests
        /// </summary>
        public void SetUserAgent(string userAgent)
        {
            _webClient.Headers[HttpRequestHeader.UserAgent] = userAgent;
        }

        /// <summary>
        /// Disposes of the wrapped WebClient
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            _webClient?.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Internal WebClient subclass that enforces timeout
        /// </summary>
        private sealed class TimeoutWebClient : WebClient
        {
            public int TimeoutMilliseconds { get; set; } = 100000; // 100 second default

            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest request = base.GetWebRequest(address);
                if (request != null)
                {
                    request.Timeout = TimeoutMilliseconds;
                }
                return request;
            }
        }
    }
}
