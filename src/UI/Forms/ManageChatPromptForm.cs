/*
 * Lets the user browse, add, edit and delete the chat prompts that GlobalVariable loads and saves,
 * shown in a sortable details list whose rows carry their ChatPromptModel in Tag. Each change is
 * made to the in-memory list, saved at once, and then the list view is rebuilt from it, which also
 * asks an owning MainForm to rebuild its chat prompt menu. The existingTags set is handed to
 * ChatPromptForm on add and edit. Choosing a prompt by OK or double-click stores it in this form's
 * Tag and passes it to an owning MainForm.
 */
using ApplicationClasses;
using MultiDocWebView.UI.ChatPromptForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Forms
{
    public partial class ManageChatPromptForm : Form
    {
        /// <summary>
        /// Source for every list rebuild; null until the Load event runs LoadChatPrompts.
        /// </summary>
        private List<ChatPromptModel> chatPrompts;
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Rebuilt from the prompts on load and delete but only added to on add and edit, so a tag
        /// dropped by an edit stays here until the next delete or reload.
        /// </summary>
        private HashSet<string> existingTags = new HashSet<string>();

        // Constructor
        public ManageChatPromptForm()
        {
            InitializeComponent();

            // Create and assign the column sorter
            lvwColumnSorter = new ListViewColumnSorter();
            // The same sorter stays assigned for the form's life, so the column and direction
            // chosen in ColumnClick are kept between list rebuilds.
            lvChatPrompts.ListViewItemSorter = lvwColumnSorter;
        }

        // Form Events
        private void ManageChatPromptForm_Load(object sender, EventArgs e)
        {
            LoadChatPrompts();
            UpdateButtonStates();
        }

        private void CollectExistingTags()
        {
            // Skips null and empty tags and uses the default case-sensitive comparer; tags "b",
            // null, "", "a", "b" give {a, b}, while "Work" and "work" would both be kept.
            existingTags = new HashSet<string>(chatPrompts.Where(p => !string.IsNullOrEmpty(p.TagName)).Select(p => p.TagName).Distinct().OrderBy(x => x));
        }

        // Load and save methods
        private void LoadChatPrompts()
        {
            try
            {
                // If this throws, CollectExistingTags is skipped and existingTags keeps whatever
                // it held before.
                chatPrompts = GlobalVariable.LoadChatPrompts();
                CollectExistingTags();
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show($"Error loading chat prompts: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Falls back to an empty list so RefreshListView and the add handler never meet a
                // null list.
                chatPrompts = new List<ChatPromptModel>();
            }

            RefreshListView();
        }

        private void SaveChatPrompts()
        {
            try
            {
                // A false return and an exception both only show a message; the change already
                // made to chatPrompts stays in memory and on screen.
                if (!GlobalVariable.SaveChatPrompts(chatPrompts))
                {
                    DarkMessageBox.Show("Error saving bookmarks. Please check logs for details.", "Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show($"Error saving chat prompts: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RefreshListView()
        {
            // Suppresses redraw while every row is cleared and re-added.
            lvChatPrompts.BeginUpdate();
            lvChatPrompts.Items.Clear();

            foreach (var prompt in chatPrompts)
            {
                var item = new ListViewItem(prompt.Name);
                item.SubItems.Add(prompt.Prompt);
                // A prompt without a tag shows an empty Tag cell.
                item.SubItems.Add(prompt.TagName ?? string.Empty);
                // Holds the same object that sits in chatPrompts, which edit relies on for IndexOf
                // and delete for Remove.
                item.Tag = prompt;
                lvChatPrompts.Items.Add(item);
            }

            lvChatPrompts.EndUpdate();
            lvChatPrompts.Focus();
            // Clearing the items drops any selection, so Edit and Delete are disabled until a row
            // is selected again.
            UpdateButtonStates();

            // build
            if (this.Owner is MainForm mainForm)
                mainForm.BuildChatPromptMenu();
        }

        private void UpdateButtonStates()
        {
            bool hasSelection = lvChatPrompts.SelectedItems.Count > 0;
            bool hasItems = lvChatPrompts.Items.Count > 0;

            btnEdit.Enabled = hasSelection;
            btnDelete.Enabled = hasSelection;
            editToolStripMenuItem.Enabled = hasSelection;
            deleteToolStripMenuItem.Enabled = hasSelection;
            // OK is enabled whenever the list has rows, even with nothing selected; OKButton_Click
            // then shows a message and keeps the form open.
            btnOK.Enabled = hasItems;
        }

        // Button Event Handlers
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A null prompt makes ChatPromptForm start a new entry.
            using var form = new ChatPromptForm(null, existingTags);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                // An OK result with no prompt leaves the list unchanged.
                if (form.ChatPrompt != null)
                {
                    chatPrompts.Add(form.ChatPrompt);
                    if (!string.IsNullOrEmpty(form.ChatPrompt.TagName))
                    {
                        existingTags.Add(form.ChatPrompt.TagName);
                    }
                    SaveChatPrompts();
                    RefreshListView();

                    // Select the newly added item
                    SelectChatPromptByName(form.ChatPrompt.Name);
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (lvChatPrompts.SelectedItems.Count > 0)
            {
                var selectedPrompt = lvChatPrompts.SelectedItems[0].Tag as ChatPromptModel;
                var originalName = selectedPrompt.Name;

                using var form = new ChatPromptForm(selectedPrompt, existingTags);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (form.ChatPrompt != null)
                    {
                        // The edited prompt replaces the old one at the same position, so list
                        // order is kept.
                        int index = chatPrompts.IndexOf(selectedPrompt);
                        chatPrompts[index] = form.ChatPrompt;
                        if (!string.IsNullOrEmpty(form.ChatPrompt.TagName))
                        {
                            existingTags.Add(form.ChatPrompt.TagName);
                        }
                        SaveChatPrompts();
                        RefreshListView();

                        // Reselect the edited item
                        SelectChatPromptByName(form.ChatPrompt.Name);
                    }
                }
            }
            else
            {
                DarkMessageBox.Show("Please select a chat prompt to edit.", "No Selection",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lvChatPrompts.SelectedItems.Count > 0)
            {
                var selectedPrompt = lvChatPrompts.SelectedItems[0].Tag as ChatPromptModel;

                // Any answer other than Yes leaves the prompt in place.
                var result = DarkMessageBox.Show(
                    $"Are you sure you want to delete the chat prompt '{selectedPrompt.Name}'?",
                    "Confirm Delete",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    chatPrompts.Remove(selectedPrompt);
                    // Rebuilt after removal so a tag used only by the deleted prompt is no longer
                    // offered.
                    CollectExistingTags();
                    SaveChatPrompts();
                    RefreshListView();
                }
            }
            else
            {
                DarkMessageBox.Show("Please select a chat prompt to delete.", "No Selection",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        // Column Sorting
        private void lvChatPrompts_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending
                lvwColumnSorter.SortColumn = e.Column;
                // A new column always starts ascending; clicking it again toggles, so Tag, then
                // Tag again, gives ascending then descending.
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options
            lvChatPrompts.Sort();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult of Cancel and the form's CancelButton already map Escape
            // to this button; the handler also closes the form explicitly.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void HandleChatPromptSelection()
        {
            if (lvChatPrompts.SelectedItems.Count > 0)
            {
                var selectedPrompt = lvChatPrompts.SelectedItems[0].Tag as ChatPromptModel;
                // Lets the code that showed this dialog read the chosen prompt from Tag after it
                // closes.
                this.Tag = selectedPrompt;
                if (this.Owner is MainForm mainForm)
                    mainForm.CreateChatPromptContent(selectedPrompt, null);
            }
            else
            {
                DarkMessageBox.Show("Please select a chat prompt first.", "No Prompts",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            HandleChatPromptSelection();
            // HandleChatPromptSelection has already shown a message in this case; returning keeps
            // the dialog open.
            if (lvChatPrompts.SelectedItems.Count == 0) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lvChatPrompts_DoubleClick(object sender, EventArgs e)
        {
            // Unlike OK, double-click hands the prompt over but leaves this form open.
            HandleChatPromptSelection();
        }

        private void SelectChatPromptByName(string name)
        {
            foreach (ListViewItem item in lvChatPrompts.Items)
            {
                // Names compare case-insensitively and the first match wins, so with two prompts
                // of the same name the earlier row is selected.
                if (item.Text.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    item.Selected = true;
                    item.EnsureVisible();
                    lvChatPrompts.Focus();
                    break;
                }
            }
        }

        private void lvChatPrompts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the buttons and context menu items in step with the selection.
            UpdateButtonStates();
        }
    }
}
