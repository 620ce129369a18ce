namespace MultiDocWebView
{
    partial class PluginSolutionExplorer
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.TreeView treeViewExplorer;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Label labelTitle;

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
            this.panelMain = new System.Windows.Forms.Panel();
            this.treeViewExplorer = new System.Windows.Forms.TreeView();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.panelMain.Controls.Add(this.treeViewExplorer);
            this.panelMain.Controls.Add(this.panelHeader);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(245, 321);
            this.panelMain.TabIndex = 0;
            // 
            // treeViewExplorer
            // 
            this.treeViewExplorer.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.treeViewExplorer.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeViewExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewExplorer.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewExplorer.ForeColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.treeViewExplorer.FullRowSelect = true;
            this.treeViewExplorer.HideSelection = false;
            this.treeViewExplorer.Indent = 19;
            this.treeViewExplorer.ItemHeight = 20;
            this.treeViewExplorer.LineColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.treeViewExplorer.Location = new System.Drawing.Point(0, 60);
            this.treeViewExplorer.Name = "treeViewExplorer";
            this.treeViewExplorer.Size = new System.Drawing.Size(245, 261);
            this.treeViewExplorer.TabIndex = 0;
            this.treeViewExplorer.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewExplorer_BeforeCollapse);
            this.treeViewExplorer.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewExplorer_BeforeExpand);
            this.treeViewExplorer.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeViewExplorer_DrawNode);
            this.treeViewExplorer.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewExplorer_NodeMouseClick);
            this.treeViewExplorer.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewExplorer_NodeMouseDoubleClick);
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.panelHeader.Controls.Add(this.labelTitle);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(245, 60);
            this.panelHeader.TabIndex = 1;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(241, 241, 241);
            this.labelTitle.Location = new System.Drawing.Point(10, 20);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(168, 20);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Plugin Solution Explorer";
            // 
            // PluginSolutionExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(245, 322);
            this.Controls.Add(this.panelMain);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((((WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop)
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom)));
            this.HideOnClose = true;
            this.Name = "PluginSolutionExplorer";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
            this.TabText = "Plugin Explorer";
            this.Text = "Plugin Solution Explorer";
            this.Load += new System.EventHandler(this.PluginSolutionExplorer_Load);
            this.panelMain.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
