/*
 * Edits one named text variable in a dock tab and carries it through saving and restoring the
 * layout. GetData packs the name, the text and the _createdByProgram flag into
 * VariableContentPersistData. GetPersistString serializes that object to JSON after the type name,
 * and the constructor takes the same object back to refill the tab.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MultiDocWebView
{
    /// <summary>
    /// A named variable and its text. Plugins get the open variables as input and hand theirs back
    /// into variable tabs (ConsoleContent.CompileAndRunPlugin).
    /// </summary>
    public class VariableContent : ToolWindowForVariable
    {
        /// <summary>
        /// False for a tab created without persist data; otherwise copied from that data. GetData
        /// writes it back, so it survives a save and restore.
        /// </summary>
        private readonly bool _createdByProgram;

        private IContainer components = null;
        private Panel panelTop;
        private Label labelVariable;
        private TextBox textBoxVariable;
        private RichTextBox richTextBoxContent;

        public VariableContent(VariableContentPersistData persistData = null)
        {
            InitializeComponent();
            new RichTextBoxRightMenuExtension(richTextBoxContent);
            TabText = "Variable";

            if (persistData != null)
            {
                // InitializeComponent has already wired TextChanged, so setting Variable here also
                // updates the tab title.
                _createdByProgram = persistData.CreatedByProgram;
                Variable = persistData.Variable;
                Content = persistData.Content;
            }
        }

        public string Variable
        {
            get { return textBoxVariable.Text; }
            // A null value clears the box instead of being stored.
            set { textBoxVariable.Text = value ?? string.Empty; }
        }

        public string Content
        {
            get { return richTextBoxContent.Text; }
            set { richTextBoxContent.Text = value ?? string.Empty; }
        }

        public VariableContentPersistData GetData()
        {
            return new VariableContentPersistData
            {
                Variable = Variable,
                Content = Content,
                CreatedByProgram = _createdByProgram
            };
        }

        protected override string GetPersistString()
        {
            string jsonString = JsonConvert.SerializeObject(GetData());
            return $"{this.GetType().FullName}|{jsonString}";
        }

        private void textBoxVariable_TextChanged(object sender, EventArgs e)
        {
            // A blank or whitespace-only name shows "Variable" as the title; typing "x" titles the
            // tab "x".
            TabText = string.IsNullOrWhiteSpace(textBoxVariable.Text) ? "Variable" : textBoxVariable.Text;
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
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelVariable = new System.Windows.Forms.Label();
            this.textBoxVariable = new System.Windows.Forms.TextBox();
            this.richTextBoxContent = new System.Windows.Forms.RichTextBox();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(37)))), ((int)(((byte)(38)))));
            this.panelTop.Controls.Add(this.textBoxVariable);
            this.panelTop.Controls.Add(this.labelVariable);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(6);
            this.panelTop.Size = new System.Drawing.Size(800, 36);
            this.panelTop.TabIndex = 0;
            // 
            // labelVariable
            // 
            this.labelVariable.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelVariable.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(70, 24);
            this.labelVariable.TabIndex = 0;
            this.labelVariable.Text = "Variable";
            this.labelVariable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxVariable
            // 
            this.textBoxVariable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this.textBoxVariable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxVariable.Font = new System.Drawing.Font("Consolas", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVariable.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.textBoxVariable.Name = "textBoxVariable";
            this.textBoxVariable.TabIndex = 1;
            this.textBoxVariable.TextChanged += new System.EventHandler(this.textBoxVariable_TextChanged);
            // 
            // richTextBoxContent
            // 
            this.richTextBoxContent.AcceptsTab = true;
            this.richTextBoxContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.richTextBoxContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxContent.DetectUrls = false;
            this.richTextBoxContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxContent.Font = new System.Drawing.Font("Consolas", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxContent.ForeColor = System.Drawing.Color.White;
            this.richTextBoxContent.Name = "richTextBoxContent";
            this.richTextBoxContent.Size = new System.Drawing.Size(800, 414);
            this.richTextBoxContent.TabIndex = 2;
            this.richTextBoxContent.Text = "";
            // 
            // VariableContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.richTextBoxContent);
            this.Controls.Add(this.panelTop);
            this.Name = "VariableContent";
            this.Text = "Variable";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The shape written into the layout string and passed back to the constructor on restore.
    /// </summary>
    public class VariableContentPersistData
    {
        public string Variable { get; set; }
        public string Content { get; set; }
        public bool CreatedByProgram { get; set; }
    }
}
