/*
 * Lets the user add, edit, delete and reorder the programs loaded through GlobalVariable, saving
 * after each change. The programs list holds the saved order. Every change edits it, saves it, and
 * then RefreshListView rebuilds the rows from it and asks an owning MainForm to rebuild its
 * program menu. Each row carries its ProgramModel in Tag, so handlers find its list position with
 * IndexOf. Column clicks sort only the view, and the next refresh shows list order again. OK or
 * double-click passes the selected program to the owning MainForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using ApplicationClasses;
using MultiDocWebView;
using MultiDocWebView.UI.ProgramForms;

namespace MultiDocWebView.UI.Forms
{
    public class ManageProgramsForm : Form
    {
        /// <summary>
        /// In-memory programs in saved order; replaced on load and changed in place by the add,
        /// edit, delete and move handlers before each save.
        /// </summary>
        private List<ProgramModel> programs;
        /// <summary>
        /// Sorter for header clicks; it is attached only while a column sort is active, because
        /// RefreshListView detaches it.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Move buttons built in code; the layout also has buttonMoveUp and buttonMoveDown, which
        /// share their handlers and enabled state.
        /// </summary>
        private Button btnMoveUp;
        private Button btnMoveDown;
        private ToolStripMenuItem moveUpToolStripMenuItem;
        private ToolStripMenuItem moveDownToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        private Panel panelMain;
        private Panel panelHeader;
        private Panel panelFooter;
        private Button btnOK;
        private Button btnCancel;
        private Label labelTitle;
        private SplitContainer splitContainer;
        private ListView lvPrograms;
        private ColumnHeader colTitle;
        private ColumnHeader colCode;
        private ColumnHeader colTag;
        private Panel panelActions;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;
        private ToolTip toolTip;
        private ImageList imageListSmall;
        private ContextMenuStrip contextMenuListView;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private TableLayoutPanel tableLayoutPanel2;
        private Button buttonMoveDown;
        private Button buttonMoveUp;
        /// <summary>
        /// Distinct non-empty tags of the current programs, handed to ProgramForm as the known
        /// tags.
        /// </summary>
        private HashSet<string> existingTags = new HashSet<string>();

        public ManageProgramsForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent: it places the new buttons relative to btnEdit,
            // reads the context menu and wires buttonMoveUp and buttonMoveDown, all created there.
            InitializeMoveButtons();
            // Initialize the column sorter.
            this.lvwColumnSorter = new ListViewColumnSorter();
            this.lvPrograms.ListViewItemSorter = this.lvwColumnSorter;
        }

        private void InitializeMoveButtons()
        {
            // Create and configure Move Up button
            this.btnMoveUp = new Button();
            this.btnMoveUp.Text = "Move Up";
            this.btnMoveUp.Size = new Size(75, 23);
            // Placed 5 pixels right of btnEdit's stored position, e.g. X 3 + 140 + 5 = 148 and Y
            // 43; this button is added to the form itself, not to the panel holding btnEdit.
            this.btnMoveUp.Location = new Point(
                this.btnEdit.Location.X + this.btnEdit.Width + 5,
                this.btnEdit.Location.Y);
            this.btnMoveUp.Click += new EventHandler(this.btnMoveUp_Click);
            this.Controls.Add(this.btnMoveUp);

            // Create and configure Move Down button
            this.btnMoveDown = new Button();
            this.btnMoveDown.Text = "Move Down";
            this.btnMoveDown.Size = new Size(75, 23);
            this.btnMoveDown.Location = new Point(
                this.btnMoveUp.Location.X + this.btnMoveUp.Width + 5,
                this.btnMoveUp.Location.Y);
            this.btnMoveDown.Click += new EventHandler(this.btnMoveDown_Click);
            this.Controls.Add(this.btnMoveDown);

            // Add context menu items if context menu exists
            if (this.lvPrograms.ContextMenuStrip != null)
            {
                // The separator and both items go after Edit and Delete; the items are kept in
                // fields so UpdateButtonStates can enable or disable them.
                this.lvPrograms.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                
                this.moveUpToolStripMenuItem = new ToolStripMenuItem("Move Up");
                this.moveUpToolStripMenuItem.Click += new EventHandler(this.btnMoveUp_Click);
                this.lvPrograms.ContextMenuStrip.Items.Add(this.moveUpToolStripMenuItem);

                this.moveDownToolStripMenuItem = new ToolStripMenuItem("Move Down");
                this.moveDownToolStripMenuItem.Click += new EventHandler(this.btnMoveDown_Click);
                this.lvPrograms.ContextMenuStrip.Items.Add(this.moveDownToolStripMenuItem);
            }
            // InitializeComponent gives the designer-made move buttons no click handlers, so they
            // are wired here to the same code.
            buttonMoveUp.Click += new EventHandler(this.btnMoveUp_Click);
            buttonMoveDown.Click += new EventHandler(this.btnMoveDown_Click);
        }

        private void ManageProgramsForm_Load(object sender, EventArgs e)
        {
            LoadPrograms();
            UpdateButtonStates();
        }

        private void CollectExistingTags()
        {
            // Null and empty tags are skipped and repeats collapsed; e.g. tags A, B, A and a
            // program without a tag yield {A, B}.
            var distinctTags = programs
                .Where(p => !string.IsNullOrEmpty(p.TagName))
                .Select(p => p.TagName)
                .Distinct()
                .OrderBy(x => x)
                .ToList();

            // A new set replaces the old one, so a tag whose last program was deleted or retagged
            // drops out.
            existingTags = new HashSet<string>(distinctTags);
        }

        private void LoadPrograms()
        {
            try
            {
                // If loading fails, the error is shown and an empty list is used, so the dialog
                // still opens with no rows.
                programs = GlobalVariable.LoadPrograms();
                CollectExistingTags();
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show($"Error loading programs: {ex.Message}",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                programs = new List<ProgramModel>();
            }
            RefreshListView();
        }

        private void SavePrograms()
        {
            try
            {
                // A false return and a thrown exception both end in a message only; the in-memory
                // change stays and the caller still refreshes the view.
                if (!GlobalVariable.SavePrograms(programs))
                {
                    DarkMessageBox.Show(this, "Error saving programs. Please check logs for details.",
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Error saving programs: {ex.Message}",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RefreshListView()
        {
            // Clear sorter and temporarily detach the control
            this.lvPrograms.ListViewItemSorter = null;
            // The sorter is cleared first so rows are added in programs order, which keeps each
            // row index equal to its list index for the move handlers.
            this.lvPrograms.BeginUpdate();
            this.lvPrograms.Items.Clear();

            // Add items
            foreach (var program in programs)
            {
                var item = new ListViewItem(program.Name);
                item.SubItems.Add(program.Code);
                item.SubItems.Add(program.TagName ?? string.Empty);
                // Keeping the model in Tag lets handlers map a row back to its list entry by
                // reference, even after a column sort reorders rows.
                item.Tag = program;
                this.lvPrograms.Items.Add(item);
            }

            this.lvPrograms.EndUpdate();
            this.lvPrograms.Focus();
            UpdateButtonStates();
            // Every refresh, whatever caused it, also rebuilds the owning MainForm's program menu
            // so it follows the saved list.
            if (this.Owner is MainForm mainForm)
            {
                mainForm.BuildProgramMenu();
            }
        }

        private void UpdateButtonStates()
        {
            bool hasSelection = this.lvPrograms.SelectedItems.Count > 0;
            bool hasItems = this.lvPrograms.Items.Count > 0;

            btnEdit.Enabled = hasSelection;
            btnDelete.Enabled = hasSelection;

            // Enable/disable move buttons based on selection and position
            if (btnMoveUp != null && btnMoveDown != null)
            {
                // Index is the row's place in the view; with 3 rows, row 0 enables only Move Down,
                // row 2 only Move Up, and row 1 both.
                int selectedIndex = hasSelection ? this.lvPrograms.SelectedIndices[0] : -1;
                btnMoveUp.Enabled = hasSelection && selectedIndex > 0;
                btnMoveDown.Enabled = hasSelection && selectedIndex < this.lvPrograms.Items.Count - 1;
                buttonMoveUp.Enabled = btnMoveUp.Enabled;
                buttonMoveDown.Enabled = btnMoveDown.Enabled;

                // Update context menu items
                if (moveUpToolStripMenuItem != null)
                {
                    moveUpToolStripMenuItem.Enabled = btnMoveUp.Enabled;
                }
                if (moveDownToolStripMenuItem != null)
                {
                    moveDownToolStripMenuItem.Enabled = btnMoveDown.Enabled;
                }
            }

            editToolStripMenuItem.Enabled = hasSelection;
            deleteToolStripMenuItem.Enabled = hasSelection;
            // OK is disabled on an empty list, so the AcceptButton cannot fire with nothing to
            // choose.
            btnOK.Enabled = hasItems;
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (this.lvPrograms.SelectedItems.Count > 0)
            {
                // The list index comes from the row's model, not the row position, so it is found
                // the same way whether or not the view is sorted.
                int selectedIndex = programs.IndexOf(this.lvPrograms.SelectedItems[0].Tag as ProgramModel);
                if (selectedIndex > 0)
                {
                    var program = programs[selectedIndex];
                    // Example: [A, B, C] with C at 2 becomes [A, C, B]; after save and refresh,
                    // row 1 is C and gets selected.
                    programs.RemoveAt(selectedIndex);
                    programs.Insert(selectedIndex - 1, program);
                    
                    SavePrograms();
                    RefreshListView();
                    // Indexing rows right after RefreshListView works because the refresh left the
                    // sorter off and rows in list order; the selection change runs
                    // UpdateButtonStates again.
                    this.lvPrograms.Items[selectedIndex - 1].Selected = true;
                    this.lvPrograms.Items[selectedIndex - 1].EnsureVisible();
                }
            }
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (this.lvPrograms.SelectedItems.Count > 0)
            {
                int selectedIndex = programs.IndexOf(this.lvPrograms.SelectedItems[0].Tag as ProgramModel);
                // The last entry cannot go down; with 3 programs only indexes 0 and 1 pass, and a
                // -1 from IndexOf fails the first test.
                if (selectedIndex >= 0 && selectedIndex < programs.Count - 1)
                {
                    var program = programs[selectedIndex];
                    programs.RemoveAt(selectedIndex);
                    // Example: [A, B, C] with B at 1 becomes [A, C, B], and row 2 is selected
                    // again.
                    programs.Insert(selectedIndex + 1, program);
                    
                    SavePrograms();
                    RefreshListView();
                    this.lvPrograms.Items[selectedIndex + 1].Selected = true;
                    this.lvPrograms.Items[selectedIndex + 1].EnsureVisible();
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Add passes null where edit passes the selected model; using disposes the dialog when
            // the method ends.
            using var form = new ProgramForm(null, existingTags);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                var program = form.Program;
                if (program != null)
                {
                    programs.Add(program);
                    CollectExistingTags();
                    if (!string.IsNullOrEmpty(program.TagName))
                    {
                        existingTags.Add(program.TagName);
                    }
                    SavePrograms();
                    RefreshListView();
                    // The new row is found by name, case-insensitively; with duplicate names the
                    // first matching row is selected.
                    SelectProgramByTitle(program.Name);
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (this.lvPrograms.SelectedItems.Count > 0)
            {
                var selectedProgram = this.lvPrograms.SelectedItems[0].Tag as ProgramModel;

                // Nothing in programs changes unless the dialog returns OK with a non-null
                // Program.
                using var form = new ProgramForm(selectedProgram, existingTags);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    var editedProgram = form.Program;
                    if (editedProgram != null)
                    {
                        // Get the current index in the programs list
                        int currentIndex = programs.IndexOf(selectedProgram);
                        // The result replaces the entry at the original's position, so its place
                        // in the saved order is kept.
                        programs[currentIndex] = editedProgram;
                        CollectExistingTags();
                        if (!string.IsNullOrEmpty(editedProgram.TagName))
                        {
                            existingTags.Add(editedProgram.TagName);
                        }
                        SavePrograms();
                        RefreshListView();
                        SelectProgramByTitle(editedProgram.Name);
                    }
                }
            }
            else
            {
                DarkMessageBox.Show(this, "Please select a program to edit.",
                    "No Selection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.lvPrograms.SelectedItems.Count > 0)
            {
                var program = this.lvPrograms.SelectedItems[0].Tag as ProgramModel;
                // Only a Yes answer removes the program; removal is by reference, so another entry
                // with the same name stays.
                if (DarkMessageBox.Show(this, $"Are you sure you want to delete the program '{program.Name}'?",
                    "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    programs.Remove(program);
                    // Tags are rebuilt before saving, so a tag that only this program used is no
                    // longer offered.
                    CollectExistingTags();
                    SavePrograms();
                    RefreshListView();
                }
            }
            else
            {
                DarkMessageBox.Show(this, "Please select a program to delete.",
                    "No Selection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void lvPrograms_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Reattach sorter
            this.lvPrograms.ListViewItemSorter = this.lvwColumnSorter;

            // Clicking the sorted column again flips its direction, and a different column starts
            // ascending. The sorter is reattached first because RefreshListView clears it.
            if (e.Column == this.lvwColumnSorter.SortColumn)
            {
                if (this.lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    this.lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    this.lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                this.lvwColumnSorter.SortColumn = e.Column;
                this.lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Sorting reorders only the rows; programs and the saved order do not change.
            this.lvPrograms.Sort();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Also runs for Escape, since btnCancel is the CancelButton.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // HandleProgramSelection opens the program or shows a prompt; with no selection the
            // dialog stays open instead of closing with OK.
            HandleProgramSelection();
            if (this.lvPrograms.SelectedItems.Count == 0) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SelectProgramByTitle(string title)
        {
            // Search through ListView items
            foreach (ListViewItem item in this.lvPrograms.Items)
            {
                // Matches the Name column text, ignoring case, and stops at the first match.
                if (item.Text.Equals(title, StringComparison.OrdinalIgnoreCase))
                {
                    item.Selected = true;
                    item.EnsureVisible();
                    this.lvPrograms.Focus();
                    break;
                }
            }
        }

        private void lvPrograms_DoubleClick(object sender, EventArgs e)
        {
            // Double-click opens the program in the owner but leaves this dialog open, unlike OK.
            HandleProgramSelection();
        }

        private void HandleProgramSelection()
        {
            if (this.lvPrograms.SelectedItems.Count > 0)
            {
                var selectedProgram = this.lvPrograms.SelectedItems[0].Tag as ProgramModel;
                // The chosen model is kept in the form's Tag, where a caller can read it after the
                // dialog closes.
                this.Tag = selectedProgram;

                if (this.Owner is MainForm mainForm)
                {
                    mainForm.CreateProgramContent(selectedProgram, null);
                }
            }
            else
            {
                DarkMessageBox.Show(this, "Please select a program first.",
                    "No Programs", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void lvPrograms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Raised on every selection change, including those set in code after a move, add or
            // edit.
            UpdateButtonStates();
        }

        /// <summary>
        /// Disposes the container holding the context menu, image list and tool tip; child controls
        /// are disposed by the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a header, a footer with OK and Close, and a split with the list on
        /// the left and two button stacks on the right. buttonMoveUp and buttonMoveDown get their
        /// handlers in InitializeMoveButtons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelMain = new Panel();
            this.splitContainer = new SplitContainer();
            this.lvPrograms = new ListView();
            this.colTitle = new ColumnHeader();
            this.colCode = new ColumnHeader();
            this.colTag = new ColumnHeader();
            this.contextMenuListView = new ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.imageListSmall = new ImageList(this.components);
            this.panelActions = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.btnDelete = new Button();
            this.btnEdit = new Button();
            this.btnAdd = new Button();
            this.panelHeader = new Panel();
            this.labelTitle = new Label();
            this.panelFooter = new Panel();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.toolTip = new ToolTip(this.components);
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.buttonMoveDown = new Button();
            this.buttonMoveUp = new Button();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuListView.SuspendLayout();
            this.panelActions.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelFooter.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = SystemColors.Control;
            this.panelMain.Controls.Add(this.splitContainer);
            this.panelMain.Controls.Add(this.panelHeader);
            this.panelMain.Controls.Add(this.panelFooter);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(884, 561);
            this.panelMain.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel2;
            this.splitContainer.Location = new Point(0, 50);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.lvPrograms);
            this.splitContainer.Panel1.Padding = new Padding(10, 5, 5, 5);
            this.splitContainer.Panel2.Controls.Add(this.panelActions);
            this.splitContainer.Panel2MinSize = 160;
            this.splitContainer.Size = new Size(884, 461);
            this.splitContainer.SplitterDistance = 714;
            this.splitContainer.TabIndex = 2;
            // 
            // lvPrograms
            // 
            this.lvPrograms.BorderStyle = BorderStyle.FixedSingle;
            this.lvPrograms.Columns.AddRange(new ColumnHeader[] {
                this.colTitle,
                this.colCode,
                this.colTag});
            this.lvPrograms.ContextMenuStrip = this.contextMenuListView;
            this.lvPrograms.Dock = DockStyle.Fill;
            this.lvPrograms.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lvPrograms.FullRowSelect = true;
            this.lvPrograms.GridLines = true;
            this.lvPrograms.HideSelection = false;
            this.lvPrograms.Location = new Point(10, 5);
            this.lvPrograms.MultiSelect = false;
            this.lvPrograms.Name = "lvPrograms";
            this.lvPrograms.Size = new Size(699, 451);
            this.lvPrograms.SmallImageList = this.imageListSmall;
            this.lvPrograms.TabIndex = 0;
            this.lvPrograms.UseCompatibleStateImageBehavior = false;
            this.lvPrograms.View = View.Details;
            this.lvPrograms.ColumnClick += new ColumnClickEventHandler(this.lvPrograms_ColumnClick);
            this.lvPrograms.SelectedIndexChanged += new EventHandler(this.lvPrograms_SelectedIndexChanged);
            this.lvPrograms.DoubleClick += new EventHandler(this.lvPrograms_DoubleClick);
            // 
            // colTitle
            // 
            this.colTitle.Text = "Name";
            this.colTitle.Width = 150;
            // 
            // colCode
            // 
            this.colCode.Text = "Code";
            this.colCode.Width = 400;
            // 
            // colTag
            // 
            this.colTag.Text = "Tag";
            this.colTag.Width = 130;
            // 
            // contextMenuListView
            // 
            this.contextMenuListView.Items.AddRange(new ToolStripItem[] {
                this.editToolStripMenuItem,
                this.deleteToolStripMenuItem});
            this.contextMenuListView.Name = "contextMenuListView";
            this.contextMenuListView.Size = new Size(108, 48);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(107, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new EventHandler(this.btnEdit_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new Size(107, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new EventHandler(this.btnDelete_Click);
            // 
            // imageListSmall
            // 
            this.imageListSmall.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListSmall.ImageSize = new Size(16, 16);
            this.imageListSmall.TransparentColor = Color.Transparent;
            // 
            // panelActions
            // 
            this.panelActions.Controls.Add(this.tableLayoutPanel2);
            this.panelActions.Controls.Add(this.tableLayoutPanel1);
            this.panelActions.Dock = DockStyle.Fill;
            this.panelActions.Location = new Point(0, 0);
            this.panelActions.Name = "panelActions";
            this.panelActions.Padding = new Padding(10, 5, 10, 5);
            this.panelActions.Size = new Size(166, 461);
            this.panelActions.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.btnDelete, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnEdit, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAdd, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(10, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(146, 121);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnDelete
            // 
            this.btnDelete.Dock = DockStyle.Fill;
            this.btnDelete.FlatAppearance.BorderColor = Color.Silver;
            this.btnDelete.FlatStyle = FlatStyle.System;
            this.btnDelete.Location = new Point(3, 83);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(140, 35);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "&Delete";
            this.toolTip.SetToolTip(this.btnDelete, "Delete the selected program");
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Dock = DockStyle.Fill;
            this.btnEdit.FlatAppearance.BorderColor = Color.Silver;
            this.btnEdit.FlatStyle = FlatStyle.System;
            this.btnEdit.Location = new Point(3, 43);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(140, 34);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            this.toolTip.SetToolTip(this.btnEdit, "Edit the selected program");
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Dock = DockStyle.Fill;
            this.btnAdd.FlatAppearance.BorderColor = Color.Silver;
            this.btnAdd.FlatStyle = FlatStyle.System;
            this.btnAdd.Location = new Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(140, 34);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.toolTip.SetToolTip(this.btnAdd, "Add a new program");
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = Color.FromArgb(230, 230, 230);
            this.panelHeader.Controls.Add(this.labelTitle);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(884, 50);
            this.panelHeader.TabIndex = 0;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelTitle.Location = new Point(14, 14);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(140, 21);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Manage Programs";
            // 
            // panelFooter
            // 
            this.panelFooter.BackColor = Color.FromArgb(240, 240, 240);
            this.panelFooter.Controls.Add(this.btnCancel);
            this.panelFooter.Controls.Add(this.btnOK);
            this.panelFooter.Dock = DockStyle.Bottom;
            this.panelFooter.Location = new Point(0, 511);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new Size(884, 50);
            this.panelFooter.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.Silver;
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new Point(788, 11);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.CloseButton_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.FlatAppearance.BorderColor = Color.Silver;
            this.btnOK.FlatStyle = FlatStyle.System;
            this.btnOK.Location = new Point(698, 11);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(84, 27);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.OKButton_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.buttonMoveDown, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.buttonMoveUp, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Top;
            this.tableLayoutPanel2.Location = new Point(10, 126);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new Size(146, 121);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Dock = DockStyle.Fill;
            this.buttonMoveDown.FlatAppearance.BorderColor = Color.Silver;
            this.buttonMoveDown.FlatStyle = FlatStyle.System;
            this.buttonMoveDown.Location = new Point(3, 83);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new Size(140, 35);
            this.buttonMoveDown.TabIndex = 2;
            this.buttonMoveDown.Text = "Move Down";
            this.toolTip.SetToolTip(this.buttonMoveDown, "Move the selected program down");
            this.buttonMoveDown.UseVisualStyleBackColor = true;
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Dock = DockStyle.Fill;
            this.buttonMoveUp.FlatAppearance.BorderColor = Color.Silver;
            this.buttonMoveUp.FlatStyle = FlatStyle.System;
            this.buttonMoveUp.Location = new Point(3, 43);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new Size(140, 34);
            this.buttonMoveUp.TabIndex = 1;
            this.buttonMoveUp.Text = "Move Up";
            this.toolTip.SetToolTip(this.buttonMoveUp, "Move the selected program up");
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            // 
            // ManageProgramsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(884, 561);
            this.Controls.Add(this.panelMain);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.MinimumSize = new Size(800, 600);
            this.Name = "ManageProgramsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Program Manager";
            this.Load += new EventHandler(this.ManageProgramsForm_Load);
            this.panelMain.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.contextMenuListView.ResumeLayout(false);
            this.panelActions.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelFooter.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
