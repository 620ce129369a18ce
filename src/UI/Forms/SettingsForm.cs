using ApplicationClasses;
using System;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Forms
{
    /// <summary>
    /// Edits GlobalVariable.UserData in a property grid: OK saves it to the settings file,
    /// Cancel reloads it from there, "Restore Default" writes the defaults and the default bookmarks.
    /// </summary>
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();
            propertyGrid.SelectedObject = GlobalVariable.UserData;
        }

        private void btnRestoreDefault_Click(object sender, EventArgs e)
        {
            GlobalVariable.RestoreDefault();
            propertyGrid.SelectedObject = GlobalVariable.UserData;
        }

        private void SettingsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                GlobalVariable.SaveAndReloadConfigurationModel();
            else
                GlobalVariable.InitializeConfigurationModel(); // discard the edits: read the saved settings again
        }
    }
}
