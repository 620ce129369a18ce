/*
 * Decides whether an update is due by comparing two package URLs: the one read from the version
 * file online and the one saved in a local file. IsUpdateAvailable compares them, and
 * SaveLastVersionUrl writes the local file. The derived managers share the web client.
 */
using System;
using System.IO;

namespace MultiDocWebView.ApplicationClasses.ApplicationUpdate
{
    /// <summary>
    /// Base of the update managers: the version file online holds the URL of the latest package,
    /// the local one the URL of the package last installed
    /// </summary>
    public abstract class ApplicationUpdateClasses
    {
        protected readonly IWebClient _webClient;
        private readonly string _versionFileUrl;
        private readonly string _lastVersionPath;

        protected ApplicationUpdateClasses(string versionFileUrl, string lastVersionPath, IWebClient webClient)
        {
            _versionFileUrl = versionFileUrl ?? throw new ArgumentNullException(nameof(versionFileUrl));
            _lastVersionPath = lastVersionPath ?? throw new ArgumentNullException(nameof(lastVersionPath));
            _webClient = webClient ?? throw new ArgumentNullException(nameof(webClient));
        }

        protected string GetLatestVersionUrl()
        {
            // A null download stays null through ?.; trimming removes a trailing newline so the
            // value can match the saved one.
            return _webClient.DownloadString(_versionFileUrl)?.Trim();
        }

        protected string GetLastVersionUrl()
        {
            // With no local file the result is null, which differs from any downloaded URL, so an
            // update counts as available.
            return File.Exists(_lastVersionPath) ? File.ReadAllText(_lastVersionPath).Trim() : null;
        }

        protected void SaveLastVersionUrl(string versionUrl)
        {
            string directory = Path.GetDirectoryName(_lastVersionPath);
            // A bare file name has an empty directory part, and CreateDirectory would throw on it.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(_lastVersionPath, versionUrl);
        }

        protected bool IsUpdateAvailable(string latestVersionUrl, string lastVersionUrl)
        {
            // Any difference counts as an update, not only a newer one; case is ignored, so
            // ".../V2.ZIP" equals ".../v2.zip".
            return !string.Equals(latestVersionUrl, lastVersionUrl, StringComparison.OrdinalIgnoreCase);
        }
    }
}
