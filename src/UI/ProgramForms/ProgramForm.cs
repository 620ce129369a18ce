using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.ProgramForms
{
    /// <summary>
    /// Adds or edits a saved program: its name, code, library (one DLL path a line) and tag.
    /// </summary>
    public class ProgramForm : Form
    {
        private TableLayoutPanel tableLayoutPanel;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelTag;
        private ComboBox comboBoxTag;
        private Label labelCode;
        private TextBox textBoxCode;
        private Label labelLibrary;
        private TextBox textBoxLibrary;
        private FlowLayoutPanel panelButtons;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>The edited program, set when the form closes with OK.</summary>
        public ProgramModel Program { get; private set; }

        public ProgramForm(ProgramModel program, HashSet<string> existingTags)
        {
            InitializeComponent();

            if (existingTags != null)
            {
                comboBoxTag.Items.AddRange(existingTags.OrderBy(t => t).Cast<object>().ToArray());
            }

            if (program != null)
            {
                Text = "Edit Program";
                textBoxName.Text = program.Name;
                textBoxCode.Text = program.Code;
                textBoxLibrary.Text = program.Library;
                comboBoxTag.Text = program.TagName ?? string.Empty;
            }
            else
            {
                Text = "Add Program";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                DarkMessageBox.Show(this, "Please enter a name for the program.",
                    "Missing Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxName.Focus();
                return;
            }

            Program = new ProgramModel
            {
                Name = name,
                Code = textBoxCode.Text,
                Library = textBoxLibrary.Text,
                TagName = comboBoxTag.Text.Trim()
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.labelName = new Label();
            this.textBoxName = new TextBox();
            this.labelTag = new Label();
            this.comboBoxTag = new ComboBox();
            this.labelCode = new Label();
            this.textBoxCode = new TextBox();
            this.labelLibrary = new Label();
            this.textBoxLibrary = new TextBox();
            this.panelButtons = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.tableLayoutPanel.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.labelName, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.textBoxName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.labelTag, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.comboBoxTag, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.labelCode, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.textBoxCode, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.labelLibrary, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.textBoxLibrary, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.panelButtons, 1, 4);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new Padding(10);
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 75F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // labelName
            // 
            this.labelName.Anchor = AnchorStyles.Left;
            this.labelName.AutoSize = true;
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Dock = DockStyle.Fill;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.TabIndex = 0;
            // 
            // labelTag
            // 
            this.labelTag.Anchor = AnchorStyles.Left;
            this.labelTag.AutoSize = true;
            this.labelTag.Name = "labelTag";
            this.labelTag.Text = "Tag:";
            // 
            // comboBoxTag
            // 
            this.comboBoxTag.Dock = DockStyle.Fill;
            this.comboBoxTag.DropDownStyle = ComboBoxStyle.DropDown;
            this.comboBoxTag.Name = "comboBoxTag";
            this.comboBoxTag.TabIndex = 1;
            // 
            // labelCode
            // 
            this.labelCode.AutoSize = true;
            this.labelCode.Name = "labelCode";
            this.labelCode.Padding = new Padding(0, 4, 0, 0);
            this.labelCode.Text = "Code:";
            // 
            // textBoxCode
            // 
            this.textBoxCode.AcceptsReturn = true;
            this.textBoxCode.AcceptsTab = true;
            this.textBoxCode.Dock = DockStyle.Fill;
            this.textBoxCode.Font = new Font("Consolas", 10F);
            this.textBoxCode.Multiline = true;
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.ScrollBars = ScrollBars.Both;
            this.textBoxCode.TabIndex = 2;
            this.textBoxCode.WordWrap = false;
            // 
            // labelLibrary
            // 
            this.labelLibrary.AutoSize = true;
            this.labelLibrary.Name = "labelLibrary";
            this.labelLibrary.Padding = new Padding(0, 4, 0, 0);
            this.labelLibrary.Text = "Library:";
            // 
            // textBoxLibrary
            // 
            this.textBoxLibrary.AcceptsReturn = true;
            this.textBoxLibrary.Dock = DockStyle.Fill;
            this.textBoxLibrary.Multiline = true;
            this.textBoxLibrary.Name = "textBoxLibrary";
            this.textBoxLibrary.ScrollBars = ScrollBars.Both;
            this.textBoxLibrary.TabIndex = 3;
            this.textBoxLibrary.WordWrap = false;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Dock = DockStyle.Fill;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Padding = new Padding(0, 6, 0, 0);
            this.panelButtons.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = FlatStyle.System;
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(84, 27);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ProgramForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(640, 520);
            this.Controls.Add(this.tableLayoutPanel);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(480, 400);
            this.Name = "ProgramForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Program";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
