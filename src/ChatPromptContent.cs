/*
 * A docked tool window that holds a chat box and an optional instruction box, and pushes their
 * text to the open WebContent browser tabs and ChatAPIContent panes. The constructor picks the
 * active send mode from a passed prompt, persisted data or the user default, then wires keyboard
 * shortcuts, the character counter and paste or drop attachment handling. A send goes through
 * stylishButtonSendAll_Click, which allows one send at a time through a semaphore and a
 * cancellation source. It then either calls SendAll on each tab or builds a queue of SendEvents
 * for ProcessChatTriggerAsync, which runs the Start events once and hands each tab its own copy of
 * the queue. Most other buttons act only on tabs whose chat flag is on and whose channel switch
 * matches this window's, and GetPersistString, GetData and SetPersistString round-trip the window
 * state as JSON.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MultiDocWebView.ApplicationClasses;
using MultiDocWebView.ApplicationClasses.GPT;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using MultiDocWebView.UI.SendForms;
using Newtonsoft.Json;
using MultiDocWebView.UI;
using System.Threading;
using ApplicationClasses;
using System.Threading.Tasks;
using System.Diagnostics;
using MultiDocWebView.EventProcessing;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace MultiDocWebView;

/// <summary>
/// Tool window whose state lives in the two PlainTextRichTextBox controls, the toggles and the
/// selected send mode, and which GetPersistString serializes for restoring the layout.
/// </summary>
public class ChatPromptContent : ToolWindow
{
    /// <summary>
    /// Read once when the window is created, so later changes to GlobalVariable.CustomScriptDir are
    /// not seen by this instance's New and Minimize buttons.
    /// </summary>
    private string customScriptDir = GlobalVariable.CustomScriptDir;
    private RichTextBoxRightMenuExtension _chatMenu;
    private RichTextBoxRightMenuExtension _instructionMenu;
    /// <summary>
    /// Label used on the send button when no send model is selected, and the name passed to
    /// ManageSendForm so it can preselect the current mode; it falls back to the literal "Send
    /// All".
    /// </summary>
    private string _defaultSend { get; set; }
    /// <summary>
    /// Null here makes the send handler take the fixed Send All path; GetData persists only this
    /// model's Name, so a null model is stored as a null DefaultSend.
    /// </summary>
    private SendModel SelectedSendModel { get; set; }


    /// <summary>
    /// Source for the token of the send in progress; it is replaced at the start of every send so
    /// cancelling it stops only that send.
    /// </summary>
    private CancellationTokenSource _chatSentCts;
    /// <summary>
    /// Initial and maximum count of 1, so at most one send runs at a time and a new click must
    /// first take the slot.
    /// </summary>
    private readonly SemaphoreSlim _chatSentLock = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Exposed so the attachments form can be initialized with the same channel as this prompt.
    /// </summary>
    public bool IsChannelSwitchChecked => channelSwitchCheckBox.Checked;
    /// <summary>
    /// Three start paths: a ChatPromptModel fills the chat box and leaves SelectedSendModel null,
    /// persisted data looks up its saved send name and then the user default, and no arguments uses
    /// the user default alone; each path ends at "Send All" when no model matches.
    /// </summary>
    public ChatPromptContent(ChatPromptModel chatPrompt = null, ChatPromptPersistData persistData = null)
    {
        InitializeComponent();
        TabText = "Chat Prompt";

        if (chatPrompt != null)
        {
            richTextBoxChat.Text = chatPrompt.Prompt;
            _defaultSend = "Send All";
        }
        else if (persistData != null)
        {
            // LoadSends is called for each lookup and matched by Name, so with duplicate names the
            // first match wins.
            SelectedSendModel = GlobalVariable.LoadSends().FirstOrDefault(x => x.Name == persistData.DefaultSend);
            if (SelectedSendModel != null)
            {
                _defaultSend = SelectedSendModel.Name;
            }
            else
            {
                SelectedSendModel = GlobalVariable.LoadSends().FirstOrDefault(x => x.Name == GlobalVariable.UserData.DefaultSend);
                if (SelectedSendModel != null)
                {
                    _defaultSend = SelectedSendModel.Name;
                }
                else
                {
                    _defaultSend = "Send All";
                }
            }
            // Also restores the tab title and overwrites _defaultSend with the name resolved above
            // rather than the raw persisted one.
            SetPersistString(persistData.Title, persistData.Chat, persistData.Instruction, persistData.ChannelSwitch, persistData.ToggleClear, _defaultSend);
        }
        else
        {
            SelectedSendModel = GlobalVariable.LoadSends().FirstOrDefault(x => x.Name == GlobalVariable.UserData.DefaultSend);
            if (SelectedSendModel != null)
            {
                _defaultSend = SelectedSendModel.Name;
            }
            else
            {
                _defaultSend = "Send All";
            }
        }

        // Runs after every branch so the button text and colours match the chosen mode; with a
        // null model it shows _defaultSend in the default blue.
        ApplySendAll(SelectedSendModel);

        toolTip1.AutoPopDelay = 100;
        toolTip1.AutomaticDelay = 500;
        toolTip1.ReshowDelay = 500;
        toolTip1.InitialDelay = 100;

        toolTip1.SetToolTip(stylishButtonSendAll, "This will send your chat to all your AI chat websites. (Ctrl + Enter)");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonNewChat, "This will trigger clear events on your AI chat websites. (Ctrl + N)");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonToggleChat, "This will trigger toggle events on your AI chat websites. (Ctrl + M)");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonClear, "This will clear chat. (Ctrl + L)");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonReset, "This will Reset Chat Prompt.");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishToggleButtonToggleClear, "Chat will be cleared after sending");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishToggleButtonInstruction, "Instruction will be inserted before your chat");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(buttonZoomMinus, "Zoom out all web tabs, use CTRL + MOUSE SCROLL DOWN on web tab or chat prompt");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(buttonZoomPlus, "Zoom in all web tabs. use CTRL + MOUSE SCROLL UP on web tab or chat prompt");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonCompact, "Make all existing tabs in compact, click it again to exit the mode");
        toolTip1.InitialDelay = 0;
        toolTip1.SetToolTip(stylishButtonTop, "Make window stays on top, can be accessed from Windows -> Always On Top menu");
        toolTip1.InitialDelay = 0;

        // Both boxes get the same shortcuts, so Ctrl+Enter and the others work whichever tab has
        // focus.
        SetupRichTextBoxShortcuts(richTextBoxChat);
        SetupRichTextBoxShortcuts(richTextBoxInstruction);
        // Calls the handler directly because no CheckedChanged fires for the toggle's starting
        // value; this hides the instruction tab and dropdown while the toggle is off.
        stylishToggleButtonInstruction_CheckedChanged(null, null);
        SetupRichTextBoxTextCounter();
        SetupRichTextBoxInput();


        // Runs last so its enable and visibility flags override the designer values.
        HiddenVersion();

    }

    /// <summary>
    /// When GlobalVariable.HiddenVersion is false the send-mode dropdown is disabled and the
    /// clear-after-send toggle and Top button are hidden; public so callers can apply it again
    /// after the flag changes.
    /// </summary>
    public void HiddenVersion()
    {
        stylishButtonSendAllDropdown.Enabled = GlobalVariable.HiddenVersion;
        stylishToggleButtonToggleClear.Visible = GlobalVariable.HiddenVersion;
        stylishButtonTop.Visible = GlobalVariable.HiddenVersion;
    }


    /// <summary>
    /// The menu extension objects are not stored in a field; both boxes share
    /// TryHandleClipboardAttachment as their AttachmentPasteHandler and accept file drops.
    /// </summary>
    private void SetupRichTextBoxInput()
    {
        new RichTextBoxRightMenuExtension(richTextBoxChat, false);
        new RichTextBoxRightMenuExtension(richTextBoxInstruction, false);
        richTextBoxChat.AttachmentPasteHandler = TryHandleClipboardAttachment;
        richTextBoxInstruction.AttachmentPasteHandler = TryHandleClipboardAttachment;

        EnableFileDrop(richTextBoxChat);
        EnableFileDrop(richTextBoxInstruction);
    }

    /// <summary>
    /// DragEnter offers a copy effect only for file lists, so dragged text is refused. On drop each
    /// path is added as a File attachment, and the attach handler is called with null args so the
    /// attachments form is shown but never toggled hidden.
    /// </summary>
    private void EnableFileDrop(Control target)
    {
        target.AllowDrop = true;
        target.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        target.DragDrop += (s, e) =>
        {
            if (e.Data.GetData(DataFormats.FileDrop) is not string[] droppedFiles || droppedFiles.Length == 0)
                return;

            foreach (var filePath in droppedFiles)
            {
                AttachmentsForm.Instance.TryAdd(AttachmentType.File, filePath);
            }
            stylishButtonAttach_Click(null, null);
        };
    }

    /// <summary>
    /// A file list on the clipboard is preferred over an image; an image is saved as a PNG in the
    /// temp folder under a name built from the local time down to milliseconds, then attached as a
    /// file. Returns true only when something was attached, and any exception in the process yields
    /// false.
    /// </summary>
    private bool TryHandleClipboardAttachment()
    {
        try
        {
            IDataObject clipboardData = Clipboard.GetDataObject();
            if (clipboardData == null)
                return false;

            bool attached = false;
            if (clipboardData.GetDataPresent(DataFormats.FileDrop))
            {
                if (clipboardData.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
                {
                    foreach (string file in files)
                    {
                        AttachmentsForm.Instance.TryAdd(AttachmentType.File, file);
                    }
                    attached = true;
                }
            }
            else if (Clipboard.ContainsImage())
            {
                // The using block disposes the clipboard image once it has been saved to disk.
                using (Image clipboardImage = Clipboard.GetImage())
                {
                    if (clipboardImage != null)
                    {
                        string imagePath = Path.Combine(Path.GetTempPath(), $"clipboard_{DateTime.Now:yyyyMMdd_HHmmss_fff}.png");
                        clipboardImage.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);
                        AttachmentsForm.Instance.TryAdd(AttachmentType.File, imagePath);
                        attached = true;
                    }
                }
            }

            // Shows the attachments form only when an attachment was added, passing null args so
            // an already visible form stays open.
            if (attached)
            {
                stylishButtonAttach_Click(null, null);
            }

            return attached;
        }
        catch
        {
            return false;
        }
    }

    private void SetupRichTextBoxTextCounter()
    {
        // Update labels when text changes
        richTextBoxChat.TextChanged += UpdateCount;
        richTextBoxInstruction.TextChanged += UpdateCount;

        // Initial count
        UpdateCount(null, null);
    }

    /// <summary>
    /// The count is the sum of both boxes, including the instruction text while its tab is hidden;
    /// N0 adds group separators, e.g. 1,200 + 34 shows as 1,234 under an en-US culture.
    /// </summary>
    private void UpdateCount(object sender, EventArgs e)
    {
        var count = richTextBoxChat.TextLength + richTextBoxInstruction.TextLength;
        lblCharCount.Text = $"{count:N0}";
    }
    /// <summary>
    /// Each shortcut clicks the matching button, so the keyboard path and the mouse path run the
    /// same handler.
    /// </summary>
    private void SetupRichTextBoxShortcuts(PlainTextRichTextBox richTextBox)
    {
        // Enable Ctrl+Enter handling
        richTextBox.CtrlEnterPressed += (sender, e) =>
        {
            stylishButtonSendAll.PerformClick();
        };

        // Enable Ctrl+L handling
        richTextBox.CtrlLPressed += (sender, e) =>
        {
            stylishButtonClear.PerformClick();
        };

        // Enable Ctrl+N handling
        richTextBox.CtrlNPressed += (sender, e) =>
        {
            stylishButtonNewChat.PerformClick();
        };

        // Enable Ctrl+M handling
        richTextBox.CtrlMPressed += (sender, e) =>
        {
            stylishButtonToggleChat.PerformClick();
        };

        // Enable Ctrl+I handling
        richTextBox.CtrlIPressed += (sender, e) =>
        {
            stylishToggleButtonInstruction.Checked = !stylishToggleButtonInstruction.Checked;
        };

        // e.Number indexes flowLayoutPanel1.Controls in the order InitializeComponent adds them: 0
        // is the fullscreen button and 5 is Send All, while 4 is label1, which is not a Button and
        // is skipped. Numbers past the last control are ignored.
        richTextBox.CtrlNumberPressed += (sender, e) =>
        {
            if (e.Number >= flowLayoutPanel1.Controls.Count) return;

            var control = flowLayoutPanel1.Controls[e.Number];
            if (control is Button button)
            {
                button.PerformClick();
            }
        };

        // Disable default keyboard handling for windows but keep right-click
        richTextBox.ShortcutsEnabled = false;
    }

    /// <summary>
    /// The string is the type's full name, a '|' and the JSON of GetData.
    /// </summary>
    protected override string GetPersistString()
    {
        var data = JsonConvert.SerializeObject(GetData());
        return GetType().FullName + "|" + data;
    }

    /// <summary>
    /// Null booleans become false; this sets only the text fields, toggles and _defaultSend, not
    /// SelectedSendModel or the send button's look.
    /// </summary>
    public void SetPersistString(string title, string chat, string instruction, bool? channelSwitch, bool? toggleClear, string defaultSend)
    {
        TabText = title;
        richTextBoxChat.Text = chat;
        richTextBoxInstruction.Text = instruction;
        channelSwitchCheckBox.Checked = channelSwitch ?? false;
        stylishToggleButtonToggleClear.Checked = toggleClear ?? false;
        _defaultSend = defaultSend;
    }

    /// <summary>
    /// DefaultSend comes from SelectedSendModel rather than _defaultSend, so a window built from a
    /// ChatPromptModel saves null and on reload falls back to the user default.
    /// </summary>
    public ChatPromptPersistData GetData()
    {
        return new ChatPromptPersistData()
        {
            Title = TabText,
            Chat = richTextBoxChat.Text,
            Instruction = richTextBoxInstruction.Text,
            ChannelSwitch = channelSwitchCheckBox.Checked,
            ToggleClear = stylishToggleButtonToggleClear.Checked,
            DefaultSend = SelectedSendModel?.Name
        };
    }

    /// <summary>
    /// Designer layout; the order of the flowLayoutPanel1.Controls.Add calls fixes the indexes that
    /// the Ctrl+digit shortcut uses.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        topLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        buttonFullScreen = new System.Windows.Forms.Button();
        channelSwitchCheckBox = new StylishToggleButton();
        stylishToggleButtonInstruction = new StylishToggleButton();
        stylishButtonInstructionDropdown = new StylishButton();
        label1 = new System.Windows.Forms.Label();
        stylishButtonSendAll = new StylishButton();
        stylishButtonSendAllDropdown = new StylishButton();
        stylishButtonAttach = new StylishButton();
        stylishButtonNewChat = new StylishButton();
        stylishButtonClear = new StylishButton();
        stylishButtonReset = new StylishButton();
        stylishToggleButtonToggleClear = new StylishToggleButton();
        buttonZoomMinus = new System.Windows.Forms.Button();
        buttonZoomPlus = new System.Windows.Forms.Button();
        stylishButtonToggleChat = new StylishButton();
        stylishButtonCompact = new StylishButton();
        stylishButtonTop = new StylishButton();
        label2 = new System.Windows.Forms.Label();
        lblCharCount = new System.Windows.Forms.Label();
        buttonMoreOptions = new System.Windows.Forms.Button();
        verticalTabControl = new StylishTabControl();
        tabPage1 = new System.Windows.Forms.TabPage();
        richTextBoxChat = new PlainTextRichTextBox();
        tabPage2 = new System.Windows.Forms.TabPage();
        richTextBoxInstruction = new PlainTextRichTextBox();
        toolTip1 = new System.Windows.Forms.ToolTip(components);
        chromeMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
        downloadLastChatFilesStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        downloadAllCodeFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        newIncognitoWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        historyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        downloadsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        bookmarksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        attachContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
        attachFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        attachFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        tableLayoutPanel1.SuspendLayout();
        topLayoutPanel.SuspendLayout();
        flowLayoutPanel1.SuspendLayout();
        verticalTabControl.SuspendLayout();
        tabPage1.SuspendLayout();
        tabPage2.SuspendLayout();
        chromeMenuStrip.SuspendLayout();
        attachContextMenuStrip.SuspendLayout();
        SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
        tableLayoutPanel1.ColumnCount = 1;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.Controls.Add(topLayoutPanel, 0, 0);
        tableLayoutPanel1.Controls.Add(verticalTabControl, 0, 1);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(1);
        tableLayoutPanel1.RowCount = 2;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.Size = new System.Drawing.Size(1310, 456);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // topLayoutPanel
        // 
        topLayoutPanel.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
        topLayoutPanel.ColumnCount = 3;
        topLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        topLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        topLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        topLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 0);
        topLayoutPanel.Controls.Add(lblCharCount, 1, 0);
        topLayoutPanel.Controls.Add(buttonMoreOptions, 2, 0);
        topLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        topLayoutPanel.Location = new System.Drawing.Point(1, 1);
        topLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
        topLayoutPanel.Name = "topLayoutPanel";
        topLayoutPanel.RowCount = 1;
        topLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        topLayoutPanel.Size = new System.Drawing.Size(1308, 40);
        topLayoutPanel.TabIndex = 0;
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
        flowLayoutPanel1.Controls.Add(buttonFullScreen);
        flowLayoutPanel1.Controls.Add(channelSwitchCheckBox);
        flowLayoutPanel1.Controls.Add(stylishToggleButtonInstruction);
        flowLayoutPanel1.Controls.Add(stylishButtonInstructionDropdown);
        flowLayoutPanel1.Controls.Add(label1);
        flowLayoutPanel1.Controls.Add(stylishButtonSendAll);
        flowLayoutPanel1.Controls.Add(stylishButtonSendAllDropdown);
        flowLayoutPanel1.Controls.Add(stylishButtonAttach);
        flowLayoutPanel1.Controls.Add(stylishButtonNewChat);
        flowLayoutPanel1.Controls.Add(stylishButtonClear);
        flowLayoutPanel1.Controls.Add(stylishButtonReset);
        flowLayoutPanel1.Controls.Add(stylishToggleButtonToggleClear);
        flowLayoutPanel1.Controls.Add(buttonZoomMinus);
        flowLayoutPanel1.Controls.Add(buttonZoomPlus);
        flowLayoutPanel1.Controls.Add(stylishButtonToggleChat);
        flowLayoutPanel1.Controls.Add(stylishButtonCompact);
        flowLayoutPanel1.Controls.Add(stylishButtonTop);
        flowLayoutPanel1.Controls.Add(label2);
        flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
        flowLayoutPanel1.Size = new System.Drawing.Size(1242, 40);
        flowLayoutPanel1.TabIndex = 3;
        flowLayoutPanel1.WrapContents = false;
        // 
        // buttonFullScreen
        // 
        buttonFullScreen.BackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        buttonFullScreen.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        buttonFullScreen.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 40, 42);
        buttonFullScreen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        buttonFullScreen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonFullScreen.Font = new System.Drawing.Font("Segoe UI", 9F);
        buttonFullScreen.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        buttonFullScreen.Location = new System.Drawing.Point(6, 6);
        buttonFullScreen.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        buttonFullScreen.Name = "buttonFullScreen";
        buttonFullScreen.Size = new System.Drawing.Size(28, 26);
        buttonFullScreen.TabIndex = 14;
        buttonFullScreen.TabStop = false;
        buttonFullScreen.Text = "⛶";
        toolTip1.SetToolTip(buttonFullScreen, "Toggle Fullscreen");
        buttonFullScreen.UseVisualStyleBackColor = false;
        buttonFullScreen.Click += new System.EventHandler(buttonFullScreen_Click);
        // 
        // channelSwitchCheckBox
        // 
        channelSwitchCheckBox.ActiveColor = System.Drawing.Color.FromArgb(220, 53, 69);
        channelSwitchCheckBox.ActiveText = "2";
        channelSwitchCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
        channelSwitchCheckBox.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        channelSwitchCheckBox.BorderWidth = 1;
        channelSwitchCheckBox.FlatAppearance.BorderSize = 0;
        channelSwitchCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        channelSwitchCheckBox.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
        channelSwitchCheckBox.ForeColor = System.Drawing.Color.White;
        channelSwitchCheckBox.HoverActiveColor = System.Drawing.Color.FromArgb(230, 73, 89);
        channelSwitchCheckBox.HoverInactiveColor = System.Drawing.Color.FromArgb(72, 72, 74);
        channelSwitchCheckBox.InactiveColor = System.Drawing.Color.FromArgb(62, 62, 64);
        channelSwitchCheckBox.InactiveText = "1";
        channelSwitchCheckBox.Location = new System.Drawing.Point(38, 6);
        channelSwitchCheckBox.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        channelSwitchCheckBox.Name = "channelSwitchCheckBox";
        channelSwitchCheckBox.Shape = ToggleButtonShape.Rectangle;
        channelSwitchCheckBox.Size = new System.Drawing.Size(28, 26);
        channelSwitchCheckBox.TabIndex = 0;
        channelSwitchCheckBox.TabStop = false;
        channelSwitchCheckBox.Text = "stylishToggleButton1";
        channelSwitchCheckBox.TextColor = System.Drawing.Color.White;
        toolTip1.SetToolTip(channelSwitchCheckBox, "Channel Switch - Chat will be sent to the paired color");
        channelSwitchCheckBox.UseVisualStyleBackColor = true;
        channelSwitchCheckBox.Click += new System.EventHandler(channelSwitchCheckBox_Click);
        // 
        // stylishToggleButtonInstruction
        // 
        stylishToggleButtonInstruction.ActiveColor = System.Drawing.Color.FromArgb(16, 185, 129);
        stylishToggleButtonInstruction.ActiveText = "INSTRUCTION";
        stylishToggleButtonInstruction.Appearance = System.Windows.Forms.Appearance.Button;
        stylishToggleButtonInstruction.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        stylishToggleButtonInstruction.BorderWidth = 1;
        stylishToggleButtonInstruction.FlatAppearance.BorderSize = 0;
        stylishToggleButtonInstruction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        stylishToggleButtonInstruction.Font = new System.Drawing.Font("Segoe UI", 8F);
        stylishToggleButtonInstruction.HoverActiveColor = System.Drawing.Color.FromArgb(26, 195, 139);
        stylishToggleButtonInstruction.HoverInactiveColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishToggleButtonInstruction.InactiveColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishToggleButtonInstruction.InactiveText = "INSTRUCTION";
        stylishToggleButtonInstruction.Location = new System.Drawing.Point(74, 6);
        stylishToggleButtonInstruction.Margin = new System.Windows.Forms.Padding(0);
        stylishToggleButtonInstruction.Name = "stylishToggleButtonInstruction";
        stylishToggleButtonInstruction.Shape = ToggleButtonShape.Rectangle;
        stylishToggleButtonInstruction.Size = new System.Drawing.Size(92, 26);
        stylishToggleButtonInstruction.TabIndex = 6;
        stylishToggleButtonInstruction.TextColor = System.Drawing.Color.White;
        toolTip1.SetToolTip(stylishToggleButtonInstruction, "Toggle instruction mode");
        stylishToggleButtonInstruction.UseVisualStyleBackColor = true;
        stylishToggleButtonInstruction.CheckedChanged += new System.EventHandler(stylishToggleButtonInstruction_CheckedChanged);
        // 
        // stylishButtonInstructionDropdown
        // 
        stylishButtonInstructionDropdown.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonInstructionDropdown.BorderThickness = 1F;
        stylishButtonInstructionDropdown.CurrentStyle = ButtonStyleType.White;
        stylishButtonInstructionDropdown.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonInstructionDropdown.FlatAppearance.BorderSize = 0;
        stylishButtonInstructionDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        stylishButtonInstructionDropdown.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonInstructionDropdown.ForeColor = System.Drawing.Color.White;
        stylishButtonInstructionDropdown.HoverBackColor = System.Drawing.Color.FromArgb(26, 195, 139);
        stylishButtonInstructionDropdown.Location = new System.Drawing.Point(166, 6);
        stylishButtonInstructionDropdown.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        stylishButtonInstructionDropdown.Name = "stylishButtonInstructionDropdown";
        stylishButtonInstructionDropdown.NormalBackColor = System.Drawing.Color.FromArgb(16, 185, 129);
        stylishButtonInstructionDropdown.PressedBackColor = System.Drawing.Color.FromArgb(6, 165, 109);
        stylishButtonInstructionDropdown.Size = new System.Drawing.Size(26, 26);
        stylishButtonInstructionDropdown.TabIndex = 8;
        stylishButtonInstructionDropdown.Text = "▼";
        toolTip1.SetToolTip(stylishButtonInstructionDropdown, "Instruction options");
        stylishButtonInstructionDropdown.UseVisualStyleBackColor = true;
        stylishButtonInstructionDropdown.Click += new System.EventHandler(stylishButtonInstructionDropdown_Click);
        // 
        // label1
        // 
        label1.Location = new System.Drawing.Point(203, 6);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(1, 1);
        label1.TabIndex = 99999;
        // 
        // stylishButtonSendAll
        // 
        stylishButtonSendAll.BorderColor = System.Drawing.Color.FromArgb(0, 99, 179);
        stylishButtonSendAll.BorderThickness = 1F;
        stylishButtonSendAll.CurrentStyle = ButtonStyleType.Blue;
        stylishButtonSendAll.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonSendAll.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonSendAll.ForeColor = System.Drawing.Color.White;
        stylishButtonSendAll.HoverBackColor = System.Drawing.Color.FromArgb(28, 151, 234);
        stylishButtonSendAll.Location = new System.Drawing.Point(207, 6);
        stylishButtonSendAll.Margin = new System.Windows.Forms.Padding(0);
        stylishButtonSendAll.Name = "stylishButtonSendAll";
        stylishButtonSendAll.NormalBackColor = System.Drawing.Color.FromArgb(0, 122, 204);
        stylishButtonSendAll.PressedBackColor = System.Drawing.Color.FromArgb(0, 103, 173);
        stylishButtonSendAll.Size = new System.Drawing.Size(64, 26);
        stylishButtonSendAll.TabIndex = 1;
        stylishButtonSendAll.Text = "Send All";
        toolTip1.SetToolTip(stylishButtonSendAll, "Send message to all channels");
        stylishButtonSendAll.UseVisualStyleBackColor = true;
        stylishButtonSendAll.Click += new System.EventHandler(stylishButtonSendAll_Click);
        // 
        // stylishButtonSendAllDropdown
        // 
        stylishButtonSendAllDropdown.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonSendAllDropdown.BorderThickness = 1F;
        stylishButtonSendAllDropdown.CurrentStyle = ButtonStyleType.White;
        stylishButtonSendAllDropdown.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonSendAllDropdown.FlatAppearance.BorderSize = 0;
        stylishButtonSendAllDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        stylishButtonSendAllDropdown.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonSendAllDropdown.ForeColor = System.Drawing.Color.White;
        stylishButtonSendAllDropdown.HoverBackColor = System.Drawing.Color.FromArgb(28, 151, 234);
        stylishButtonSendAllDropdown.Location = new System.Drawing.Point(271, 6);
        stylishButtonSendAllDropdown.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        stylishButtonSendAllDropdown.Name = "stylishButtonSendAllDropdown";
        stylishButtonSendAllDropdown.NormalBackColor = System.Drawing.Color.FromArgb(0, 122, 204);
        stylishButtonSendAllDropdown.PressedBackColor = System.Drawing.Color.FromArgb(0, 103, 173);
        stylishButtonSendAllDropdown.Size = new System.Drawing.Size(26, 26);
        stylishButtonSendAllDropdown.TabIndex = 100000;
        stylishButtonSendAllDropdown.Text = "▼";
        toolTip1.SetToolTip(stylishButtonSendAllDropdown, "Send All options");
        stylishButtonSendAllDropdown.UseVisualStyleBackColor = true;
        stylishButtonSendAllDropdown.Click += new System.EventHandler(stylishButtonSendAllDropdown_Click);
        // 
        // stylishButtonAttach
        // 
        stylishButtonAttach.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonAttach.BorderThickness = 1F;
        stylishButtonAttach.CurrentStyle = ButtonStyleType.White;
        stylishButtonAttach.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonAttach.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonAttach.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonAttach.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonAttach.Location = new System.Drawing.Point(305, 6);
        stylishButtonAttach.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonAttach.Name = "stylishButtonAttach";
        stylishButtonAttach.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonAttach.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonAttach.Size = new System.Drawing.Size(60, 26);
        stylishButtonAttach.TabIndex = 100002;
        stylishButtonAttach.Text = "Attach";
        toolTip1.SetToolTip(stylishButtonAttach, "Start new chat");
        stylishButtonAttach.UseVisualStyleBackColor = true;
        stylishButtonAttach.Click += new System.EventHandler(stylishButtonAttach_Click);
        // 
        // stylishButtonNewChat
        // 
        stylishButtonNewChat.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonNewChat.BorderThickness = 1F;
        stylishButtonNewChat.CurrentStyle = ButtonStyleType.White;
        stylishButtonNewChat.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonNewChat.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonNewChat.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonNewChat.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonNewChat.Location = new System.Drawing.Point(369, 6);
        stylishButtonNewChat.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonNewChat.Name = "stylishButtonNewChat";
        stylishButtonNewChat.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonNewChat.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonNewChat.Size = new System.Drawing.Size(60, 26);
        stylishButtonNewChat.TabIndex = 2;
        stylishButtonNewChat.Text = "New";
        toolTip1.SetToolTip(stylishButtonNewChat, "Start new chat");
        stylishButtonNewChat.UseVisualStyleBackColor = true;
        stylishButtonNewChat.Click += new System.EventHandler(stylishButtonNewChat_Click);
        // 
        // stylishButtonClear
        // 
        stylishButtonClear.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonClear.BorderThickness = 1F;
        stylishButtonClear.CurrentStyle = ButtonStyleType.White;
        stylishButtonClear.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonClear.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonClear.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonClear.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonClear.Location = new System.Drawing.Point(433, 6);
        stylishButtonClear.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonClear.Name = "stylishButtonClear";
        stylishButtonClear.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonClear.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonClear.Size = new System.Drawing.Size(60, 26);
        stylishButtonClear.TabIndex = 4;
        stylishButtonClear.Text = "Clear";
        toolTip1.SetToolTip(stylishButtonClear, "Clear chat history");
        stylishButtonClear.UseVisualStyleBackColor = true;
        stylishButtonClear.Click += new System.EventHandler(stylishButton4_Click);
        // 
        // stylishButtonReset
        // 
        stylishButtonReset.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonReset.BorderThickness = 1F;
        stylishButtonReset.CurrentStyle = ButtonStyleType.White;
        stylishButtonReset.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonReset.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonReset.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonReset.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonReset.Location = new System.Drawing.Point(497, 6);
        stylishButtonReset.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonReset.Name = "stylishButtonReset";
        stylishButtonReset.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonReset.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonReset.Size = new System.Drawing.Size(60, 26);
        stylishButtonReset.TabIndex = 100001;
        stylishButtonReset.Text = "Reset";
        toolTip1.SetToolTip(stylishButtonReset, "Start new chat");
        stylishButtonReset.UseVisualStyleBackColor = true;
        stylishButtonReset.Click += new System.EventHandler(stylishButtonReset_Click);
        // 
        // stylishToggleButtonToggleClear
        // 
        stylishToggleButtonToggleClear.ActiveColor = System.Drawing.Color.FromArgb(16, 185, 129);
        stylishToggleButtonToggleClear.ActiveText = "CLEAR ON";
        stylishToggleButtonToggleClear.Appearance = System.Windows.Forms.Appearance.Button;
        stylishToggleButtonToggleClear.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        stylishToggleButtonToggleClear.BorderWidth = 1;
        stylishToggleButtonToggleClear.FlatAppearance.BorderSize = 0;
        stylishToggleButtonToggleClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        stylishToggleButtonToggleClear.Font = new System.Drawing.Font("Segoe UI", 8F);
        stylishToggleButtonToggleClear.HoverActiveColor = System.Drawing.Color.FromArgb(26, 195, 139);
        stylishToggleButtonToggleClear.HoverInactiveColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishToggleButtonToggleClear.InactiveColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishToggleButtonToggleClear.InactiveText = "CLEAR OFF";
        stylishToggleButtonToggleClear.Location = new System.Drawing.Point(561, 6);
        stylishToggleButtonToggleClear.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        stylishToggleButtonToggleClear.Name = "stylishToggleButtonToggleClear";
        stylishToggleButtonToggleClear.Shape = ToggleButtonShape.Rectangle;
        stylishToggleButtonToggleClear.Size = new System.Drawing.Size(78, 26);
        stylishToggleButtonToggleClear.TabIndex = 5;
        stylishToggleButtonToggleClear.TextColor = System.Drawing.Color.White;
        toolTip1.SetToolTip(stylishToggleButtonToggleClear, "Auto-clear chat history");
        stylishToggleButtonToggleClear.UseVisualStyleBackColor = true;
        // 
        // buttonZoomMinus
        // 
        buttonZoomMinus.BackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        buttonZoomMinus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        buttonZoomMinus.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 40, 42);
        buttonZoomMinus.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        buttonZoomMinus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonZoomMinus.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        buttonZoomMinus.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        buttonZoomMinus.Location = new System.Drawing.Point(647, 6);
        buttonZoomMinus.Margin = new System.Windows.Forms.Padding(0);
        buttonZoomMinus.Name = "buttonZoomMinus";
        buttonZoomMinus.Size = new System.Drawing.Size(28, 26);
        buttonZoomMinus.TabIndex = 17;
        buttonZoomMinus.Text = "-";
        toolTip1.SetToolTip(buttonZoomMinus, "Zoom out");
        buttonZoomMinus.UseVisualStyleBackColor = false;
        buttonZoomMinus.Click += new System.EventHandler(buttonZoomMinus_Click);
        // 
        // buttonZoomPlus
        // 
        buttonZoomPlus.BackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        buttonZoomPlus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        buttonZoomPlus.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 40, 42);
        buttonZoomPlus.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        buttonZoomPlus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonZoomPlus.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        buttonZoomPlus.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        buttonZoomPlus.Location = new System.Drawing.Point(675, 6);
        buttonZoomPlus.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        buttonZoomPlus.Name = "buttonZoomPlus";
        buttonZoomPlus.Size = new System.Drawing.Size(28, 26);
        buttonZoomPlus.TabIndex = 18;
        buttonZoomPlus.Text = "+";
        toolTip1.SetToolTip(buttonZoomPlus, "Zoom in");
        buttonZoomPlus.UseVisualStyleBackColor = false;
        buttonZoomPlus.Click += new System.EventHandler(buttonZoomPlus_Click);
        // 
        // stylishButtonToggleChat
        // 
        stylishButtonToggleChat.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonToggleChat.BorderThickness = 1F;
        stylishButtonToggleChat.CurrentStyle = ButtonStyleType.White;
        stylishButtonToggleChat.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonToggleChat.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonToggleChat.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonToggleChat.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonToggleChat.Location = new System.Drawing.Point(711, 6);
        stylishButtonToggleChat.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonToggleChat.Name = "stylishButtonToggleChat";
        stylishButtonToggleChat.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonToggleChat.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonToggleChat.Size = new System.Drawing.Size(70, 26);
        stylishButtonToggleChat.TabIndex = 3;
        stylishButtonToggleChat.Text = "Minimize";
        toolTip1.SetToolTip(stylishButtonToggleChat, "Minimize chat window");
        stylishButtonToggleChat.UseVisualStyleBackColor = true;
        stylishButtonToggleChat.Click += new System.EventHandler(stylishButtonToggleChat_Click);
        // 
        // stylishButtonCompact
        // 
        stylishButtonCompact.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonCompact.BorderThickness = 1F;
        stylishButtonCompact.CurrentStyle = ButtonStyleType.White;
        stylishButtonCompact.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonCompact.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonCompact.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonCompact.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonCompact.Location = new System.Drawing.Point(785, 6);
        stylishButtonCompact.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
        stylishButtonCompact.Name = "stylishButtonCompact";
        stylishButtonCompact.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonCompact.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonCompact.Size = new System.Drawing.Size(70, 26);
        stylishButtonCompact.TabIndex = 16;
        stylishButtonCompact.Text = "Compact";
        toolTip1.SetToolTip(stylishButtonCompact, "Toggle compact mode");
        stylishButtonCompact.UseVisualStyleBackColor = true;
        stylishButtonCompact.Click += new System.EventHandler(stylishButtonCompact_Click);
        // 
        // stylishButtonTop
        // 
        stylishButtonTop.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
        stylishButtonTop.BorderThickness = 1F;
        stylishButtonTop.CurrentStyle = ButtonStyleType.White;
        stylishButtonTop.DisabledBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonTop.Font = new System.Drawing.Font("Segoe UI", 9F);
        stylishButtonTop.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        stylishButtonTop.HoverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        stylishButtonTop.Location = new System.Drawing.Point(859, 6);
        stylishButtonTop.Margin = new System.Windows.Forms.Padding(0);
        stylishButtonTop.Name = "stylishButtonTop";
        stylishButtonTop.NormalBackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        stylishButtonTop.PressedBackColor = System.Drawing.Color.FromArgb(52, 52, 54);
        stylishButtonTop.Size = new System.Drawing.Size(60, 26);
        stylishButtonTop.TabIndex = 19;
        stylishButtonTop.Text = "Top";
        toolTip1.SetToolTip(stylishButtonTop, "Scroll to top");
        stylishButtonTop.UseVisualStyleBackColor = true;
        stylishButtonTop.Click += new System.EventHandler(stylishButtonTop_Click);
        // 
        // label2
        // 
        label2.Anchor = System.Windows.Forms.AnchorStyles.None;
        label2.AutoSize = true;
        label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        label2.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        label2.Location = new System.Drawing.Point(925, 11);
        label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(301, 15);
        label2.TabIndex = 100005;
        label2.Text = "Send All (Ctrl + Space), New (Ctrl + N), Clear (Ctrl + L)";
        label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lblCharCount
        // 
        lblCharCount.Anchor = System.Windows.Forms.AnchorStyles.None;
        lblCharCount.AutoSize = true;
        lblCharCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        lblCharCount.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        lblCharCount.Location = new System.Drawing.Point(1248, 12);
        lblCharCount.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        lblCharCount.Name = "lblCharCount";
        lblCharCount.Size = new System.Drawing.Size(14, 15);
        lblCharCount.TabIndex = 100004;
        lblCharCount.Text = "0";
        lblCharCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // buttonMoreOptions
        // 
        buttonMoreOptions.Anchor = System.Windows.Forms.AnchorStyles.None;
        buttonMoreOptions.BackColor = System.Drawing.Color.FromArgb(62, 62, 64);
        buttonMoreOptions.Enabled = false;
        buttonMoreOptions.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 80, 82);
        buttonMoreOptions.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(40, 40, 42);
        buttonMoreOptions.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(72, 72, 74);
        buttonMoreOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        buttonMoreOptions.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
        buttonMoreOptions.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        buttonMoreOptions.Location = new System.Drawing.Point(1274, 7);
        buttonMoreOptions.Margin = new System.Windows.Forms.Padding(6);
        buttonMoreOptions.Name = "buttonMoreOptions";
        buttonMoreOptions.Size = new System.Drawing.Size(28, 26);
        buttonMoreOptions.TabIndex = 100003;
        buttonMoreOptions.TabStop = false;
        buttonMoreOptions.Text = "⋮";
        buttonMoreOptions.UseVisualStyleBackColor = false;
        buttonMoreOptions.Click += new System.EventHandler(buttonMoreOptions_Click);
        // 
        // verticalTabControl
        // 
        verticalTabControl.AccentColor = System.Drawing.Color.FromArgb(0, 122, 204);
        verticalTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
        verticalTabControl.BorderColor = System.Drawing.Color.FromArgb(45, 45, 48);
        verticalTabControl.Controls.Add(tabPage1);
        verticalTabControl.Controls.Add(tabPage2);
        verticalTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        verticalTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
        verticalTabControl.Font = new System.Drawing.Font("Segoe UI", 9F);
        verticalTabControl.HoverTabColor = System.Drawing.Color.FromArgb(60, 60, 65);
        verticalTabControl.ItemSize = new System.Drawing.Size(90, 28);
        verticalTabControl.Location = new System.Drawing.Point(4, 44);
        verticalTabControl.Multiline = true;
        verticalTabControl.Name = "verticalTabControl";
        verticalTabControl.Padding = new System.Drawing.Point(0, 0);
        verticalTabControl.SelectedIndex = 0;
        verticalTabControl.SelectedTabColor = System.Drawing.Color.FromArgb(37, 37, 38);
        verticalTabControl.SelectedTabTextColor = System.Drawing.Color.White;
        verticalTabControl.Size = new System.Drawing.Size(1302, 408);
        verticalTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
        verticalTabControl.TabBackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        verticalTabControl.TabBackgroundColor = System.Drawing.Color.FromArgb(30, 30, 30);
        verticalTabControl.TabIndex = 9999;
        verticalTabControl.TabStop = false;
        verticalTabControl.TabTextColor = System.Drawing.Color.FromArgb(200, 200, 200);
        // 
        // tabPage1
        // 
        tabPage1.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
        tabPage1.Controls.Add(richTextBoxChat);
        tabPage1.Location = new System.Drawing.Point(32, 4);
        tabPage1.Margin = new System.Windows.Forms.Padding(0);
        tabPage1.Name = "tabPage1";
        tabPage1.Padding = new System.Windows.Forms.Padding(1);
        tabPage1.Size = new System.Drawing.Size(1266, 400);
        tabPage1.TabIndex = 0;
        tabPage1.Text = "Chat";
        // 
        // richTextBoxChat
        // 
        richTextBoxChat.AttachmentPasteHandler = null;
        richTextBoxChat.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
        richTextBoxChat.BorderStyle = System.Windows.Forms.BorderStyle.None;
        richTextBoxChat.Dock = System.Windows.Forms.DockStyle.Fill;
        richTextBoxChat.Font = new System.Drawing.Font("Segoe UI", 10F);
        richTextBoxChat.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        richTextBoxChat.Location = new System.Drawing.Point(1, 1);
        richTextBoxChat.Name = "richTextBoxChat";
        richTextBoxChat.Size = new System.Drawing.Size(1264, 398);
        richTextBoxChat.TabIndex = 0;
        richTextBoxChat.Text = "";
        // 
        // tabPage2
        // 
        tabPage2.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
        tabPage2.Controls.Add(richTextBoxInstruction);
        tabPage2.Location = new System.Drawing.Point(32, 4);
        tabPage2.Margin = new System.Windows.Forms.Padding(0);
        tabPage2.Name = "tabPage2";
        tabPage2.Padding = new System.Windows.Forms.Padding(1);
        tabPage2.Size = new System.Drawing.Size(1266, 400);
        tabPage2.TabIndex = 1;
        tabPage2.Text = "Instruction";
        // 
        // richTextBoxInstruction
        // 
        richTextBoxInstruction.AttachmentPasteHandler = null;
        richTextBoxInstruction.BackColor = System.Drawing.Color.FromArgb(10, 100, 70);
        richTextBoxInstruction.BorderStyle = System.Windows.Forms.BorderStyle.None;
        richTextBoxInstruction.Dock = System.Windows.Forms.DockStyle.Fill;
        richTextBoxInstruction.Font = new System.Drawing.Font("Segoe UI", 10F);
        richTextBoxInstruction.ForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
        richTextBoxInstruction.Location = new System.Drawing.Point(1, 1);
        richTextBoxInstruction.Name = "richTextBoxInstruction";
        richTextBoxInstruction.Size = new System.Drawing.Size(1264, 398);
        richTextBoxInstruction.TabIndex = 1;
        richTextBoxInstruction.Text = "";
        // 
        // chromeMenuStrip
        // 
        chromeMenuStrip.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        chromeMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { downloadLastChatFilesStripMenuItem, downloadAllCodeFilesToolStripMenuItem, newIncognitoWindowToolStripMenuItem, toolStripSeparator2, historyToolStripMenuItem, downloadsToolStripMenuItem, bookmarksToolStripMenuItem, toolStripSeparator3, zoomToolStripMenuItem, printToolStripMenuItem, findToolStripMenuItem, toolStripSeparator4, settingsToolStripMenuItem, helpToolStripMenuItem });
        chromeMenuStrip.Name = "chromeMenuStrip";
        chromeMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
        chromeMenuStrip.ShowImageMargin = false;
        chromeMenuStrip.Size = new System.Drawing.Size(248, 264);
        // 
        // downloadLastChatFilesStripMenuItem
        // 
        downloadLastChatFilesStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        downloadLastChatFilesStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        downloadLastChatFilesStripMenuItem.Name = "downloadLastChatFilesStripMenuItem";
        downloadLastChatFilesStripMenuItem.ShortcutKeyDisplayString = "";
        downloadLastChatFilesStripMenuItem.Size = new System.Drawing.Size(247, 22);
        downloadLastChatFilesStripMenuItem.Text = "Download Code Files";
        // 
        // downloadAllCodeFilesToolStripMenuItem
        // 
        downloadAllCodeFilesToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        downloadAllCodeFilesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        downloadAllCodeFilesToolStripMenuItem.Name = "downloadAllCodeFilesToolStripMenuItem";
        downloadAllCodeFilesToolStripMenuItem.ShortcutKeyDisplayString = "";
        downloadAllCodeFilesToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        downloadAllCodeFilesToolStripMenuItem.Text = "Download All Code Files";
        // 
        // newIncognitoWindowToolStripMenuItem
        // 
        newIncognitoWindowToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        newIncognitoWindowToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        newIncognitoWindowToolStripMenuItem.Name = "newIncognitoWindowToolStripMenuItem";
        newIncognitoWindowToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Shift+N";
        newIncognitoWindowToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        newIncognitoWindowToolStripMenuItem.Text = "New incognito window";
        newIncognitoWindowToolStripMenuItem.Visible = false;
        // 
        // toolStripSeparator2
        // 
        toolStripSeparator2.BackColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator2.ForeColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator2.Name = "toolStripSeparator2";
        toolStripSeparator2.Size = new System.Drawing.Size(244, 6);
        toolStripSeparator2.Visible = false;
        // 
        // historyToolStripMenuItem
        // 
        historyToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        historyToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        historyToolStripMenuItem.Name = "historyToolStripMenuItem";
        historyToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        historyToolStripMenuItem.Text = "History";
        historyToolStripMenuItem.Visible = false;
        // 
        // downloadsToolStripMenuItem
        // 
        downloadsToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        downloadsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        downloadsToolStripMenuItem.Name = "downloadsToolStripMenuItem";
        downloadsToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+J";
        downloadsToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        downloadsToolStripMenuItem.Text = "Downloads";
        downloadsToolStripMenuItem.Visible = false;
        // 
        // bookmarksToolStripMenuItem
        // 
        bookmarksToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        bookmarksToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        bookmarksToolStripMenuItem.Name = "bookmarksToolStripMenuItem";
        bookmarksToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        bookmarksToolStripMenuItem.Text = "Bookmarks and lists";
        bookmarksToolStripMenuItem.Visible = false;
        // 
        // toolStripSeparator3
        // 
        toolStripSeparator3.BackColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator3.ForeColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator3.Name = "toolStripSeparator3";
        toolStripSeparator3.Size = new System.Drawing.Size(244, 6);
        toolStripSeparator3.Visible = false;
        // 
        // zoomToolStripMenuItem
        // 
        zoomToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        zoomToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
        zoomToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        zoomToolStripMenuItem.Text = "Zoom";
        zoomToolStripMenuItem.Visible = false;
        // 
        // printToolStripMenuItem
        // 
        printToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        printToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        printToolStripMenuItem.Name = "printToolStripMenuItem";
        printToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+P";
        printToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        printToolStripMenuItem.Text = "Print...";
        printToolStripMenuItem.Visible = false;
        // 
        // findToolStripMenuItem
        // 
        findToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        findToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        findToolStripMenuItem.Name = "findToolStripMenuItem";
        findToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+F";
        findToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        findToolStripMenuItem.Text = "Find and replace...";
        findToolStripMenuItem.Visible = false;
        // 
        // toolStripSeparator4
        // 
        toolStripSeparator4.BackColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator4.ForeColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator4.Name = "toolStripSeparator4";
        toolStripSeparator4.Size = new System.Drawing.Size(244, 6);
        toolStripSeparator4.Visible = false;
        // 
        // settingsToolStripMenuItem
        // 
        settingsToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        settingsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
        settingsToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        settingsToolStripMenuItem.Text = "Settings";
        settingsToolStripMenuItem.Visible = false;
        // 
        // helpToolStripMenuItem
        // 
        helpToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        helpToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        helpToolStripMenuItem.Size = new System.Drawing.Size(247, 22);
        helpToolStripMenuItem.Text = "Help";
        helpToolStripMenuItem.Visible = false;
        // 
        // attachContextMenuStrip
        // 
        attachContextMenuStrip.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        attachContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { attachFolderToolStripMenuItem, attachFileToolStripMenuItem, toolStripSeparator1 });
        attachContextMenuStrip.Name = "chromeMenuStrip";
        attachContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
        attachContextMenuStrip.ShowImageMargin = false;
        attachContextMenuStrip.Size = new System.Drawing.Size(126, 54);
        // 
        // attachFolderToolStripMenuItem
        // 
        attachFolderToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        attachFolderToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        attachFolderToolStripMenuItem.Name = "attachFolderToolStripMenuItem";
        attachFolderToolStripMenuItem.ShortcutKeyDisplayString = "";
        attachFolderToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
        attachFolderToolStripMenuItem.Text = "Attach Folders";
        attachFolderToolStripMenuItem.Click += new System.EventHandler(attachFolderToolStripMenuItem_Click);
        // 
        // attachFileToolStripMenuItem
        // 
        attachFileToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        attachFileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
        attachFileToolStripMenuItem.Name = "attachFileToolStripMenuItem";
        attachFileToolStripMenuItem.ShortcutKeyDisplayString = "";
        attachFileToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
        attachFileToolStripMenuItem.Text = "Attach Files";
        // 
        // toolStripSeparator1
        // 
        toolStripSeparator1.BackColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator1.ForeColor = System.Drawing.Color.FromArgb(63, 63, 70);
        toolStripSeparator1.Name = "toolStripSeparator1";
        toolStripSeparator1.Size = new System.Drawing.Size(122, 6);
        toolStripSeparator1.Visible = false;
        // 
        // ChatPromptContent
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
        ClientSize = new System.Drawing.Size(1310, 456);
        Controls.Add(tableLayoutPanel1);
        Font = new System.Drawing.Font("Segoe UI", 9F);
        Name = "ChatPromptContent";
        Text = "ChatPromptContent";
        Shown += new System.EventHandler(ChatPromptContent_Shown);
        tableLayoutPanel1.ResumeLayout(false);
        topLayoutPanel.ResumeLayout(false);
        topLayoutPanel.PerformLayout();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        verticalTabControl.ResumeLayout(false);
        tabPage1.ResumeLayout(false);
        tabPage2.ResumeLayout(false);
        chromeMenuStrip.ResumeLayout(false);
        attachContextMenuStrip.ResumeLayout(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// Owns toolTip1 and both context menus, which Dispose releases through it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel topLayoutPanel;
    private StylishTabControl verticalTabControl;
    private TabPage tabPage1;
    private PlainTextRichTextBox richTextBoxChat;
    private ToolTip toolTip1;
    private FlowLayoutPanel flowLayoutPanel1;
    private StylishButton stylishButtonNewChat;
    private StylishButton stylishButtonToggleChat;
    private StylishButton stylishButtonClear;
    private StylishToggleButton stylishToggleButtonToggleClear;
    private StylishToggleButton stylishToggleButtonInstruction;
    private StylishButton stylishButtonInstructionDropdown;
    private TabPage tabPage2;
    private PlainTextRichTextBox richTextBoxInstruction;
    private StylishToggleButton channelSwitchCheckBox;
    private Button buttonFullScreen;
    private StylishButton stylishButtonCompact;
    private Button buttonZoomMinus;
    private Button buttonZoomPlus;
    private StylishButton stylishButtonTop;
    private Label label1;
    private Label lblCharCount;
    private StylishButton stylishButtonSendAll;
    private StylishButton stylishButtonSendAllDropdown;
    private StylishButton stylishButtonReset;
    private Button buttonMoreOptions;
    private ContextMenuStrip chromeMenuStrip;
    private ToolStripMenuItem downloadLastChatFilesStripMenuItem;
    private ToolStripMenuItem downloadAllCodeFilesToolStripMenuItem;
    private ToolStripMenuItem newIncognitoWindowToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem historyToolStripMenuItem;
    private ToolStripMenuItem downloadsToolStripMenuItem;
    private ToolStripMenuItem bookmarksToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem zoomToolStripMenuItem;
    private ToolStripMenuItem printToolStripMenuItem;
    private ToolStripMenuItem findToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem settingsToolStripMenuItem;
    private ToolStripMenuItem helpToolStripMenuItem;
    private StylishButton stylishButtonAttach;
    private ContextMenuStrip attachContextMenuStrip;
    private ToolStripMenuItem attachFolderToolStripMenuItem;
    private ToolStripMenuItem attachFileToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private Label label2;


    /// <summary>
    /// WaitAsync(0) tries to take the slot without waiting. When a send is already running it is
    /// cancelled and this click waits its turn, so a second Ctrl+Enter replaces the first send
    /// instead of running beside it.
    /// </summary>
    private async void stylishButtonSendAll_Click(object sender, EventArgs e)
    {
        if (!await _chatSentLock.WaitAsync(0))
        {
            // A send is still running: cancel it, then wait for it to end
            _chatSentCts?.Cancel();
            await _chatSentLock.WaitAsync();
        }

        try
        {
            // Cancels and disposes the previous source, which has already finished or been
            // cancelled, and gives this send a fresh token.
            _chatSentCts?.Cancel();
            _chatSentCts?.Dispose();
            _chatSentCts = new CancellationTokenSource();
            var token = _chatSentCts.Token;

            string chatText = richTextBoxChat.Text;
            // The dropdown's visibility mirrors the instruction toggle, so the instruction is
            // prepended with no separator, e.g. "Be brief." and "Hi" give "Be brief.Hi".
            if (stylishButtonInstructionDropdown.Visible)
            {
                chatText = richTextBoxInstruction.Text + chatText;
            }

            // A list snapshot, so tabs opened or closed during the awaits below do not change the
            // set being sent to.
            var openForms = Application.OpenForms.OfType<WebContent>().ToList();

            bool sentTriggered = false;
            // The three fixed ids reject empty text up front; a user-defined model goes straight
            // to the trigger queue without that check.
            if (SelectedSendModel == null || SelectedSendModel.Id == "SEND_ALL_FIXED")
            {
                if (string.IsNullOrEmpty(chatText))
                {
                    DarkMessageBox.Show(this, "The chat is not sent to any browser. Please ensure send content is not empty.", "Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Returning inside try still runs the finally block, so the slot is released.
                    return;
                }

                foreach (WebContent webContent in openForms)
                {
                    // Checked before each tab so a cancel from a newer click stops the loop
                    // between tabs.
                    token.ThrowIfCancellationRequested();
                    if (await webContent.SendAll(chatText, channelSwitchCheckBox.Checked, token))
                        sentTriggered = true;
                }
            }
            else if (SelectedSendModel.Id == "SEND_NEW_FIXED")
            {
                if (string.IsNullOrEmpty(chatText))
                {
                    DarkMessageBox.Show(this, "The chat is not sent to any browser. Please ensure send content is not empty.", "Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // A copy of the model with a fixed queue: the "2.New Chat" scripts on ChatSent
                // with delay 0, then the "1.Send All" scripts on NavigationCompleted with delay 2,
                // so the text goes into the fresh chat.
                var sendModel = new SendModel();
                sendModel.Id = SelectedSendModel.Id;
                sendModel.Name = SelectedSendModel.Name;
                sendModel.Description = SelectedSendModel.Description;
                sendModel.TriggerEvent = new List<SendEvent>()
                {
                    new SendEvent() {Delay = 0, EventName = "ChatSent", FilePath = Path.Combine("CustomScripts", "2.New Chat")},
                    new SendEvent() {Delay = 2, EventName = "NavigationCompleted", FilePath = Path.Combine("CustomScripts", "1.Send All")}
                };
                if (await ProcessChatTriggerAsync(sendModel, channelSwitchCheckBox.Checked, chatText,
                        openForms, token))
                    sentTriggered = true;
            }
            else if (SelectedSendModel.Id == "SEND_FULL_FIXED")
            {
                if (string.IsNullOrEmpty(chatText))
                {
                    DarkMessageBox.Show(this, "The chat is not sent to any browser. Please ensure send content is not empty.", "Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Same as the New path with a third step that runs the "3.Toggle Chat" scripts on
                // a later NavigationCompleted with delay 5.
                var sendModel = new SendModel();
                sendModel.Id = SelectedSendModel.Id;
                sendModel.Name = SelectedSendModel.Name;
                sendModel.Description = SelectedSendModel.Description;
                sendModel.TriggerEvent = new List<SendEvent>()
                {
                    new SendEvent() {Delay = 0, EventName = "ChatSent", FilePath = Path.Combine("CustomScripts", "2.New Chat")},
                    new SendEvent() {Delay = 2, EventName = "NavigationCompleted", FilePath = Path.Combine("CustomScripts", "1.Send All")},
                    new SendEvent() {Delay = 5, EventName = "NavigationCompleted", FilePath = Path.Combine("CustomScripts", "3.Toggle Chat")}
                };
                if (await ProcessChatTriggerAsync(sendModel, channelSwitchCheckBox.Checked, chatText,
                        openForms, token))
                    sentTriggered = true;
            }
            else
            {
                if (await ProcessChatTriggerAsync(SelectedSendModel, channelSwitchCheckBox.Checked, chatText, openForms, token))
                    sentTriggered = true;
            }

            // Reached when no tab accepted the chat; the text is kept so the user can correct the
            // tab settings and send again.
            if (!sentTriggered)
            {
                DarkMessageBox.Show(this, "The chat is not sent to any browser. Please ensure CHAT ON is enabled and that your paired color correctly matches at least one browser", "Information", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Clearing happens only after at least one tab accepted the chat.
            if (stylishToggleButtonToggleClear.Checked)
            {
                richTextBoxChat.Text = string.Empty;
            }
        }
        catch (OperationCanceledException)
        {
            Debug.WriteLine("Send operation was cancelled by user");
        }
        catch (InvalidOperationException ex)
        {
            Debug.WriteLine("Error in stylishButtonSendAll_Click: " + ex.Message);
        }
        catch (Exception ex)
        {
            Debug.WriteLine("Error in stylishButtonSendAll_Click: " + ex.Message);
            DarkMessageBox.Show(this, $"An error occurred while sending: {ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Released on every path, including early returns and exceptions; this lets a click
            // waiting in the cancel branch go ahead.
            _chatSentLock.Release();
        }
    }

    /// <summary>
    /// Returns true when a tab accepted the chat, or when the queue starts with a Start event. Data
    /// carries the chat under "Text" with "Url" and "Message" set to null.
    /// </summary>
    public async Task<bool> ProcessChatTriggerAsync(SendModel selectedSendModel, bool channelSwitchChecked, string chatText, IEnumerable<WebContent> webContents, CancellationToken token)
    {
        bool sentTriggered = false;
        var processSetup = new TriggerEventProcessModel()
        {
            channelSwitch = channelSwitchChecked,
            ProcessQueue = new Queue<SendEvent>(selectedSendModel?.TriggerEvent ?? Enumerable.Empty<SendEvent>())
        };
        // Events at Start run with no browser; the others are sent only through a tab that takes the chat
        if (processSetup.ProcessQueue.FirstOrDefault()?.EventName == "Start") sentTriggered = true;
        processSetup.Data["Text"] = chatText;
        processSetup.Data["Url"] = null;
        processSetup.Data["Message"] = null;

        // One processor with a null argument handles the Start events once for all tabs, before
        // any tab is called.
        var eventProcessor = new EventProcessor(null);
        await eventProcessor.ProcessSpecificEvents(processSetup, "Start", token);
        foreach (WebContent webContent in webContents)
        {
            token.ThrowIfCancellationRequested();
            // Each tab gets its own Data dictionary and queue built from the setup as it stands
            // after the Start pass, so one tab working through its queue leaves the others'
            // untouched; the SendEvent objects themselves are shared.
            var processClone = new TriggerEventProcessModel()
            {
                channelSwitch = processSetup.channelSwitch,
                Data = new Dictionary<string, string>(processSetup.Data),
                ProcessQueue = new Queue<SendEvent>(processSetup.ProcessQueue)
            };
            
            if (await webContent.ChatSent(processClone, chatText, token))
                sentTriggered = true;
        }

        return sentTriggered;
    }

    /// <summary>
    /// Loads the "2.New Chat" scripts once, then runs each on every tab whose chat flag is on and
    /// whose channel switch matches. ChatAPIContent panes passing the same two checks are refreshed
    /// instead.
    /// </summary>
    private void stylishButtonNewChat_Click(object sender, EventArgs e)
    {
        var openForms = Application.OpenForms.OfType<WebContent>();
        if (openForms == null) return;
        var triggerEvents = ExternalJavaScript.GetAllExternalJavaScripts(Path.Combine(customScriptDir, "2.New Chat"));
        foreach (WebContent webContent in openForms)
        {
            if (!webContent.IsChatChecked) continue;
            if (webContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) continue;
            var webView2 = webContent.WebView2;
            foreach (var triggerEvent in triggerEvents)
            {
                var js = triggerEvent.Script;
                // Wrapping each script in an immediately invoked function keeps its top-level
                // declarations out of the page's global scope and lets it use return. The call is
                // not awaited, so the loop moves on at once.
                webView2.CoreWebView2.ExecuteScriptAsync(
                    $"(function() {{{js}}})();"
                );
            }
        }

        Application.OpenForms
            .OfType<ChatAPIContent>()
            .ToList()
            .ForEach(dockContent =>
            {
                if (!dockContent.IsChatChecked) return;
                if (dockContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) return;
                dockContent.RefreshWebView();
            });
    }

    /// <summary>
    /// Same filtering as the New button but with the "3.Toggle Chat" scripts; matching
    /// ChatAPIContent panes flip their bottom panel visibility instead.
    /// </summary>
    private void stylishButtonToggleChat_Click(object sender, EventArgs e)
    {
        var openForms = Application.OpenForms.OfType<WebContent>();
        if (openForms == null) return;
        var triggerEvents = ExternalJavaScript.GetAllExternalJavaScripts(Path.Combine(customScriptDir, "3.Toggle Chat"));
        foreach (WebContent webContent in openForms)
        {
            if (!webContent.IsChatChecked) continue;
            if (webContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) continue;
            var webView2 = webContent.WebView2;
            foreach (var triggerEvent in triggerEvents)
            {
                var js = triggerEvent.Script;
                webView2.CoreWebView2.ExecuteScriptAsync(
                    $"(function() {{{js}}})();"
                );
            }
        }

        Application.OpenForms
            .OfType<ChatAPIContent>()
            .ToList()
            .ForEach(dockContent =>
            {
                if (!dockContent.IsChatChecked) return;
                if (dockContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) return;
                dockContent.BottomPanelVisible = !dockContent.BottomPanelVisible;
            });
    }

    /// <summary>
    /// Clears only the box on the selected tab, so Ctrl+L on the Chat tab leaves the instruction
    /// text.
    /// </summary>
    private void stylishButton4_Click(object sender, EventArgs e)
    {
        var selectedPage = verticalTabControl.SelectedTab;
        if (selectedPage != null)
        {
            if (selectedPage == tabPage1)
                richTextBoxChat.Text = string.Empty;
            else if (selectedPage == tabPage2)
                richTextBoxInstruction.Text = string.Empty;
        }
    }

    private void ChatPromptContent_Shown(object sender, EventArgs e)
    {
        richTextBoxChat.Focus();
    }

    /// <summary>
    /// Modeless, owned by this window, and given the instruction box itself so it can change that
    /// text directly.
    /// </summary>
    private void stylishButtonInstructionDropdown_Click(object sender, EventArgs e)
    {
        var manageInstructionForm = new ManageInstructionForm(richTextBoxInstruction);
        manageInstructionForm.Show(this);
    }

    /// <summary>
    /// Checked shows the dropdown, the instruction tab and a green border; unchecked hides them.
    /// The dropdown's Visible flag set here is what the send handler reads to decide whether to
    /// prepend the instruction.
    /// </summary>
    private void stylishToggleButtonInstruction_CheckedChanged(object sender, EventArgs e)
    {
        stylishButtonInstructionDropdown.Visible = stylishToggleButtonInstruction.Checked;
        if (stylishButtonInstructionDropdown.Visible)
        {
            stylishToggleButtonInstruction.BorderColor = Color.FromArgb(16, 185, 129);
            verticalTabControl.ShowTab(1);
            richTextBoxChat.Focus();
        }
        else
        {
            stylishToggleButtonInstruction.BorderColor = Color.FromArgb(200, 200, 200);
            verticalTabControl.HideTab(1);
            richTextBoxInstruction.Focus();
        }
    }

    /// <summary>
    /// Moves focus back from the clicked button to the text boxes, where the shortcut events are
    /// raised.
    /// </summary>
    private void buttonFullScreen_Click(object sender, EventArgs e)
    {
        FullScreenHelper.ToggleFullScreen(this);
        richTextBoxChat.Focus();
        richTextBoxInstruction.Focus();
    }

    private void channelSwitchCheckBox_Click(object sender, EventArgs e)
    {
        richTextBoxChat.Focus();
        richTextBoxInstruction.Focus();
    }

    /// <summary>
    /// Finds the main form that hosts the dock panel and asks it to switch the document style.
    /// </summary>
    private void stylishButtonCompact_Click(object sender, EventArgs e)
    {
        (DockPanel.FindForm() as MainForm).SetDocumentStyle(null, null);
    }

    /// <summary>
    /// Steps the zoom of each matching tab by 0.1, e.g. 1.0 to 0.9, with no lower bound applied
    /// here.
    /// </summary>
    private void buttonZoomMinus_Click(object sender, EventArgs e)
    {
        var openForms = Application.OpenForms.OfType<WebContent>();
        if (openForms == null) return;
        foreach (WebContent webContent in openForms)
        {
            if (!webContent.IsChatChecked) continue;
            if (webContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) continue;
            webContent.WebView2.ZoomFactor -= 0.1;
        }
    }

    private void buttonZoomPlus_Click(object sender, EventArgs e)
    {
        var openForms = Application.OpenForms.OfType<WebContent>();
        if (openForms == null) return;
        foreach (WebContent webContent in openForms)
        {
            if (!webContent.IsChatChecked) continue;
            if (webContent.IsChannelSwitchChecked != channelSwitchCheckBox.Checked) continue;
            webContent.WebView2.ZoomFactor += 0.1;
        }
    }

    /// <summary>
    /// Reuses the main form's Always On Top menu handler so the button and the menu share one
    /// state.
    /// </summary>
    private void stylishButtonTop_Click(object sender, EventArgs e)
    {
        (DockPanel.FindForm() as MainForm).alwaysOnTopToolStripMenuItem_Click(null, null);
    }

    /// <summary>
    /// Modal; on OK the chosen model becomes current, its name becomes the default label and the
    /// button is restyled. Cancel leaves everything as it was.
    /// </summary>
    private void stylishButtonSendAllDropdown_Click(object sender, EventArgs e)
    {
        var manageSendForm = new ManageSendForm(_defaultSend);
        if (manageSendForm.ShowDialog(this) == DialogResult.OK)
        {
            SelectedSendModel = manageSendForm.SelectedSend;
            _defaultSend = SelectedSendModel.Name;
            ApplySendAll(manageSendForm.SelectedSend);
        }
    }

    /// <summary>
    /// The label comes from the model name, or _defaultSend when there is no model. Colours are
    /// compared by ARGB components because Color equality also compares the name and known-colour
    /// state, so a named colour with the same ARGB still counts as default.
    /// </summary>
    private void ApplySendAll(SendModel sendModel)
    {
        if (sendModel != null)
        {
            stylishButtonSendAll.Text = sendModel.Name;
        }
        else
        {
            stylishButtonSendAll.Text = _defaultSend;
        }

        var defaultColor = Color.FromArgb(0, 122, 204);
        Color? modelColor = sendModel?.Color;

        bool isDefaultColor = !modelColor.HasValue ||
                            (modelColor.Value.A == defaultColor.A &&
                             modelColor.Value.R == defaultColor.R &&
                             modelColor.Value.G == defaultColor.G &&
                             modelColor.Value.B == defaultColor.B);

        // The default blue uses fixed shades for pressed, hover and border; any other colour
        // derives them below.
        if (isDefaultColor)
        {
            stylishButtonSendAll.NormalBackColor = defaultColor;
            stylishButtonSendAll.PressedBackColor = Color.FromArgb(0, 103, 173);
            stylishButtonSendAll.HoverBackColor = Color.FromArgb(28, 151, 234);
            stylishButtonSendAll.BorderColor = Color.FromArgb(0, 99, 179);

            stylishButtonSendAllDropdown.NormalBackColor = defaultColor;
            stylishButtonSendAllDropdown.PressedBackColor = Color.FromArgb(0, 103, 173);
            stylishButtonSendAllDropdown.HoverBackColor = Color.FromArgb(28, 151, 234);
            stylishButtonSendAllDropdown.BorderColor = Color.FromArgb(0, 99, 179);
        }
        else
        {
            Color baseColor = modelColor.Value;
            stylishButtonSendAll.NormalBackColor = baseColor;
            stylishButtonSendAll.PressedBackColor = DarkenColor(baseColor, 0.15f);
            stylishButtonSendAll.HoverBackColor = LightenColor(baseColor, 0.15f);
            stylishButtonSendAll.BorderColor = DarkenColor(baseColor, 0.12f);

            stylishButtonSendAllDropdown.NormalBackColor = baseColor;
            stylishButtonSendAllDropdown.PressedBackColor = DarkenColor(baseColor, 0.15f);
            stylishButtonSendAllDropdown.HoverBackColor = LightenColor(baseColor, 0.15f);
            stylishButtonSendAllDropdown.BorderColor = DarkenColor(baseColor, 0.12f);
        }
    }

    /// <summary>
    /// Scales each channel by 1 - factor and truncates, keeping alpha, e.g. red 200 with 0.15 gives
    /// 170.
    /// </summary>
    private Color DarkenColor(Color color, float factor)
    {
        return Color.FromArgb(color.A,
            (int)Math.Max(0, color.R * (1 - factor)),
            (int)Math.Max(0, color.G * (1 - factor)),
            (int)Math.Max(0, color.B * (1 - factor)));
    }

    /// <summary>
    /// Moves each channel toward 255 by the factor of the remaining distance, e.g. red 100 with
    /// 0.15 gives 100 + 155 * 0.15 = 123.25, truncated to 123.
    /// </summary>
    private Color LightenColor(Color color, float factor)
    {
        return Color.FromArgb(color.A,
            (int)Math.Min(255, color.R + (255 - color.R) * factor),
            (int)Math.Min(255, color.G + (255 - color.G) * factor),
            (int)Math.Min(255, color.B + (255 - color.B) * factor));
    }

    /// <summary>
    /// Clears both boxes and unchecks the instruction toggle, whose handler then hides the
    /// instruction tab; the send mode and the other toggles are kept.
    /// </summary>
    private void stylishButtonReset_Click(object sender, EventArgs e)
    {
        richTextBoxChat.Text = string.Empty;
        richTextBoxInstruction.Text = string.Empty;
        stylishToggleButtonInstruction.Checked = false;
    }

    /// <summary>
    /// Opens the menu in screen coordinates, 220 px left of the button and 10 px below its bottom
    /// edge.
    /// </summary>
    private void buttonMoreOptions_Click(object sender, EventArgs e)
    {
        var button = (Button)sender;
        var location = button.PointToScreen(new Point(-220, button.Height + 10));
        chromeMenuStrip.Show(location);
    }

    /// <summary>
    /// Initialize runs on every call so the form targets this chat box and channel. A real click
    /// (non-null e) hides a visible form, while the paste and drop paths pass null so the form only
    /// ever opens.
    /// </summary>
    private void stylishButtonAttach_Click(object sender, EventArgs e)
    {
        var attachmentsForm = AttachmentsForm.Instance;
        attachmentsForm.Initialize(richTextBoxChat, IsChannelSwitchChecked);
        if (!attachmentsForm.Visible)
        {
            attachmentsForm.Show(this);
        }
        else if (e != null)
        {
            attachmentsForm.Hide();
        }
    }

    /// <summary>
    /// The picked folder is added to AttachFolders only when that exact path string is not already
    /// in the list; the form is shown without calling Initialize here.
    /// </summary>
    private void attachFolderToolStripMenuItem_Click(object sender, EventArgs e)
    {
        using (var folderBrowser = new FolderBrowserDialog())
        {
            folderBrowser.Description = "Select Folder to Attach";
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                var attachmentsForm = AttachmentsForm.Instance;
                attachmentsForm.Show(this);
                var paths = attachmentsForm.AttachFolders;
                if (!paths.Contains(folderBrowser.SelectedPath))
                {
                    paths.Add(folderBrowser.SelectedPath);
                }
            }
        }
    }

    /// <summary>
    /// Releases the designer-owned components before the base class disposes the window.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
