/*
 * Runs a script in a WebView2 page to collect the text and language of its code blocks. Each block
 * is then written as its own file in a newly created folder named by the time, and the files are
 * listed. The form is built in code, and the async start method fills it. The top label reports
 * when the page is not ready, the script fails or no code is found. Language names map to file
 * extensions through a table that ignores case, and txt covers any other name.
 */
using ApplicationClasses;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MultiDocWebView.UI.ExportForms
{
    /// <summary>
    /// Saves the code blocks of a chat page as files under <c>GlobalVariable.ExportPath</c> (one folder per export)
    /// and lists the files it wrote.
    /// </summary>
    public class ExportFileForm : Form
    {
        /// <summary>
        /// The property names are written like the keys of the objects the script returns, so
        /// Json.NET can fill them.
        /// </summary>
        private class CodeBlock
        {
            public string language { get; set; }
            public string code { get; set; }
        }

        // Asks the page for its code blocks: the <pre> elements of the whole page, or of the last answer only.
        // Its result is an array of { language, code }.
        private const string CodeBlocksScript = @"
(function () {
    var root = document;
    if (^LASTCHATONLY^) {
        var answers = document.querySelectorAll('.ds-markdown, [data-message-author-role=""assistant""], .markdown');
        if (answers.length > 0) root = answers[answers.length - 1];
    }
    var blocks = [];
    root.querySelectorAll('pre').forEach(function (pre) {
        var code = pre.querySelector('code') || pre;
        var language = '';
        var match = (code.className || '').match(/language-([\w#+.\-]+)/);
        if (match) {
            language = match[1];
        } else {
            var block = pre.closest('.md-code-block');
            var info = block && block.querySelector('.md-code-block-infostring');
            if (info) language = info.textContent.trim();
        }
        blocks.push({ language: language, code: code.innerText || code.textContent || '' });
    });
    return blocks;
})();";

        /// <summary>
        /// Lookups ignore case, so "Python" finds py and "C#" finds cs.
        /// </summary>
        private static readonly Dictionary<string, string> Extensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "csharp", "cs" }, { "c#", "cs" }, { "cs", "cs" }, { "python", "py" }, { "py", "py" },
            { "javascript", "js" }, { "js", "js" }, { "typescript", "ts" }, { "ts", "ts" }, { "jsx", "jsx" }, { "tsx", "tsx" },
            { "java", "java" }, { "kotlin", "kt" }, { "swift", "swift" }, { "go", "go" }, { "rust", "rs" }, { "ruby", "rb" },
            { "php", "php" }, { "c", "c" }, { "cpp", "cpp" }, { "c++", "cpp" }, { "html", "html" }, { "css", "css" },
            { "scss", "scss" }, { "xml", "xml" }, { "json", "json" }, { "yaml", "yaml" }, { "yml", "yml" }, { "sql", "sql" },
            { "bash", "sh" }, { "shell", "sh" }, { "sh", "sh" }, { "powershell", "ps1" }, { "batch", "bat" },
            { "markdown", "md" }, { "vb", "vb" }, { "lua", "lua" }, { "r", "r" }, { "dockerfile", "dockerfile" }
        };

        private readonly Label _labelFolder;
        private readonly ListView _listViewFiles;

        public ExportFileForm()
        {
            Text = "Download Code Files";
            ClientSize = new Size(640, 360);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.FromArgb(30, 30, 30);
            ForeColor = Color.FromArgb(220, 220, 220);
            Font = new Font("Segoe UI", 9F);

            _labelFolder = new Label
            {
                Dock = DockStyle.Top,
                Height = 32,
                Padding = new Padding(8, 8, 8, 0),
                Text = "Asking the page for its code blocks…"
            };

            _listViewFiles = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                BackColor = Color.FromArgb(37, 37, 38),
                ForeColor = Color.FromArgb(220, 220, 220),
                BorderStyle = BorderStyle.None
            };
            _listViewFiles.Columns.Add("File", 260);
            _listViewFiles.Columns.Add("Language", 120);
            _listViewFiles.Columns.Add("Lines", 80);

            var buttonClose = new Button
            {
                Text = "Close",
                Dock = DockStyle.Right,
                Width = 90,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(62, 62, 64),
                ForeColor = Color.FromArgb(220, 220, 220),
                DialogResult = DialogResult.Cancel
            };
            // When the form is shown modally, DialogResult also closes it.
            buttonClose.Click += (s, e) => Close();

            var panelBottom = new Panel { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(8) };
            panelBottom.Controls.Add(buttonClose);

            // The Fill list is added first: docking lays out later-added controls first, so the
            // list gets the space that the top label and the bottom panel leave.
            Controls.Add(_listViewFiles);
            Controls.Add(panelBottom);
            Controls.Add(_labelFolder);
            // Escape closes the form through the Close button.
            CancelButton = buttonClose;
        }

        /// <summary>
        /// Asks the page in <paramref name="webView"/> for its code blocks (of the last answer only, or of the whole chat),
        /// writes each as a file in a new folder under <c>GlobalVariable.ExportPath</c> and lists the files.
        /// </summary>
        public async Task StartDownloadDeepSeekCodeAsync(bool lastChatOnly, WebView2 webView)
        {
            // Clears an earlier run's list so that results do not mix.
            _listViewFiles.Items.Clear();

            // CoreWebView2 is null until the WebView2 control has been initialised.
            if (webView?.CoreWebView2 == null)
            {
                _labelFolder.Text = "The page is not ready.";
                return;
            }

            List<CodeBlock> blocks;
            try
            {
                // The placeholder becomes a JavaScript boolean literal.
                var script = CodeBlocksScript.Replace("^LASTCHATONLY^", lastChatOnly ? "true" : "false");
                // ExecuteScriptAsync returns the script's result encoded as JSON, here an array of
                // objects.
                var json = await webView.CoreWebView2.ExecuteScriptAsync(script);
                // A null result deserialises to null and becomes an empty list.
                blocks = JsonConvert.DeserializeObject<List<CodeBlock>>(json ?? "null") ?? new List<CodeBlock>();
            }
            catch (Exception ex)
            {
                // Script and JSON errors both end here; the message shows in the label and no file
                // is written.
                Debug.WriteLine("Error reading code blocks: " + ex.Message);
                _labelFolder.Text = "Could not read the code blocks of the page: " + ex.Message;
                return;
            }

            // b?.code also drops null entries; blocks of only whitespace produce no file.
            blocks.RemoveAll(b => string.IsNullOrWhiteSpace(b?.code));
            if (blocks.Count == 0)
            {
                _labelFolder.Text = "No code blocks found on this page.";
                return;
            }

            // The folder is created only when there is at least one block, so a page without code
            // leaves no folder.
            var folder = CreateExportFolder();
            for (int i = 0; i < blocks.Count; i++)
            {
                // A null language becomes empty, because the dictionary lookup does not accept a
                // null key.
                var language = blocks[i].language?.Trim() ?? string.Empty;
                // Numbered from 1 with two digits: the third block in "Python" becomes code_03.py,
                // and from the hundredth block on the number has three digits.
                var fileName = $"code_{i + 1:D2}.{ExtensionOf(language)}";
                // CRLF is turned into LF first so it is not doubled; then every LF becomes the
                // platform line break.
                var code = blocks[i].code.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                File.WriteAllText(Path.Combine(folder, fileName), code);

                // Tag keeps the full path of the written file.
                var item = new ListViewItem(fileName) { Tag = Path.Combine(folder, fileName) };
                item.SubItems.Add(string.IsNullOrEmpty(language) ? "text" : language);
                // Counts the pieces between line feeds, so a trailing break adds one: two lines
                // that end with a break count as 3.
                item.SubItems.Add(code.Split('\n').Length.ToString());
                _listViewFiles.Items.Add(item);
            }

            _labelFolder.Text = $"{blocks.Count} file(s) saved in {folder}";
        }

        private static string CreateExportFolder()
        {
            // The folder is named by the local time to the second; a second export in the same
            // second gets _2, then _3 and so on.
            var baseName = Path.Combine(GlobalVariable.ExportPath, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            var folder = baseName;
            for (int n = 2; Directory.Exists(folder); n++)
            {
                folder = baseName + "_" + n;
            }
            // CreateDirectory also creates GlobalVariable.ExportPath when it does not exist yet.
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string ExtensionOf(string language)
        {
            if (Extensions.TryGetValue(language, out var extension))
            {
                return extension;
            }
            // Unknown and empty languages fall back to txt.
            return "txt";
        }
    }
}
