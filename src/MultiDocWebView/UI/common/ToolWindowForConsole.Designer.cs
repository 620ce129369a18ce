using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView
{
    partial class ToolWindowForConsole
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

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem menuItemCloseAllButThisOne;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem newChatToolStripMenuItem1;
        private ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private ToolStripMenuItem duplicateChatToolStripMenuItem;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateChatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCloseAllButThisOne = new System.Windows.Forms.ToolStripMenuItem();
            this.closeTabsToTheRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newChatToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.duplicateChatToolStripMenuItem,
            this.toolStripSeparator1,
            this.menuItemClose,
            this.menuItemCloseAllButThisOne,
            this.closeTabsToTheRightToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(199, 120);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.newToolStripMenuItem.Text = "New Console";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // duplicateChatToolStripMenuItem
            // 
            this.duplicateChatToolStripMenuItem.Name = "duplicateChatToolStripMenuItem";
            this.duplicateChatToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.duplicateChatToolStripMenuItem.Text = "Duplicate Console";
            this.duplicateChatToolStripMenuItem.Click += new System.EventHandler(this.duplicateChatToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(195, 6);
            // 
            // menuItemClose
            // 
            this.menuItemClose.Name = "menuItemClose";
            this.menuItemClose.Size = new System.Drawing.Size(198, 22);
            this.menuItemClose.Text = "Close";
            // 
            // menuItemCloseAllButThisOne
            // 
            this.menuItemCloseAllButThisOne.Name = "menuItemCloseAllButThisOne";
            this.menuItemCloseAllButThisOne.Size = new System.Drawing.Size(198, 22);
            this.menuItemCloseAllButThisOne.Text = "Close All But This One";
            // 
            // closeTabsToTheRightToolStripMenuItem
            // 
            this.closeTabsToTheRightToolStripMenuItem.Name = "closeTabsToTheRightToolStripMenuItem";
            this.closeTabsToTheRightToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.closeTabsToTheRightToolStripMenuItem.Text = "Close Tabs to The Right";
            // 
            // newChatToolStripMenuItem1
            // 
            this.newChatToolStripMenuItem1.Name = "newChatToolStripMenuItem1";
            this.newChatToolStripMenuItem1.Size = new System.Drawing.Size(190, 22);
            this.newChatToolStripMenuItem1.Text = "New Chat";
            // 
            // ToolWindowForConsole
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindowForConsole";
            this.TabPageContextMenuStrip = this.contextMenuStrip1;
            this.TabText = "ToolWindow";
            this.Text = "ToolWindow";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
