/*
 * Files and folders come in through TryAdd, the Add buttons or other callers, and all of them end
 * up in _items. Folders take a longer route: TryAdd adds them to AttachFolders, and its
 * CollectionChanged handler then creates the matching folder item in _items. Every ListChanged of
 * _items redraws the whole list view, so the view is always a copy of _items. Attach turns the
 * list into a deduplicated set of files, picks the open WebContent forms that match the prompt's
 * channel, and starts one FileAttachment per tab, all running at the same time. Instance builds
 * the single form when it is first needed and builds a new one after the old one is disposed.
 */
using ApplicationClasses;
using MultiDocWebView.UI.AttachManagerForms;
using MultiDocWebView.UI.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Forms
{
    /// <summary>
    /// The chat prompt's attachments: the files and folders dropped, pasted or added. Attach hands their files
    /// (only the types in the settings' Attachment Types) to FileAttachment for every web tab with CHAT ON on
    /// the chat prompt's channel. One form serves all chat prompts; closing it only hides it.
    /// </summary>
    public class AttachmentsForm : Form
    {
        /// <summary>
        /// Created lazily by Instance; replaced only after disposal, since a close by the user just
        /// hides the form.
        /// </summary>
        private static AttachmentsForm _instance;

        /// <summary>
        /// The one list the view mirrors: file items are added here directly, folder items only
        /// through AttachFolders' events.
        /// </summary>
        private readonly BindingList<AttachmentItem> _items = new BindingList<AttachmentItem>();
        private readonly ListView _listViewItems;
        private readonly Label _labelStatus;
        /// <summary>
        /// Null and channel 1 (false) until Initialize is called, which is why Attach uses ?. on
        /// the box.
        /// </summary>
        private PlainTextRichTextBox _chatBox;
        private bool _channelSwitch;

        public static AttachmentsForm Instance
        {
            get
            {
                // Closes other than by the user, such as application exit, dispose the form, so
                // the next caller gets a fresh, empty one.
                if (_instance == null || _instance.IsDisposed)
                    _instance = new AttachmentsForm();
                return _instance;
            }
        }

        /// <summary>The attached folders; adding one lists it.</summary>
        public ObservableCollection<string> AttachFolders { get; } = new ObservableCollection<string>();

        private AttachmentsForm()
        {
            Text = "Attachments";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(600, 320);

            _listViewItems = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                Name = "listViewItems"
            };
            _listViewItems.Columns.Add("Type", 60);
            _listViewItems.Columns.Add("Name", 160);
            _listViewItems.Columns.Add("Path", 360);

            _labelStatus = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Name = "labelStatus" };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, Padding = new Padding(4), WrapContents = false };
            var buttonAddFiles = new Button { Text = "Add Files…", AutoSize = true, Name = "buttonAddFiles" };
            buttonAddFiles.Click += buttonAddFiles_Click;
            var buttonAddFolder = new Button { Text = "Add Folder…", AutoSize = true, Name = "buttonAddFolder" };
            buttonAddFolder.Click += buttonAddFolder_Click;
            var buttonRemove = new Button { Text = "Remove", Name = "buttonRemove" };
            buttonRemove.Click += buttonRemove_Click;
            var buttonClear = new Button { Text = "Clear", Name = "buttonClear" };
            // Clearing AttachFolders raises Reset, which drops the folder items; clearing _items
            // then drops the file items, and each change redraws the view.
            buttonClear.Click += (s, e) => { AttachFolders.Clear(); _items.Clear(); };
            var buttonAttach = new Button { Text = "Attach", Name = "buttonAttach" };
            buttonAttach.Click += buttonAttach_Click;
            buttons.Controls.AddRange(new Control[] { buttonAddFiles, buttonAddFolder, buttonRemove, buttonClear, buttonAttach });

            // Controls added later are docked first, so the label sits at the very bottom, the
            // buttons above it, and the list fills the rest.
            Controls.Add(_listViewItems);
            Controls.Add(buttons);
            Controls.Add(_labelStatus);

            _items.ListChanged += (s, e) => RefreshListView();
            AttachFolders.CollectionChanged += AttachFolders_CollectionChanged;
        }

        /// <summary>Ties the form to the chat prompt that opened it: its box and its channel (false = 1, true = 2).</summary>
        public void Initialize(PlainTextRichTextBox chatBox, bool channelSwitch)
        {
            _chatBox = chatBox;
            _channelSwitch = channelSwitch;
            Text = $"Attachments (channel {(channelSwitch ? 2 : 1)})";
        }

        /// <summary>Lists a file of an allowed type or an existing folder; false when it is refused or already listed.</summary>
        public bool TryAdd(AttachmentType type, string path)
        {
            // A blank path is refused silently, without a status message.
            if (string.IsNullOrWhiteSpace(path))
                return false;

            if (type == AttachmentType.Folder)
            {
                if (!Directory.Exists(path))
                {
                    _labelStatus.Text = $"Refused: the folder {path} does not exist";
                    return false;
                }
                // Folders count as duplicates only on an exact, case-sensitive string match, while
                // files at the duplicate check below ignore case.
                if (AttachFolders.Contains(path))
                    return false;
                // The status label is not set here, and the list item appears through
                // AttachFolders_CollectionChanged.
                AttachFolders.Add(path);
                return true;
            }

            if (!File.Exists(path))
            {
                _labelStatus.Text = $"Refused: the file {path} does not exist";
                return false;
            }
            // Only single files are checked against the allowed types here; a folder's contents
            // are filtered when Attach collects them.
            if (!IsAllowedType(path))
            {
                _labelStatus.Text = $"Refused: {Path.GetFileName(path)} (the type {Path.GetExtension(path)} is not in the settings' Attachment Types)";
                return false;
            }
            // A file already listed is refused without changing the status text.
            if (_items.Any(i => i.Type == AttachmentType.File && string.Equals(i.Path, path, StringComparison.OrdinalIgnoreCase)))
                return false;
            _items.Add(new AttachmentItem(AttachmentType.File, path));
            _labelStatus.Text = $"Added {Path.GetFileName(path)}";
            return true;
        }

        private static bool IsAllowedType(string path)
        {
            // GetExtension includes the leading dot, for example "notes.txt" gives ".txt", and the
            // setting's set is read fresh on every call.
            return GlobalVariable.UserData.AttachmentTypeSet.Contains(Path.GetExtension(path));
        }

        private void AttachFolders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (string folder in e.NewItems)
                    _items.Add(new AttachmentItem(AttachmentType.Folder, folder));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (string folder in e.OldItems)
                {
                    var item = _items.FirstOrDefault(i => i.Type == AttachmentType.Folder && i.Path == folder);
                    if (item != null)
                        _items.Remove(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset carries no OldItems, so every folder item is found by scanning; ToList
                // copies them first because the loop removes items from _items.
                foreach (var item in _items.Where(i => i.Type == AttachmentType.Folder).ToList())
                    _items.Remove(item);
            }
        }

        private void RefreshListView()
        {
            // BeginUpdate and EndUpdate hold painting off until the view is rebuilt; Tag keeps the
            // AttachmentItem so Remove can map a selected row back to it.
            _listViewItems.BeginUpdate();
            _listViewItems.Items.Clear();
            foreach (var attachment in _items)
            {
                var item = new ListViewItem(attachment.TypeText) { Tag = attachment };
                item.SubItems.Add(attachment.Name);
                item.SubItems.Add(attachment.Path);
                _listViewItems.Items.Add(item);
            }
            _listViewItems.EndUpdate();
        }

        /// <summary>The files to hand over: the listed files and the allowed files inside the listed folders.</summary>
        private List<string> CollectFiles()
        {
            var files = new List<string>();
            foreach (var item in _items)
            {
                if (item.Type == AttachmentType.File)
                {
                    // A listed file that has vanished since it was added is skipped without a
                    // message, and its type is not checked again.
                    if (File.Exists(item.Path))
                        files.Add(item.Path);
                }
                else if (Directory.Exists(item.Path))
                {
                    files.AddRange(ReadableFiles(item.Path).Where(IsAllowedType));
                }
            }
            // A file listed on its own and also found inside a listed folder is handed over once;
            // Distinct keeps the first occurrence, so the order of _items is kept.
            return files.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The files in the folder and in its subfolders, leaving out the subfolders that can't be read.</summary>
        private static List<string> ReadableFiles(string folder)
        {
            try
            {
                // Each recursive call catches its own exception, so one unreadable subfolder drops
                // only its own files; if the top folder itself is unreadable, the result is empty.
                return Directory.GetFiles(folder).Concat(Directory.GetDirectories(folder).SelectMany(ReadableFiles)).ToList();
            }
            catch (UnauthorizedAccessException)
            {
                return new List<string>();
            }
        }

        private async void buttonAttach_Click(object sender, EventArgs e)
        {
            var files = CollectFiles();
            if (files.Count == 0)
            {
                _labelStatus.Text = "Nothing to attach";
                return;
            }

            // A tab qualifies only with CHAT ON, the same channel as this prompt, and a WebView2
            // whose CoreWebView2 has been initialized.
            var tabs = Application.OpenForms.OfType<WebContent>()
                .Where(w => w.IsChatChecked && w.IsChannelSwitchChecked == _channelSwitch && w.WebView2?.CoreWebView2 != null)
                .ToList();
            if (tabs.Count == 0)
            {
                DarkMessageBox.Show(this, "No web tab has CHAT ON on this channel.", "Attachments",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var attaching = new List<Task>();
            foreach (var tab in tabs)
            {
                var fileAttachment = new FileAttachment(tab.WebView2);
                // The Gemini path is chosen by the host ending in "gemini.google.com"; every other
                // site, and a tab with no Source yet, gets the generic path.
                bool gemini = tab.WebView2.Source != null && tab.WebView2.Source.Host.EndsWith("gemini.google.com", StringComparison.OrdinalIgnoreCase);
                attaching.Add(gemini ? fileAttachment.AttachFilesGemini(files) : fileAttachment.AttachFilesGeneric(files));
            }
            // The tabs are attached at the same time, and the status text and focus change only
            // after every tab's task has finished.
            await Task.WhenAll(attaching);
            _labelStatus.Text = $"Handed {files.Count} file(s) to {tabs.Count} tab(s)";
            _chatBox?.Focus();
        }

        private void buttonAddFiles_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Title = "Select Files to Attach" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // A refused file writes its reason to the status label, so with several files the
                // last message written is the one left showing.
                foreach (var file in dialog.FileNames)
                    TryAdd(AttachmentType.File, file);
            }
        }

        private void buttonAddFolder_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { Description = "Select Folder to Attach" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    TryAdd(AttachmentType.Folder, dialog.SelectedPath);
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // The selection is copied first, because each removal redraws the view, and the redraw
            // clears Items and SelectedItems.
            foreach (ListViewItem listItem in _listViewItems.SelectedItems.Cast<ListViewItem>().ToList())
            {
                var item = (AttachmentItem)listItem.Tag;
                // A folder is removed through AttachFolders so that its Remove event drops the
                // matching item and the collection stays in step.
                if (item.Type == AttachmentType.Folder)
                    AttachFolders.Remove(item.Path);
                else
                    _items.Remove(item);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The list stays for the next attach: closing only hides the form
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only a close by the user is cancelled; other reasons go ahead and dispose the
                // form.
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
