using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace MultiDocWebView.ApplicationClasses.ApplicationUpdate
{
    /// <summary>
    /// Manages application updates by downloading and installing new versions
    /// </summary>
    public class ApplicationUpdateManager : ApplicationUpdateClasses
    {
        private readonly string _tempDownloadPath;

        /// <summary>
        /// Path to a downloaded installer that is staged and ready to run.
        /// Set when a new version has been downloaded; null otherwise.
        /// </summary>
        public string PendingInstallerPath { get; private set; }

        /// <summary>
        /// Version Url associated with the pending installer.
        /// </summary>
        public string PendingVersionUrl { get; private set; }

        /// <summary>
        /// True when a downloaded installer is waiting to be run on app exit.
        /// </summary>
        public bool HasPendingInstall
        {
            get { return !string.IsNullOrEmpty(PendingInstallerPath) && File.Exists(PendingInstallerPath); }
        }

        /// <summary>
        /// Initializes a new instance of the ApplicationUpdateManager class
        /// </summary>
        /// <param name="versionFileUrl">URL to the version file</param>
        /// <param name="lastVersionPath">Path to local version file</param>
        /// <param name="tempDownloadPath">Path for temporary downloads</param>
        /// <param name="webClient">Optional custom web client</param>
        public ApplicationUpdateManager(
            string versionFileUrl,
            string lastVersionPath,
            string tempDownloadPath,
            IWebClient webClient = null)
            : base(versionFileUrl, lastVersionPath, webClient ?? new WebClientWrapper())
        {
            _tempDownloadPath = tempDownloadPath ?? throw new ArgumentNullException(nameof(tempDownloadPath));
        }

        /// <summary>
        /// Checks for application updates and downloads the installer if available
        /// </summary>
        /// <returns>True if an update was downloaded (pending install on exit); false otherwise</returns>
        public bool CheckAndDownloadApp()
        {
            string latestVersionUrl = GetLatestVersionUrl();
            if (string.IsNullOrEmpty(latestVersionUrl))
            {
                Debug.WriteLine("No version Url found in version file.");
                return false;
            }

            string lastVersionUrl = GetLastVersionUrl();
            if (string.IsNullOrEmpty(lastVersionUrl))
            {
                // First run with an update-capable version: just record the
                // current version as the baseline so the app does not run the
                // installer before it has ever been opened.
                SaveLastVersionUrl(latestVersionUrl);
                Debug.WriteLine("Baseline version recorded; no install performed on first run.");
                return false;
            }

            if (IsUpdateAvailable(latestVersionUrl, lastVersionUrl))
            {
                PendingInstallerPath = Download(latestVersionUrl);
                PendingVersionUrl = latestVersionUrl;
                Debug.WriteLine("Update downloaded; will install on app exit.");
                return true;
            }

            Debug.WriteLine("Application is already up to date.");
            return false;
        }

        /// <summary>
        /// Runs the downloaded installer (if any) and records the new version.
        /// Called when the app is closing so the update happens off a running process.
        /// </summary>
        public void RunPendingInstall()
        {
            if (!HasPendingInstall)
                return;

            Install(PendingInstallerPath);
            SaveLastVersionUrl(PendingVersionUrl);
            PendingInstallerPath = null;
            PendingVersionUrl = null;
        }

        /// <summary>
        /// Downloads the application installer
        /// </summary>
        /// <param name="downloadUrl">URL to download the installer from</param>
        /// <returns>Path to the downloaded installer</returns>
        /// <exception cref="ApplicationUpdateException">Thrown when download fails</exception>
        public string Download(string downloadUrl)
        {
            try
            {
                // Ensure directory exists
                string directory = Path.GetDirectoryName(_tempDownloadPath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Clean up any existing file
                CleanupTempFile(_tempDownloadPath);

                // Download file
                _webClient.DownloadFile(downloadUrl, _tempDownloadPath);

                // Verify download succeeded
                if (!File.Exists(_tempDownloadPath))
                {
                    throw new ApplicationUpdateException("Downloaded installer not found");
                }

                return _tempDownloadPath;
            }
            catch (Exception ex) when (!(ex is ApplicationUpdateException))
            {
                Debug.WriteLine($"Error during download: {ex.Message}");
                CleanupTempFile(_tempDownloadPath);
                throw new ApplicationUpdateException("Failed to download update", ex);
            }
        }

        /// <summary>
        /// Launches the installer silently.
        /// </summary>
        /// <param name="installerPath">Path to the installer file</param>
        /// <exception cref="ApplicationUpdateException">Thrown when installation fails</exception>
        public void Install(string installerPath)
        {
            if (string.IsNullOrEmpty(installerPath) || !File.Exists(installerPath))
            {
                throw new ApplicationUpdateException("Installer not found");
            }

            try
            {
                // Silent install without message boxes.
                var processInfo = new ProcessStartInfo
                {
                    FileName = installerPath,
                    Arguments = "/VERYSILENT /SUPPRESSMSGBOXES",
                    UseShellExecute = true
                };

                Process.Start(processInfo);
            }
            catch (Exception ex) when (!(ex is ApplicationUpdateException))
            {
                Debug.WriteLine($"Error during installation: {ex.Message}");
                throw new ApplicationUpdateException("Failed to install update", ex);
            }
        }

        /// <summary>
        /// Downloads and installs the application (convenience method)
        /// </summary>
        /// <param name="downloadUrl">URL to download the installer from</param>
        /// <exception cref="ApplicationUpdateException">Thrown when operation fails</exception>
        public void DownloadAndInstall(string downloadUrl)
        {
            string installerPath = Download(downloadUrl);
            Install(installerPath);
        }

        /// <summary>
        /// Safely cleans up temporary files
        /// </summary>
        private void CleanupTempFile(string filePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Warning: Failed to cleanup temp file: {ex.Message}");
                // Don't throw - cleanup failures shouldn't fail the main operation
            }
        }
    }

    /// <summary>
    /// Manages script updates by downloading and extracting new script files
    /// </summary>
    public class ScriptUpdateManager : ApplicationUpdateClasses
    {
        private readonly string _tempDownloadPath;
        private readonly string _appFolder;

        /// <summary>
        /// Initializes a new instance of the ScriptUpdateManager class
        /// </summary>
        /// <param name="versionFileUrl">URL to the version file</param>
        /// <param name="lastVersionPath">Path to local version file</param>
        /// <param name="tempDownloadPath">Path for temporary downloads</param>
        /// <param name="appFolder">Application installation folder</param>
        /// <param name="webClient">Optional custom web client</param>
        public ScriptUpdateManager(
            string versionFileUrl,
            string lastVersionPath,
            string tempDownloadPath,
            string appFolder,
            IWebClient webClient = null)
            : base(versionFileUrl, lastVersionPath, webClient ?? new WebClientWrapper())
        {
            _tempDownloadPath = tempDownloadPath ?? throw new ArgumentNullException(nameof(tempDownloadPath));
            _appFolder = appFolder ?? throw new ArgumentNullException(nameof(appFolder));
        }

        /// <summary>
        /// Checks for script updates and downloads if available
        /// </summary>
        /// <returns>True if update was performed; false if already up to date</returns>
        /// <exception cref="ApplicationUpdateException">Thrown when update fails</exception>
        public bool CheckAndInstallScripts()
        {
            try
            {
                string latestVersionUrl = GetLatestVersionUrl();
                if (string.IsNullOrEmpty(latestVersionUrl))
                {
                    Debug.WriteLine("No version Url found in script version file.");
                    return false;
                }

                string lastVersionUrl = GetLastVersionUrl();
                if (string.IsNullOrEmpty(lastVersionUrl) || IsUpdateAvailable(latestVersionUrl, lastVersionUrl))
                {
                    DownloadAndExtractZip(latestVersionUrl);
                    SaveLastVersionUrl(latestVersionUrl);
                    return true;
                }

                Debug.WriteLine("Scripts are already up to date.");
                return false;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Script update check failed: {ex.Message}");
                throw new ApplicationUpdateException("Failed to check for script updates", ex);
            }
        }

        /// <summary>
        /// Downloads and extracts a zip file to the application folder
        /// </summary>
        private void DownloadAndExtractZip(string downloadUrl)
        {
            string tempExtractPath = null;

            try
            {
                // Ensure download directory exists
                string downloadDirectory = Path.GetDirectoryName(_tempDownloadPath);
                if (!string.IsNullOrEmpty(downloadDirectory))
                {
                    Directory.CreateDirectory(downloadDirectory);
                }

                // Clean up any existing download
                if (File.Exists(_tempDownloadPath))
                {
                    File.Delete(_tempDownloadPath);
                }

                // Download zip file
                _webClient.DownloadFile(downloadUrl, _tempDownloadPath);

                if (!File.Exists(_tempDownloadPath))
                {
                    throw new ApplicationUpdateException("Downloaded file not found");
                }

                // Extract to temporary location first
                tempExtractPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempExtractPath);

                ZipFile.ExtractToDirectory(_tempDownloadPath, tempExtractPath);

                // Copy extracted files to application folder
                CopyDirectory(tempExtractPath, _appFolder);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Debug.WriteLine($"Error processing zip file: {ex.Message}");
                throw new ApplicationUpdateException("Failed to extract update package", ex);
            }
            finally
            {
                // Clean up temporary files and directories
                CleanupTempFiles(tempExtractPath, _tempDownloadPath);
            }
        }

        /// <summary>
        /// Recursively copies directory contents
        /// </summary>
        private void CopyDirectory(string sourceDir, string destinationDir)
        {
            if (!Directory.Exists(sourceDir))
            {
                throw new DirectoryNotFoundException($"Source directory not found: {sourceDir}");
            }

            // Ensure paths are absolute and normalized
            sourceDir = Path.GetFullPath(sourceDir);
            destinationDir = Path.GetFullPath(destinationDir);

            // Create destination directory
            Directory.CreateDirectory(destinationDir);

            // Copy subdirectories recursively
            foreach (string dir in Directory.GetDirectories(sourceDir, "*", SearchOption.AllDirectories))
            {
                string relativePath = dir.Substring(sourceDir.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string destSubDir = Path.Combine(destinationDir, relativePath);
                Directory.CreateDirectory(destSubDir);
            }

            // Copy all files
            foreach (string filePath in Directory.GetFiles(sourceDir, "*.*", SearchOption.AllDirectories))
            {
                string relativePath = filePath.Substring(sourceDir.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string destFilePath = Path.Combine(destinationDir, relativePath);

                // Ensure destination directory exists
                string destDir = Path.GetDirectoryName(destFilePath);
                if (!string.IsNullOrEmpty(destDir) && !Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }

                File.Copy(filePath, destFilePath, true);
            }
        }

        /// <summary>
        /// Safely cleans up temporary files and directories
        /// </summary>
        private void CleanupTempFiles(string tempExtractPath, string tempDownloadPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(tempExtractPath) && Directory.Exists(tempExtractPath))
                {
                    Directory.Delete(tempExtractPath, true);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Warning: Failed to cleanup temp extraction directory: {ex.Message}");
            }

            try
            {
                if (!string.IsNullOrEmpty(tempDownloadPath) && File.Exists(tempDownloadPath))
                {
                    File.Delete(tempDownloadPath);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Warning: Failed to cleanup downloaded file: {ex.Message}");
            }
        }
    }
}
