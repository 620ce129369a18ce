/*
 * Extension methods for WinForms controls. Two of them run a delegate on the control's UI thread
 * when called from another thread; the third builds an editing context menu for a RichTextBox. The
 * menu's items are created once. Their enabled states are recomputed each time the menu opens, so
 * they follow the box's current read-only state, selection and clipboard.
 */
using System.Windows.Forms;
using System;
using System.Threading.Tasks;
using System.ComponentModel;

namespace ApplicationClasses {

    public static class ControlExtensions {

        /// <summary>
        /// When called off the UI thread, func is started on the UI thread and the Task it returns
        /// is awaited by the caller. Exceptions thrown by func surface through that await.
        /// </summary>
        public static async Task InvokeAsync(this Control control, Func<Task> func) {
            if(control.InvokeRequired) {
                // Invoke blocks only until the lambda returns func's Task, not until that Task
                // finishes. The cast recovers the Task so the caller can await its completion.
                await (Task)control.Invoke(new Func<Task>(() => func()));
            } else {
                await func();
            }
        }

        /// <summary>
        /// Synchronous counterpart: Invoke blocks until action has finished on the UI thread, and
        /// its return value is discarded.
        /// </summary>
        public static void InvokeIfNeeded(this Control control, Action action) {
            if(control.InvokeRequired) {
                _ = control.Invoke(action);
            } else {
                action();
            }
        }

        public static void AddContextMenu(this RichTextBox rtb) {
            // A menu is attached only when none is set, so calling this twice, or on a box that
            // already has its own menu, leaves the existing menu in place.
            if(rtb.ContextMenuStrip == null) {
                var contextMenuStrip = new ContextMenuStrip {
                    ShowImageMargin = false
                };

                var tsmiUndo = new ToolStripMenuItem("Undo");
                tsmiUndo.Click += (sender, e) => rtb.Undo();
                contextMenuStrip.Items.Add(tsmiUndo);

                var tsmiRedo = new ToolStripMenuItem("Redo");
                tsmiRedo.Click += (sender, e) => rtb.Redo();
                contextMenuStrip.Items.Add(tsmiRedo);

                contextMenuStrip.Items.Add(new ToolStripSeparator());

                var tsmiCut = new ToolStripMenuItem("Cut");
                tsmiCut.Click += (sender, e) => rtb.Cut();
                contextMenuStrip.Items.Add(tsmiCut);

                var tsmiCopy = new ToolStripMenuItem("Copy");
                tsmiCopy.Click += (sender, e) => rtb.Copy();
                contextMenuStrip.Items.Add(tsmiCopy);

                var tsmiPaste = new ToolStripMenuItem("Paste");
                tsmiPaste.Click += (sender, e) => rtb.Paste();
                contextMenuStrip.Items.Add(tsmiPaste);

                var tsmiDelete = new ToolStripMenuItem("Delete");
                // Delete replaces the selection with an empty string and leaves the clipboard
                // untouched.
                tsmiDelete.Click += (sender, e) => rtb.SelectedText = "";
                contextMenuStrip.Items.Add(tsmiDelete);

                contextMenuStrip.Items.Add(new ToolStripSeparator());

                var tsmiSelectAll = new ToolStripMenuItem("Select All");
                tsmiSelectAll.Click += (sender, e) => rtb.SelectAll();
                contextMenuStrip.Items.Add(tsmiSelectAll);

                contextMenuStrip.Opening += (sender, e) => {
                    // Update the enabled state of menu items
                    tsmiUndo.Enabled = !rtb.ReadOnly && rtb.CanUndo;
                    tsmiRedo.Enabled = !rtb.ReadOnly && rtb.CanRedo;
                    tsmiCut.Enabled = !rtb.ReadOnly && rtb.SelectionLength > 0;
                    tsmiCopy.Enabled = rtb.SelectionLength > 0;
                    tsmiPaste.Enabled = !rtb.ReadOnly && Clipboard.ContainsText();
                    tsmiDelete.Enabled = !rtb.ReadOnly && rtb.SelectionLength > 0;
                    // Select All is disabled for an empty box or when everything is already
                    // selected, for example 10 characters with 10 selected.
                    tsmiSelectAll.Enabled = rtb.TextLength > 0 && rtb.SelectionLength < rtb.TextLength;
                };

                // The lambdas above capture rtb and the item variables, so the menu stays tied to
                // this one box.
                rtb.ContextMenuStrip = contextMenuStrip;
            }
        }
    }
}
