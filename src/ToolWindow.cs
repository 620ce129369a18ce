/*
 * Four dockable tab classes for the WeifenLuo docking panel share one pattern. Each builds a tab
 * context menu in InitializeComponent, installs it as TabPageContextMenuStrip, and then wires its
 * close actions in AttachMenuItemEvents. That wiring must run after InitializeComponent because
 * the menu items are created there. The New and Duplicate items reach the hosting MainForm through
 * DockPanel.FindForm and ask it to create a chat prompt, program, plugin or variable tab, passing
 * either nothing or data taken from the current tab. The close actions work on a snapshot of this
 * tab's pane, so only tabs docked in the same pane are affected.
 */
using ApplicationClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    /// <summary>
    /// Tab whose menu creates and copies chat prompts; its three close actions are the same as in
    /// the other three classes below.
    /// </summary>
    public class ToolWindow : DockContent
    {
        /// <summary>
        /// Container that owns the context menu strip; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Menu shown when the tab header is right-clicked, set as TabPageContextMenuStrip in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem menuItemCloseAllButThisOne;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateChatToolStripMenuItem;

        /// <summary>
        /// Menu items exist only after InitializeComponent, so the handler wiring has to follow it;
        /// DPI scaling makes the tab scale with the monitor's DPI.
        /// </summary>
        public ToolWindow()
        {
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            AttachMenuItemEvents();
        }

        private void AttachMenuItemEvents()
        {


            // Closes only this tab, through its own dock handler, whichever tab is active in the
            // pane.
            menuItemClose.Click += (s, e) => this.DockHandler.Close();
            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                // Here "active" is the tab whose menu was opened, not the pane's active content,
                // because the handler belongs to this instance.
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                // With no pane there are no sibling tabs to compare against, so the handler does
                // nothing.
                if (pane == null)
                    return;

                // ToArray takes a snapshot, because closing a tab can change pane.Contents while
                // the loop is still walking it.
                var contents = pane.Contents.ToArray();
                // Walks from the last tab to the first: with tabs A, B, C, D and this being B, it
                // closes D, C and then A, leaving B open.
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    // ReferenceEquals compares identity, so another tab holding equal data is
                    // still closed.
                    if (!ReferenceEquals(contents[i], active))
                        contents[i].DockHandler.Close();
                }
            };
            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();

                // idx stays -1 if this tab is not found in its pane's snapshot, and then no tab is
                // closed.
                int idx = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (ReferenceEquals(contents[i], active))
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    // Closes from the end back to just after this tab: with A, B, C, D and this
                    // being B, idx is 1, so D and then C close while A stays open.
                    for (int i = contents.Length - 1; i > idx; i--)
                        contents[i].DockHandler.Close();
                }
            };
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {


            // FindForm returns the top-level form holding the dock panel; if that form is not a
            // MainForm, the item does nothing.
            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                // Both arguments are null for a blank prompt; Duplicate below fills the second one
                // with the current tab's data.
                parent.CreateChatPromptContent(null, null);
            }

        }

        private void duplicateChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This menu also sits on the tabs of other tool windows (the plugin explorer): only a chat prompt is duplicated
            ChatPromptContent f = this as ChatPromptContent;

            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null && f != null)
            {
                // The copy is built from this tab's GetData, passed as the second argument with
                // the first left null, the same call New makes without data.
                parent.CreateChatPromptContent(null, f.GetData());
            }
        }

        /// <summary>
        /// The context menu strip was created with the components container, so disposing the
        /// container here also releases the menu before the base class cleans up the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu in display order (New, Duplicate, separator, Close, Close All But This
        /// One, Close Tabs to The Right). Only New and Duplicate get Click handlers here; the close
        /// items are wired in AttachMenuItemEvents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.duplicateChatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCloseAllButThisOne = new System.Windows.Forms.ToolStripMenuItem();
            this.closeTabsToTheRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.newToolStripMenuItem.Text = "New Chat Prompt";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // duplicateChatToolStripMenuItem
            // 
            this.duplicateChatToolStripMenuItem.Name = "duplicateChatToolStripMenuItem";
            this.duplicateChatToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.duplicateChatToolStripMenuItem.Text = "Duplicate Chat Prompt";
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
            // ToolWindow
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindow";
            this.TabPageContextMenuStrip = this.contextMenuStrip1;
            this.TabText = "ToolWindow";
            this.Text = "ToolWindow";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Same tab menu as ToolWindow, but New and Duplicate create program tabs through
    /// MainForm.CreateProgramContent.
    /// </summary>
    public class ToolWindowForProgram : DockContent
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem menuItemCloseAllButThisOne;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newChatToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateChatToolStripMenuItem;

        public ToolWindowForProgram()
        {
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            AttachMenuItemEvents();
        }

        /// <summary>
        /// Opens the folder in GlobalVariable.CustomScriptDir with Windows Explorer by passing the
        /// path as Explorer's argument.
        /// </summary>
        void SettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = GlobalVariable.CustomScriptDir;

            Process.Start(new ProcessStartInfo("explorer.exe", path) { UseShellExecute = true });

        }
        /// <summary>
        /// Close handlers work as in ToolWindow: on a snapshot of this tab's pane, comparing by
        /// reference and closing from the last tab backwards.
        /// </summary>
        private void AttachMenuItemEvents()
        {


            menuItemClose.Click += (s, e) => this.DockHandler.Close();
            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    if (!ReferenceEquals(contents[i], active))
                        contents[i].DockHandler.Close();
                }
            };
            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();

                int idx = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (ReferenceEquals(contents[i], active))
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    for (int i = contents.Length - 1; i > idx; i--)
                        contents[i].DockHandler.Close();
                }
            };
        }

        /// <summary>
        /// Asks MainForm for a program tab with both arguments null.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {


            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                parent.CreateProgramContent(null, null);
            }

        }

        private void duplicateChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The GetData result, read through the ProgramContent cast, becomes the second
            // argument of CreateProgramContent, so the new tab starts from this tab's data.
            ProgramContent f = this as ProgramContent;

            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                parent.CreateProgramContent(null, f.GetData());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Same six-entry menu as ToolWindow, with Program captions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.newToolStripMenuItem.Text = "New Program";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // duplicateChatToolStripMenuItem
            // 
            this.duplicateChatToolStripMenuItem.Name = "duplicateChatToolStripMenuItem";
            this.duplicateChatToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.duplicateChatToolStripMenuItem.Text = "Duplicate Program";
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
            // ToolWindowForProgram
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindowForProgram";
            this.TabPageContextMenuStrip = this.contextMenuStrip1;
            this.TabText = "ToolWindow";
            this.Text = "ToolWindow";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Same tab menu pattern for plugin tabs; here Duplicate passes a file path instead of data
    /// from GetData.
    /// </summary>
    public class ToolWindowForPlugin : DockContent
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem menuItemCloseAllButThisOne;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newChatToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateChatToolStripMenuItem;

        public ToolWindowForPlugin()
        {
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            AttachMenuItemEvents();
        }

        /// <summary>
        /// Opens GlobalVariable.CustomScriptDir in Windows Explorer, as in ToolWindowForProgram.
        /// </summary>
        void SettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = GlobalVariable.CustomScriptDir;

            Process.Start(new ProcessStartInfo("explorer.exe", path) { UseShellExecute = true });

        }
        /// <summary>
        /// Same close logic as the other classes: a pane snapshot, reference comparison, and
        /// closing from the end.
        /// </summary>
        private void AttachMenuItemEvents()
        {


            menuItemClose.Click += (s, e) => this.DockHandler.Close();
            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    if (!ReferenceEquals(contents[i], active))
                        contents[i].DockHandler.Close();
                }
            };
            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();

                int idx = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (ReferenceEquals(contents[i], active))
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    for (int i = contents.Length - 1; i > idx; i--)
                        contents[i].DockHandler.Close();
                }
            };
        }

        /// <summary>
        /// Duplicate hands MainForm only this tab's FilePath, read through the PluginContent cast.
        /// </summary>
        private void duplicateChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PluginContent f = this as PluginContent;

            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                parent.CreatePluginContent(f.FilePath);
            }

        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {


            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                // Passes null where Duplicate passes a file path.
                parent.CreatePluginContent(null);
            }

        }

        /// <summary>
        /// Disposing the container also disposes the context menu strip created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the same six-entry menu with Plugin captions and a taller strip size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.contextMenuStrip1.Size = new System.Drawing.Size(199, 142);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.newToolStripMenuItem.Text = "New Plugin";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // duplicateChatToolStripMenuItem
            // 
            this.duplicateChatToolStripMenuItem.Name = "duplicateChatToolStripMenuItem";
            this.duplicateChatToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.duplicateChatToolStripMenuItem.Text = "Duplicate Plugin";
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
            // ToolWindowForPlugin
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindowForPlugin";
            this.TabPageContextMenuStrip = this.contextMenuStrip1;
            this.TabText = "ToolWindow";
            this.Text = "ToolWindow";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Tab menu for variable tabs; its create call takes the data first and a false flag second,
    /// for both New and Duplicate.
    /// </summary>
    public class ToolWindowForVariable : DockContent
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem menuItemCloseAllButThisOne;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newChatToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateChatToolStripMenuItem;

        public ToolWindowForVariable()
        {
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            AttachMenuItemEvents();
        }

        /// <summary>
        /// Opens GlobalVariable.CustomScriptDir in Windows Explorer through shell execute.
        /// </summary>
        void SettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = GlobalVariable.CustomScriptDir;

            Process.Start(new ProcessStartInfo("explorer.exe", path) { UseShellExecute = true });

        }
        /// <summary>
        /// Close actions match the other classes, acting only on tabs in this tab's own pane.
        /// </summary>
        private void AttachMenuItemEvents()
        {


            menuItemClose.Click += (s, e) => this.DockHandler.Close();
            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    if (!ReferenceEquals(contents[i], active))
                        contents[i].DockHandler.Close();
                }
            };
            // Closes the tabs after this one, from the end back, so with A, B, C and this being A,
            // C closes before B.
            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                IDockContent active = this;
                var pane = active?.DockHandler?.Pane;

                if (pane == null)
                    return;

                var contents = pane.Contents.ToArray();

                int idx = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (ReferenceEquals(contents[i], active))
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    for (int i = contents.Length - 1; i > idx; i--)
                        contents[i].DockHandler.Close();
                }
            };
        }

        private void duplicateChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VariableContent f = this as VariableContent;

            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                // The data goes first here, unlike the chat and program calls, and the second
                // argument is false in both New and Duplicate.
                parent.CreateVariableContent(f.GetData(),false);
            }

        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {


            var parent = this.DockPanel.FindForm() as MainForm;
            if (parent != null)
            {
                // Passes null where Duplicate passes GetData, with the same false flag.
                parent.CreateVariableContent(null,false);
            }

        }

        /// <summary>
        /// The components container owns the context menu strip, so disposing it releases the menu
        /// too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the same six-entry menu with Variable captions and sets it as the tab's context
        /// menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.contextMenuStrip1.Size = new System.Drawing.Size(199, 142);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.newToolStripMenuItem.Text = "New Variable";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // duplicateChatToolStripMenuItem
            // 
            this.duplicateChatToolStripMenuItem.Name = "duplicateChatToolStripMenuItem";
            this.duplicateChatToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.duplicateChatToolStripMenuItem.Text = "Duplicate Variable";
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
            // ToolWindowForVariable
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindowForVariable";
            this.TabPageContextMenuStrip = this.contextMenuStrip1;
            this.TabText = "ToolWindow";
            this.Text = "ToolWindow";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }



}
