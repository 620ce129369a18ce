using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using System;
using System.IO;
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
            StartUpdateChecks();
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
