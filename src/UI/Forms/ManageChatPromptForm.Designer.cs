using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Forms
{
    partial class ManageChatPromptForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panelMain = new Panel();
            splitContainer = new SplitContainer();
            lvChatPrompts = new ListView();
            colName = new ColumnHeader();
            colPrompt = new ColumnHeader();
            colTag = new ColumnHeader();
            contextMenuListView = new ContextMenuStrip(components);
            editToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            imageListSmall = new ImageList(components);
            panelActions = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            btnDelete = new Button();
            btnEdit = new Button();
            btnAdd = new Button();
            panelHeader = new Panel();
            labelTitle = new Label();
            panelFooter = new Panel();
            btnCancel = new Button();
            btnOK = new Button();
            toolTip = new ToolTip(components);
            panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            contextMenuListView.SuspendLayout();
            panelActions.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            panelHeader.SuspendLayout();
            panelFooter.SuspendLayout();
            SuspendLayout();
            // 
            // panelMain
            // 
            panelMain.BackColor = SystemColors.Control;
            panelMain.Controls.Add(splitContainer);
            panelMain.Controls.Add(panelHeader);
            panelMain.Controls.Add(panelFooter);
            panelMain.Dock = DockStyle.Fill;
            panelMain.Location = new Point(0, 0);
            panelMain.Name = "panelMain";
            panelMain.Size = new Size(884, 561);
            panelMain.TabIndex = 0;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel2;
            splitContainer.Location = new Point(0, 50);
            splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(lvChatPrompts);
            splitContainer.Panel1.Padding = new Padding(10, 5, 5, 5);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(panelActions);
            splitContainer.Panel2MinSize = 160;
            splitContainer.Size = new Size(884, 461);
            splitContainer.SplitterDistance = 714;
            splitContainer.TabIndex = 2;
            // 
            // lvChatPrompts
            // 
            lvChatPrompts.BorderStyle = BorderStyle.FixedSingle;
            lvChatPrompts.Columns.AddRange(new ColumnHeader[] { colName, colPrompt, colTag });
            lvChatPrompts.ContextMenuStrip = contextMenuListView;
            lvChatPrompts.Dock = DockStyle.Fill;
            lvChatPrompts.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lvChatPrompts.FullRowSelect = true;
            lvChatPrompts.GridLines = true;
            lvChatPrompts.HideSelection = false;
            lvChatPrompts.Location = new Point(10, 5);
            lvChatPrompts.MultiSelect = false;
            lvChatPrompts.Name = "lvChatPrompts";
            lvChatPrompts.Size = new Size(699, 451);
            lvChatPrompts.SmallImageList = imageListSmall;
            lvChatPrompts.TabIndex = 0;
            lvChatPrompts.UseCompatibleStateImageBehavior = false;
            lvChatPrompts.View = View.Details;
            lvChatPrompts.ColumnClick += lvChatPrompts_ColumnClick;
            lvChatPrompts.SelectedIndexChanged += lvChatPrompts_SelectedIndexChanged;
            lvChatPrompts.DoubleClick += lvChatPrompts_DoubleClick;
            // 
            // colName
            // 
            colName.Text = "Name";
            colName.Width = 200;
            // 
            // colPrompt
            // 
            colPrompt.Text = "Prompt";
            colPrompt.Width = 350;
            // 
            // colTag
            // 
            colTag.Text = "Tag";
            colTag.Width = 145;
            // 
            // contextMenuListView
            // 
            contextMenuListView.Items.AddRange(new ToolStripItem[] { editToolStripMenuItem, deleteToolStripMenuItem, toolStripSeparator1 });
            contextMenuListView.Name = "contextMenuListView";
            contextMenuListView.Size = new Size(108, 54);
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new Size(107, 22);
            editToolStripMenuItem.Text = "Edit";
            editToolStripMenuItem.Click += btnEdit_Click;
            // 
            // deleteToolStripMenuItem
            // 
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.Size = new Size(107, 22);
            deleteToolStripMenuItem.Text = "Delete";
            deleteToolStripMenuItem.Click += btnDelete_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(104, 6);
            // 
            // imageListSmall
            // 
            imageListSmall.ColorDepth = ColorDepth.Depth32Bit;
            imageListSmall.ImageSize = new Size(16, 16);
            imageListSmall.TransparentColor = Color.Transparent;
            // 
            // panelActions
            // 
            panelActions.Controls.Add(tableLayoutPanel1);
            panelActions.Dock = DockStyle.Fill;
            panelActions.Location = new Point(0, 0);
            panelActions.Name = "panelActions";
            panelActions.Padding = new Padding(10, 5, 10, 5);
            panelActions.Size = new Size(166, 461);
            panelActions.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(btnDelete, 0, 2);
            tableLayoutPanel1.Controls.Add(btnEdit, 0, 1);
            tableLayoutPanel1.Controls.Add(btnAdd, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(10, 5);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(146, 121);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // btnDelete
            // 
            btnDelete.Dock = DockStyle.Fill;
            btnDelete.FlatAppearance.BorderColor = Color.Silver;
            btnDelete.FlatStyle = FlatStyle.System;
            btnDelete.Location = new Point(3, 83);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(140, 35);
            btnDelete.TabIndex = 2;
            btnDelete.Text = "&Delete";
            toolTip.SetToolTip(btnDelete, "Delete the selected chat prompt");
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += btnDelete_Click;
            // 
            // btnEdit
            // 
            btnEdit.Dock = DockStyle.Fill;
            btnEdit.FlatAppearance.BorderColor = Color.Silver;
            btnEdit.FlatStyle = FlatStyle.System;
            btnEdit.Location = new Point(3, 43);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(140, 34);
            btnEdit.TabIndex = 1;
            btnEdit.Text = "&Edit";
            toolTip.SetToolTip(btnEdit, "Edit the selected chat prompt");
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += btnEdit_Click;
            // 
            // btnAdd
            // 
            btnAdd.Dock = DockStyle.Fill;
            btnAdd.FlatAppearance.BorderColor = Color.Silver;
            btnAdd.FlatStyle = FlatStyle.System;
            btnAdd.Location = new Point(3, 3);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(140, 34);
            btnAdd.TabIndex = 0;
            btnAdd.Text = "&Add";
            toolTip.SetToolTip(btnAdd, "Add a new chat prompt");
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // panelHeader
            // 
            panelHeader.BackColor = Color.FromArgb(230, 230, 230);
            panelHeader.Controls.Add(labelTitle);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(884, 50);
            panelHeader.TabIndex = 0;
            // 
            // labelTitle
            // 
            labelTitle.AutoSize = true;
            labelTitle.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            labelTitle.Location = new Point(14, 14);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new Size(172, 21);
            labelTitle.TabIndex = 0;
            labelTitle.Text = "Manage Chat Prompts";
            // 
            // panelFooter
            // 
            panelFooter.BackColor = Color.FromArgb(240, 240, 240);
            panelFooter.Controls.Add(btnCancel);
            panelFooter.Controls.Add(btnOK);
            panelFooter.Dock = DockStyle.Bottom;
            panelFooter.Location = new Point(0, 511);
            panelFooter.Name = "panelFooter";
            panelFooter.Size = new Size(884, 50);
            panelFooter.TabIndex = 1;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.FlatAppearance.BorderColor = Color.Silver;
            btnCancel.FlatStyle = FlatStyle.System;
            btnCancel.Location = new Point(788, 11);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(84, 27);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Close";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += CloseButton_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.FlatAppearance.BorderColor = Color.Silver;
            btnOK.FlatStyle = FlatStyle.System;
            btnOK.Location = new Point(698, 11);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(84, 27);
            btnOK.TabIndex = 0;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += OKButton_Click;
            // 
            // ManageChatPromptForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(884, 561);
            Controls.Add(panelMain);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            MinimumSize = new Size(800, 600);
            Name = "ManageChatPromptForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Chat Prompt Manager";
            Load += ManageChatPromptForm_Load;
            panelMain.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            contextMenuListView.ResumeLayout(false);
            panelActions.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            panelFooter.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Panel panelFooter;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ListView lvChatPrompts;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colPrompt;
        private System.Windows.Forms.ColumnHeader colTag;
        private System.Windows.Forms.Panel panelActions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ImageList imageListSmall;
        private System.Windows.Forms.ContextMenuStrip contextMenuListView;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
