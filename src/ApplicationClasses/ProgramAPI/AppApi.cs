using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView.ApplicationClasses.GPT;
using ApplicationClasses;

namespace MultiDocWebView.ApplicationClasses.ProgramAPI
{
    public class AppApi
    {
        private readonly ProgramContent _programContent;

        public AppApi(ProgramContent programContent)
        {
            _programContent = programContent;
        }

        /// <summary>
        /// Show a message notification with the specified message
        /// </summary>
        /// <param name="message">The message to display</param>
        public void ShowMessage(string message)
        {
            DarkMessageBox.Show(message, "Plugin InputData", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Gets the main application form (WebContent) instance to interact with its WebView2 component
        /// </summary>
        public Form GetMainForm()
        {
            // Get the parent form of the current control
            return _programContent.FindForm();
        }

        public void CompileAndRunPluginCode(string code, string references, string className, string methodName)
        {
            _programContent.CompileAndRunNestedPlugin(code, references, className, methodName);
        }

        /// <summary>
        /// Send text to all open WebContent forms via their WebView2 components,
        /// executing all scripts in the specified folder.
        /// </summary>
        /// <param name="text">Text to send via scripts</param>
        /// <returns>True if at least one form was found and script executed, otherwise false</returns>
        public bool SendAll(string text)
        {
            // Find all open WebContent forms
            var webContentForms = Application.OpenForms.OfType<WebContent>().Where(w => w.IsChatChecked);

            if (webContentForms == null)
                return false;

            // Escape the text to avoid JS syntax errors (quotes, newlines, backslashes)
            string escapedText = EscapeTextForScript(text);

            // Get all scripts from the specified folder
            var scripts = ExternalJavaScript.GetAllExternalJavaScripts(System.IO.Path.Combine(GlobalVariable.CustomScriptDir,@"1.Send All"));

            bool anyFormFound = false;

            foreach (var webContentForm in webContentForms)
            {
                anyFormFound = true;

                // Get the WebView2 component
                WebView2 webView = webContentForm.WebView2;

                // Execute all scripts on this WebView2
                foreach (var script in scripts)
                {
                    // Replace placeholder with escaped text
                    string processedScript = script.Script.Replace("^TEXT^", escapedText);

                    // Execute the script on the WebView2
                    _ = webView.CoreWebView2.ExecuteScriptAsync($@"(function() {{{processedScript}}})();");
                }
            }

            return anyFormFound;
        }

        /// <summary>
        /// Escapes user text so it can be safely inserted into a JS string literal.
        /// </summary>
        private string EscapeTextForScript(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var sb = new StringBuilder(text.Length);
            foreach (char ch in text)
            {
                switch (ch)
                {
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\'':
                        sb.Append("\\'");
                        break;
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    default:
                        if (char.IsControl(ch) || ch > 127)
                        {
                            sb.AppendFormat("\\u{0:X4}", (int)ch);
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
