/*
 * Adds a right-click editing menu and extra key handling to an existing RichTextBox. The
 * constructor builds either a short Copy/Paste/Select All menu (console mode) or a full editing
 * menu and assigns it to the control. It then subscribes to the control's KeyDown,
 * SelectionChanged and TextChanged events. Menu clicks, key handling and outside callers all go
 * through the same public Perform methods. Item enabled states are recomputed from the selection,
 * undo/redo availability and the clipboard whenever the selection or text changes, matching items
 * by their captions.
 */
using System;
using System.Windows.Forms;

public class RichTextBoxRightMenuExtension
{
    private readonly RichTextBox _richTextBox;
    /// <summary>
    /// The single menu built in the constructor; its item captions are what the enable/disable
    /// logic matches on.
    /// </summary>
    private readonly ContextMenuStrip _contextMenu;

    public RichTextBoxRightMenuExtension(RichTextBox richTextBox, bool consoleMode = false)
    {
        if (richTextBox == null) throw new ArgumentNullException(nameof(richTextBox));

        _richTextBox = richTextBox;
        _contextMenu = new ContextMenuStrip();
        // Console mode leaves out Undo, Redo, Cut and Delete, so the state updater's cases for
        // those captions simply find no item.
        if (consoleMode)
        {
            InitializeContextMenuCopy();
        }
        else
        {
            InitializeContextMenu();
        }
        // Events are attached only after the menu is filled, since the SelectionChanged handler
        // walks its items.
        AttachEvents();
    }

    private void InitializeContextMenuCopy()
    {
        var copyMenuItem = new ToolStripMenuItem("Copy");
        var pasteMenuItem = new ToolStripMenuItem("Paste");
        var separator2 = new ToolStripSeparator();
        var selectAllMenuItem = new ToolStripMenuItem("Select All");
        copyMenuItem.ShortcutKeys = Keys.Control | Keys.C;
        pasteMenuItem.ShortcutKeys = Keys.Control | Keys.V;
        selectAllMenuItem.ShortcutKeys = Keys.Control | Keys.A;
        copyMenuItem.Click += (s, e) => PerformCopy();
        pasteMenuItem.Click += (s, e) => PerformPaste();
        selectAllMenuItem.Click += (s, e) => PerformSelectAll();
        _contextMenu.Items.AddRange(new ToolStripItem[] {
            copyMenuItem,
            pasteMenuItem,
            separator2,
            selectAllMenuItem
        });
        _richTextBox.ContextMenuStrip = _contextMenu;
    }
    private void InitializeContextMenu()
    {
        var undoMenuItem = new ToolStripMenuItem("Undo");
        var redoMenuItem = new ToolStripMenuItem("Redo");
        var separator1 = new ToolStripSeparator();
        var cutMenuItem = new ToolStripMenuItem("Cut");
        var copyMenuItem = new ToolStripMenuItem("Copy");
        var pasteMenuItem = new ToolStripMenuItem("Paste");
        var deleteMenuItem = new ToolStripMenuItem("Delete");
        var separator2 = new ToolStripSeparator();
        var selectAllMenuItem = new ToolStripMenuItem("Select All");
        undoMenuItem.ShortcutKeys = Keys.Control | Keys.Z;
        redoMenuItem.ShortcutKeys = Keys.Control | Keys.Y;
        cutMenuItem.ShortcutKeys = Keys.Control | Keys.X;
        copyMenuItem.ShortcutKeys = Keys.Control | Keys.C;
        pasteMenuItem.ShortcutKeys = Keys.Control | Keys.V;
        deleteMenuItem.ShortcutKeys = Keys.Delete;
        selectAllMenuItem.ShortcutKeys = Keys.Control | Keys.A;
        undoMenuItem.Click += (s, e) => PerformUndo();
        redoMenuItem.Click += (s, e) => PerformRedo();
        cutMenuItem.Click += (s, e) => PerformCut();
        copyMenuItem.Click += (s, e) => PerformCopy();
        pasteMenuItem.Click += (s, e) => PerformPaste();
        deleteMenuItem.Click += (s, e) => PerformDelete();
        selectAllMenuItem.Click += (s, e) => PerformSelectAll();
        _contextMenu.Items.AddRange(new ToolStripItem[] {
            undoMenuItem,
            redoMenuItem,
            separator1,
            cutMenuItem,
            copyMenuItem,
            pasteMenuItem,
            deleteMenuItem,
            separator2,
            selectAllMenuItem
        });
        _richTextBox.ContextMenuStrip = _contextMenu;
    }
    private void AttachEvents()
    {
        _richTextBox.KeyDown += RichTextBox_KeyDown;
        _richTextBox.SelectionChanged += RichTextBox_SelectionChanged;
        _richTextBox.TextChanged += RichTextBox_TextChanged;
    }

    /// <summary>
    /// With a selection, Delete or Backspace removes it through PerformDelete, and the key is
    /// suppressed so the control does not act on it a second time. Backspace at position 0 with
    /// nothing selected is swallowed.
    /// </summary>
    private void RichTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
            if (_richTextBox.SelectionLength > 0)
            {
                PerformDelete();
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Back && _richTextBox.SelectionStart == 0)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        // Ctrl+D deletes the selection; with nothing selected PerformDelete does nothing, but the
        // key is still marked handled and suppressed.
        if (e.Control && e.KeyCode == Keys.D)
        {
            PerformDelete();
            e.SuppressKeyPress = true;
            e.Handled = true;
        }
    }

    private void RichTextBox_SelectionChanged(object sender, EventArgs e)
    {
        if (_contextMenu == null) return;

        foreach (ToolStripItem item in _contextMenu.Items)
        {
            if (item is ToolStripMenuItem menuItem)
            {
                // Items are matched by their Text, so renaming a caption in either Initialize
                // method without changing these cases leaves that item in whatever enabled state
                // it last had, which is enabled from creation.
                switch (menuItem.Text)
                {
                    case "Undo":
                        menuItem.Enabled = _richTextBox.CanUndo;
                        break;
                    case "Redo":
                        menuItem.Enabled = _richTextBox.CanRedo;
                        break;
                    case "Copy":
                    case "Cut":
                    case "Delete":
                        menuItem.Enabled = _richTextBox.SelectionLength > 0;
                        break;
                    case "Paste":
                        // Same clipboard test as PerformPaste: text, an image or a file list
                        // enables Paste.
                        menuItem.Enabled = Clipboard.ContainsText() ||
                                           Clipboard.ContainsImage() ||
                                           Clipboard.ContainsFileDropList();
                        break;
                    case "Select All":
                        menuItem.Enabled = _richTextBox.TextLength > 0;
                        break;
                }
            }
        }
    }

    private void RichTextBox_TextChanged(object sender, EventArgs e)
    {
        UpdateContextMenuState();
    }

    /// <summary>
    /// Reuses the selection handler, so a text change such as typing, which can make Undo
    /// available, refreshes the items as well.
    /// </summary>
    private void UpdateContextMenuState()
    {
        RichTextBox_SelectionChanged(_richTextBox, EventArgs.Empty);
    }

    /// <summary>
    /// Each Perform method checks the same condition that enables its menu item, so a call made
    /// while that item would be disabled does nothing; after acting it returns focus to the text
    /// box.
    /// </summary>
    public void PerformUndo()
    {
        if (_richTextBox.CanUndo)
        {
            _richTextBox.Undo();
            _richTextBox.Focus();
        }
    }

    public void PerformRedo()
    {
        if (_richTextBox.CanRedo)
        {
            _richTextBox.Redo();
            _richTextBox.Focus();
        }
    }

    public void PerformCut()
    {
        if (_richTextBox.SelectionLength > 0)
        {
            _richTextBox.Cut();
            _richTextBox.Focus();
        }
    }

    public void PerformCopy()
    {
        if (_richTextBox.SelectionLength > 0)
        {
            _richTextBox.Copy();
            _richTextBox.Focus();
        }
    }

    public void PerformPaste()
    {
        // Paste runs if the clipboard holds text, an image or a file drop list; with anything else
        // the call does nothing.
        if (Clipboard.ContainsText() || Clipboard.ContainsImage() || Clipboard.ContainsFileDropList())
        {
            _richTextBox.Paste();
            _richTextBox.Focus();
        }
    }

    public void PerformDelete()
    {
        if (_richTextBox.SelectionLength > 0)
        {
            // Assigning an empty string to SelectedText removes the selected range without
            // touching the clipboard, unlike Cut.
            _richTextBox.SelectedText = string.Empty;
            _richTextBox.Focus();
        }
    }

    public void PerformSelectAll()
    {
        // No length check here, unlike the menu item's enable rule, so this also runs on an empty
        // box.
        _richTextBox.SelectAll();
        _richTextBox.Focus();
    }
}
