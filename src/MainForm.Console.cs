/*
 * Opens console, variable and plugin editor tabs in the dock panel and adds their entries to the
 * File and Windows menus. Console and variable tabs go through ShowContent, which can add a tab
 * without taking focus from the current one. The plugin explorer is kept as one instance and is
 * only made again after it has been disposed. Plugin files live in GlobalVariable.CustomScriptDir,
 * which is created before a new file is written there or the explorer opens it.
 */
using ApplicationClasses;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    // The console, the variables and the plugins: their tabs and their menu items
    public partial class MainForm
    {
        /// <summary>
        /// Reused by GetPluginSolutionExplorer; null until the explorer is first shown.
        /// </summary>
        private PluginSolutionExplorer _pluginSolutionExplorer;

        public ConsoleContent CreateConsoleContent(ConsoleContent.ConsoleModePersistData data, bool show)
        {
            var console = new ConsoleContent(data);
            ShowContent(console, show);
            return console;
        }

        public void CreateVariableContent(VariableContentPersistData data, bool show)
        {
            ShowContent(new VariableContent(data), show);
        }

        /// <summary>
        /// Opens a plugin file in an editor tab; with no file, a new plugin file (the template) in CustomScriptDir.
        /// </summary>
        public void CreatePluginContent(string filePath)
        {
            if (filePath == null)
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(GlobalVariable.CustomScriptDir);
                filePath = Path.Combine(GlobalVariable.CustomScriptDir, "NewFile.cs");
                // Takes the first free name: with NewFile.cs and NewFile1.cs present, i reaches 2
                // and the file is NewFile2.cs.
                for (int i = 1; File.Exists(filePath); i++)
                {
                    filePath = Path.Combine(GlobalVariable.CustomScriptDir, $"NewFile{i}.cs");
                }
                File.WriteAllText(filePath, PluginSolutionExplorer.codeString);
            }

            new PluginContent(filePath).Show(dockPanel);
        }

        /// <summary>
        /// Shows the content as a tab; when not <paramref name="show"/>, the tab in front stays in front.
        /// </summary>
        private void ShowContent(DockContent content, bool show)
        {
            // Read before Show, since showing the new content can make it the active one.
            var active = dockPanel.ActiveContent;
            content.Show(dockPanel);
            if (!show && active != null)
            {
                // Brings back the tab that was in front, so the new tab is added behind it.
                active.DockHandler.Activate();
            }
        }

        private PluginSolutionExplorer GetPluginSolutionExplorer()
        {
            // A disposed explorer cannot be shown again, so a new one replaces it.
            if (_pluginSolutionExplorer == null || _pluginSolutionExplorer.IsDisposed)
            {
                Directory.CreateDirectory(GlobalVariable.CustomScriptDir);
                _pluginSolutionExplorer = new PluginSolutionExplorer(GlobalVariable.CustomScriptDir);
            }
            return _pluginSolutionExplorer;
        }

        private void ShowPluginSolutionExplorer()
        {
            GetPluginSolutionExplorer().Show(dockPanel);
        }

        private void InitializeConsoleMenu()
        {
            var newConsoleToolStripMenuItem = new ToolStripMenuItem("New Console");
            newConsoleToolStripMenuItem.Click += (s, e) => CreateConsoleContent(null, true);
            var newVariableToolStripMenuItem = new ToolStripMenuItem("New Variable");
            newVariableToolStripMenuItem.Click += (s, e) => CreateVariableContent(null, true);
            var pluginExplorerToolStripMenuItem = new ToolStripMenuItem("Plugin Explorer");
            pluginExplorerToolStripMenuItem.Click += (s, e) => ShowPluginSolutionExplorer();

            // Each Insert at the same index pushes the earlier ones down, so the order above Exit
            // ends as New Console, New Variable, separator.
            int exitIndex = fileToolStripMenuItem.DropDownItems.IndexOf(exitToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, new ToolStripSeparator());
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, newVariableToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(exitIndex, newConsoleToolStripMenuItem);
            windowsToolStripMenuItem.DropDownItems.Add(pluginExplorerToolStripMenuItem);
        }
    }
}
