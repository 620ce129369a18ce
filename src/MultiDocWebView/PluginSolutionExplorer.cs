/*
 * Shows the script folder as a dockable tree and turns context-menu actions into file and folder
 * operations on disk. The tree is built once when the window loads. Menu actions only change the
 * disk and do not edit the tree directly. A FileSystemWatcher reports creates, deletes and
 * renames; DebounceUpdate batches those reports for 300 ms and runs them on the UI thread, where
 * each one patches the affected nodes. _nodeCache maps each loaded path to its node, and
 * _expandedPaths keeps track of which folders are open, so that patched nodes land in the right
 * place and keep their expansion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationClasses;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class PluginSolutionExplorer : ToolWindow
    {
        /// <summary>
        /// Root folder shown in the tree. It is also the folder the watcher observes and the only
        /// node marked IsRoot.
        /// </summary>
        private string _customScriptsPath;
        private ImageList _imageList;
        /// <summary>
        /// Path held by the internal Cut/Copy clipboard that PasteNode reads. It is separate from
        /// the system clipboard, and ClearClipboard sets it back to null after every successful
        /// paste.
        /// </summary>
        private string _clipboardPath;
        /// <summary>
        /// True when the held path should be removed from its source after it is pasted, so the
        /// paste acts as a move.
        /// </summary>
        private bool _isCut;
        /// <summary>
        /// Node currently marked as cut. DrawNode greys its text, and the cut icons are applied to
        /// it and to all of its descendants.
        /// </summary>
        private TreeNode _cutNode;
        /// <summary>
        /// The last context menu shown. It is kept so the next ShowContextMenu call can dispose it
        /// before building a new one.
        /// </summary>
        private ContextMenuStrip _contextMenu;
        /// <summary>
        /// Stays null when the root folder did not exist at construction time. In that case no disk
        /// changes ever reach the tree.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Maps a full path string to its tree node. Lookups use the exact string, and the default
        /// comparer is case-sensitive. Every node built by LoadFolders, LoadDirectory or
        /// HandlePathCreated is added here, and delete and rename keep the entries in step.
        /// </summary>
        private Dictionary<string, TreeNode> _nodeCache;
        /// <summary>
        /// One-shot timer that is replaced on every watcher event. Only the last one created ever
        /// fires for a burst of events.
        /// </summary>
        private System.Threading.Timer _updateTimer;
        /// <summary>
        /// Multicast delegate that collects every change handler queued since the last timer fire.
        /// They run in arrival order.
        /// </summary>
        private Action _pendingUpdates;
        /// <summary>
        /// Guards _pendingUpdates and _updateTimer. Watcher callbacks and timer callbacks run on
        /// thread-pool threads, not on the UI thread.
        /// </summary>
        private object _updateLock = new object();
        /// <summary>
        /// Set while a batched change is being applied. HandleFileSystemChange drops any change
        /// that arrives while it is set.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// Paths of folders known to be expanded. The BeforeExpand and BeforeCollapse handlers keep
        /// it current, and the change handlers rewrite it on rename and delete.
        /// </summary>
        private HashSet<string> _expandedPaths;
        /// <summary>
        /// Template source written into every file created through the "New Item" menu entry. It is
        /// a sample plugin class whose Main method takes the input dictionary and the App object.
        /// </summary>
        internal static string codeString =
            "using PluginInterface;\r\n" +
            "using MultiDocWebView;\r\n" +
            "using System;\r\n" +
            "using System.Collections.Generic;\r\n" +
            "using System.Net.Http;\r\n" +
            "using System.Text;\r\n" +
            "using System.Threading.Tasks;\r\n" +
            "using System.Windows.Forms;\r\n" +
            "using System.Linq;\r\n" +
            "\r\n" +
            "public class WeatherPlugin : IPlugin\r\n" +
            "{\r\n" +
            "    public int Main(Dictionary<string, string> input, App app)\r\n" +
            "    {\r\n" +
            "        try\r\n" +
            "        {\r\n" +
            "            app.Reset();\r\n" +
            "\r\n" +
            "            string city = input.ContainsKey(\"Text\") ? input[\"Text\"] : \"\";\r\n" +
            "\r\n" +
            "            if (string.IsNullOrEmpty(city))\r\n" +
            "            {\r\n" +
            "                MessageBox.Show(\"Please provide a city name.\", \"Weather Plugin\");\r\n" +
            "                return 1;\r\n" +
            "            }\r\n" +
            "\r\n" +
            "            string encodedCity = Uri.EscapeDataString(city);\r\n" +
            "            string weatherUrl = $\"https://www.google.com/search?q=weather+{encodedCity}\";\r\n" +
            "\r\n" +
            "            app.CreateWebContent(weatherUrl);\r\n" +
            "            input[\"Result\"] = \"Weather search completed\";\r\n" +
            "            return 0;\r\n" +
            "        }\r\n" +
            "        catch (Exception ex)\r\n" +
            "        {\r\n" +
            "            MessageBox.Show($\"Error: {ex.Message}\", \"Weather Plugin\");\r\n" +
            "            return -1;\r\n" +
            "        }\r\n" +
            "    }\r\n" +
            "}";
        /// <summary>
        /// The tree is only filled later, in the Load handler. Until then the cache is empty, so
        /// watcher events that arrive early find no parent or node and change nothing.
        /// </summary>
        public PluginSolutionExplorer(string customScriptsPath)
        {
            // Must run first, because InitializeImageList assigns to treeViewExplorer, which is
            // created here.
            InitializeComponent();
            _customScriptsPath = customScriptsPath;
            _nodeCache = new Dictionary<string, TreeNode>();
            _expandedPaths = new HashSet<string>();
            InitializeImageList();
            InitializeFileSystemWatcher();
        }

        /// <summary>
        /// Builds the six 16×16 icons used as node images: normal and cut variants for a file, a
        /// closed folder and an open folder. The string keys registered here are the ones every
        /// ImageKey assignment in this class refers to.
        /// </summary>
        private void InitializeImageList()
        {
            _imageList = new ImageList();
            _imageList.ImageSize = new Size(16, 16);
            _imageList.ColorDepth = ColorDepth.Depth32Bit;

            _imageList.Images.Add("folderClosed", CreateFolderIcon(Color.FromArgb(220, 180, 100), false));
            _imageList.Images.Add("folderOpen", CreateFolderIcon(Color.FromArgb(200, 160, 80), true));
            _imageList.Images.Add("file", CreateFileIcon());
            _imageList.Images.Add("fileCut", CreateCutFileIcon());
            _imageList.Images.Add("folderClosedCut", CreateFolderIcon(Color.FromArgb(120, 120, 120), false));
            _imageList.Images.Add("folderOpenCut", CreateFolderIcon(Color.FromArgb(100, 100, 100), true));

            treeViewExplorer.ImageList = _imageList;
        }

        /// <summary>
        /// Returns without a watcher when the root folder is missing. NotifyFilter also includes
        /// LastWrite, but the Changed event has no handler here, so only creates, deletes and
        /// renames update the tree.
        /// </summary>
        private void InitializeFileSystemWatcher()
        {
            if (!Directory.Exists(_customScriptsPath))
                return;

            _fileSystemWatcher = new FileSystemWatcher(_customScriptsPath);
            _fileSystemWatcher.IncludeSubdirectories = true;
            _fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
            
            _fileSystemWatcher.Created += OnFileSystemChanged;
            _fileSystemWatcher.Deleted += OnFileSystemChanged;
            _fileSystemWatcher.Renamed += OnFileSystemRenamed;
            
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
        {
            // The watcher gives a single path for create and delete, so it is passed as both the
            // old and the new path.
            DebounceUpdate(() => HandleFileSystemChange(e.ChangeType, e.FullPath, e.FullPath));
        }

        private void OnFileSystemRenamed(object sender, RenamedEventArgs e)
        {
            DebounceUpdate(() => HandleFileSystemChange(WatcherChangeTypes.Renamed, e.OldFullPath, e.FullPath));
        }

        /// <summary>
        /// Coalesces bursts of watcher events. Each call appends the action, disposes the running
        /// timer and starts a new 300 ms one. For example, three events 100 ms apart produce a
        /// single fire, 300 ms after the third event, which runs all three handlers in order.
        /// </summary>
        private void DebounceUpdate(Action action)
        {
            lock (_updateLock)
            {
                _pendingUpdates += action;
                _updateTimer?.Dispose();
                _updateTimer = new System.Threading.Timer(_ =>
                {
                    // Takes the whole batch and clears it under the lock. Any event that arrives
                    // while this batch runs then starts a fresh batch instead of being lost or run
                    // twice.
                    lock (_updateLock) { action = _pendingUpdates; _pendingUpdates = null; }
                    if (action == null) return;
                    if (this.InvokeRequired)
                    {
                        // Marshals the batch onto the UI thread, because TreeView nodes may only
                        // be touched there. Any exception from Invoke, such as one raised once the
                        // window handle is gone, is swallowed and that batch is discarded.
                        try { this.Invoke(action); }
                        catch { }
                    }
                    else
                    {
                        action();
                    }
                }, null, 300, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Applies one disk change to the tree. The expanded-folder snapshot is taken before the
        /// change so the handlers can decide whether to expand affected nodes. Exceptions are only
        /// written to debug output, so a failed change leaves the tree as it was.
        /// </summary>
        private void HandleFileSystemChange(WatcherChangeTypes changeType, string oldPath, string newPath)
        {
            if (_isUpdating) return;

            try
            {
                _isUpdating = true;
                
                SaveExpandedState();

                switch (changeType)
                {
                    case WatcherChangeTypes.Created:
                        HandlePathCreated(newPath);
                        break;
                    case WatcherChangeTypes.Deleted:
                        HandleDeleted(oldPath);
                        break;
                    case WatcherChangeTypes.Renamed:
                        HandleRenamed(oldPath, newPath);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Error handling file system change: {ex.Message}");
            }
            finally
            {
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Rebuilds _expandedPaths from the live tree. The recursion only descends into expanded
        /// folders, so a folder that is open but sits inside a collapsed parent is not recorded.
        /// </summary>
        private void SaveExpandedState()
        {
            _expandedPaths.Clear();
            SaveNodeExpandedState(treeViewExplorer.Nodes);
        }

        private void SaveNodeExpandedState(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is NodeInfo info && info.IsFolder && node.IsExpanded)
                {
                    _expandedPaths.Add(info.Path);
                    SaveNodeExpandedState(node.Nodes);
                }
            }
        }

        private void RestoreExpandedState()
        {
            RestoreNodeExpandedState(treeViewExplorer.Nodes);
        }

        private void RestoreNodeExpandedState(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is NodeInfo info && info.IsFolder && _expandedPaths.Contains(info.Path))
                {
                    node.Expand();
                    RestoreNodeExpandedState(node.Nodes);
                }
            }
        }

        /// <summary>
        /// Adds a node for a path that just appeared on disk. It does nothing if the path is
        /// already gone after the 50 ms pause, if its parent folder has no cached node, or if the
        /// path is already cached. That last check prevents a duplicate when a new folder's
        /// contents were already loaded through LoadDirectory.
        /// </summary>
        private void HandlePathCreated(string path)
        {
            // This runs on the UI thread, so the pause briefly blocks the window.
            System.Threading.Thread.Sleep(50);

            if (!File.Exists(path) && !Directory.Exists(path))
                return;

            string parentPath = Path.GetDirectoryName(path);
            TreeNode parentNode = FindNodeByPath(parentPath);

            if (parentNode == null)
                return;

            if (_nodeCache.ContainsKey(path))
                return;

            // A new folder gets its whole subtree loaded and cached at once, because LoadDirectory
            // recurses into every level.
            bool isDirectory = Directory.Exists(path);
            string name = Path.GetFileName(path);
            var newNode = new TreeNode(name);
            newNode.Tag = new NodeInfo { Path = path, IsFolder = isDirectory, IsRoot = false };

            if (isDirectory)
            {
                newNode.ImageKey = "folderClosed";
                newNode.SelectedImageKey = "folderOpen";
                LoadDirectory(newNode, path);
            }
            else
            {
                newNode.ImageKey = "file";
                newNode.SelectedImageKey = "file";
            }

            // Sorting here uses FindInsertIndex. Folder and file ordering at load time comes from
            // LoadDirectory instead.
            int insertIndex = FindInsertIndex(parentNode, name, isDirectory);
            parentNode.Nodes.Insert(insertIndex, newNode);
            _nodeCache[path] = newNode;

            // Re-expands the parent only if it was open when the snapshot was taken. Inserting a
            // child does not, by itself, open a collapsed parent.
            if (_expandedPaths.Contains(parentPath))
            {
                if (!parentNode.IsExpanded)
                    parentNode.Expand();
            }
        }

        /// <summary>
        /// Removes the node and all of its descendants from the cache and from the expanded set
        /// before detaching it. The root node has no parent, so it is never removed from the tree.
        /// </summary>
        private void HandleDeleted(string path)
        {
            TreeNode node = FindNodeByPath(path);
            if (node != null)
            {
                _expandedPaths.Remove(path);
                RemoveNodeFromCache(node);
                node.Parent?.Nodes.Remove(node);
            }
        }

        /// <summary>
        /// Updates a node in place when its file or folder is renamed. The node keeps its children
        /// and its expansion. The rename step updates, in order: the text, the stored path, the
        /// cache key, the expanded entry and the descendant paths, and then moves the node into its
        /// sorted position under the same parent.
        /// </summary>
        private void HandleRenamed(string oldPath, string newPath)
        {
            TreeNode node = FindNodeByPath(oldPath);
            if (node != null)
            {
                string newName = Path.GetFileName(newPath);
                node.Text = newName;
                
                NodeInfo info = node.Tag as NodeInfo;
                if (info != null)
                {
                    info.Path = newPath;
                }

                // Removing the old key matters: if a later create event reuses the old name, the
                // check at 332 must not find the renamed node.
                _nodeCache.Remove(oldPath);
                _nodeCache[newPath] = node;

                if (_expandedPaths.Contains(oldPath))
                {
                    _expandedPaths.Remove(oldPath);
                    _expandedPaths.Add(newPath);
                }

                UpdateChildNodesCache(node, oldPath, newPath);

                TreeNode parent = node.Parent;
                if (parent != null)
                {
                    // Expansion is read before removal so it can be restored after the node is
                    // reinserted.
                    bool wasExpanded = node.IsExpanded;
                    // Removing the node first means FindInsertIndex does not compare the new name
                    // against the node itself.
                    parent.Nodes.Remove(node);
                    int insertIndex = FindInsertIndex(parent, newName, info?.IsFolder ?? false);
                    parent.Nodes.Insert(insertIndex, node);
                    if (wasExpanded)
                        node.Expand();
                }
            }
        }

        /// <summary>
        /// Rewrites the stored path, cache key and expanded entry of every descendant by replacing
        /// the old base path with the new one. For example, renaming C:\s\A to C:\s\B turns
        /// C:\s\A\x.cs into C:\s\B\x.cs. The recursion passes each child's old and new full path as
        /// the next base.
        /// </summary>
        private void UpdateChildNodesCache(TreeNode parentNode, string oldBasePath, string newBasePath)
        {
            foreach (TreeNode child in parentNode.Nodes)
            {
                if (child.Tag is NodeInfo info)
                {
                    string oldPath = info.Path;
                    string newPath = oldPath.Replace(oldBasePath, newBasePath);
                    info.Path = newPath;

                    _nodeCache.Remove(oldPath);
                    _nodeCache[newPath] = child;

                    if (_expandedPaths.Contains(oldPath))
                    {
                        _expandedPaths.Remove(oldPath);
                        _expandedPaths.Add(newPath);
                    }

                    if (info.IsFolder && child.Nodes.Count > 0)
                    {
                        UpdateChildNodesCache(child, oldPath, newPath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index that keeps folders before files, and names in case-insensitive ordinal
        /// order within each group. For example, with siblings [Lib (folder), a.cs, c.cs],
        /// inserting the file b.cs gives 2: Lib is skipped as a folder, a.cs sorts before it, and
        /// it stops at c.cs. A new folder stops at the first file it meets.
        /// </summary>
        private int FindInsertIndex(TreeNode parentNode, string name, bool isFolder)
        {
            int index = 0;
            foreach (TreeNode node in parentNode.Nodes)
            {
                if (node.Tag is NodeInfo info)
                {
                    if (isFolder && !info.IsFolder)
                        break;
                    if (!isFolder && info.IsFolder)
                    {
                        index++;
                        continue;
                    }
                    if (string.Compare(name, node.Text, StringComparison.OrdinalIgnoreCase) < 0)
                        break;
                }
                // Siblings without NodeInfo are still counted, so the index stays aligned with
                // parentNode.Nodes.
                index++;
            }
            return index;
        }

        /// <summary>
        /// Only finds nodes that are present in _nodeCache, matched by exact path string.
        /// </summary>
        private TreeNode FindNodeByPath(string path)
        {
            if (_nodeCache.ContainsKey(path))
                return _nodeCache[path];
            return null;
        }

        /// <summary>
        /// Recursive, so deleting a folder purges every path beneath it from both the cache and the
        /// expanded set.
        /// </summary>
        private void RemoveNodeFromCache(TreeNode node)
        {
            if (node.Tag is NodeInfo info)
            {
                _nodeCache.Remove(info.Path);
                _expandedPaths.Remove(info.Path);
            }
            
            foreach (TreeNode child in node.Nodes)
            {
                RemoveNodeFromCache(child);
            }
        }

        /// <summary>
        /// Draws a folder shape with anti-aliasing. The closed folder is a 12×8 rectangle at (2,6)
        /// with a tab above it. The open folder replaces the rectangle with a trapezoid that is
        /// wider at the top, from x=1 to x=14. The same tab polygon is drawn on both.
        /// </summary>
        private Bitmap CreateFolderIcon(Color color, bool isOpen)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var brush = new SolidBrush(color))
                {
                    if (isOpen)
                    {
                        Point[] body = {
                            new Point(1, 7),
                            new Point(14, 7),
                            new Point(13, 13),
                            new Point(2, 13)
                        };
                        g.FillPolygon(brush, body);
                        Point[] tab = {
                            new Point(2, 6),
                            new Point(6, 6),
                            new Point(7, 4),
                            new Point(2, 4)
                        };
                        g.FillPolygon(brush, tab);
                    }
                    else
                    {
                        g.FillRectangle(brush, 2, 6, 12, 8);
                        Point[] tab = {
                            new Point(2, 6),
                            new Point(6, 6),
                            new Point(7, 4),
                            new Point(2, 4)
                        };
                        g.FillPolygon(brush, tab);
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Draws a light page 8×12 px at (4,2) with a corner triangle and three dark horizontal
        /// lines that stand for text.
        /// </summary>
        private Bitmap CreateFileIcon()
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var brush = new SolidBrush(Color.FromArgb(200, 200, 200)))
                {
                    g.FillRectangle(brush, 4, 2, 8, 12);
                    Point[] corner = {
                        new Point(12, 2),
                        new Point(12, 5),
                        new Point(9, 2)
                    };
                    g.FillPolygon(brush, corner);
                }
                using (var pen = new Pen(Color.FromArgb(100, 100, 100), 1))
                {
                    g.DrawLine(pen, 6, 6, 10, 6);
                    g.DrawLine(pen, 6, 8, 10, 8);
                    g.DrawLine(pen, 6, 10, 10, 10);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Same geometry as CreateFileIcon, but in darker greys, so a cut file appears dimmed.
        /// </summary>
        private Bitmap CreateCutFileIcon()
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var brush = new SolidBrush(Color.FromArgb(100, 100, 100)))
                {
                    g.FillRectangle(brush, 4, 2, 8, 12);
                    Point[] corner = {
                        new Point(12, 2),
                        new Point(12, 5),
                        new Point(9, 2)
                    };
                    g.FillPolygon(brush, corner);
                }
                using (var pen = new Pen(Color.FromArgb(60, 60, 60), 1))
                {
                    g.DrawLine(pen, 6, 6, 10, 6);
                    g.DrawLine(pen, 6, 8, 10, 8);
                    g.DrawLine(pen, 6, 10, 10, 10);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Runs only once the window loads. It builds the tree from disk and opens the root level.
        /// </summary>
        private void PluginSolutionExplorer_Load(object sender, EventArgs e)
        {
            SetupTreeView();
            LoadFolders();
            ExpandFirstLevel();
        }

        /// <summary>
        /// Restates the designer's appearance settings and also turns on lines and plus/minus
        /// buttons. OwnerDrawText is what makes treeViewExplorer_DrawNode paint each label.
        /// </summary>
        private void SetupTreeView()
        {
            treeViewExplorer.BackColor = Color.FromArgb(37, 37, 38);
            treeViewExplorer.ForeColor = Color.FromArgb(241, 241, 241);
            treeViewExplorer.LineColor = Color.FromArgb(60, 60, 60);
            treeViewExplorer.BorderStyle = BorderStyle.None;
            treeViewExplorer.FullRowSelect = true;
            treeViewExplorer.ShowLines = true;
            treeViewExplorer.ShowPlusMinus = true;
            treeViewExplorer.HideSelection = false;
            treeViewExplorer.DrawMode = TreeViewDrawMode.OwnerDrawText;
            treeViewExplorer.ItemHeight = 20;
        }

        /// <summary>
        /// LoadFolders adds at most one root node, so this opens just the root folder. Expand
        /// already records the path through BeforeExpand, and the HashSet ignores the second add.
        /// </summary>
        private void ExpandFirstLevel()
        {
            foreach (TreeNode rootNode in treeViewExplorer.Nodes)
            {
                rootNode.Expand();
                if (rootNode.Tag is NodeInfo info)
                {
                    _expandedPaths.Add(info.Path);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from scratch. When the root folder is missing, the tree stays
        /// empty.
        /// </summary>
        private void LoadFolders()
        {
            treeViewExplorer.Nodes.Clear();
            _nodeCache.Clear();

            if (Directory.Exists(_customScriptsPath))
            {
                // FileInfo.Name on a folder path yields the last path segment, which becomes the
                // root label.
                var rootNode = new TreeNode(new FileInfo(_customScriptsPath).Name);
                rootNode.Tag = new NodeInfo { Path = _customScriptsPath, IsFolder = true, IsRoot = true };
                rootNode.ImageKey = "folderClosed";
                rootNode.SelectedImageKey = "folderOpen";
                _nodeCache[_customScriptsPath] = rootNode;
                LoadDirectory(rootNode, _customScriptsPath);
                treeViewExplorer.Nodes.Add(rootNode);
            }
        }

        /// <summary>
        /// Loads every level eagerly, not on expand. Subfolders come first and then files, each
        /// group sorted by file name with the default string comparer. Every node is cached. A
        /// folder that cannot be read silently keeps whatever children were added before the
        /// exception.
        /// </summary>
        private void LoadDirectory(TreeNode parentNode, string path)
        {
            try
            {
                foreach (string dir in Directory.GetDirectories(path).OrderBy(d => Path.GetFileName(d)))
                {
                    var folderNode = new TreeNode(new DirectoryInfo(dir).Name);
                    folderNode.Tag = new NodeInfo { Path = dir, IsFolder = true, IsRoot = false };
                    folderNode.ImageKey = "folderClosed";
                    folderNode.SelectedImageKey = "folderOpen";
                    parentNode.Nodes.Add(folderNode);
                    _nodeCache[dir] = folderNode;
                    LoadDirectory(folderNode, dir);
                }

                foreach (string file in Directory.GetFiles(path).OrderBy(f => Path.GetFileName(f)))
                {
                    var fileNode = new TreeNode(new FileInfo(file).Name);
                    fileNode.Tag = new NodeInfo { Path = file, IsFolder = false, IsRoot = false };
                    fileNode.ImageKey = "file";
                    fileNode.SelectedImageKey = "file";
                    parentNode.Nodes.Add(fileNode);
                    _nodeCache[file] = fileNode;
                }
            }
            catch (UnauthorizedAccessException) { }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Error loading directory {path}: {ex.Message}");
            }
        }

        /// <summary>
        /// Paints only the label area. The control still draws the icon, lines and plus/minus
        /// button. The background is picked as selected, then hot (hover), then normal.
        /// </summary>
        private void treeViewExplorer_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (!(e.Node.Tag is NodeInfo info))
            {
                e.DrawDefault = true;
                return;
            }

            var bg = Color.FromArgb(37, 37, 38);
            if ((e.State & TreeNodeStates.Selected) != 0)
                bg = Color.FromArgb(51, 51, 55);
            else if ((e.State & TreeNodeStates.Hot) != 0)
                bg = Color.FromArgb(45, 45, 48);

            using (var brush = new SolidBrush(bg))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }

            // Only the cut node itself gets grey text. Its descendants are dimmed through their
            // icons only.
            Color textColor = (_cutNode == e.Node) ? Color.FromArgb(120, 120, 120) : Color.FromArgb(241, 241, 241);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, treeViewExplorer.Font,
                e.Bounds, textColor, TextFormatFlags.VerticalCenter);

            if ((e.State & TreeNodeStates.Focused) != 0)
            {
                using (var pen = new Pen(Color.FromArgb(0, 122, 204)))
                {
                    var rect = e.Bounds;
                    // Shrinking by one pixel keeps the right and bottom edges of the focus
                    // rectangle inside e.Bounds.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }

        /// <summary>
        /// A right-click first selects the node, so the highlighted node matches the one the menu
        /// acts on.
        /// </summary>
        private void treeViewExplorer_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (!(e.Node.Tag is NodeInfo info))
                return;

            if (e.Button == MouseButtons.Right)
            {
                treeViewExplorer.SelectedNode = e.Node;
                ShowContextMenu(e.Node, e.Location, info.IsFolder);
            }
        }

        /// <summary>
        /// Opens files only; folders and the root are ignored. If a PluginContent window already
        /// shows the same path, that window is activated instead of opening a second one.
        /// </summary>
        private void treeViewExplorer_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null) return;

            NodeInfo nodeInfo = e.Node.Tag as NodeInfo;
            if (nodeInfo == null || nodeInfo.IsRoot || nodeInfo.IsFolder)
                return;

            try
            {
                var existingForm = Application.OpenForms.OfType<PluginContent>()
                    .FirstOrDefault(x => x.FilePath == nodeInfo.Path);
                if (existingForm != null)
                {
                    existingForm.Activate();
                }
                else
                {
                    GlobalVariable.MainForm.CreatePluginContent(nodeInfo.Path);
                }
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error opening file: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a fresh menu on each right-click. Folders get Add, Paste and "Open in File
        /// Explorer" entries that files do not. The root also receives Cut, Delete and Rename, and
        /// DeleteNode and RenameNode then refuse the action.
        /// </summary>
        private void ShowContextMenu(TreeNode node, Point location, bool isFolder)
        {
            _contextMenu?.Dispose();
            var menu = _contextMenu = new ContextMenuStrip();
            NodeInfo nodeInfo = node.Tag as NodeInfo;

            if (isFolder)
            {
                var addMenu = new ToolStripMenuItem("Add");
                addMenu.DropDownItems.Add(CreateMenuItem("New Item", (s, e) => NewItem(node, nodeInfo.Path)));
                addMenu.DropDownItems.Add(CreateMenuItem("Existing Item", (s, e) => ExistingItem(node, nodeInfo.Path)));
                addMenu.DropDownItems.Add(CreateMenuItem("New Folder", (s, e) => NewFolder(node, nodeInfo.Path)));
                menu.Items.Add(addMenu);
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(CreateMenuItem("Cut", (s, e) => CutNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Copy", (s, e) => CopyNode(nodeInfo)));
                menu.Items.Add(CreateMenuItem("Paste", (s, e) => PasteNode(node, nodeInfo.Path)));
                menu.Items.Add(CreateMenuItem("Delete", (s, e) => DeleteNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Rename", (s, e) => RenameNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Copy Full Path", (s, e) => CopyPath(nodeInfo)));
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(CreateMenuItem("Open Folder in File Explorer", (s, e) => OpenInExplorer(nodeInfo.Path)));
            }
            else
            {
                menu.Items.Add(CreateMenuItem("Cut", (s, e) => CutNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Copy", (s, e) => CopyNode(nodeInfo)));
                menu.Items.Add(CreateMenuItem("Delete", (s, e) => DeleteNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Rename", (s, e) => RenameNode(node, nodeInfo)));
                menu.Items.Add(CreateMenuItem("Copy Full Path", (s, e) => CopyPath(nodeInfo)));
            }

            ApplyDarkModeToContextMenu(menu);
            menu.Show(treeViewExplorer, location);
        }

        private ToolStripMenuItem CreateMenuItem(string text, EventHandler onClick)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += onClick;
            return item;
        }

        /// <summary>
        /// The same renderer instance is shared by the menu and each drop-down. Submenus need their
        /// own Renderer assignment to pick up the dark colours.
        /// </summary>
        private void ApplyDarkModeToContextMenu(ContextMenuStrip menu)
        {
            var bgColor = Color.FromArgb(37, 37, 38);
            var borderColor = Color.FromArgb(60, 60, 65);
            var textColor = Color.FromArgb(241, 241, 241);
            var selectColor = Color.FromArgb(0, 122, 204);
            var hoverColor = Color.FromArgb(45, 45, 48);

            var renderer = new DarkModeToolStripRenderer(bgColor, borderColor, textColor, selectColor, hoverColor);
            menu.Renderer = renderer;

            ApplyRendererToSubmenus(menu.Items, renderer);
        }

        private void ApplyRendererToSubmenus(ToolStripItemCollection items, ToolStripRenderer renderer)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripMenuItem menuItem && menuItem.HasDropDownItems)
                {
                    menuItem.DropDown.Renderer = renderer;
                    ApplyRendererToSubmenus(menuItem.DropDownItems, renderer);
                }
            }
        }

        /// <summary>
        /// Writes the template into a new file in the clicked folder, and refuses a name that
        /// already exists. The tree node appears later, when the watcher's Created event is
        /// processed.
        /// </summary>
        private void NewItem(TreeNode parentNode, string folderPath)
        {
            string fileName = PromptForInput("New Item", "Enter file name (include extension):", "NewFile.cs");
            if (string.IsNullOrWhiteSpace(fileName)) return;

            try
            {
                string fullPath = Path.Combine(folderPath, fileName);
                if (File.Exists(fullPath))
                {
                    DarkMessageBox.Show(this, "File already exists.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                File.WriteAllText(fullPath, codeString);
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error creating file: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies the chosen file into the folder. Overwriting an existing file needs a Yes in the
        /// confirm box. The new node comes from the watcher, not from this method.
        /// </summary>
        private void ExistingItem(TreeNode parentNode, string folderPath)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = "Select file to add";
                dialog.InitialDirectory = folderPath;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        string sourcePath = dialog.FileName;
                        string fileName = Path.GetFileName(sourcePath);
                        string destPath = Path.Combine(folderPath, fileName);

                        if (File.Exists(destPath))
                        {
                            if (DarkMessageBox.Show(this, $"File '{fileName}' already exists. Overwrite?", "Confirm",
                                MessageBoxButtons.YesNo) == DialogResult.No)
                                return;
                        }

                        File.Copy(sourcePath, destPath, true);
                    }
                    catch (Exception ex)
                    {
                        DarkMessageBox.Show(this, $"Error adding file: {ex.Message}", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the folder on disk only. HandlePathCreated adds the node once the watcher
        /// reports it.
        /// </summary>
        private void NewFolder(TreeNode parentNode, string folderPath)
        {
            string folderName = PromptForInput("New Folder", "Enter folder name:", "NewFolder");
            if (string.IsNullOrWhiteSpace(folderName)) return;

            try
            {
                string fullPath = Path.Combine(folderPath, folderName);
                if (Directory.Exists(fullPath))
                {
                    DarkMessageBox.Show(this, "Folder already exists.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Directory.CreateDirectory(fullPath);
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error creating folder: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Marks a node for moving. Any previously cut node gets its normal icons back first, so
        /// only one node is shown as cut at a time. The system clipboard is not touched.
        /// </summary>
        private void CutNode(TreeNode node, NodeInfo nodeInfo)
        {
            if (_cutNode != null)
            {
                RestoreNodeAppearance(_cutNode);
            }
            
            _clipboardPath = nodeInfo.Path;
            _isCut = true;
            _cutNode = node;
            
            UpdateCutNodeAppearance(node, nodeInfo);
            treeViewExplorer.Invalidate();
        }

        /// <summary>
        /// Recursively swaps the node and all its descendants to the grey icon keys.
        /// </summary>
        private void UpdateCutNodeAppearance(TreeNode node, NodeInfo nodeInfo)
        {
            if (nodeInfo.IsFolder)
            {
                node.ImageKey = "folderClosedCut";
                node.SelectedImageKey = "folderOpenCut";
            }
            else
            {
                node.ImageKey = "fileCut";
                node.SelectedImageKey = "fileCut";
            }

            foreach (TreeNode child in node.Nodes)
            {
                if (child.Tag is NodeInfo childInfo)
                {
                    UpdateCutNodeAppearance(child, childInfo);
                }
            }
        }

        /// <summary>
        /// Reverses UpdateCutNodeAppearance, choosing icon keys by each node's IsFolder flag.
        /// </summary>
        private void RestoreNodeAppearance(TreeNode node)
        {
            if (!(node.Tag is NodeInfo info))
                return;

            if (info.IsFolder)
            {
                node.ImageKey = "folderClosed";
                node.SelectedImageKey = "folderOpen";
            }
            else
            {
                node.ImageKey = "file";
                node.SelectedImageKey = "file";
            }

            foreach (TreeNode child in node.Nodes)
            {
                RestoreNodeAppearance(child);
            }
        }

        /// <summary>
        /// Cancels any pending cut so the next paste copies rather than moves. It also places the
        /// path text on the system clipboard.
        /// </summary>
        private void CopyNode(NodeInfo nodeInfo)
        {
            if (_cutNode != null)
            {
                RestoreNodeAppearance(_cutNode);
                _cutNode = null;
                treeViewExplorer.Invalidate();
            }

            _clipboardPath = nodeInfo.Path;
            _isCut = false;
            Clipboard.SetText(nodeInfo.Path);
        }

        /// <summary>
        /// Pastes the held path into the clicked folder. A file is copied, with an overwrite
        /// prompt. A folder is copied recursively and refused if the destination already exists.
        /// When the clipboard came from Cut, the source is deleted after the copy succeeds. The
        /// watcher then reports the new and deleted paths, and those reports update the tree.
        /// </summary>
        private void PasteNode(TreeNode parentNode, string folderPath)
        {
            if (string.IsNullOrWhiteSpace(_clipboardPath))
            {
                DarkMessageBox.Show(this, "Nothing to paste.", "Info",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                string sourcePath = _clipboardPath;
                string name = Path.GetFileName(sourcePath);
                string destPath = Path.Combine(folderPath, name);

                // Pasting an item into the folder it already sits in would copy it onto itself.
                if (sourcePath == destPath)
                {
                    DarkMessageBox.Show(this, "Cannot paste to the same location.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                bool isDirectory = Directory.Exists(sourcePath);
                bool isFile = File.Exists(sourcePath);

                if (!isDirectory && !isFile)
                {
                    DarkMessageBox.Show(this, "Source no longer exists.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ClearClipboard();
                    return;
                }

                if (isDirectory)
                {
                    // Blocks copying a folder into its own subtree. For example, source C:\s\A and
                    // destination C:\s\A\B\A starts with "C:\s\A\", so the paste is refused.
                    // Adding the separator lets a sibling such as C:\s\AB pass.
                    if (destPath.StartsWith(sourcePath + Path.DirectorySeparatorChar))
                    {
                        DarkMessageBox.Show(this, "Cannot paste a folder into itself.", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (Directory.Exists(destPath))
                    {
                        DarkMessageBox.Show(this, "Folder already exists.", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    CopyDirectory(sourcePath, destPath);
                    if (_isCut)
                    {
                        // A folder move is done as copy-then-delete. If the copy throws part-way,
                        // the catch skips the delete and the source is kept.
                        Directory.Delete(sourcePath, true);
                    }
                }
                else
                {
                    if (File.Exists(destPath))
                    {
                        if (DarkMessageBox.Show(this, "File already exists. Overwrite?", "Confirm",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                            return;
                    }

                    File.Copy(sourcePath, destPath, true);
                    if (_isCut)
                    {
                        File.Delete(sourcePath);
                    }
                }

                // Runs after both copy and cut, so each Copy or Cut allows exactly one successful
                // paste.
                ClearClipboard();
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error pasting: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the cut node to its normal look and empties the internal clipboard.
        /// </summary>
        private void ClearClipboard()
        {
            if (_cutNode != null)
            {
                RestoreNodeAppearance(_cutNode);
                _cutNode = null;
                treeViewExplorer.Invalidate();
            }
            _clipboardPath = null;
            _isCut = false;
        }

        /// <summary>
        /// Recursively copies files and subfolders, overwriting files that already exist at the
        /// destination.
        /// </summary>
        private void CopyDirectory(string source, string dest)
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyDirectory(dir, Path.Combine(dest, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// Deletes on disk after a Yes confirmation. Folders are removed with their contents. The
        /// tree node is removed later, by the watcher's Deleted event.
        /// </summary>
        private void DeleteNode(TreeNode node, NodeInfo nodeInfo)
        {
            if (nodeInfo.IsRoot)
            {
                DarkMessageBox.Show(this, "Cannot delete root folder.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (DarkMessageBox.Show(this, $"Delete '{node.Text}'? This cannot be undone.", "Confirm Delete",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    if (nodeInfo.IsFolder)
                    {
                        Directory.Delete(nodeInfo.Path, true);
                    }
                    else
                    {
                        File.Delete(nodeInfo.Path);
                    }
                }
                catch (Exception ex)
                {
                    DarkMessageBox.Show(this, $"Error deleting: {ex.Message}", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Renames within the same parent folder. It rejects an unchanged or blank name and a name
        /// already used by an item of the same kind. The node itself is updated later, by the
        /// watcher's Renamed event through HandleRenamed.
        /// </summary>
        private void RenameNode(TreeNode node, NodeInfo nodeInfo)
        {
            if (nodeInfo.IsRoot)
            {
                DarkMessageBox.Show(this, "Cannot rename root folder.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string newName = PromptForInput("Rename", "Enter new name:", node.Text);
            if (string.IsNullOrWhiteSpace(newName) || newName == node.Text) return;

            try
            {
                string parentDir = Directory.GetParent(nodeInfo.Path).FullName;
                string newPath = Path.Combine(parentDir, newName);

                if (nodeInfo.IsFolder && Directory.Exists(newPath))
                {
                    DarkMessageBox.Show(this, "Folder already exists.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!nodeInfo.IsFolder && File.Exists(newPath))
                {
                    DarkMessageBox.Show(this, "File already exists.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (nodeInfo.IsFolder)
                {
                    Directory.Move(nodeInfo.Path, newPath);
                }
                else
                {
                    File.Move(nodeInfo.Path, newPath);
                }
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error renaming: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CopyPath(NodeInfo nodeInfo)
        {
            Clipboard.SetText(nodeInfo.Path);
        }

        private void OpenInExplorer(string path)
        {
            try
            {
                // Passes the path as the explorer.exe argument, which opens a window on that
                // folder.
                System.Diagnostics.Process.Start("explorer.exe", path);
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error opening explorer: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows a modal dark dialog and returns the typed text, or null on Cancel or close. Enter
        /// and Escape map to OK and Cancel through AcceptButton and CancelButton. Callers treat
        /// null and whitespace alike as "do nothing".
        /// </summary>
        private string PromptForInput(string title, string prompt, string defaultValue = "")
        {
            using (var form = new Form())
            {
                form.Text = title;
                form.Width = 500;
                form.Height = 200;
                form.StartPosition = FormStartPosition.CenterParent;
                form.BackColor = Color.FromArgb(45, 45, 48);
                form.ForeColor = Color.FromArgb(241, 241, 241);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;

                var label = new Label();
                label.Left = 20;
                label.Top = 20;
                label.Width = 460;
                label.Text = prompt;
                label.AutoSize = false;
                label.ForeColor = Color.FromArgb(241, 241, 241);
                label.Font = new Font("Segoe UI", 10);
                form.Controls.Add(label);

                var textBox = new TextBox();
                textBox.Left = 20;
                textBox.Top = 60;
                textBox.Width = 460;
                textBox.Height = 40;
                textBox.Text = defaultValue;
                textBox.BackColor = Color.FromArgb(60, 60, 60);
                textBox.ForeColor = Color.FromArgb(241, 241, 241);
                textBox.BorderStyle = BorderStyle.FixedSingle;
                textBox.Font = new Font("Segoe UI", 10);
                textBox.Multiline = false;
                form.Controls.Add(textBox);

                var buttonOk = new Button();
                buttonOk.Text = "OK";
                buttonOk.Left = 340;
                buttonOk.Top = 120;
                buttonOk.Width = 70;
                buttonOk.Height = 35;
                buttonOk.DialogResult = DialogResult.OK;
                buttonOk.BackColor = Color.FromArgb(0, 120, 215);
                buttonOk.ForeColor = Color.FromArgb(241, 241, 241);
                buttonOk.FlatStyle = FlatStyle.Flat;
                buttonOk.Font = new Font("Segoe UI", 10, FontStyle.Regular);
                buttonOk.FlatAppearance.BorderSize = 0;
                form.Controls.Add(buttonOk);

                var buttonCancel = new Button();
                buttonCancel.Text = "Cancel";
                buttonCancel.Left = 410;
                buttonCancel.Top = 120;
                buttonCancel.Width = 70;
                buttonCancel.Height = 35;
                buttonCancel.DialogResult = DialogResult.Cancel;
                buttonCancel.BackColor = Color.FromArgb(63, 63, 70);
                buttonCancel.ForeColor = Color.FromArgb(241, 241, 241);
                buttonCancel.FlatStyle = FlatStyle.Flat;
                buttonCancel.Font = new Font("Segoe UI", 10, FontStyle.Regular);
                buttonCancel.FlatAppearance.BorderSize = 0;
                form.Controls.Add(buttonCancel);

                form.AcceptButton = buttonOk;
                form.CancelButton = buttonCancel;

                return form.ShowDialog() == DialogResult.OK ? textBox.Text : null;
            }
        }

        /// <summary>
        /// Records the folder as expanded and switches its closed icon to the open one. The cut
        /// icon is used only when the node itself is the cut node.
        /// </summary>
        private void treeViewExplorer_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag is NodeInfo info && info.IsFolder)
            {
                _expandedPaths.Add(info.Path);
                if (_cutNode == e.Node)
                {
                    e.Node.ImageKey = "folderOpenCut";
                }
                else
                {
                    e.Node.ImageKey = "folderOpen";
                }
            }
        }

        /// <summary>
        /// Mirror of BeforeExpand: it forgets the path and switches back to the closed icon.
        /// </summary>
        private void treeViewExplorer_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag is NodeInfo info && info.IsFolder)
            {
                _expandedPaths.Remove(info.Path);
                if (_cutNode == e.Node)
                {
                    e.Node.ImageKey = "folderClosedCut";
                }
                else
                {
                    e.Node.ImageKey = "folderClosed";
                }
            }
        }

        /// <summary>
        /// Stops the watcher and disposes the timer, so no more batches reach the tree. Changes
        /// still waiting in _pendingUpdates are never applied.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Dispose();
            }
            if (_updateTimer != null)
            {
                _updateTimer.Dispose();
            }
        }

        /// <summary>
        /// Per-node data stored in TreeNode.Tag. Path is the key used in _nodeCache and
        /// _expandedPaths. IsRoot is set only on the top node that LoadFolders creates.
        /// </summary>
        private class NodeInfo
        {
            public string Path { get; set; }
            public bool IsFolder { get; set; }
            public bool IsRoot { get; set; }
        }
    }
}
