namespace MultiDocWebView.UI.Components.SplitEditor
{
    partial class SplitEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ContextMenuStrip editorContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem splitRightMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitLeftMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitDownMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitUpMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem closeMenuItem;
    }
}
