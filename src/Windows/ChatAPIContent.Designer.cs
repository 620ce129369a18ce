using MultiDocWebView.UI.Components;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView
{
    partial class ChatAPIContent
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _apiService.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            toolTip = new ToolTip(components);
            topFlowLayoutPanel = new FlowLayoutPanel();
            chatToggleButton = new StylishToggleButton();
            channelSwitchCheckBox = new StylishToggleButton();
            panelWebView = new Panel();
            bottomPanel = new TableLayoutPanel();
            textBoxPrompt = new TextBox();
            buttonSend = new Button();
            topFlowLayoutPanel.SuspendLayout();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // topFlowLayoutPanel
            // 
            topFlowLayoutPanel.BackColor = Color.FromArgb(37, 37, 38);
            topFlowLayoutPanel.Controls.Add(chatToggleButton);
            topFlowLayoutPanel.Controls.Add(channelSwitchCheckBox);
            topFlowLayoutPanel.Dock = DockStyle.Top;
            topFlowLayoutPanel.Name = "topFlowLayoutPanel";
            topFlowLayoutPanel.Padding = new Padding(4, 7, 4, 0);
            topFlowLayoutPanel.Size = new Size(800, 42);
            topFlowLayoutPanel.TabIndex = 0;
            topFlowLayoutPanel.WrapContents = false;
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
            channelSwitchCheckBox.Margin = new Padding(4, 0, 4, 0);
            channelSwitchCheckBox.Name = "channelSwitchCheckBox";
            channelSwitchCheckBox.Shape = ToggleButtonShape.Rectangle;
            channelSwitchCheckBox.Size = new Size(32, 27);
            channelSwitchCheckBox.TabIndex = 1;
            channelSwitchCheckBox.TabStop = false;
            channelSwitchCheckBox.TextColor = Color.White;
            toolTip.SetToolTip(channelSwitchCheckBox, "Channel Switch - Chat will be sent to the paired color");
            channelSwitchCheckBox.UseVisualStyleBackColor = true;
            // 
            // panelWebView
            // 
            panelWebView.BackColor = Color.FromArgb(30, 30, 30);
            panelWebView.Dock = DockStyle.Fill;
            panelWebView.Name = "panelWebView";
            panelWebView.TabIndex = 1;
            // 
            // bottomPanel
            // 
            bottomPanel.BackColor = Color.FromArgb(37, 37, 38);
            bottomPanel.ColumnCount = 2;
            bottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            bottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            bottomPanel.Controls.Add(textBoxPrompt, 0, 0);
            bottomPanel.Controls.Add(buttonSend, 1, 0);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Padding = new Padding(4);
            bottomPanel.RowCount = 1;
            bottomPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            bottomPanel.Size = new Size(800, 90);
            bottomPanel.TabIndex = 2;
            // 
            // textBoxPrompt
            // 
            textBoxPrompt.AcceptsReturn = true;
            textBoxPrompt.BackColor = Color.FromArgb(30, 30, 30);
            textBoxPrompt.BorderStyle = BorderStyle.FixedSingle;
            textBoxPrompt.Dock = DockStyle.Fill;
            textBoxPrompt.Font = new Font("Segoe UI", 10F);
            textBoxPrompt.ForeColor = Color.FromArgb(220, 220, 220);
            textBoxPrompt.Multiline = true;
            textBoxPrompt.Name = "textBoxPrompt";
            textBoxPrompt.ScrollBars = ScrollBars.Vertical;
            textBoxPrompt.TabIndex = 0;
            // 
            // buttonSend
            // 
            buttonSend.BackColor = Color.FromArgb(16, 185, 129);
            buttonSend.Dock = DockStyle.Fill;
            buttonSend.FlatAppearance.BorderSize = 0;
            buttonSend.FlatStyle = FlatStyle.Flat;
            buttonSend.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            buttonSend.ForeColor = Color.White;
            buttonSend.Name = "buttonSend";
            buttonSend.TabIndex = 1;
            buttonSend.Text = "Send";
            toolTip.SetToolTip(buttonSend, "Send the prompt to the API");
            buttonSend.UseVisualStyleBackColor = false;
            buttonSend.Click += buttonSend_Click;
            // 
            // ChatAPIContent
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(30, 30, 30);
            ClientSize = new Size(800, 600);
            Controls.Add(panelWebView);
            Controls.Add(bottomPanel);
            Controls.Add(topFlowLayoutPanel);
            Name = "ChatAPIContent";
            Text = "API Chat";
            topFlowLayoutPanel.ResumeLayout(false);
            topFlowLayoutPanel.PerformLayout();
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private ToolTip toolTip;
        private FlowLayoutPanel topFlowLayoutPanel;
        private StylishToggleButton chatToggleButton;
        private StylishToggleButton channelSwitchCheckBox;
        private Panel panelWebView;
        private TableLayoutPanel bottomPanel;
        private TextBox textBoxPrompt;
        private Button buttonSend;
    }
}
