using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MultiDocWebView.ApplicationClasses.GPT
{
    /// <summary>
    /// A JavaScript file of a script folder (CustomScripts, CustomWebScripts): its file name and its text.
    /// </summary>
    public class ExternalJavaScript
    {
        public string FileName { get; set; }
        public string Script { get; set; }

        /// <summary>
        /// The *.js files directly in the folder, in file name order; none when the folder does not exist.
        /// </summary>
        public static List<ExternalJavaScript> GetAllExternalJavaScripts(string folder)
        {
            var scripts = new List<ExternalJavaScript>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return scripts;
            }

            foreach (var file in Directory.GetFiles(folder, "*.js", SearchOption.TopDirectoryOnly)
                         .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase))
            {
                scripts.Add(new ExternalJavaScript
                {
                    FileName = Path.GetFileName(file),
                    Script = File.ReadAllText(file)
                });
            }
            return scripts;
        }
    }
}
