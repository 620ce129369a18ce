/*
 * A base dock window for console tabs that wires the tab context menu. Its items close this tab,
 * close every other tab in the same pane, or close the tabs to its right. Other items ask the
 * MainForm that hosts the dock panel to open a new console or a copy of this one.
 */
using ApplicationClasses;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class ToolWindowForConsole : DockContent
    {
        public ToolWindowForConsole()
        {
            InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Dpi;
            AttachMenuItemEvents();
        }

        private void SettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var scriptDir = GlobalVariable.CustomScriptDir;

            var psi = new ProcessStartInfo("explorer.exe", scriptDir)
            {
                UseShellExecute = true
            };
            Process.Start(psi);
        }

        private void AttachMenuItemEvents()
        {
            // Close current tab
            menuItemClose.Click += (s, e) =>
            {
                DockHandler.Close();
            };

            // Close all other tabs
            menuItemCloseAllButThisOne.Click += (s, e) =>
            {
                // Contents are copied to an array first because closing tabs changes the pane's
                // live collection while the loop runs.
                IDockContent activeContent = this;
                var pane = activeContent.DockHandler?.Pane;
                if (pane == null) return;

                var contents = pane.Contents.ToArray();
                for (int i = contents.Length - 1; i >= 0; i--)
                {
                    var content = contents[i];
                    if (content != activeContent)
                    {
                        content.DockHandler.Close();
                    }
                }
            };
            closeTabsToTheRightToolStripMenuItem.Click += (s, e) =>
            {
                IDockContent activeContent = this;
                var pane = activeContent.DockHandler?.Pane;
                if (pane == null) return;

                var contents = pane.Contents.ToArray();
                // For tabs [A, B, C, D] with this being B, activeIndex is 1 and the loop closes D
                // and then C. If this tab is not found, activeIndex stays -1 and nothing closes.
                int activeIndex = -1;
                for (int i = 0; i < contents.Length; i++)
                {
                    if (contents[i] == activeContent)
                    {
                        activeIndex = i;
                        break;
                    }
                }
                if (activeIndex >= 0)
                {
                    for (int i = contents.Length - 1; i > activeIndex; i--)
                    {
                        contents[i].DockHandler.Close();
                    }
                }
            };
        }
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens when the dock panel's form is not a MainForm.
            if (this.DockPanel.FindForm() is MainForm mainForm)
            {
                mainForm.CreateConsoleContent(null, true);
            }
        }
        private void duplicateChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new console starts from the GetData of this window viewed as a ConsoleContent,
            // so the copy begins with the same state.
            var current = this as ConsoleContent;
            if (this.DockPanel.FindForm() is MainForm mainForm)
            {
                mainForm.CreateConsoleContent(current.GetData(),true);
            }
        }
    }
}
