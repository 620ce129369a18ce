using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class MainForm : Form
    {
        public DockPanel DockPanel => dockPanel;

        public MainForm()
        {
            InitializeComponent();
            GlobalVariable.MainForm = this;

            // The first run has no settings yet: write the defaults and the default bookmarks
            if (!File.Exists(GlobalVariable.DefaultSettingFile))
                GlobalVariable.RestoreDefault();
            else
                GlobalVariable.InitializeConfigurationModel();

            FullScreenHelper.RegisterKeyHandler(dockPanel);
            InitializeWebMenu();
            InitializeChatPromptMenu();
            InitializeProgramMenu();
            InitializeApiMenu();
            InitializeConsoleMenu();
            InitializeLayoutMenu();
            InitializeSettingsMenu();
            // after the layout is restored (Load), so that a restored console shows the checks' lines
            Load += (sender, e) => StartUpdateChecks();
        }

        /// <summary>
        /// Adds an item for each entry: entries without a tag in the menu itself, each tag a submenu of its own.
        /// </summary>
        private static void AddGroupedByTag<T>(ToolStripMenuItem menu, IEnumerable<IGrouping<string, T>> groups, Func<T, ToolStripMenuItem> createItem)
        {
            foreach (var group in groups)
            {
                var parent = menu;
                if (group.Key.Length > 0)
                {
                    parent = new ToolStripMenuItem(group.Key);
                    menu.DropDownItems.Add(parent);
                }
                foreach (var entry in group)
                {
                    parent.DropDownItems.Add(createItem(entry));
                }
            }
        }

        internal void alwaysOnTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TopMost = !TopMost;
            alwaysOnTopToolStripMenuItem.Checked = TopMost;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
