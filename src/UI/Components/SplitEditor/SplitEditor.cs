using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components.SplitEditor
{
    [ToolboxItem(true)]
    public partial class SplitEditor : Control
    {
        /// <summary>
        /// The menu is built first because every editor made later is given this same
        /// ContextMenuStrip.
        /// </summary>
        public SplitEditor()
        {
            // Initialize context menu first
            InitializeContextMenu();

            // Set dark background to be visible when controls are being changed
            this.BackColor = SystemColors.ControlDark;

            // Handle resize to ensure responsive layout
            this.Resize += new EventHandler(SplitEditor_Resize);
        }

        private void SplitEditor_Resize(object sender, EventArgs e)
        {
            // Don't force layout - let Dock handle it
        }

        /// <summary>
        /// Initializes the context menu with all options
        /// </summary>
        private void InitializeContextMenu()
        {
            // This container owns the context menu, so Dispose releases it through components.
            this.components = new System.ComponentModel.Container();

            // Create the context menu
            this.editorContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);

            // Create menu items
            this.splitRightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitLeftMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            // Setup the context menu items
            this.editorContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.splitRightMenuItem,
            this.splitLeftMenuItem,
            this.splitDownMenuItem,
            this.splitUpMenuItem,
            this.toolStripSeparator1,
            this.closeMenuItem});
            this.editorContextMenuStrip.Name = "editorContextMenuStrip";
            this.editorContextMenuStrip.Size = new System.Drawing.Size(134, 120);

            // Set up each menu item
            this.splitRightMenuItem.Name = "splitRightMenuItem";
            this.splitRightMenuItem.Size = new System.Drawing.Size(133, 22);
            this.splitRightMenuItem.Text = "Split Right";
            this.splitRightMenuItem.Click += new System.EventHandler(this.splitRightMenuItem_Click);

            this.splitLeftMenuItem.Name = "splitLeftMenuItem";
            this.splitLeftMenuItem.Size = new System.Drawing.Size(133, 22);
            this.splitLeftMenuItem.Text = "Split Left";
            this.splitLeftMenuItem.Click += new System.EventHandler(this.splitLeftMenuItem_Click);

            this.splitDownMenuItem.Name = "splitDownMenuItem";
            this.splitDownMenuItem.Size = new System.Drawing.Size(133, 22);
            this.splitDownMenuItem.Text = "Split Down";
            this.splitDownMenuItem.Click += new System.EventHandler(this.splitDownMenuItem_Click);

            this.splitUpMenuItem.Name = "splitUpMenuItem";
            this.splitUpMenuItem.Size = new System.Drawing.Size(133, 22);
            this.splitUpMenuItem.Text = "Split Up";
            this.splitUpMenuItem.Click += new System.EventHandler(this.splitUpMenuItem_Click);

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(130, 6);

            this.closeMenuItem.Name = "closeMenuItem";
            this.closeMenuItem.Size = new System.Drawing.Size(133, 22);
            this.closeMenuItem.Text = "Close";
            this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
        }

        /// <summary>
        /// Called when the control is attached to a window
        /// Initializes with a single editor control
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The handle can be created again; the empty-Controls check keeps a second initial
            // editor from being added.
            base.OnHandleCreated(e);

            // Only create initial editor if designer isn't active and no controls exist
            if (!this.DesignMode && this.Controls.Count == 0)
            {
                CreateInitialEditor();
            }
        }

        /// <summary>
        /// Creates the initial editor control with default settings
        /// </summary>
        private void CreateInitialEditor()
        {
            var editor = CreateNewEditor();
            editor.Dock = DockStyle.Fill;
            this.Controls.Add(editor);
        }

        /// <summary>
        /// Creates a new editor control with default settings
        /// </summary>
        private PlainTextRichTextBox CreateNewEditor()
        {
            // All editors share one menu; GetSourceRichTextBox uses its SourceControl to tell
            // which editor opened it.
            return new PlainTextRichTextBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.FixedSingle,
                // Set the shared context menu
                ContextMenuStrip = this.editorContextMenuStrip
            };
        }

        /// <summary>
        /// Splits a control and replaces it with a SplitContainer containing the original control
        /// and a new editor control
        /// </summary>
        /// <param name="controlToSplit">The control to split</param>
        /// <param name="orientation">Orientation of the split</param>
        /// <param name="placeOriginalInPanel1">If true, original goes in Panel1, new control in Panel2</param>
        private void SplitControl(PlainTextRichTextBox controlToSplit, Orientation orientation, bool placeOriginalInPanel1)
        {
            // An editor with no parent has no slot to replace, so the call is ignored.
            if (controlToSplit == null || controlToSplit.Parent == null)
                return;

            // The parent is this SplitEditor for the first editor, or a SplitterPanel once splits
            // are nested.
            var parentControl = controlToSplit.Parent;

            // Create split container
            var splitContainer = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = orientation,
                BorderStyle = BorderStyle.FixedSingle
            };

            // Add to parent FIRST (before removing the control)
            parentControl.Controls.Add(splitContainer);

            // The container is parented only briefly so it gets a real size before the splitter is
            // placed; an out-of-range distance throws and the default stays.
            try
            {
                // Now set the splitter distance properly
                if (orientation == Orientation.Vertical)
                {
                    // Vertical places the panels side by side, so the width is halved: 800 pixels
                    // wide puts the splitter at 400.
                    splitContainer.SplitterDistance = splitContainer.Width / 2;
                }
                else
                {
                    // Horizontal stacks the panels, so the height is halved: 600 high gives 300.
                    splitContainer.SplitterDistance = splitContainer.Height / 2;
                }
            }
            catch
            {
                // Keep default in case of errors
            }

            // Remove the SplitContainer from the parent
            parentControl.Controls.Remove(splitContainer);

            // Create a new editor control
            var newEditor = CreateNewEditor();

            // Remove the control from its parent
            parentControl.Controls.Remove(controlToSplit);

            // Place controls in panels based on parameter
            if (placeOriginalInPanel1)
            {
                // Panel1 is the left or top side, so the new editor lands right of or below the
                // original.
                splitContainer.Panel1.Controls.Add(controlToSplit);
                splitContainer.Panel2.Controls.Add(newEditor);
            }
            else
            {
                // The new editor takes the left or top side, with the original right of or below
                // it.
                splitContainer.Panel1.Controls.Add(newEditor);
                splitContainer.Panel2.Controls.Add(controlToSplit);
            }

            // Setup the controls for filling their panels
            controlToSplit.Dock = DockStyle.Fill;

            // Add splitContainer back to original location
            parentControl.Controls.Add(splitContainer);

            // Bring to front
            splitContainer.BringToFront();
        }

        /// <summary>
        /// Closes an editor panel and merges its content into the adjacent panel
        /// </summary>
        /// <param name="controlToClose">The control to close</param>
        private void CloseEditorPanel(PlainTextRichTextBox controlToClose)
        {
            if (controlToClose == null || controlToClose.Parent == null)
                return;

            // Don't close if it's the last editor
            if (CountRichTextBoxes(this) <= 1)
            {
                // The count spans every nested panel, not just this editor's sibling.
                DarkMessageBox.Show("Cannot close the last editor panel.", "Close Panel", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var parentControl = controlToClose.Parent;
            // Only an editor inside a SplitterPanel has a SplitContainer grandparent; an editor
            // placed directly in this control returns here.
            var splitContainer = parentControl.Parent as SplitContainer;

            if (splitContainer == null)
                return;

            // The sibling panel's content, an editor or a nested SplitContainer, takes the
            // container's place in this parent.
            var containerParent = splitContainer.Parent;

            // Determine which panel to keep
            var panelToKeep = splitContainer.Panel1 == parentControl ? splitContainer.Panel2 : splitContainer.Panel1;
            // Copied to an array because the loop removes these controls from the collection it
            // would otherwise enumerate.
            var controlsToMove = panelToKeep.Controls.OfType<Control>().ToArray();

            // Remember the dock style
            var originalDock = splitContainer.Dock;

            // Remove the split container
            containerParent.Controls.Remove(splitContainer);

            // Add the remaining control in its place
            foreach (var control in controlsToMove)
            {
                panelToKeep.Controls.Remove(control);
                containerParent.Controls.Add(control);
                // The container's own Dock, Fill as set in SplitControl, carries over to the moved
                // control.
                control.Dock = originalDock;
                control.BringToFront();
            }

            // Dispose of resources
            controlToClose.Dispose();
            // The moved controls are no longer children of the container, so disposing it leaves
            // them alive.
            splitContainer.Dispose();
        }

        /// <summary>
        /// Counts the number of RichTextBox controls
        /// </summary>
        private int CountRichTextBoxes(Control parent)
        {
            int count = 0;

            // Recursion descends into panels and nested containers but not into an editor's own
            // children.
            foreach (Control c in parent.Controls)
            {
                if (c is PlainTextRichTextBox)
                {
                    count++;
                }
                else if (c.HasChildren)
                {
                    count += CountRichTextBoxes(c);
                }
            }

            return count;
        }

        /// <summary>
        /// Gets the source RichTextBox from the context menu's source control
        /// </summary>
        private PlainTextRichTextBox GetSourceRichTextBox(object sender)
        {
            // The sender is the menu item, get the owner control
            var menuItem = sender as ToolStripMenuItem;
            // SourceControl is the control the menu was opened on; a non-editor source, or a
            // sender that is not a menu item, gives null.
            if (menuItem != null)
            {
                var owner = menuItem.Owner as ContextMenuStrip;
                if (owner != null)
                {
                    // The source control is where the context menu was invoked
                    return owner.SourceControl as PlainTextRichTextBox;
                }
            }
            return null;
        }

        /// <summary>
        /// Context menu item click handlers
        /// </summary>
        private void splitRightMenuItem_Click(object sender, EventArgs e)
        {
            var richTextBox = GetSourceRichTextBox(sender);
            if (richTextBox != null)
            {
                // Split Right: vertical split with the original in Panel1, so the new editor opens
                // on its right.
                SplitControl(richTextBox, Orientation.Vertical, true);
            }
        }

        private void splitLeftMenuItem_Click(object sender, EventArgs e)
        {
            var richTextBox = GetSourceRichTextBox(sender);
            if (richTextBox != null)
            {
                // Split Left: the original goes to Panel2, opening the new editor on its left.
                SplitControl(richTextBox, Orientation.Vertical, false);
            }
        }

        private void splitDownMenuItem_Click(object sender, EventArgs e)
        {
            var richTextBox = GetSourceRichTextBox(sender);
            if (richTextBox != null)
            {
                SplitControl(richTextBox, Orientation.Horizontal, true);
            }
        }

        private void splitUpMenuItem_Click(object sender, EventArgs e)
        {
            var richTextBox = GetSourceRichTextBox(sender);
            if (richTextBox != null)
            {
                SplitControl(richTextBox, Orientation.Horizontal, false);
            }
        }

        private void closeMenuItem_Click(object sender, EventArgs e)
        {
            var richTextBox = GetSourceRichTextBox(sender);
            if (richTextBox != null)
            {
                CloseEditorPanel(richTextBox);
            }
        }

        /// <summary>
        /// Child editors are disposed by the base class through Controls; components holds the
        /// shared context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clean up all resources properly
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
