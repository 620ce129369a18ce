/*
 * Adds Settings and File Search to the menus and, once the form has loaded, checks for updates in
 * the background. StartUpdateChecks can point both version-file URLs at the server named by
 * BRIRIBEX_UPDATE_URL. It then runs the script check and then the application check on a pool
 * thread, each in its own try, so a failure in one does not stop the other. The application
 * manager is kept in a field so that RunPendingInstallOnExit can start the downloaded installer
 * when the form closes. Results and failures go to debug output and to the console.
 */
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses.ApplicationUpdate;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class MainForm
    {
        /// <summary>Points the update URLs at another server (e.g. stubs/updateserver): its base URL.</summary>
        internal const string UpdateUrlVariable = "BRIRIBEX_UPDATE_URL";

        /// <summary>
        /// Set by StartUpdateChecks and used again when the form closes.
        /// </summary>
        private ApplicationUpdateManager _applicationUpdateManager;

        /// <summary>The background script and application update checks started by StartUpdateChecks.</summary>
        internal Task UpdateChecks { get; private set; }

        private void InitializeSettingsMenu()
        {
            var settingsItem = new ToolStripMenuItem("Settings...") { Name = "settingsToolStripMenuItem" };
            settingsItem.Click += settingsToolStripMenuItem_Click;
            var fileSearchItem = new ToolStripMenuItem("File Search") { Name = "fileSearchToolStripMenuItem" };
            fileSearchItem.Click += fileSearchToolStripMenuItem_Click;

            // The constructor calls this after InitializeWebMenu, so Settings and its separator
            // end up above New Tab.
            fileToolStripMenuItem.DropDownItems.Insert(0, settingsItem);
            fileToolStripMenuItem.DropDownItems.Insert(1, new ToolStripSeparator());
            windowsToolStripMenuItem.DropDownItems.Add(fileSearchItem);
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var settingsForm = new SettingsForm())
            {
                settingsForm.ShowDialog(this);
            }
        }

        private void fileSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new FileSearchContent().Show(dockPanel, DockState.Document);
        }

        /// <summary>
        /// Installs the script package and downloads a new installer in the background; the installer runs when the app exits.
        /// </summary>
        private void StartUpdateChecks()
        {
            string updateUrl = Environment.GetEnvironmentVariable(UpdateUrlVariable);
            if (!string.IsNullOrWhiteSpace(updateUrl))
            {
                // Leaves exactly one trailing slash: a base of "x", "x/" or "x//" gives
                // "x/briribex_version.txt".
                string baseUrl = updateUrl.TrimEnd('/') + "/";
                GlobalVariable.AppVersionFileUrl = baseUrl + "briribex_version.txt";
                GlobalVariable.AppJavascriptVersionFileUrl = baseUrl + "briribex_js_version.txt";
            }

            var scriptUpdateManager = new ScriptUpdateManager(GlobalVariable.AppJavascriptVersionFileUrl,
                GlobalVariable.AppJavascriptLastVersionFile, GlobalVariable.AppJavascriptTempDownloadPath, GlobalVariable.AppFolder());
            _applicationUpdateManager = new ApplicationUpdateManager(GlobalVariable.AppVersionFileUrl,
                GlobalVariable.AppLastVersionFile, GlobalVariable.AppTempDownloadPath);
            // A local copy for the lambda, so the background task keeps using this manager even if
            // the field is later assigned again.
            var applicationUpdateManager = _applicationUpdateManager;

            // Runs the network checks off the UI thread; the task is exposed as UpdateChecks.
            UpdateChecks = Task.Run(() =>
            {
                try
                {
                    // Scripts are checked first; a failure here is caught and logged, so the
                    // application check below still runs.
                    if (scriptUpdateManager.CheckAndInstallScripts())
                        LogUpdate("Scripts installed from " + GlobalVariable.AppJavascriptVersionFileUrl);
                }
                catch (Exception ex)
                {
                    // Logs the inner exception's message when there is one, otherwise the
                    // exception's own.
                    LogUpdate("Script update check failed: " + (ex.InnerException ?? ex).Message);
                }

                try
                {
                    if (applicationUpdateManager.CheckAndDownloadApp())
                        LogUpdate("New version downloaded; it installs when BRIRIBEX exits.");
                }
                catch (Exception ex)
                {
                    LogUpdate("Application update check failed: " + (ex.InnerException ?? ex).Message);
                }
            });

            // The downloaded installer is started only on FormClosed, after the window is gone.
            FormClosed += RunPendingInstallOnExit;
        }

        private void RunPendingInstallOnExit(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Errors are caught and logged, so a failing installer start does not interrupt
                // the shutdown.
                _applicationUpdateManager?.RunPendingInstall();
            }
            catch (Exception ex)
            {
                LogUpdate("Running the downloaded installer failed: " + (ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Called both from the UpdateChecks pool thread and from FormClosed on the UI thread.
        /// </summary>
        private static void LogUpdate(string message)
        {
            Debug.WriteLine(message);
            Console.WriteLine(message);
        }
    }
}
