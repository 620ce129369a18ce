/*
 * Toggles a DockContent between its normal layout and a maximized float window that covers the
 * whole screen, and wires F11 to do this from the dock panel, from each content form and from each
 * float window. Before going fullscreen, EnterFullScreen records the content's dock state, tab
 * position, nested docking layout and float window properties in an OriginalState kept in a static
 * dictionary. ExitFullScreen reads that record to put the content back, then deletes it. All state
 * is static, so every DockPanel in the process shares the same dictionaries and sets.
 * RegisterKeyHandler hooks the contents and float windows that already exist, then follows
 * ContentAdded, ContentRemoved and DockStateChanged to hook later ones.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView.ApplicationClasses
{
    public class FullScreenHelper
    {
        /// <summary>
        /// Saved layout for each content while it is fullscreen. An entry is added only when
        /// EnterFullScreen obtains a float window, and it is removed by ExitFullScreen or
        /// CleanupContent.
        /// </summary>
        private static readonly Dictionary<DockContent, OriginalState> _originalStates = new Dictionary<DockContent, OriginalState>();
        /// <summary>
        /// Fullscreen flag for each content. ToggleFullScreen adds a false entry on first use, and
        /// IsFullScreen treats a missing key as not fullscreen.
        /// </summary>
        private static readonly Dictionary<DockContent, bool> _isFullScreen = new Dictionary<DockContent, bool>();
        /// <summary>
        /// Float windows that already have FloatWindow_KeyDown attached. An entry is dropped when
        /// its window closes.
        /// </summary>
        private static readonly HashSet<FloatWindow> _registeredFloatWindows = new HashSet<FloatWindow>();
        /// <summary>
        /// Contents whose KeyDown and DockStateChanged handlers are attached. This set stops
        /// RegisterContent from running its setup twice for the same content.
        /// </summary>
        private static readonly HashSet<DockContent> _registeredContents = new HashSet<DockContent>();

        /// <summary>
        /// Toggles fullscreen mode for a dock content
        /// </summary>
        public static bool ToggleFullScreen(DockContent content)
        {
            // Content that is not attached to a DockPanel is refused, because both directions need
            // the panel to find the main form and to float or re-dock the content.
            if (content?.DockHandler?.DockPanel == null)
                return false;

            if (!_isFullScreen.ContainsKey(content))
                _isFullScreen[content] = false;

            // The flag alone picks the direction, so it has to stay in step with _originalStates.
            // ExitFullScreen returns false when no saved record exists.
            return _isFullScreen[content] ? ExitFullScreen(content) : EnterFullScreen(content);
        }

        /// <summary>
        /// Checks if content is currently in fullscreen mode
        /// </summary>
        public static bool IsFullScreen(DockContent content)
        {
            return _isFullScreen.ContainsKey(content) && _isFullScreen[content];
        }

        /// <summary>
        /// Enters fullscreen mode
        /// </summary>
        private static bool EnterFullScreen(DockContent content)
        {
            // Any exception is caught, written to debug output and reported as false, and in that
            // case the flag is not set to true.
            try
            {
                var dockPane         = content.DockHandler.Pane;
                var originalFloatWindow = content.DockHandler.FloatPane?.FloatWindow;

                // Records where the content sits now. WasActive lets ExitFullScreen reactivate the
                // content only if it was the pane's active tab.
                var originalState = new OriginalState
                {
                    DockState  = content.DockHandler.DockState,
                    DockPane   = dockPane,
                    WasActive  = dockPane?.ActiveContent == content
                };

                // Save pane index and nested docking info if docked
                if (dockPane != null)
                {
                    // Tab position within the pane, used by ExitFullScreen to DockTo the same
                    // index when the original pane still exists.
                    originalState.PaneIndex = dockPane.Contents.IndexOf(content);
                    
                    // Save nested docking information
                    if (dockPane.NestedDockingStatus != null)
                    {
                        // Alignment, proportion and neighbouring pane let ExitFullScreen rebuild a
                        // split beside the same neighbour if the original pane has been disposed
                        // by then.
                        originalState.OriginalAlignment = dockPane.NestedDockingStatus.Alignment;
                        originalState.OriginalProportion = dockPane.NestedDockingStatus.Proportion;
                        originalState.OriginalPreviousPane = dockPane.NestedDockingStatus.PreviousPane;
                    }
                }

                // Check if content is in a shared FloatWindow
                bool isInSharedFloatWindow = false;
                if (content.DockHandler.DockState == DockState.Float && originalFloatWindow != null)
                {
                    // Counts contents across every nested pane of the float window. For example,
                    // two panes with one tab each give 2, so the window is shared, and maximizing
                    // it would also enlarge the other contents.
                    var floatPaneCount = originalFloatWindow.NestedPanes.Sum(pane => pane.Contents.Count);
                    isInSharedFloatWindow = floatPaneCount > 1;
                    originalState.WasInSharedFloatWindow = isInSharedFloatWindow;
                }

                FloatWindow floatWindow = null;

                // Preserve or create FloatWindow
                if (content.DockHandler.DockState == DockState.Float && !isInSharedFloatWindow)
                {
                    // The content is alone in its float window, so that same window is maximized
                    // in place, and its current form properties are what ExitFullScreen restores.
                    floatWindow = originalFloatWindow;
                    originalState.FloatWindow = floatWindow;
                    originalState.WindowState = floatWindow.WindowState;
                    originalState.BorderStyle = floatWindow.FormBorderStyle;
                    originalState.Bounds = floatWindow.Bounds;
                    originalState.TopMost = floatWindow.TopMost;
                    originalState.ShowInTaskbar = floatWindow.ShowInTaskbar;
                }
                else
                {
                    // The content shares a float window, so that window's properties are saved and
                    // can be reapplied to it after the content docks back in.
                    if (originalFloatWindow != null)
                    {
                        originalState.FloatWindow = originalFloatWindow;
                        originalState.WindowState = originalFloatWindow.WindowState;
                        originalState.BorderStyle = originalFloatWindow.FormBorderStyle;
                        originalState.Bounds = originalFloatWindow.Bounds;
                        originalState.TopMost = originalFloatWindow.TopMost;
                        originalState.ShowInTaskbar = originalFloatWindow.ShowInTaskbar;
                    }

                    // Docked or shared content is moved into a new float window placed relative to
                    // the main form. A form at Left 200, Top 100 gives a window at 250,150 sized
                    // 800x600; with no form found, the window goes to 100,100.
                    var parentForm = content.DockHandler.DockPanel.FindForm();
                    var floatingBounds = parentForm != null
                                             ? new Rectangle(parentForm.Left + 50, parentForm.Top + 50, 800, 600)
                                             : new Rectangle(100, 100, 800, 600);

                    content.DockHandler.FloatAt(floatingBounds);
                    // Pumps pending window messages so the float window made by FloatAt is in
                    // place before FloatPane is read.
                    Application.DoEvents();
                    floatWindow = content.DockHandler.FloatPane?.FloatWindow;

                    // A content that had no float window: the one made here goes back to how FloatAt made it
                    if (originalFloatWindow == null && floatWindow != null)
                    {
                        originalState.WindowState = floatWindow.WindowState;
                        originalState.BorderStyle = floatWindow.FormBorderStyle;
                        originalState.Bounds = floatWindow.Bounds;
                        originalState.TopMost = floatWindow.TopMost;
                        originalState.ShowInTaskbar = floatWindow.ShowInTaskbar;
                    }
                }

                // State is stored and the window is resized only when a float window exists to
                // maximize.
                if (floatWindow != null)
                {
                    _originalStates[content] = originalState;

                    // Ensure this content is active
                    if (content.DockHandler.Pane != null)
                        content.DockHandler.Pane.ActiveContent = content;

                    // Set float window to maximized and cover the main form
                    floatWindow.WindowState = FormWindowState.Maximized;

                    // After maximizing, the bounds are set to the full screen rectangle, taskbar
                    // area included, of the monitor holding the main form, so fullscreen lands on
                    // the same monitor as the application.
                    var mainForm       = content.DockHandler.DockPanel.FindForm();
                    var screen         = mainForm != null ? Screen.FromControl(mainForm) : Screen.FromControl(floatWindow);
                    floatWindow.Bounds = screen.Bounds;

                    // Activating last gives the content focus inside the enlarged window.
                    content.DockHandler.Activate();
                }

                _isFullScreen[content] = true;
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"EnterFullScreen error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Exits fullscreen mode and restores original state
        /// </summary>
        private static bool ExitFullScreen(DockContent content)
        {
            try
            {
                // Without a saved record there is nothing to restore, so false is returned and the
                // flag is left as it is.
                if (!_originalStates.ContainsKey(content))
                    return false;

                var originalState = _originalStates[content];

                // Content that shared a float window is docked back into that window instead of
                // staying in the window used for fullscreen.
                if (originalState.WasInSharedFloatWindow && originalState.FloatWindow != null)
                {
                    if (!originalState.FloatWindow.IsDisposed)
                    {
                        // ✅ Dùng pane gốc nếu còn sống
                        var targetPane = originalState.DockPane;

                        // If the original pane no longer exists, a replacement pane is built by
                        // the theme's pane factory and placed into the old float window using the
                        // saved nested layout.
                        if (targetPane == null || targetPane.IsDisposed)
                        {
                            // Tạo pane mới trong FloatWindow
                            targetPane = content.DockHandler.DockPanel.Theme
                                            .Extender.DockPaneFactory.CreateDockPane(content, DockState.Float, false);

                            // Fallback order: first the saved neighbour pane, then the first
                            // undisposed nested pane of the old window, and only then a standalone
                            // float at the saved bounds.
                            if (originalState.OriginalPreviousPane != null &&
                                !originalState.OriginalPreviousPane.IsDisposed)
                            {
                                // Tái dock theo alignment cũ
                                targetPane.DockTo(
                                    originalState.FloatWindow,
                                    originalState.OriginalPreviousPane,
                                    originalState.OriginalAlignment,
                                    originalState.OriginalProportion);
                            }
                            else
                            {
                                // Fallback: pane bất kỳ
                                var anyPane = originalState.FloatWindow.NestedPanes
                                                        .FirstOrDefault(p => !p.IsDisposed);
                                if (anyPane != null)
                                {
                                    targetPane.DockTo(
                                        originalState.FloatWindow,
                                        anyPane,
                                        originalState.OriginalAlignment,
                                        originalState.OriginalProportion);
                                }
                                else
                                {
                                    // Bất đắc dĩ mới float riêng
                                    content.DockHandler.FloatAt(originalState.Bounds);
                                }
                            }
                        }
                        else
                        {
                            // ✅ Giữ nguyên alignment cũ
                            content.DockHandler.DockTo(
                                targetPane,
                                DockStyle.Fill,
                                originalState.PaneIndex);
                        }

                        // This runs whichever branch ran above, so the shared window gets back its
                        // saved border style, topmost flag, taskbar flag, bounds and window state.
                        RestoreFloatWindowProperties(originalState.FloatWindow, originalState);
                    }
                    else
                    {
                        // FloatWindow cũ đã dispose → float lại như cũ
                        content.DockHandler.FloatAt(originalState.Bounds);
                        // The old window was disposed, so the content gets a new float window and
                        // the saved properties are applied to that window instead.
                        if (content.DockHandler.FloatPane?.FloatWindow != null)
                            RestoreFloatWindowProperties(content.DockHandler.FloatPane.FloatWindow, originalState);
                    }
                }
                else
                {
                    // ✅ FloatWindow riêng
                    var floatWindow = content.DockHandler.FloatPane?.FloatWindow;
                    // The content was alone in its window or was docked. The window used for
                    // fullscreen is restored first; then setting DockState re-docks content that
                    // was not floating, while content that was floating stays in the restored
                    // window.
                    if (floatWindow != null)
                        RestoreFloatWindowProperties(floatWindow, originalState);

                    if (originalState.DockState != DockState.Float)
                        content.DockHandler.DockState = originalState.DockState;
                }

                // Reactivation comes after re-docking, so it acts on the content in its restored
                // place.
                if (originalState.WasActive)
                    content.DockHandler.Activate();

                // The record and flag are cleared last, so an exception above leaves both in place
                // and the next toggle tries to exit again.
                _originalStates.Remove(content);
                _isFullScreen[content] = false;

                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"ExitFullScreen error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Restores FloatWindow properties from original state
        /// </summary>
        private static void RestoreFloatWindowProperties(FloatWindow floatWindow, OriginalState originalState)
        {
            floatWindow.TopMost = originalState.TopMost;
            floatWindow.FormBorderStyle = originalState.BorderStyle;
            floatWindow.ShowInTaskbar = originalState.ShowInTaskbar;
            // Switching to Normal before setting Bounds lets the saved bounds apply to a normal
            // window. The saved state, such as Maximized, is applied only after that.
            floatWindow.WindowState = FormWindowState.Normal;
            floatWindow.Bounds = originalState.Bounds;
            floatWindow.WindowState = originalState.WindowState;
        }

        /// <summary>
        /// Registers F11 key handlers using event handling
        /// </summary>
        public static void RegisterKeyHandler(DockPanel dockPanel)
        {
            // Register existing handlers first
            dockPanel.KeyDown -= DockPanel_KeyDown;
            // Removing the handler before adding it keeps exactly one handler even if this is
            // called more than once for the same panel.
            dockPanel.KeyDown += DockPanel_KeyDown;
            
            // Register existing content
            RegisterExistingContent(dockPanel);
            
            // Register for content changes
            dockPanel.ContentAdded += (sender, e) => RegisterContent(e.Content);
            // These lambdas are never detached. Repeated notifications are harmless because
            // RegisterContent checks its set and UnregisterContent only removes entries.
            dockPanel.ContentRemoved += (sender, e) => UnregisterContent(e.Content);
        }
        
        /// <summary>
        /// Registers existing content in DockPanel
        /// </summary>
        private static void RegisterExistingContent(DockPanel dockPanel)
        {
            // Register all existing DockContent
            foreach (var content in dockPanel.Contents.OfType<DockContent>())
            {
                RegisterContent(content);
            }
            
            // Register all existing FloatWindows
            foreach (var floatWindow in dockPanel.FloatWindows)
            {
                // Float windows are hooked separately from their contents, because
                // FloatWindow_KeyDown chooses which content to toggle from the window's panes.
                RegisterFloatWindow(floatWindow);
            }
        }
        
        /// <summary>
        /// Registers a DockContent for F11 handling
        /// </summary>
        private static void RegisterContent(IDockContent content)
        {
            if (content is DockContent dockContent && !_registeredContents.Contains(dockContent))
            {
                _registeredContents.Add(dockContent);
                // KeyPreview makes the content form receive KeyDown before its focused child
                // control, so F11 is seen even when a child control has focus.
                dockContent.KeyPreview = true;
                dockContent.KeyDown -= DockContent_KeyDown;
                dockContent.KeyDown += DockContent_KeyDown;
                
                // Also register for dock state changes
                dockContent.DockStateChanged -= DockContent_DockStateChanged;
                // A later move to Float may put the content in a float window that has not been
                // hooked yet; DockContent_DockStateChanged hooks it.
                dockContent.DockStateChanged += DockContent_DockStateChanged;
                
                // If content is already in FloatWindow, register that too
                if (dockContent.DockHandler.DockState == DockState.Float)
                {
                    var floatWindow = dockContent.DockHandler.FloatPane?.FloatWindow;
                    if (floatWindow != null)
                    {
                        RegisterFloatWindow(floatWindow);
                    }
                }
            }
        }
        
        /// <summary>
        /// Unregisters a DockContent
        /// </summary>
        private static void UnregisterContent(IDockContent content)
        {
            if (content is DockContent dockContent)
            {
                // Only the registration and any saved fullscreen state are dropped. KeyDown and
                // DockStateChanged stay attached, and the remove-then-add pattern in
                // RegisterContent prevents duplicates if the content is added again.
                _registeredContents.Remove(dockContent);
                CleanupContent(dockContent);
            }
        }
        
        /// <summary>
        /// Handles dock state changes to maintain F11 functionality
        /// </summary>
        private static void DockContent_DockStateChanged(object sender, EventArgs e)
        {
            // Only changes into Float matter, because only then can the content be sitting in a
            // float window that is not hooked yet.
            if (sender is DockContent dockContent && dockContent.DockHandler.DockState == DockState.Float)
            {
                var floatWindow = dockContent.DockHandler.FloatPane?.FloatWindow;
                if (floatWindow != null)
                {
                    RegisterFloatWindow(floatWindow);
                }
            }
        }
        
        /// <summary>
        /// Registers a FloatWindow for F11 handling
        /// </summary>
        private static void RegisterFloatWindow(FloatWindow floatWindow)
        {
            // The FormClosed handler takes the window out of the set once the window closes.
            if (!_registeredFloatWindows.Contains(floatWindow))
            {
                floatWindow.KeyPreview = true;
                floatWindow.KeyDown -= FloatWindow_KeyDown;
                floatWindow.KeyDown += FloatWindow_KeyDown;
                _registeredFloatWindows.Add(floatWindow);
                
                // Clean up when window closes
                floatWindow.FormClosed += (s, e) => _registeredFloatWindows.Remove(floatWindow);
            }
        }

        /// <summary>
        /// Handles F11 key press for dock panel level
        /// </summary>
        private static void DockPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                var dockPanel = sender as DockPanel;
                // Uses the panel's active content. If that content is not a DockContent, the key
                // is ignored and left unhandled.
                if (dockPanel?.ActiveContent is DockContent content)
                {
                    ToggleFullScreen(content);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handles F11 key press for dock content level
        /// </summary>
        private static void DockContent_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                var content = sender as DockContent;
                if (content != null)
                {
                    ToggleFullScreen(content);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handles F11 key press for float window level
        /// </summary>
        private static void FloatWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                if (sender is FloatWindow floatWindow)
                {
                    // Prefers the first pane whose active content is a DockContent, then falls
                    // back to the first DockContent found in any pane's tab list.
                    var content = floatWindow.NestedPanes
                                      .Select(p => p.ActiveContent as DockContent)
                                      .FirstOrDefault(c => c != null);
                    if (content == null)
                    {
                        content = floatWindow.NestedPanes
                                      .Select(p => p.Contents.OfType<DockContent>().FirstOrDefault())
                                      .FirstOrDefault(c => c != null);
                    }

                    if (content != null)
                    {
                        ToggleFullScreen(content);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Cleans up fullscreen state for content
        /// </summary>
        public static void CleanupContent(DockContent content)
        {
            // Public, so callers can drop a content's saved state directly; ContentRemoved also
            // reaches this method through UnregisterContent.
            if (_originalStates.ContainsKey(content))
                _originalStates.Remove(content);

            if (_isFullScreen.ContainsKey(content))
                _isFullScreen.Remove(content);
                
            // Remove from registered contents
            _registeredContents.Remove(content);
        }

        /// <summary>
        /// Internal state tracking for original positions
        /// </summary>
        private class OriginalState
        {
            /// <summary>
            /// Values captured by EnterFullScreen. The window fields describe the float window to
            /// restore, and the nested docking fields are used only when the original pane has to
            /// be rebuilt.
            /// </summary>
            public DockState DockState          { get; set; }
            public DockPane DockPane            { get; set; }
            public FloatWindow FloatWindow      { get; set; }
            public FormWindowState WindowState  { get; set; }
            public FormBorderStyle BorderStyle  { get; set; }
            public Rectangle Bounds             { get; set; }
            public bool TopMost                 { get; set; }
            public bool ShowInTaskbar           { get; set; }
            public int PaneIndex                { get; set; }
            public bool WasActive               { get; set; }
            public bool WasInSharedFloatWindow  { get; set; }
            /// <summary>
            /// The nested docking fields keep their default values when the content's pane had no
            /// nested docking status.
            /// </summary>
            public DockAlignment OriginalAlignment { get; set; }
            public double OriginalProportion     { get; set; }
            public DockPane OriginalPreviousPane { get; set; }
        }
    }
}
