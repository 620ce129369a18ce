#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using static MultiDocWebView.UI.Components.FileIndexer;

namespace MultiDocWebView.UI.Components
{
    partial class FileSearch
    {
        #region Fields

        private FileIndexer indexer;
        private System.Threading.CancellationTokenSource cancellationTokenSource;
        private System.Windows.Forms.Button btnStartIndex;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstResults;
        private List<FileEntry> indexedFiles = new List<FileEntry>();
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Panel panel2;
        private string rootPath = @"C:\Users\User\source\repos\MultiDocWebView\DockSample\bin\x64\Test Production";

        #endregion

        #region Methods

        private async void btnStartIndex_Click(object sender, System.EventArgs e)
        {
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderDialog.Description = "Select folder to index";
                folderDialog.SelectedPath = rootPath;
                if (folderDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    rootPath = folderDialog.SelectedPath; // Remember for next time
                    await StartIndexing(rootPath);
                }
            }
        }

        private async System.Threading.Tasks.Task StartIndexing(string path)
        {
            cancellationTokenSource = new System.Threading.CancellationTokenSource();

            btnStartIndex.Enabled = false;
            btnCancel.Enabled = true;
            lstResults.Items.Clear();
            indexedFiles = new List<FileEntry>();
            progressBar.Value = 0;
            lblStatus.Text = "Status: Indexing...";

            IProgress<int> progress = new Progress<int>(value =>
            {
                // Make sure your progress bar supports up to 100
                progressBar.Value = Math.Min(value % 101, 100);
                lblStatus.Text = $"Status: Indexed {value} files.";
            });

            indexer = new FileIndexer(cancellationTokenSource.Token, progress);

            try
            {
                await indexer.IndexDirectoryDataflowAsync(path);
                lblStatus.Text = $"Status: Indexing complete. Total files: {indexer.Files.Count}";
            }
            catch (OperationCanceledException)
            {
                lblStatus.Text = "Status: Indexing cancelled.";
            }

            indexedFiles = indexer.Files;
            btnStartIndex.Enabled = true;
            btnCancel.Enabled = false;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            cancellationTokenSource?.Cancel();
            btnCancel.Enabled = false;
            lblStatus.Text = "Status: Cancelling indexing...";
        }

        private async void txtSearch_TextChanged(object sender, System.EventArgs e)
        {
            var query = txtSearch.Text.Trim();
            if (string.IsNullOrEmpty(query))
            {
                lstResults.Items.Clear();
                return;
            }

            // Run search in background
            await System.Threading.Tasks.Task.Run(() =>
            {
                        var results = indexedFiles.AsParallel()
                            .Where(f => f.FileName.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0
                                     || (f.ContentSearched && f.Content.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
                            .Take(1000)
                            .ToList();

                this.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                {
                    if (query != txtSearch.Text.Trim()) return;
                    lstResults.BeginUpdate();
                    lstResults.Items.Clear();
                    foreach (var item in results)
                        lstResults.Items.Add(item);
                    lstResults.EndUpdate();
                }));
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStartIndex = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lstResults = new System.Windows.Forms.ListBox();
            panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartIndex
            // 
            this.btnStartIndex.Location = new System.Drawing.Point(8, 8);
            this.btnStartIndex.Margin = new System.Windows.Forms.Padding(2);
            this.btnStartIndex.Name = "btnStartIndex";
            this.btnStartIndex.Size = new System.Drawing.Size(90, 24);
            this.btnStartIndex.TabIndex = 0;
            this.btnStartIndex.Text = "Start Indexing";
            this.btnStartIndex.UseVisualStyleBackColor = true;
            this.btnStartIndex.Click += btnStartIndex_Click;
            // 
            // btnCancel
            // 
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(105, 8);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 24);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += btnCancel_Click;
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.txtSearch.Location = new System.Drawing.Point(52, 41);
            this.txtSearch.Margin = new System.Windows.Forms.Padding(2);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(856, 20);
            this.txtSearch.TabIndex = 2;
            this.txtSearch.TextChanged += txtSearch_TextChanged;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 43);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Search:";
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 38);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(74, 13);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.Text = "Status: Ready";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.progressBar.Location = new System.Drawing.Point(8, 14);
            this.progressBar.Margin = new System.Windows.Forms.Padding(2);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(900, 16);
            this.progressBar.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.progressBar);
            this.panel2.Controls.Add(this.lblStatus);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 665);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(915, 63);
            this.panel2.TabIndex = 8;
            // 
            // lstResults
            // 
            this.lstResults.FormattingEnabled = true;
            this.lstResults.Location = new System.Drawing.Point(52, 193);
            this.lstResults.Margin = new System.Windows.Forms.Padding(2);
            this.lstResults.Name = "lstResults";
            this.lstResults.Size = new System.Drawing.Size(806, 342);
            this.lstResults.TabIndex = 9;
            // 
            // FileSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstResults);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStartIndex);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "FileSearch";
            this.Size = new System.Drawing.Size(915, 728);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
