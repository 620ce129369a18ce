using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace MultiDocWebView
{
    public class DarkMessageBox : Form
    {
        /// <summary>
        /// Sized in the constructor to the full available width and to the measured text height
        /// plus ten pixels.
        /// </summary>
        private Label messageLabel;
        private Panel buttonPanel;
        /// <summary>
        /// Stays null when the icon is MessageBoxIcon.None, which is why Dispose reaches its image
        /// through null-conditional access.
        /// </summary>
        private PictureBox iconPictureBox;

        /// <summary>
        /// Private so that instances come only from the Show overloads, which also dispose them.
        /// </summary>
        private DarkMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Color.FromArgb(32, 32, 32);
            ShowInTaskbar = false;

            // Minimum size
            MinimumSize = new Size(300, 150);

            // Calculate icon and text layout
            int messageX = 20;
            // With no icon, the picture box is skipped and the message starts 20 pixels from the
            // left edge.
            if (icon != MessageBoxIcon.None)
            {
                iconPictureBox = new PictureBox
                {
                    Size = new Size(32, 32),
                    Location = new Point(20, 20),
                    SizeMode = PictureBoxSizeMode.StretchImage
                };
                // GetIcon returns a fresh bitmap, or null for an unmatched value, and this form
                // disposes it in Dispose.
                iconPictureBox.Image = GetIcon(icon);
                Controls.Add(iconPictureBox);
                // 65 leaves the 32-pixel icon at x=20 plus a 13-pixel gap before the text.
                messageX = 65; // Adjust message position when icon is present
            }

            // Setup button panel first to know its height
            buttonPanel = new Panel
            {
                Height = 50,
                Dock = DockStyle.Bottom,
                BackColor = Color.FromArgb(32, 32, 32)
            };
            // The panel is docked to the bottom, so its width follows the client width; AddButton
            // depends on that width to place each button.
            Controls.Add(buttonPanel);

            // Create message label with adjusted position
            messageLabel = new Label
            {
                Text = message,
                ForeColor = Color.FromArgb(220, 220, 220),
                AutoSize = false,
                Location = new Point(messageX, 20),
                Font = new Font("Segoe UI", 9.75f),
                Padding = new Padding(0, 0, 20, 0) // Add right padding to message
            };
            // Label width and height are set below, after the text is measured.
            Controls.Add(messageLabel);

            // Set fixed width for form and message
            int formWidth = 600;  // Fixed form width
            // Leaves 20 pixels on the right: with an icon, 600 - 65 - 20 = 515; without one, 600 -
            // 20 - 20 = 560.
            int maxWidth = formWidth - messageX - 20; // Adjusted for padding

            // Measure text with maximum width, less the label's right padding that it draws within
            using (Graphics g = CreateGraphics())
            {
                // The label's right padding of 20 is subtracted so wrapping matches what the label
                // draws, for example 515 - 20 = 495 pixels with an icon.
                SizeF textSize = g.MeasureString(message, messageLabel.Font, maxWidth - messageLabel.Padding.Horizontal);

                // Add extra padding for descenders and bottom space
                messageLabel.Size = new Size(
                    maxWidth,
                    (int)Math.Ceiling(textSize.Height) + 10
                );

                // Calculate form size with extra padding for descenders
                int contentWidth = Math.Min(formWidth, (int)textSize.Width + messageX + 40); // Added padding to width calculation
                // Example: a one-line text measuring about 17 pixels gives a label height of 27
                // and a bottom of 20 + 27 = 47, so the client height is 47 + 50 + 40 = 137.
                int contentHeight = messageLabel.Bottom + buttonPanel.Height + 40; // Added extra padding at bottom

                // Calculate minimum width needed for buttons
                int minButtonWidth = GetMinimumWidthForButtons(buttons) + 40;

                // Use the larger of content width or button width requirements
                contentWidth = Math.Max(contentWidth, minButtonWidth);
                // Example: a 100-pixel-wide text with an icon gives min(600, 205) = 205, and
                // YesNoCancel raises this to 300 + 40 = 340. The 300 floor matches MinimumSize,
                // which applies to the outer size.
                contentWidth = Math.Max(contentWidth, 300);

                // Set the client size directly
                ClientSize = new Size(contentWidth, contentHeight);
            }

            // Add buttons based on type
            AddButtons(buttons);

            // Play the system sound
            PlaySystemSound(icon);
        }

        /// <summary>
        /// Disposes the fonts and bitmap created here, since the controls themselves do not release
        /// these objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                iconPictureBox?.Image?.Dispose();
                messageLabel.Font.Dispose();
                // Every control in the panel was created by AddButton with its own Font instance.
                foreach (Control button in buttonPanel.Controls)
                    button.Font.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the width of the buttons plus 40 pixels of margin: 120 for one button, 210 for
        /// two and 300 for three. Any other enum value gets 300, and the constructor adds a further
        /// 40.
        /// </summary>
        private int GetMinimumWidthForButtons(MessageBoxButtons buttons)
        {
            int buttonWidth = 80;
            int gap = 10;

            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    return buttonWidth + 40;
                case MessageBoxButtons.OKCancel:
                case MessageBoxButtons.YesNo:
                case MessageBoxButtons.RetryCancel:
                    return (buttonWidth * 2) + gap + 40;
                case MessageBoxButtons.AbortRetryIgnore:
                case MessageBoxButtons.YesNoCancel:
                    return (buttonWidth * 3) + (gap * 2) + 40;
                default:
                    return 300;
            }
        }

        // Adds buttons with consistent spacing
        private void AddButtons(MessageBoxButtons buttons)
        {
            int width = 80;
            int height = 30;
            int gap = 10;
            int extraRightPadding = 20; // Additional padding from right edge

            // Buttons are placed from the right. The first one added sits 20 pixels from the
            // panel's right edge, and each later one is offset by a further width + gap (90). For
            // OKCancel on a 400-wide panel, Cancel lands at x=300 and OK at x=210.
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    AddButton("OK", DialogResult.OK, extraRightPadding, width, height, true);
                    // In this case the OK button is the only control in the panel.
                    AcceptButton = buttonPanel.Controls[0] as Button;
                    break;

                case MessageBoxButtons.OKCancel:
                    var cancelButton = AddButton("Cancel", DialogResult.Cancel, extraRightPadding, width, height);
                    var okButton = AddButton("OK", DialogResult.OK, extraRightPadding + width + gap, width, height, true);
                    AcceptButton = okButton;
                    CancelButton = cancelButton;
                    break;

                case MessageBoxButtons.YesNo:
                    var noButton = AddButton("No", DialogResult.No, extraRightPadding, width, height);
                    var yesButton = AddButton("Yes", DialogResult.Yes, extraRightPadding + width + gap, width, height, true);
                    AcceptButton = yesButton;
                    CancelButton = noButton;
                    break;

                case MessageBoxButtons.YesNoCancel:
                    var cancelButtonYNC = AddButton("Cancel", DialogResult.Cancel, extraRightPadding, width, height);
                    AddButton("No", DialogResult.No, extraRightPadding + (width + gap), width, height);
                    var yesButtonYNC = AddButton("Yes", DialogResult.Yes, extraRightPadding + (width + gap) * 2, width, height, true);
                    AcceptButton = yesButtonYNC;
                    CancelButton = cancelButtonYNC;
                    break;

                case MessageBoxButtons.RetryCancel:
                    var cancelButtonRC = AddButton("Cancel", DialogResult.Cancel, extraRightPadding, width, height);
                    var retryButton = AddButton("Retry", DialogResult.Retry, extraRightPadding + width + gap, width, height, true);
                    AcceptButton = retryButton;
                    CancelButton = cancelButtonRC;
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    AddButton("Ignore", DialogResult.Ignore, extraRightPadding, width, height);
                    AddButton("Retry", DialogResult.Retry, extraRightPadding + width + gap, width, height);
                    // In this case no CancelButton is assigned.
                    var abortButton = AddButton("Abort", DialogResult.Abort, extraRightPadding + (width + gap) * 2, width, height, true);
                    AcceptButton = abortButton;
                    break;
            }
        }

        /// <summary>
        /// right is the distance from the panel's right edge to the button's right edge, so x =
        /// buttonPanel.Width - right - width. isDefault selects the blue accent colours instead of
        /// the grey ones.
        /// </summary>
        private Button AddButton(string text, DialogResult result, int right, int width, int height, bool isDefault = false)
        {
            // Setting DialogResult makes a click close the modal form with that value, which
            // ShowDialog then returns. The right anchor keeps each button aligned to the edge if
            // the panel later widens.
            var button = new Button
            {
                Text = text,
                DialogResult = result,
                Size = new Size(width, height),
                Location = new Point(buttonPanel.Width - right - width, 10),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                FlatStyle = FlatStyle.Flat,
                BackColor = isDefault ? Color.FromArgb(0, 122, 204) : Color.FromArgb(45, 45, 48),
                ForeColor = Color.FromArgb(220, 220, 220),
                Font = new Font("Segoe UI", 9f),
                TabStop = true
            };

            button.FlatAppearance.BorderColor = Color.FromArgb(64, 64, 64);
            button.FlatAppearance.MouseOverBackColor = isDefault ?
                Color.FromArgb(28, 151, 234) : Color.FromArgb(62, 62, 64);
            button.FlatAppearance.MouseDownBackColor = isDefault ?
                Color.FromArgb(0, 90, 158) : Color.FromArgb(80, 80, 80);

            buttonPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Aliases in MessageBoxIcon share underlying values (Hand, Stop and Error; Exclamation and
        /// Warning; Asterisk and Information), so each group maps to one system icon.
        /// </summary>
        private Image GetIcon(MessageBoxIcon icon)
        {
            Icon systemIcon = null;

            if (icon == MessageBoxIcon.Error || icon == MessageBoxIcon.Stop || icon == MessageBoxIcon.Hand)
            {
                systemIcon = SystemIcons.Error;
            }
            else if (icon == MessageBoxIcon.Question)
            {
                systemIcon = SystemIcons.Question;
            }
            else if (icon == MessageBoxIcon.Warning || icon == MessageBoxIcon.Exclamation)
            {
                systemIcon = SystemIcons.Warning;
            }
            else if (icon == MessageBoxIcon.Information || icon == MessageBoxIcon.Asterisk)
            {
                systemIcon = SystemIcons.Information;
            }

            // ToBitmap creates a new image owned by this form. Unmatched values such as None
            // return null.
            return systemIcon?.ToBitmap();
        }

        /// <summary>
        /// Uses the same grouping as GetIcon, so sound and icon agree. None, or any unmatched
        /// value, plays nothing.
        /// </summary>
        private void PlaySystemSound(MessageBoxIcon icon)
        {
            if (icon == MessageBoxIcon.Error || icon == MessageBoxIcon.Stop || icon == MessageBoxIcon.Hand)
            {
                SystemSounds.Hand.Play();
            }
            else if (icon == MessageBoxIcon.Question)
            {
                SystemSounds.Question.Play();
            }
            else if (icon == MessageBoxIcon.Warning || icon == MessageBoxIcon.Exclamation)
            {
                SystemSounds.Exclamation.Play();
            }
            else if (icon == MessageBoxIcon.Information || icon == MessageBoxIcon.Asterisk)
            {
                SystemSounds.Asterisk.Play();
            }
        }

        /// <summary>
        /// The shorter overloads default to an empty caption, the OK button and no icon.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The using block disposes the form once ShowDialog returns, which runs the Dispose
            // override above.
            using (var dialog = new DarkMessageBox(text, caption, buttons, icon))
            {
                return dialog.ShowDialog();
            }
        }

        // Overloads that accept an owner
        public static DialogResult Show(IWin32Window owner, string text)
        {
            return Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(owner, text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (var dialog = new DarkMessageBox(text, caption, buttons, icon))
            {
                // Passing the owner lets CenterParent position the dialog over that window.
                return dialog.ShowDialog(owner);
            }
        }
    }
}
