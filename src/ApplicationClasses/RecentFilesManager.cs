/*
 * Keeps a most-recent-first list of at most ten entries, loads and saves it through
 * GlobalVariable, and mirrors it as items under one menu item. The constructor drops entries whose
 * workspace file no longer exists. AddFile and RemoveFile change the list, rebuild the menu and
 * save it. Clicking an item raises OnRecentFileClicked with that entry.
 */
using ApplicationClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MultiDocWebView.ApplicationClasses
{
    public class RecentFilesManager
    {
        private const int MaxRecentFiles = 10;
        private ToolStripMenuItem _recentStatesToolStripMenuItem;
        private List<string> _recentFiles;

        public event EventHandler<string> OnRecentFileClicked;
        public RecentFilesManager(ToolStripMenuItem recentStatesToolStripMenuItem)
        {
            _recentStatesToolStripMenuItem = recentStatesToolStripMenuItem;
            _recentFiles = GlobalVariable.LoadRecentStates();
            // ScanFiles runs before UpdateMenu so missing entries never show in the menu. The
            // pruned list is not saved here, only on the next AddFile or RemoveFile.
            ScanFiles();
            UpdateMenu();  // Khởi tạo menu với danh sách file từ file JSON
        }

        public void AddFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return;

            _recentFiles.Remove(filePath);         // Remove if already exists
            _recentFiles.Insert(0, filePath);      // Add to top

            // Duplicates were removed first, so the list grows by at most one per call. For
            // example, 10 entries plus a new one make 11, and the oldest entry, at the end, is
            // dropped.
            if (_recentFiles.Count > MaxRecentFiles)
            {
                _recentFiles.RemoveAt(_recentFiles.Count - 1);
            }

            UpdateMenu();
            GlobalVariable.SaveRecentStates(_recentFiles);
        }
        public void RemoveFile(string filePath)
        {
            // An entry that is not in the list changes nothing and triggers no save.
            if (_recentFiles.Contains(filePath))
            {
                _recentFiles.Remove(filePath);
                UpdateMenu();
                GlobalVariable.SaveRecentStates(_recentFiles);
            }
        }

        private void ScanFiles()
        {
            var missingStates = new List<string>();
            foreach (var state in _recentFiles)
            {
                // Each entry is treated as a file name without its extension in the default
                // workspace directory. For example, an entry A is looked up as A.briribex there.
                if (!System.IO.File.Exists(System.IO.Path.Combine(GlobalVariable.DefaultWorkspaceDir, state + ".briribex")))
                {
                    missingStates.Add(state);
                }
            }
            // Removal happens in a second loop because changing _recentFiles while the first
            // foreach enumerates it would throw.
            foreach (var state in missingStates)
            {
                _recentFiles.Remove(state);
            }
        }
        public void UpdateMenu()
        {
            _recentStatesToolStripMenuItem.DropDownItems.Clear();

            foreach (var filePath in _recentFiles)
            {
                var item = new ToolStripMenuItem(filePath);
                // Each item's handler captures its own entry string and passes it to subscribers.
                item.Click += (sender, e) =>
                {
                    OnRecentFileClicked?.Invoke(this, filePath);
                };
                _recentStatesToolStripMenuItem.DropDownItems.Add(item);
            }

            // An empty list leaves the parent menu item disabled instead of showing an empty
            // submenu.
            _recentStatesToolStripMenuItem.Enabled = _recentFiles.Count > 0;
        }
    }
}
