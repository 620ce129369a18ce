/*
 * Lists the saved instructions and lets the user copy one into the target text box, or store the
 * box's current text under a name. The constructor loads the list once through
 * GlobalVariable.LoadInstructions. After that, adding or deleting changes the in-memory list,
 * writes the whole list back with Save, and rebuilds the ListView with RefreshListView, which also
 * resets the Use and Delete buttons. Each row carries its InstructionModel in Tag, so the handlers
 * act on that object rather than on the displayed text.
 */
using ApplicationClasses;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.InstructionForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Forms
{
    /// <summary>
    /// The saved instructions (instruction.json): picking one puts it into the chat prompt's instruction box;
    /// the box's current text can be saved under a name, and a saved one deleted.
    /// </summary>
    public class ManageInstructionForm : Form
    {
        /// <summary>
        /// Passed in by the caller: Use overwrites its text, and Save Current reads from it.
        /// </summary>
        private readonly PlainTextRichTextBox _target;
        private readonly ListView _listViewInstructions;
        private readonly TextBox _textBoxName;
        private readonly Button _buttonUse;
        private readonly Button _buttonDelete;
        /// <summary>
        /// Working copy of the saved list, or an empty list when loading returns null. Row Tags
        /// point at objects in this list, so Remove(instruction) finds the same instance.
        /// </summary>
        private List<InstructionModel> _instructions;

        public ManageInstructionForm(PlainTextRichTextBox target)
        {
            _target = target;

            Text = "Instructions";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(560, 340);

            _listViewInstructions = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                Name = "listViewInstructions"
            };
            _listViewInstructions.Columns.Add("Name", 150);
            _listViewInstructions.Columns.Add("Instruction", 380);
            // Use and Delete are enabled only while a row is selected, and a double-click acts
            // like Use.
            _listViewInstructions.SelectedIndexChanged += (s, e) => UpdateButtonStates();
            _listViewInstructions.DoubleClick += buttonUse_Click;

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, Padding = new Padding(4), WrapContents = false };
            bottom.Controls.Add(new Label { Text = "Name:", AutoSize = true, Margin = new Padding(3, 8, 3, 3) });
            _textBoxName = new TextBox { Width = 150, Name = "textBoxName" };
            var buttonAdd = new Button { Text = "Save Current", AutoSize = true, Name = "buttonAdd" };
            buttonAdd.Click += buttonAdd_Click;
            _buttonDelete = new Button { Text = "Delete", Name = "buttonDelete" };
            _buttonDelete.Click += buttonDelete_Click;
            _buttonUse = new Button { Text = "Use", Name = "buttonUse" };
            _buttonUse.Click += buttonUse_Click;
            var buttonClose = new Button { Text = "Close", Name = "buttonClose" };
            buttonClose.Click += (s, e) => Close();
            bottom.Controls.AddRange(new Control[] { _textBoxName, buttonAdd, _buttonDelete, _buttonUse, buttonClose });

            Controls.Add(_listViewInstructions);
            Controls.Add(bottom);
            // Escape closes the form through the Close button.
            CancelButton = buttonClose;

            _instructions = GlobalVariable.LoadInstructions() ?? new List<InstructionModel>();
            RefreshListView();
        }

        private void RefreshListView()
        {
            _listViewInstructions.BeginUpdate();
            _listViewInstructions.Items.Clear();
            foreach (var instruction in _instructions)
            {
                var item = new ListViewItem(instruction.Name) { Tag = instruction };
                // Line breaks become spaces so a multi-line instruction fits on one row; for
                // example "a\r\nb" shows as "a  b". The stored text is unchanged, and a null
                // instruction shows as empty.
                item.SubItems.Add((instruction.Instruction ?? string.Empty).Replace("\r", " ").Replace("\n", " "));
                _listViewInstructions.Items.Add(item);
            }
            _listViewInstructions.EndUpdate();
            // Clearing the items drops the selection, so the buttons are reset after every
            // rebuild.
            UpdateButtonStates();
        }

        private void UpdateButtonStates()
        {
            bool hasSelection = _listViewInstructions.SelectedItems.Count > 0;
            _buttonUse.Enabled = hasSelection;
            _buttonDelete.Enabled = hasSelection;
        }

        private void buttonUse_Click(object sender, EventArgs e)
        {
            if (_listViewInstructions.SelectedItems.Count == 0)
                return;
            // Tag holds the model set in RefreshListView. A null instruction text clears the
            // target box, and the form closes after one use.
            var instruction = (InstructionModel)_listViewInstructions.SelectedItems[0].Tag;
            _target.Text = instruction.Instruction ?? string.Empty;
            Close();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            string name = _textBoxName.Text.Trim();
            // Both a name and non-empty box text are required. A name made only of spaces counts
            // as empty after Trim.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(_target.Text))
            {
                DarkMessageBox.Show(this, "Write the instruction in the instruction box and give it a name to save it.", "Instructions",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Names match without regard to case. Saving "Summary" when "summary" exists replaces
            // that entry's text and keeps its spelling; otherwise a new entry is appended.
            var existing = _instructions.Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                existing.Instruction = _target.Text;
            else
                _instructions.Add(new InstructionModel { Name = name, Instruction = _target.Text });
            // The whole list is written even when one entry changed. If the write fails, the error
            // is shown but the in-memory list keeps the change.
            Save();
            _textBoxName.Clear();
            RefreshListView();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (_listViewInstructions.SelectedItems.Count == 0)
                return;
            var instruction = (InstructionModel)_listViewInstructions.SelectedItems[0].Tag;
            if (DarkMessageBox.Show(this, $"Delete the instruction '{instruction.Name}'?", "Confirm Delete",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Removal is by reference to the Tag object, which is the same instance held in
            // _instructions.
            _instructions.Remove(instruction);
            Save();
            RefreshListView();
        }

        private void Save()
        {
            // SaveInstructions reports success as a bool; a false result only shows a message.
            if (!GlobalVariable.SaveInstructions(_instructions))
            {
                DarkMessageBox.Show(this, "Error saving instructions.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
