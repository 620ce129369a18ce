using System;
using System.Drawing;
using System.Windows.Forms;
using MultiDocWebView.UI.Components;

namespace MultiDocWebView
{
    partial class ProgramContent
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Input controls
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private StylishButton stylishButtonExecute;
        private StylishTabControl verticalTabControl;
        private TabPage tabPage1;
        private PlainTextRichTextBox richTextBoxCode;
        private TabPage tabPage2;
        private PlainTextRichTextBox richTextBoxRef;
        private ToolTip toolTip1;
        private Button buttonFullScreen;
        private StylishButton stylishButtonSave;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramContent));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonFullScreen = new System.Windows.Forms.Button();
            this.stylishButtonExecute = new MultiDocWebView.UI.Components.StylishButton();
            this.stylishButtonSave = new MultiDocWebView.UI.Components.StylishButton();
            this.verticalTabControl = new MultiDocWebView.UI.Components.StylishTabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.richTextBoxCode = new MultiDocWebView.UI.Components.PlainTextRichTextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.richTextBoxRef = new MultiDocWebView.UI.Components.PlainTextRichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.verticalTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.verticalTabControl, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(800, 450);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.flowLayoutPanel1.Controls.Add(this.buttonFullScreen);
            this.flowLayoutPanel1.Controls.Add(this.stylishButtonExecute);
            this.flowLayoutPanel1.Controls.Add(this.stylishButtonSave);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(792, 34);
            this.flowLayoutPanel1.TabIndex = 3;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // buttonFullScreen
            // 
            this.buttonFullScreen.BackColor = System.Drawing.Color.FromArgb(62, 62, 64);
            this.buttonFullScreen.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
            this.buttonFullScreen.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 40, 42);
            this.buttonFullScreen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
            this.buttonFullScreen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFullScreen.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.buttonFullScreen.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.buttonFullScreen.Location = new System.Drawing.Point(6, 6);
            this.buttonFullScreen.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.buttonFullScreen.Name = "buttonFullScreen";
            this.buttonFullScreen.Size = new System.Drawing.Size(28, 26);
            this.buttonFullScreen.TabIndex = 15;
            this.buttonFullScreen.TabStop = false;
            this.buttonFullScreen.Text = "⛶";
            this.toolTip1.SetToolTip(this.buttonFullScreen, "Toggle Fullscreen");
            this.buttonFullScreen.UseVisualStyleBackColor = false;
            // 
            // stylishButtonExecute
            // 
            this.stylishButtonExecute.BorderColor = System.Drawing.Color.FromArgb(0, 99, 179);
            this.stylishButtonExecute.BorderThickness = 1F;
            this.stylishButtonExecute.CurrentStyle = MultiDocWebView.UI.Components.ButtonStyleType.Blue;
            this.stylishButtonExecute.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
            this.stylishButtonExecute.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.stylishButtonExecute.ForeColor = System.Drawing.Color.White;
            this.stylishButtonExecute.HoverBackColor = System.Drawing.Color.FromArgb(28, 151, 234);
            this.stylishButtonExecute.Location = new System.Drawing.Point(38, 6);
            this.stylishButtonExecute.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.stylishButtonExecute.Name = "stylishButtonExecute";
            this.stylishButtonExecute.NormalBackColor = System.Drawing.Color.FromArgb(0, 122, 204);
            this.stylishButtonExecute.PressedBackColor = System.Drawing.Color.FromArgb(0, 103, 173);
            this.stylishButtonExecute.Size = new System.Drawing.Size(70, 26);
            this.stylishButtonExecute.TabIndex = 0;
            this.stylishButtonExecute.Text = "Main";
            this.toolTip1.SetToolTip(this.stylishButtonExecute, "Execute Code");
            this.stylishButtonExecute.UseVisualStyleBackColor = true;
            this.stylishButtonExecute.Click += new System.EventHandler(this.stylishButtonExecute_Click);
            // 
            // stylishButtonSave
            // 
            this.stylishButtonSave.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.stylishButtonSave.BorderThickness = 1F;
            this.stylishButtonSave.CurrentStyle = MultiDocWebView.UI.Components.ButtonStyleType.White;
            this.stylishButtonSave.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
            this.stylishButtonSave.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.stylishButtonSave.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.stylishButtonSave.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
            this.stylishButtonSave.Location = new System.Drawing.Point(112, 6);
            this.stylishButtonSave.Margin = new System.Windows.Forms.Padding(0);
            this.stylishButtonSave.Name = "stylishButtonSave";
            this.stylishButtonSave.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
            this.stylishButtonSave.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
            this.stylishButtonSave.Size = new System.Drawing.Size(60, 26);
            this.stylishButtonSave.TabIndex = 16;
            this.stylishButtonSave.Text = "Save";
            this.toolTip1.SetToolTip(this.stylishButtonSave, "Save Code");
            this.stylishButtonSave.UseVisualStyleBackColor = true;
            this.stylishButtonSave.Click += new System.EventHandler(this.stylishButtonSave_Click);
            // 
            // verticalTabControl
            // 
            this.verticalTabControl.AccentColor = System.Drawing.Color.FromArgb(0, 122, 204);
            this.verticalTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.verticalTabControl.BorderColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.verticalTabControl.Controls.Add(this.tabPage1);
            this.verticalTabControl.Controls.Add(this.tabPage2);
            this.verticalTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.verticalTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.verticalTabControl.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.verticalTabControl.HoverTabColor = System.Drawing.Color.FromArgb(60, 60, 65);
            this.verticalTabControl.ItemSize = new System.Drawing.Size(90, 28);
            this.verticalTabControl.Location = new System.Drawing.Point(4, 44);
            this.verticalTabControl.Multiline = true;
            this.verticalTabControl.Name = "verticalTabControl";
            this.verticalTabControl.Padding = new System.Drawing.Point(0, 0);
            this.verticalTabControl.SelectedIndex = 0;
            this.verticalTabControl.SelectedTabColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.verticalTabControl.SelectedTabTextColor = System.Drawing.Color.White;
            this.verticalTabControl.Size = new System.Drawing.Size(792, 402);
            this.verticalTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.verticalTabControl.TabBackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.verticalTabControl.TabBackgroundColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.verticalTabControl.TabIndex = 9999;
            this.verticalTabControl.TabStop = false;
            this.verticalTabControl.TabTextColor = System.Drawing.Color.FromArgb(200, 200, 200);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.tabPage1.Controls.Add(this.richTextBoxCode);
            this.tabPage1.Location = new System.Drawing.Point(32, 4);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(1);
            this.tabPage1.Size = new System.Drawing.Size(756, 394);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Code";
            // 
            // richTextBoxCode
            // 
            this.richTextBoxCode.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.richTextBoxCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxCode.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.richTextBoxCode.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.richTextBoxCode.Location = new System.Drawing.Point(1, 1);
            this.richTextBoxCode.Name = "richTextBoxCode";
            this.richTextBoxCode.Size = new System.Drawing.Size(754, 392);
            this.richTextBoxCode.TabIndex = 0;
            this.richTextBoxCode.Text = resources.GetString("richTextBoxCode.Text");
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.tabPage2.Controls.Add(this.richTextBoxRef);
            this.tabPage2.Location = new System.Drawing.Point(32, 4);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(1);
            this.tabPage2.Size = new System.Drawing.Size(756, 394);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Library";
            // 
            // richTextBoxRef
            // 
            this.richTextBoxRef.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.richTextBoxRef.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxRef.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxRef.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.richTextBoxRef.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.richTextBoxRef.Location = new System.Drawing.Point(1, 1);
            this.richTextBoxRef.Name = "richTextBoxRef";
            this.richTextBoxRef.Size = new System.Drawing.Size(754, 392);
            this.richTextBoxRef.TabIndex = 1;
            this.richTextBoxRef.Text = "";
            // 
            // ProgramContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ProgramContent";
            this.Text = "Program";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.verticalTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
