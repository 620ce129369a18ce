/*
 * Opens one file as plain text in an editor tab and writes the text back to the same path on the
 * Save button or Ctrl+S. The path also goes into the string saved with the dock layout.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace MultiDocWebView
{
    /// <summary>
    /// The editor of one plugin file: opens the file's text and saves it back (Save or Ctrl+S).
    /// </summary>
    public class PluginContent : ToolWindowForPlugin
    {
        private IContainer components = null;
        private ToolStrip toolStrip;
        private ToolStripButton toolStripButtonSave;
        private ToolStripLabel toolStripLabelPath;
        private RichTextBox richTextBoxCode;

        public PluginContent(string filePath)
        {
            InitializeComponent();
            new RichTextBoxRightMenuExtension(richTextBoxCode);

            FilePath = filePath;
            TabText = Path.GetFileName(filePath);
            toolStripLabelPath.Text = filePath;
            // A missing file leaves the editor empty, and the first save writes the file.
            if (File.Exists(filePath))
            {
                richTextBoxCode.Text = File.ReadAllText(filePath);
            }
        }

        public string FilePath { get; }

        private void Save()
        {
            try
            {
                // Overwrites the whole file. Any exception, such as a locked file, is shown in a
                // message box instead of propagating.
                File.WriteAllText(FilePath, richTextBoxCode.Text);
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error saving: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes Ctrl+S, so the text box does not also handle the key.
            if (keyData == (Keys.Control | Keys.S))
            {
                Save();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override string GetPersistString()
        {
            // Saved as the type's full name, then "|", then JSON holding only FilePath, for
            // example {"FilePath":"C:\\p.cs"}.
            string jsonString = JsonConvert.SerializeObject(new { FilePath });
            return $"{this.GetType().FullName}|{jsonString}";
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelPath = new System.Windows.Forms.ToolStripLabel();
            this.richTextBoxCode = new System.Windows.Forms.RichTextBox();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSave,
            this.toolStripLabelPath});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Renderer = new DarkModeToolStripRenderer(
                System.Drawing.Color.FromArgb(37, 37, 38), System.Drawing.Color.FromArgb(60, 60, 65), System.Drawing.Color.FromArgb(241, 241, 241),
                System.Drawing.Color.FromArgb(0, 122, 204), System.Drawing.Color.FromArgb(45, 45, 48));
            this.toolStrip.TabIndex = 0;
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Text = "Save";
            this.toolStripButtonSave.ToolTipText = "Save (Ctrl+S)";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripLabelPath
            // 
            this.toolStripLabelPath.Name = "toolStripLabelPath";
            // 
            // richTextBoxCode
            // 
            this.richTextBoxCode.AcceptsTab = true;
            this.richTextBoxCode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.richTextBoxCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxCode.DetectUrls = false;
            this.richTextBoxCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxCode.Font = new System.Drawing.Font("Consolas", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxCode.ForeColor = System.Drawing.Color.White;
            this.richTextBoxCode.Name = "richTextBoxCode";
            this.richTextBoxCode.Size = new System.Drawing.Size(800, 425);
            this.richTextBoxCode.TabIndex = 1;
            this.richTextBoxCode.Text = "";
            this.richTextBoxCode.WordWrap = false;
            // 
            // PluginContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.richTextBoxCode);
            this.Controls.Add(this.toolStrip);
            this.Name = "PluginContent";
            this.Text = "Plugin";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
