/*
 * Builds in code a sizable dialog that edits one chat prompt's name, text and tag, and fills the
 * fields from the given prompt when editing. Clicking OK checks the trimmed name. Only if it
 * passes does the dialog create a new ChatPromptModel in ChatPrompt and close with
 * DialogResult.OK. Cancel closes with DialogResult.Cancel and leaves ChatPrompt null. The prompt
 * passed in is only read, never changed, so the caller takes the result from ChatPrompt.
 */
using ApplicationClasses;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.ChatPromptForms
{
    /// <summary>
    /// Adds or edits one saved chat prompt: its name, its text and its tag (the existing tags are offered).
    /// </summary>
    public class ChatPromptForm : Form
    {
        private readonly TextBox _textBoxName;
        private readonly TextBox _textBoxPrompt;
        private readonly ComboBox _comboBoxTag;

        /// <summary>
        /// Null until OK succeeds, and then a new object, not the prompt passed to the constructor.
        /// </summary>
        public ChatPromptModel ChatPrompt { get; private set; }

        public ChatPromptForm(ChatPromptModel chatPrompt, HashSet<string> existingTags)
        {
            Text = chatPrompt == null ? "Add Chat Prompt" : "Edit Chat Prompt";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(560, 420);
            MinimumSize = new Size(400, 300);

            // Labels sit in an auto-width column and fields take the rest; the prompt row takes
            // all spare height, so the text box grows with the dialog.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(10) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _textBoxName = new TextBox { Dock = DockStyle.Fill, Name = "textBoxName" };
            // AcceptsReturn makes Enter add a new line in the prompt instead of pressing the
            // accept button.
            _textBoxPrompt = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Name = "textBoxPrompt" };
            _comboBoxTag = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDown, Name = "comboBoxTag" };
            // A null tag set gives an empty list; the DropDown style still lets the user type a
            // tag that is not listed.
            _comboBoxTag.Items.AddRange((existingTags ?? new HashSet<string>()).OrderBy(t => t).Cast<object>().ToArray());

            layout.Controls.Add(new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(_textBoxName, 1, 0);
            layout.Controls.Add(new Label { Text = "Prompt:", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 1);
            layout.Controls.Add(_textBoxPrompt, 1, 1);
            layout.Controls.Add(new Label { Text = "Tag:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            layout.Controls.Add(_comboBoxTag, 1, 2);

            // Right-to-left flow puts Cancel, which is added first, at the far right, with OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            // OK carries no DialogResult, so a click does not close the form by itself;
            // buttonOK_Click decides.
            var buttonOK = new Button { Text = "OK", Name = "buttonOK" };
            buttonOK.Click += buttonOK_Click;
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 3);
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            if (chatPrompt != null)
            {
                _textBoxName.Text = chatPrompt.Name;
                _textBoxPrompt.Text = chatPrompt.Prompt;
                // A null tag shows as an empty box.
                _comboBoxTag.Text = chatPrompt.TagName ?? string.Empty;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Example: a name typed as "  Draft  " is stored as "Draft", and a name of only spaces
            // is refused.
            string name = _textBoxName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                DarkMessageBox.Show(this, "Please enter a name for the chat prompt.", "Chat Prompt",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                _textBoxName.Focus();
                // Returning here leaves the dialog open and ChatPrompt unchanged.
                return;
            }

            // The prompt text is kept exactly as typed, while name and tag are trimmed; an empty
            // tag box gives an empty string, not null.
            ChatPrompt = new ChatPromptModel
            {
                Name = name,
                Prompt = _textBoxPrompt.Text,
                TagName = _comboBoxTag.Text.Trim()
            };
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
