using MultiDocWebView.UI.Components;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView
{
    partial class WebContent
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebContent));
            contextMenuTabPage = new ContextMenuStrip(components);
            newToolStripMenuItem = new ToolStripMenuItem();
            duplicateToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            menuItemClose = new ToolStripMenuItem();
            menuItemCloseAllButThisOne = new ToolStripMenuItem();
            closeTabsToTheRightToolStripMenuItem = new ToolStripMenuItem();
            toolTip = new ToolTip(components);
            buttonFullScreen = new Button();
            buttonBack = new Button();
            buttonForward = new Button();
            buttonHome = new Button();
            buttonBookmark = new Button();
            buttonProfile = new Button();
            buttonRefresh = new Button();
            buttonMoreOptions = new Button();
            channelSwitchCheckBox = new StylishToggleButton();
            comboBoxUrl = new UrlComboBox();
            chatToggleButton = new StylishToggleButton();
            chromeMenuStrip = new ContextMenuStrip(components);
            downloadLastChatFilesStripMenuItem = new ToolStripMenuItem();
            downloadAllCodeFilesToolStripMenuItem = new ToolStripMenuItem();
            newIncognitoWindowToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            historyToolStripMenuItem = new ToolStripMenuItem();
            downloadsToolStripMenuItem = new ToolStripMenuItem();
            bookmarksToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            zoomToolStripMenuItem = new ToolStripMenuItem();
            printToolStripMenuItem = new ToolStripMenuItem();
            findToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            settingsToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            ToptableLayoutPanel = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            panel1 = new Panel();
            contextMenuStripBookmark = new ContextMenuStrip(components);
            toolStripMenuItem1 = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripMenuItem4 = new ToolStripMenuItem();
            toolStripMenuItem5 = new ToolStripMenuItem();
            toolStripMenuItem6 = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            toolStripMenuItem7 = new ToolStripMenuItem();
            toolStripMenuItem8 = new ToolStripMenuItem();
            toolStripMenuItem9 = new ToolStripMenuItem();
            toolStripSeparator7 = new ToolStripSeparator();
            toolStripMenuItem10 = new ToolStripMenuItem();
            toolStripMenuItem11 = new ToolStripMenuItem();
            contextMenuTabPage.SuspendLayout();
            chromeMenuStrip.SuspendLayout();
            ToptableLayoutPanel.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            contextMenuStripBookmark.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuTabPage
            // 
            contextMenuTabPage.Items.AddRange(new ToolStripItem[] { newToolStripMenuItem, duplicateToolStripMenuItem, toolStripSeparator1, menuItemClose, menuItemCloseAllButThisOne, closeTabsToTheRightToolStripMenuItem });
            contextMenuTabPage.Name = "contextMenuTabPage";
            contextMenuTabPage.RenderMode = ToolStripRenderMode.Professional;
            contextMenuTabPage.ShowImageMargin = false;
            contextMenuTabPage.Size = new Size(171, 120);
            // 
            // newToolStripMenuItem
            // 
            newToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            newToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            newToolStripMenuItem.Name = "newToolStripMenuItem";
            newToolStripMenuItem.Size = new Size(170, 22);
            newToolStripMenuItem.Text = "New Tab";
            // 
            // duplicateToolStripMenuItem
            // 
            duplicateToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            duplicateToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            duplicateToolStripMenuItem.Size = new Size(170, 22);
            duplicateToolStripMenuItem.Text = "Duplicate Tab";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator1.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(167, 6);
            // 
            // menuItemClose
            // 
            menuItemClose.BackColor = Color.FromArgb(45, 45, 48);
            menuItemClose.ForeColor = Color.FromArgb(220, 220, 220);
            menuItemClose.Name = "menuItemClose";
            menuItemClose.Size = new Size(170, 22);
            menuItemClose.Text = "Close Tab";
            // 
            // menuItemCloseAllButThisOne
            // 
            menuItemCloseAllButThisOne.BackColor = Color.FromArgb(45, 45, 48);
            menuItemCloseAllButThisOne.ForeColor = Color.FromArgb(220, 220, 220);
            menuItemCloseAllButThisOne.Name = "menuItemCloseAllButThisOne";
            menuItemCloseAllButThisOne.Size = new Size(170, 22);
            menuItemCloseAllButThisOne.Text = "Close Other Tabs";
            // 
            // closeTabsToTheRightToolStripMenuItem
            // 
            closeTabsToTheRightToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            closeTabsToTheRightToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            closeTabsToTheRightToolStripMenuItem.Name = "closeTabsToTheRightToolStripMenuItem";
            closeTabsToTheRightToolStripMenuItem.Size = new Size(170, 22);
            closeTabsToTheRightToolStripMenuItem.Text = "Close Tabs to the Right";
            // 
            // buttonFullScreen
            // 
            buttonFullScreen.BackColor = Color.FromArgb(62, 62, 64);
            buttonFullScreen.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonFullScreen.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonFullScreen.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonFullScreen.FlatStyle = FlatStyle.Flat;
            buttonFullScreen.Font = new Font("Segoe UI", 9F);
            buttonFullScreen.ForeColor = Color.FromArgb(220, 220, 220);
            buttonFullScreen.Location = new Point(8, 7);
            buttonFullScreen.Margin = new Padding(8, 7, 4, 0);
            buttonFullScreen.Name = "buttonFullScreen";
            buttonFullScreen.Size = new Size(28, 27);
            buttonFullScreen.TabIndex = 13;
            buttonFullScreen.TabStop = false;
            buttonFullScreen.Text = "⛶";
            toolTip.SetToolTip(buttonFullScreen, "Toggle fullscreen mode");
            buttonFullScreen.UseVisualStyleBackColor = false;
            buttonFullScreen.Click += buttonFullScreen_Click;
            // 
            // buttonBack
            // 
            buttonBack.BackColor = Color.FromArgb(62, 62, 64);
            buttonBack.Enabled = false;
            buttonBack.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonBack.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonBack.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonBack.FlatStyle = FlatStyle.Flat;
            buttonBack.Font = new Font("Segoe UI", 9F);
            buttonBack.ForeColor = Color.FromArgb(220, 220, 220);
            buttonBack.Location = new Point(124, 7);
            buttonBack.Margin = new Padding(4, 7, 2, 0);
            buttonBack.Name = "buttonBack";
            buttonBack.Size = new Size(26, 27);
            buttonBack.TabIndex = 16;
            buttonBack.TabStop = false;
            buttonBack.Text = "◀";
            toolTip.SetToolTip(buttonBack, "Go back");
            buttonBack.UseVisualStyleBackColor = false;
            buttonBack.Click += buttonBack_Click;
            // 
            // buttonForward
            // 
            buttonForward.BackColor = Color.FromArgb(62, 62, 64);
            buttonForward.Enabled = false;
            buttonForward.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonForward.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonForward.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonForward.FlatStyle = FlatStyle.Flat;
            buttonForward.Font = new Font("Segoe UI", 9F);
            buttonForward.ForeColor = Color.FromArgb(220, 220, 220);
            buttonForward.Location = new Point(154, 7);
            buttonForward.Margin = new Padding(2, 7, 2, 0);
            buttonForward.Name = "buttonForward";
            buttonForward.Size = new Size(26, 27);
            buttonForward.TabIndex = 17;
            buttonForward.TabStop = false;
            buttonForward.Text = "▶";
            toolTip.SetToolTip(buttonForward, "Go forward");
            buttonForward.UseVisualStyleBackColor = false;
            buttonForward.Click += buttonForward_Click;
            // 
            // buttonHome
            // 
            buttonHome.BackColor = Color.FromArgb(62, 62, 64);
            buttonHome.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonHome.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonHome.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonHome.FlatStyle = FlatStyle.Flat;
            buttonHome.Font = new Font("Segoe UI", 9F);
            buttonHome.ForeColor = Color.FromArgb(220, 220, 220);
            buttonHome.Location = new Point(218, 7);
            buttonHome.Margin = new Padding(2, 7, 4, 0);
            buttonHome.Name = "buttonHome";
            buttonHome.Size = new Size(26, 27);
            buttonHome.TabIndex = 18;
            buttonHome.TabStop = false;
            buttonHome.Text = "⌂";
            toolTip.SetToolTip(buttonHome, "Go to home page");
            buttonHome.UseVisualStyleBackColor = false;
            buttonHome.Click += buttonHome_Click;
            // 
            // buttonBookmark
            // 
            buttonBookmark.BackColor = Color.FromArgb(62, 62, 64);
            buttonBookmark.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonBookmark.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonBookmark.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonBookmark.FlatStyle = FlatStyle.Flat;
            buttonBookmark.Font = new Font("Segoe UI", 9F);
            buttonBookmark.ForeColor = Color.FromArgb(220, 220, 220);
            buttonBookmark.Location = new Point(1011, 7);
            buttonBookmark.Margin = new Padding(2, 7, 4, 0);
            buttonBookmark.Name = "buttonBookmark";
            buttonBookmark.Size = new Size(26, 27);
            buttonBookmark.TabIndex = 20;
            buttonBookmark.TabStop = false;
            buttonBookmark.Text = "📙 ";
            toolTip.SetToolTip(buttonBookmark, "Bookmark this page");
            buttonBookmark.UseVisualStyleBackColor = false;
            buttonBookmark.Click += buttonBookmark_Click;
            // 
            // buttonProfile
            // 
            buttonProfile.BackColor = Color.FromArgb(62, 62, 64);
            buttonProfile.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonProfile.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonProfile.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonProfile.FlatStyle = FlatStyle.Flat;
            buttonProfile.Font = new Font("Segoe UI", 9F);
            buttonProfile.ForeColor = Color.FromArgb(220, 220, 220);
            buttonProfile.Location = new Point(84, 7);
            buttonProfile.Margin = new Padding(4, 7, 4, 0);
            buttonProfile.Name = "buttonProfile";
            buttonProfile.Size = new Size(26, 27);
            buttonProfile.TabIndex = 2;
            buttonProfile.TabStop = false;
            buttonProfile.Text = "👤";
            toolTip.SetToolTip(buttonProfile, "Manage profiles");
            buttonProfile.UseVisualStyleBackColor = false;
            buttonProfile.Click += buttonProfile_Click;
            // 
            // buttonRefresh
            // 
            buttonRefresh.BackColor = Color.FromArgb(62, 62, 64);
            buttonRefresh.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonRefresh.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonRefresh.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonRefresh.FlatStyle = FlatStyle.Flat;
            buttonRefresh.Font = new Font("Segoe UI", 9F);
            buttonRefresh.ForeColor = Color.FromArgb(220, 220, 220);
            buttonRefresh.Location = new Point(188, 7);
            buttonRefresh.Margin = new Padding(4, 7, 4, 0);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(24, 27);
            buttonRefresh.TabIndex = 14;
            buttonRefresh.TabStop = false;
            buttonRefresh.Text = "↻";
            toolTip.SetToolTip(buttonRefresh, "Refresh page");
            buttonRefresh.UseVisualStyleBackColor = false;
            buttonRefresh.Click += buttonRefresh_Click;
            // 
            // buttonMoreOptions
            // 
            buttonMoreOptions.BackColor = Color.FromArgb(62, 62, 64);
            buttonMoreOptions.FlatAppearance.BorderColor = Color.FromArgb(80, 80, 82);
            buttonMoreOptions.FlatAppearance.MouseDownBackColor = Color.FromArgb(40, 40, 42);
            buttonMoreOptions.FlatAppearance.MouseOverBackColor = Color.FromArgb(72, 72, 74);
            buttonMoreOptions.FlatStyle = FlatStyle.Flat;
            buttonMoreOptions.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            buttonMoreOptions.ForeColor = Color.FromArgb(220, 220, 220);
            buttonMoreOptions.Location = new Point(118, 7);
            buttonMoreOptions.Margin = new Padding(40, 0, 0, 0);
            buttonMoreOptions.Name = "buttonMoreOptions";
            buttonMoreOptions.Size = new Size(28, 27);
            buttonMoreOptions.TabIndex = 19;
            buttonMoreOptions.TabStop = false;
            buttonMoreOptions.Text = "⋮";
            toolTip.SetToolTip(buttonMoreOptions, "Customize and control");
            buttonMoreOptions.UseVisualStyleBackColor = false;
            buttonMoreOptions.Click += buttonMoreOptions_Click;
            // 
            // channelSwitchCheckBox
            // 
            channelSwitchCheckBox.ActiveColor = Color.FromArgb(220, 53, 69);
            channelSwitchCheckBox.ActiveText = "2";
            channelSwitchCheckBox.Appearance = Appearance.Button;
            channelSwitchCheckBox.BorderColor = Color.FromArgb(80, 80, 82);
            channelSwitchCheckBox.BorderWidth = 1;
            channelSwitchCheckBox.FlatAppearance.BorderSize = 0;
            channelSwitchCheckBox.FlatStyle = FlatStyle.Flat;
            channelSwitchCheckBox.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            channelSwitchCheckBox.ForeColor = Color.White;
            channelSwitchCheckBox.HoverActiveColor = Color.FromArgb(230, 73, 89);
            channelSwitchCheckBox.HoverInactiveColor = Color.FromArgb(72, 72, 74);
            channelSwitchCheckBox.InactiveColor = Color.FromArgb(62, 62, 64);
            channelSwitchCheckBox.InactiveText = "1";
            channelSwitchCheckBox.Location = new Point(44, 7);
            channelSwitchCheckBox.Margin = new Padding(4, 7, 4, 0);
            channelSwitchCheckBox.Name = "channelSwitchCheckBox";
            channelSwitchCheckBox.Shape = ToggleButtonShape.Rectangle;
            channelSwitchCheckBox.Size = new Size(32, 27);
            channelSwitchCheckBox.TabIndex = 12;
            channelSwitchCheckBox.TabStop = false;
            channelSwitchCheckBox.TextColor = Color.White;
            toolTip.SetToolTip(channelSwitchCheckBox, "Channel Switch - Chat will be sent to the paired color");
            channelSwitchCheckBox.UseVisualStyleBackColor = true;
            channelSwitchCheckBox.Click += channelSwitchCheckBox_Click;
            // 
            // comboBoxUrl
            // 
            comboBoxUrl.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxUrl.AutoCompleteSource = AutoCompleteSource.CustomSource;
            comboBoxUrl.BackColor = Color.FromArgb(51, 51, 55);
            comboBoxUrl.Dock = DockStyle.Fill;
            comboBoxUrl.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxUrl.Font = new Font("Segoe UI", 9.5F);
            comboBoxUrl.ForeColor = Color.FromArgb(220, 220, 220);
            comboBoxUrl.Location = new Point(252, 8);
            comboBoxUrl.Margin = new Padding(4, 8, 8, 8);
            comboBoxUrl.Name = "comboBoxUrl";
            comboBoxUrl.Size = new Size(749, 25);
            comboBoxUrl.TabIndex = 15;
            toolTip.SetToolTip(comboBoxUrl, "Enter Url or search term");
            // 
            // chatToggleButton
            // 
            chatToggleButton.ActiveColor = Color.FromArgb(16, 185, 129);
            chatToggleButton.ActiveText = "CHAT ON";
            chatToggleButton.Appearance = Appearance.Button;
            chatToggleButton.BorderColor = Color.FromArgb(80, 80, 82);
            chatToggleButton.BorderWidth = 1;
            chatToggleButton.Checked = true;
            chatToggleButton.CheckState = CheckState.Checked;
            chatToggleButton.FlatAppearance.BorderSize = 0;
            chatToggleButton.FlatStyle = FlatStyle.Flat;
            chatToggleButton.Font = new Font("Segoe UI", 8F);
            chatToggleButton.HoverActiveColor = Color.FromArgb(26, 195, 139);
            chatToggleButton.HoverInactiveColor = Color.FromArgb(72, 72, 74);
            chatToggleButton.InactiveColor = Color.FromArgb(62, 62, 64);
            chatToggleButton.InactiveText = "CHAT OFF";
            chatToggleButton.Location = new Point(8, 7);
            chatToggleButton.Margin = new Padding(4, 0, 4, 0);
            chatToggleButton.Name = "chatToggleButton";
            chatToggleButton.Shape = ToggleButtonShape.Rectangle;
            chatToggleButton.Size = new Size(66, 27);
            chatToggleButton.TabIndex = 0;
            chatToggleButton.TabStop = false;
            chatToggleButton.Text = "chatToggleButton";
            chatToggleButton.TextColor = Color.White;
            toolTip.SetToolTip(chatToggleButton, "Toggle chat panel");
            chatToggleButton.UseVisualStyleBackColor = true;
            chatToggleButton.CheckedChanged += chatToggleButton_CheckedChanged;
            // 
            // chromeMenuStrip
            // 
            chromeMenuStrip.BackColor = Color.FromArgb(45, 45, 48);
            chromeMenuStrip.Items.AddRange(new ToolStripItem[] { downloadLastChatFilesStripMenuItem, downloadAllCodeFilesToolStripMenuItem, newIncognitoWindowToolStripMenuItem, toolStripSeparator2, historyToolStripMenuItem, downloadsToolStripMenuItem, bookmarksToolStripMenuItem, toolStripSeparator3, zoomToolStripMenuItem, printToolStripMenuItem, findToolStripMenuItem, toolStripSeparator4, settingsToolStripMenuItem, helpToolStripMenuItem });
            chromeMenuStrip.Name = "chromeMenuStrip";
            chromeMenuStrip.RenderMode = ToolStripRenderMode.Professional;
            chromeMenuStrip.ShowImageMargin = false;
            chromeMenuStrip.Size = new Size(248, 264);
            // 
            // downloadLastChatFilesStripMenuItem
            // 
            downloadLastChatFilesStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            downloadLastChatFilesStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            downloadLastChatFilesStripMenuItem.Name = "downloadLastChatFilesStripMenuItem";
            downloadLastChatFilesStripMenuItem.ShortcutKeyDisplayString = "";
            downloadLastChatFilesStripMenuItem.Size = new Size(247, 22);
            downloadLastChatFilesStripMenuItem.Text = "Download Code Files";
            downloadLastChatFilesStripMenuItem.Click += downloadLastChatFilesStripMenuItem_Click;
            // 
            // downloadAllCodeFilesToolStripMenuItem
            // 
            downloadAllCodeFilesToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            downloadAllCodeFilesToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            downloadAllCodeFilesToolStripMenuItem.Name = "downloadAllCodeFilesToolStripMenuItem";
            downloadAllCodeFilesToolStripMenuItem.ShortcutKeyDisplayString = "";
            downloadAllCodeFilesToolStripMenuItem.Size = new Size(247, 22);
            downloadAllCodeFilesToolStripMenuItem.Text = "Download All Code Files";
            downloadAllCodeFilesToolStripMenuItem.Click += downloadAllCodeFilesToolStripMenuItem_Click;
            // 
            // newIncognitoWindowToolStripMenuItem
            // 
            newIncognitoWindowToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            newIncognitoWindowToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            newIncognitoWindowToolStripMenuItem.Name = "newIncognitoWindowToolStripMenuItem";
            newIncognitoWindowToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Shift+N";
            newIncognitoWindowToolStripMenuItem.Size = new Size(247, 22);
            newIncognitoWindowToolStripMenuItem.Text = "New incognito window";
            newIncognitoWindowToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator2.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(244, 6);
            toolStripSeparator2.Visible = false;
            // 
            // historyToolStripMenuItem
            // 
            historyToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            historyToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            historyToolStripMenuItem.Name = "historyToolStripMenuItem";
            historyToolStripMenuItem.Size = new Size(247, 22);
            historyToolStripMenuItem.Text = "History";
            historyToolStripMenuItem.Visible = false;
            // 
            // downloadsToolStripMenuItem
            // 
            downloadsToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            downloadsToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            downloadsToolStripMenuItem.Name = "downloadsToolStripMenuItem";
            downloadsToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+J";
            downloadsToolStripMenuItem.Size = new Size(247, 22);
            downloadsToolStripMenuItem.Text = "Downloads";
            downloadsToolStripMenuItem.Visible = false;
            // 
            // bookmarksToolStripMenuItem
            // 
            bookmarksToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            bookmarksToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            bookmarksToolStripMenuItem.Name = "bookmarksToolStripMenuItem";
            bookmarksToolStripMenuItem.Size = new Size(247, 22);
            bookmarksToolStripMenuItem.Text = "Bookmarks and lists";
            bookmarksToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator3.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(244, 6);
            toolStripSeparator3.Visible = false;
            // 
            // zoomToolStripMenuItem
            // 
            zoomToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            zoomToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            zoomToolStripMenuItem.Size = new Size(247, 22);
            zoomToolStripMenuItem.Text = "Zoom";
            zoomToolStripMenuItem.Visible = false;
            // 
            // printToolStripMenuItem
            // 
            printToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            printToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            printToolStripMenuItem.Name = "printToolStripMenuItem";
            printToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+P";
            printToolStripMenuItem.Size = new Size(247, 22);
            printToolStripMenuItem.Text = "Print...";
            printToolStripMenuItem.Visible = false;
            // 
            // findToolStripMenuItem
            // 
            findToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            findToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            findToolStripMenuItem.Name = "findToolStripMenuItem";
            findToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+F";
            findToolStripMenuItem.Size = new Size(247, 22);
            findToolStripMenuItem.Text = "Find and replace...";
            findToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator4.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(244, 6);
            toolStripSeparator4.Visible = false;
            // 
            // settingsToolStripMenuItem
            // 
            settingsToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            settingsToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            settingsToolStripMenuItem.Size = new Size(247, 22);
            settingsToolStripMenuItem.Text = "Settings";
            settingsToolStripMenuItem.Visible = false;
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.BackColor = Color.FromArgb(45, 45, 48);
            helpToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new Size(247, 22);
            helpToolStripMenuItem.Text = "Help";
            helpToolStripMenuItem.Visible = false;
            // 
            // ToptableLayoutPanel
            // 
            ToptableLayoutPanel.BackColor = Color.FromArgb(37, 37, 38);
            ToptableLayoutPanel.ColumnCount = 10;
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            ToptableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            ToptableLayoutPanel.Controls.Add(buttonFullScreen, 0, 0);
            ToptableLayoutPanel.Controls.Add(channelSwitchCheckBox, 1, 0);
            ToptableLayoutPanel.Controls.Add(buttonProfile, 2, 0);
            ToptableLayoutPanel.Controls.Add(buttonBack, 3, 0);
            ToptableLayoutPanel.Controls.Add(buttonForward, 4, 0);
            ToptableLayoutPanel.Controls.Add(buttonRefresh, 5, 0);
            ToptableLayoutPanel.Controls.Add(buttonHome, 6, 0);
            ToptableLayoutPanel.Controls.Add(comboBoxUrl, 7, 0);
            ToptableLayoutPanel.Controls.Add(buttonBookmark, 8, 0);
            ToptableLayoutPanel.Controls.Add(flowLayoutPanel1, 9, 0);
            ToptableLayoutPanel.Dock = DockStyle.Top;
            ToptableLayoutPanel.Location = new Point(1, 1);
            ToptableLayoutPanel.Name = "ToptableLayoutPanel";
            ToptableLayoutPanel.RowCount = 1;
            ToptableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            ToptableLayoutPanel.Size = new Size(1191, 42);
            ToptableLayoutPanel.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(chatToggleButton);
            flowLayoutPanel1.Controls.Add(buttonMoreOptions);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(1041, 0);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Padding = new Padding(4, 7, 4, 0);
            flowLayoutPanel1.Size = new Size(150, 42);
            flowLayoutPanel1.TabIndex = 11;
            flowLayoutPanel1.WrapContents = false;
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(30, 30, 30);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(1, 43);
            panel1.Name = "panel1";
            panel1.Size = new Size(1191, 385);
            panel1.TabIndex = 6;
            // 
            // contextMenuStripBookmark
            // 
            contextMenuStripBookmark.BackColor = Color.FromArgb(45, 45, 48);
            contextMenuStripBookmark.Items.AddRange(new ToolStripItem[] { toolStripMenuItem1, toolStripMenuItem2, toolStripMenuItem3, toolStripSeparator5, toolStripMenuItem4, toolStripMenuItem5, toolStripMenuItem6, toolStripSeparator6, toolStripMenuItem7, toolStripMenuItem8, toolStripMenuItem9, toolStripSeparator7, toolStripMenuItem10, toolStripMenuItem11 });
            contextMenuStripBookmark.Name = "chromeMenuStrip";
            contextMenuStripBookmark.RenderMode = ToolStripRenderMode.Professional;
            contextMenuStripBookmark.ShowImageMargin = false;
            contextMenuStripBookmark.Size = new Size(248, 264);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem1.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.ShortcutKeyDisplayString = "";
            toolStripMenuItem1.Size = new Size(247, 22);
            toolStripMenuItem1.Text = "Download Code Files";
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem2.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.ShortcutKeyDisplayString = "";
            toolStripMenuItem2.Size = new Size(247, 22);
            toolStripMenuItem2.Text = "Download All Code Files";
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem3.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.ShortcutKeyDisplayString = "Ctrl+Shift+N";
            toolStripMenuItem3.Size = new Size(247, 22);
            toolStripMenuItem3.Text = "New incognito window";
            toolStripMenuItem3.Visible = false;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator5.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(244, 6);
            toolStripSeparator5.Visible = false;
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem4.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new Size(247, 22);
            toolStripMenuItem4.Text = "History";
            toolStripMenuItem4.Visible = false;
            // 
            // toolStripMenuItem5
            // 
            toolStripMenuItem5.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem5.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.ShortcutKeyDisplayString = "Ctrl+J";
            toolStripMenuItem5.Size = new Size(247, 22);
            toolStripMenuItem5.Text = "Downloads";
            toolStripMenuItem5.Visible = false;
            // 
            // toolStripMenuItem6
            // 
            toolStripMenuItem6.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem6.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new Size(247, 22);
            toolStripMenuItem6.Text = "Bookmarks and lists";
            toolStripMenuItem6.Visible = false;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator6.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(244, 6);
            toolStripSeparator6.Visible = false;
            // 
            // toolStripMenuItem7
            // 
            toolStripMenuItem7.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem7.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            toolStripMenuItem7.Size = new Size(247, 22);
            toolStripMenuItem7.Text = "Zoom";
            toolStripMenuItem7.Visible = false;
            // 
            // toolStripMenuItem8
            // 
            toolStripMenuItem8.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem8.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem8.Name = "toolStripMenuItem8";
            toolStripMenuItem8.ShortcutKeyDisplayString = "Ctrl+P";
            toolStripMenuItem8.Size = new Size(247, 22);
            toolStripMenuItem8.Text = "Print...";
            toolStripMenuItem8.Visible = false;
            // 
            // toolStripMenuItem9
            // 
            toolStripMenuItem9.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem9.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.ShortcutKeyDisplayString = "Ctrl+F";
            toolStripMenuItem9.Size = new Size(247, 22);
            toolStripMenuItem9.Text = "Find and replace...";
            toolStripMenuItem9.Visible = false;
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.BackColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator7.ForeColor = Color.FromArgb(63, 63, 70);
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new Size(244, 6);
            toolStripSeparator7.Visible = false;
            // 
            // toolStripMenuItem10
            // 
            toolStripMenuItem10.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem10.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new Size(247, 22);
            toolStripMenuItem10.Text = "Settings";
            toolStripMenuItem10.Visible = false;
            // 
            // toolStripMenuItem11
            // 
            toolStripMenuItem11.BackColor = Color.FromArgb(45, 45, 48);
            toolStripMenuItem11.ForeColor = Color.FromArgb(220, 220, 220);
            toolStripMenuItem11.Name = "toolStripMenuItem11";
            toolStripMenuItem11.Size = new Size(247, 22);
            toolStripMenuItem11.Text = "Help";
            toolStripMenuItem11.Visible = false;
            // 
            // WebContent
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(30, 30, 30);
            ClientSize = new Size(1193, 429);
            Controls.Add(panel1);
            Controls.Add(ToptableLayoutPanel);
            Font = new Font("Segoe UI", 9F);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "WebContent";
            Padding = new Padding(1);
            TabPageContextMenuStrip = contextMenuTabPage;
            Load += WebContent_Load;
            contextMenuTabPage.ResumeLayout(false);
            chromeMenuStrip.ResumeLayout(false);
            ToptableLayoutPanel.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            contextMenuStripBookmark.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ContextMenuStrip contextMenuTabPage;
        private ToolStripMenuItem menuItemClose;
        private ToolStripMenuItem menuItemCloseAllButThisOne;
        private ToolTip toolTip;
        private TableLayoutPanel ToptableLayoutPanel;
        private FlowLayoutPanel flowLayoutPanel1;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private Panel panel1;
        private StylishToggleButton chatToggleButton;
        private UrlComboBox comboBoxUrl;
        private ToolStripMenuItem closeTabsToTheRightToolStripMenuItem;
        private ToolStripMenuItem duplicateToolStripMenuItem;
        private Button buttonFullScreen;
        private Button buttonBack;
        private Button buttonForward;
        private Button buttonHome;
        private Button buttonBookmark;
        private Button buttonProfile;
        private Button buttonRefresh;
        private Button buttonMoreOptions;
        private StylishToggleButton channelSwitchCheckBox;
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
        private ContextMenuStrip contextMenuStripBookmark;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
    }
}
