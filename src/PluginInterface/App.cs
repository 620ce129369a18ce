using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.UI.BookmarkForms;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PluginInterface
{
    /// <summary>
    /// What a running plugin can ask of BRIRIBEX.
    /// </summary>
    public class App
    {
        /// <summary>
        /// Cancelled when the run that started the plugin is stopped.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Starts afresh: closes the web tabs that plugins opened before, so a plugin run again
        /// does not pile up tabs.
        /// </summary>
        public void Reset()
        {
            OnUiThread(() =>
            {
                foreach (WebContent webContent in Application.OpenForms.OfType<WebContent>()
                    .Where(x => x.CreatedByProgram).ToList())
                {
                    webContent.DockHandler.Close();
                }
            });
        }

        /// <summary>
        /// Opens <paramref name="url"/> in a new web tab.
        /// </summary>
        public void CreateWebContent(string url)
        {
            OnUiThread(() =>
            {
                WebContent webContent = GlobalVariable.MainForm.CreateWebContent(new BookmarkModel { Name = url, Url = url }, null);
                webContent.CreatedByProgram = true;
            });
        }

        private static void OnUiThread(Action action)
        {
            var mainForm = GlobalVariable.MainForm;
            if (mainForm.InvokeRequired)
            {
                mainForm.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
