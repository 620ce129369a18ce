/*
 * Each docked content is saved as a persist string made of "type full name|json" and rebuilt
 * through a factory table keyed by that name. The layout is restored from the state file on Load
 * and saved back to it on FormClosing. Named states are .briribex files, by default in the
 * workspace folder, and are also listed in the recent-states menu. InitializeLayoutMenu must run
 * before Load fires, because restoring needs both the factories and the recent-files manager.
 */
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.WebContentClasses;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.ProgramForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    // Layouts: the dock layout and every content's data, kept on exit and in named states
    public partial class MainForm
    {
        private RecentFilesManager _recentFilesManager;
        private Dictionary<string, Func<string, IDockContent>> _contentFactories;

        private void InitializeLayoutMenu()
        {
            // A key must match the first part of a content's persist string; a type missing here
            // returns null and is left out of the restored layout. The FileSearchContent factory
            // ignores the JSON, and the plugin explorer's factory ignores it too and returns
            // whatever GetPluginSolutionExplorer gives.
            _contentFactories = new Dictionary<string, Func<string, IDockContent>>
            {
                [typeof(WebContent).FullName] = json => new WebContent(null, JsonConvert.DeserializeObject<WebContentPersistData>(json)),
                [typeof(ChatPromptContent).FullName] = json => new ChatPromptContent(null, JsonConvert.DeserializeObject<ChatPromptPersistData>(json)),
                [typeof(ProgramContent).FullName] = json => new ProgramContent(null, JsonConvert.DeserializeObject<ProgramPersistData>(json)),
                [typeof(ConsoleContent).FullName] = json => new ConsoleContent(JsonConvert.DeserializeObject<ConsoleContent.ConsoleModePersistData>(json)),
                [typeof(VariableContent).FullName] = json => new VariableContent(JsonConvert.DeserializeObject<VariableContentPersistData>(json)),
                [typeof(PluginContent).FullName] = json => new PluginContent(JsonConvert.DeserializeAnonymousType(json, new { FilePath = "" }).FilePath),
                [typeof(ChatAPIContent).FullName] = json => new ChatAPIContent(null, JsonConvert.DeserializeObject<ChatAPIPersistData>(json)),
                [typeof(PluginSolutionExplorer).FullName] = json => GetPluginSolutionExplorer(),
                [typeof(FileSearchContent).FullName] = json => new FileSearchContent(),
            };

            var saveStateToolStripMenuItem = new ToolStripMenuItem("Save State…");
            saveStateToolStripMenuItem.Click += saveStateToolStripMenuItem_Click;
            var loadStateToolStripMenuItem = new ToolStripMenuItem("Load State…");
            loadStateToolStripMenuItem.Click += loadStateToolStripMenuItem_Click;
            var recentStatesToolStripMenuItem = new ToolStripMenuItem("Recent States");

            // Every item is inserted at the same index, so each one lands above the one before it,
            // giving the final order Save, Load, Recent, separator, Exit.
            int exitIndex = fileToolStripMenuItem.DropDownItems.IndexOf(exitToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, new ToolStripSeparator());
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, recentStatesToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, loadStateToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, saveStateToolStripMenuItem);

            _recentFilesManager = new RecentFilesManager(recentStatesToolStripMenuItem);
            _recentFilesManager.OnRecentFileClicked += (sender, name) => LoadState(name);

            Load += (sender, e) => RestoreLayout(GlobalVariable.BRIRIBEXStateFile);
            FormClosing += (sender, e) => SaveLayout(GlobalVariable.BRIRIBEXStateFile);
        }

        /// <summary>
        /// Turns a content's persist string ("type full name|json") back into the content.
        /// </summary>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            // The count of 2 keeps any '|' inside the JSON: "T|{\"a\":\"x|y\"}" splits into "T"
            // and "{\"a\":\"x|y\"}". With no '|', the factory receives null.
            string[] parts = persistString.Split(new[] { '|' }, 2);
            if (!_contentFactories.TryGetValue(parts[0], out var create))
                return null;
            return create(parts.Length > 1 ? parts[1] : null);
        }

        private void SaveLayout(string stateFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(stateFile));
            // The XML is written to a temp file first, so the state file is replaced only after a
            // complete write.
            dockPanel.SaveAsXml(GlobalVariable.BRIRIBEXStateTempFile);
            File.Copy(GlobalVariable.BRIRIBEXStateTempFile, stateFile, true);
            File.Delete(GlobalVariable.BRIRIBEXStateTempFile);
        }

        private void RestoreLayout(string stateFile)
        {
            if (!File.Exists(stateFile))
                return;
            try
            {
                // LoadFromXml calls GetContentFromPersistString once per saved content; any
                // exception is reported rather than stopping startup.
                dockPanel.LoadFromXml(stateFile, GetContentFromPersistString);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error restoring the layout: " + ex.Message);
                DarkMessageBox.Show(this, $"The layout could not be restored from {stateFile}: {ex.Message}", "Layout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // A name is a state in the workspace folder, or the full path (without the extension) of one elsewhere
        private static string StateFile(string name)
        {
            // Path.Combine returns the second part when it is rooted, so "work" becomes the
            // workspace's "work.briribex", while "D:\\s\\work" becomes "D:\\s\\work.briribex".
            return Path.Combine(GlobalVariable.DefaultWorkspaceDir, name + ".briribex");
        }

        private static string StateName(string fileName)
        {
            string path = Path.ChangeExtension(fileName, null);
            // The folder comparison is an exact string match, so any other folder keeps the full
            // path, and StateFile still resolves it.
            return Path.GetDirectoryName(path) == GlobalVariable.DefaultWorkspaceDir ? Path.GetFileName(path) : path;
        }

        public void SaveState(string name)
        {
            SaveLayout(StateFile(name));
            _recentFilesManager.AddFile(name);
        }

        public void LoadState(string name)
        {
            if (!File.Exists(StateFile(name)))
            {
                // A state whose file has gone is dropped from the recent list.
                _recentFilesManager.RemoveFile(name);
                DarkMessageBox.Show(this, $"The state \"{name}\" is no longer there.", "Load State", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Every open content is closed first so the restored ones don't sit beside them;
            // ToList copies the list because closing changes Contents.
            foreach (Form content in dockPanel.Contents.OfType<Form>().ToList())
            {
                content.Close();
            }
            RestoreLayout(StateFile(name));
            _recentFilesManager.AddFile(name);
        }

        private void saveStateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The folder is created so the dialog can open in it.
            Directory.CreateDirectory(GlobalVariable.DefaultWorkspaceDir);
            using var dialog = new SaveFileDialog { InitialDirectory = GlobalVariable.DefaultWorkspaceDir, Filter = "BRIRIBEX state (*.briribex)|*.briribex", DefaultExt = "briribex" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                SaveState(StateName(dialog.FileName));
        }

        private void loadStateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Directory.CreateDirectory(GlobalVariable.DefaultWorkspaceDir);
            using var dialog = new OpenFileDialog { InitialDirectory = GlobalVariable.DefaultWorkspaceDir, Filter = "BRIRIBEX state (*.briribex)|*.briribex" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                LoadState(StateName(dialog.FileName));
        }
    }
}
