/*
 * A modal dark color picker: the user picks hue and a white-to-black mix from a 340×280 area, dims
 * it on a bar below, or types an HTML color, and reads the result from SelectedColor after OK.
 * Mouse drags go through UpdateColorSelection or UpdateBrightness, which rebuild selectedColor
 * from selectedPoint and brightness. Setting SelectedColor goes the other way, searching for a
 * point and brightness that reproduce the color. Both paths end in UpdateUI, which syncs the
 * preview and hex box and repaints both panels. GetColorAtPoint models what the area draws, so the
 * bitmap, the bar and the reverse search all depend on it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MultiDocWebView
{
    public class DarkColorDialog : Form
    {
        // Add double buffering support
        private class DoubleBufferedPanel : Panel
        {
            /// <summary>
            /// Turns on double buffering so the repaints requested on every mouse move during a
            /// drag are drawn off-screen first instead of flickering.
            /// </summary>
            public DoubleBufferedPanel()
            {
                this.DoubleBuffered = true;
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                            ControlStyles.OptimizedDoubleBuffer, true);
                this.UpdateStyles();
            }
        }

        private DoubleBufferedPanel colorPanel;
        private DoubleBufferedPanel brightnessPanel;
        private Panel previewPanel;
        private Panel panelHeader;
        private Panel panelFooter;
        private Panel panelMain;
        private Label labelTitle;
        private Label hexLabel;
        private TextBox hexTextBox;
        private Button okButton;
        private Button cancelButton;
        
        private bool isDraggingColor = false;
        private bool isDraggingBrightness = false;
        /// <summary>
        /// True only while a parsed hex entry is being applied, so UpdateUI does not overwrite the
        /// text the user is still editing.
        /// </summary>
        private bool isTypingHex = false;
        /// <summary>
        /// Marker position in colorPanel pixels; mouse input reaches it through
        /// UpdateColorSelection, which keeps it within 0..Width-1 and 0..Height-1.
        /// </summary>
        private Point selectedPoint = new Point(0, 0);
        /// <summary>
        /// Multiplier from 0 to 1 applied to each channel of the area color; 1 leaves the color as
        /// drawn.
        /// </summary>
        private float brightness = 1.0f;
        /// <summary>
        /// The dimmed color the dialog returns.
        /// </summary>
        private Color selectedColor = Color.Red;
        private Bitmap colorGradientBitmap;
        private Bitmap brightnessGradientBitmap;

        public Color SelectedColor 
        { 
            get => selectedColor;
            set
            {
                selectedColor = value;
                // Only the point and brightness are recomputed here; the stored color stays
                // exactly the value given, even when the nearest point reproduces it only roughly.
                UpdateFromColor(value);
            }
        }

        public DarkColorDialog()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because UpdateFromColor maps the color onto
            // colorPanel's width and height.
            SelectedColor = Color.Red;
            CreateColorGradient();
        }

        /// <summary>
        /// Builds the fixed 380×530 layout by hand. colorPanel's 340×280 size must match the bitmap
        /// from CreateColorGradient, which is drawn unscaled at the origin. Enter and Esc reach OK
        /// and Cancel through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMain = new Panel();
            this.panelHeader = new Panel();
            this.panelFooter = new Panel();
            this.labelTitle = new Label();
            this.colorPanel = new DoubleBufferedPanel();
            this.brightnessPanel = new DoubleBufferedPanel();
            this.previewPanel = new Panel();
            this.hexLabel = new Label();
            this.hexTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();

            this.panelMain.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelFooter.SuspendLayout();
            this.SuspendLayout();

            // Form
            this.Text = "Color Picker";
            this.ClientSize = new Size(380, 530);
            this.BackColor = Color.FromArgb(30, 30, 30);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Font = new Font("Segoe UI", 9F);

            // Panel Main
            this.panelMain.BackColor = Color.FromArgb(30, 30, 30);
            this.panelMain.Controls.Add(this.colorPanel);
            this.panelMain.Controls.Add(this.brightnessPanel);
            this.panelMain.Controls.Add(this.previewPanel);
            this.panelMain.Controls.Add(this.hexLabel);
            this.panelMain.Controls.Add(this.hexTextBox);
            this.panelMain.Controls.Add(this.panelHeader);
            this.panelMain.Controls.Add(this.panelFooter);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(380, 530);
            this.panelMain.TabIndex = 0;

            // Panel Header
            this.panelHeader.BackColor = Color.FromArgb(37, 37, 38);
            this.panelHeader.Controls.Add(this.labelTitle);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(380, 60);
            this.panelHeader.TabIndex = 1;

            // Label Title
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.labelTitle.ForeColor = Color.FromArgb(241, 241, 241);
            this.labelTitle.Location = new Point(16, 16);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(117, 25);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Color Picker";

            // Color Panel
            this.colorPanel.Location = new Point(20, 80);
            this.colorPanel.Size = new Size(340, 280);
            this.colorPanel.BorderStyle = BorderStyle.None;
            this.colorPanel.BackColor = Color.FromArgb(37, 37, 38);
            this.colorPanel.Paint += new PaintEventHandler(this.ColorPanel_Paint);
            this.colorPanel.MouseDown += new MouseEventHandler(this.ColorPanel_MouseDown);
            this.colorPanel.MouseMove += new MouseEventHandler(this.ColorPanel_MouseMove);
            this.colorPanel.MouseUp += new MouseEventHandler(this.ColorPanel_MouseUp);

            // Brightness Panel
            this.brightnessPanel.Location = new Point(20, 375);
            this.brightnessPanel.Size = new Size(340, 30);
            this.brightnessPanel.BorderStyle = BorderStyle.None;
            this.brightnessPanel.BackColor = Color.FromArgb(37, 37, 38);
            this.brightnessPanel.Paint += new PaintEventHandler(this.BrightnessPanel_Paint);
            this.brightnessPanel.MouseDown += new MouseEventHandler(this.BrightnessPanel_MouseDown);
            this.brightnessPanel.MouseMove += new MouseEventHandler(this.BrightnessPanel_MouseMove);
            this.brightnessPanel.MouseUp += new MouseEventHandler(this.BrightnessPanel_MouseUp);

            // Preview Panel
            this.previewPanel.Location = new Point(20, 420);
            this.previewPanel.Size = new Size(80, 40);
            this.previewPanel.BorderStyle = BorderStyle.FixedSingle;
            this.previewPanel.BackColor = Color.Red;

            // Hex Label
            this.hexLabel.Text = "HEX:";
            this.hexLabel.Location = new Point(115, 427);
            this.hexLabel.Size = new Size(45, 25);
            this.hexLabel.ForeColor = Color.FromArgb(241, 241, 241);
            this.hexLabel.Font = new Font("Segoe UI", 10F);
            this.hexLabel.TextAlign = ContentAlignment.MiddleLeft;

            // Hex TextBox
            this.hexTextBox.Location = new Point(165, 425);
            this.hexTextBox.Size = new Size(100, 25);
            this.hexTextBox.BackColor = Color.FromArgb(37, 37, 38);
            this.hexTextBox.ForeColor = Color.FromArgb(241, 241, 241);
            this.hexTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.hexTextBox.Font = new Font("Segoe UI", 10F);
            this.hexTextBox.TextChanged += new EventHandler(this.HexTextBox_TextChanged);

            // Panel Footer
            this.panelFooter.BackColor = Color.FromArgb(37, 37, 38);
            this.panelFooter.Controls.Add(this.cancelButton);
            this.panelFooter.Controls.Add(this.okButton);
            this.panelFooter.Dock = DockStyle.Bottom;
            this.panelFooter.Location = new Point(0, 480);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Padding = new Padding(10);
            this.panelFooter.Size = new Size(380, 50);
            this.panelFooter.TabIndex = 2;

            // OK Button
            this.okButton.Text = "OK";
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(176, 10);
            this.okButton.Size = new Size(90, 30);
            this.okButton.BackColor = Color.FromArgb(0, 122, 204);
            this.okButton.ForeColor = Color.White;
            this.okButton.FlatStyle = FlatStyle.Flat;
            this.okButton.FlatAppearance.BorderSize = 0;
            this.okButton.Font = new Font("Segoe UI", 9F);
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += (s, e) => {
                this.DialogResult = DialogResult.OK;
                this.Close();
            };

            // Cancel Button
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Location = new Point(276, 10);
            this.cancelButton.Size = new Size(90, 30);
            this.cancelButton.BackColor = Color.FromArgb(63, 63, 70);
            this.cancelButton.ForeColor = Color.FromArgb(241, 241, 241);
            this.cancelButton.FlatStyle = FlatStyle.Flat;
            this.cancelButton.FlatAppearance.BorderSize = 0;
            this.cancelButton.Font = new Font("Segoe UI", 9F);
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Click += (s, e) => {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            };

            // Set button default cancel and accept buttons
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;

            // Add main panel to form
            this.Controls.Add(this.panelMain);
            
            this.panelMain.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Renders the area once into a bitmap, so each repaint only copies pixels. Three fills are
        /// stacked: hue across, white fading out downward, then black fading in downward.
        /// </summary>
        private void CreateColorGradient()
        {
            colorGradientBitmap = new Bitmap(340, 280);
            
            using (Graphics g = Graphics.FromImage(colorGradientBitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                
                // Create base hue gradient (horizontal)
                using (LinearGradientBrush hueGradient = new LinearGradientBrush(
                    new Rectangle(0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height),
                    Color.Red, Color.Red, LinearGradientMode.Horizontal))
                {
                    ColorBlend hueColorBlend = new ColorBlend();
                    // Steps of about 1/6 around the hue circle, with red at both ends so the left
                    // and right edges match.
                    hueColorBlend.Positions = new float[] { 0.0f, 0.17f, 0.33f, 0.50f, 0.67f, 0.83f, 1.0f };
                    hueColorBlend.Colors = new Color[]
                    {
                        Color.FromArgb(255, 0, 0),     // Red
                        Color.FromArgb(255, 255, 0),   // Yellow
                        Color.FromArgb(0, 255, 0),     // Green
                        Color.FromArgb(0, 255, 255),   // Cyan
                        Color.FromArgb(0, 0, 255),     // Blue
                        Color.FromArgb(255, 0, 255),   // Magenta
                        Color.FromArgb(255, 0, 0)      // Red
                    };
                    hueGradient.InterpolationColors = hueColorBlend;
                    g.FillRectangle(hueGradient, 0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height);
                }
                
                // Overlay white gradient (vertical) for saturation
                using (LinearGradientBrush whiteGradient = new LinearGradientBrush(
                    new Rectangle(0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height),
                    Color.White, Color.Transparent, LinearGradientMode.Vertical))
                {
                    // At row fraction t the white has alpha 1 - t, so the top row is pure white.
                    g.FillRectangle(whiteGradient, 0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height);
                }
                
                // Overlay black gradient (vertical) for brightness
                using (LinearGradientBrush blackGradient = new LinearGradientBrush(
                    new Rectangle(0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height),
                    Color.Transparent, Color.Black, LinearGradientMode.Vertical))
                {
                    // Black with alpha t goes on top, so the bottom rows approach black.
                    g.FillRectangle(blackGradient, 0, 0, colorGradientBitmap.Width, colorGradientBitmap.Height);
                }
            }
        }

        private void ColorPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            if (colorGradientBitmap != null)
            {
                // Drawn at the origin without scaling, so bitmap pixels and selectedPoint
                // coordinates coincide.
                g.DrawImage(colorGradientBitmap, 0, 0);
            }

            // Draw selection indicator
            g.DrawEllipse(Pens.White, selectedPoint.X - 8, selectedPoint.Y - 8, 16, 16);
            // The black ring around the white circle keeps the marker visible on both light and
            // dark parts of the area.
            using (Pen pen = new Pen(Color.Black, 2))
                g.DrawEllipse(pen, selectedPoint.X - 9, selectedPoint.Y - 9, 18, 18);
        }

        private void BrightnessPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // Draw brightness gradient
            Color baseColor = GetColorAtPoint(selectedPoint.X, selectedPoint.Y);
            
            // Runs from black at the left to the undimmed area color at the marker, so bar
            // position x shows roughly that color times x / Width.
            using (LinearGradientBrush brush = new LinearGradientBrush(
                new Rectangle(0, 0, brightnessPanel.Width, brightnessPanel.Height),
                Color.Black, baseColor, LinearGradientMode.Horizontal))
            {
                g.FillRectangle(brush, 0, 0, brightnessPanel.Width, brightnessPanel.Height);
            }

            // Draw brightness indicator
            int x = (int)(brightness * brightnessPanel.Width);
            // The knob is centred at brightness × Width; for example, 0.5 on the 340-pixel bar
            // puts it at x = 170.
            g.FillEllipse(Brushes.White, x - 6, brightnessPanel.Height / 2 - 6, 12, 12);
            using (Pen pen = new Pen(Color.Gray, 2))
                g.DrawEllipse(pen, x - 7, brightnessPanel.Height / 2 - 7, 14, 14);
        }

        private void ColorPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left press starts a drag, but any button release ends it in MouseUp.
            if (e.Button == MouseButtons.Left)
            {
                isDraggingColor = true;
                UpdateColorSelection(e.Location);
            }
        }

        private void ColorPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves after the press may lie outside the panel; UpdateColorSelection clamps them.
            if (isDraggingColor)
            {
                UpdateColorSelection(e.Location);
            }
        }

        private void ColorPanel_MouseUp(object sender, MouseEventArgs e)
        {
            isDraggingColor = false;
        }

        private void BrightnessPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDraggingBrightness = true;
                UpdateBrightness(e.X);
            }
        }

        private void BrightnessPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDraggingBrightness)
            {
                UpdateBrightness(e.X);
            }
        }

        private void BrightnessPanel_MouseUp(object sender, MouseEventArgs e)
        {
            isDraggingBrightness = false;
        }

        private void UpdateColorSelection(Point point)
        {
            // Clamping to the last pixel keeps the marker inside the area and the hue below 360
            // when a drag leaves the panel.
            selectedPoint = new Point(
                Math.Max(0, Math.Min(colorPanel.Width - 1, point.X)),
                Math.Max(0, Math.Min(colorPanel.Height - 1, point.Y))
            );

            selectedColor = GetColorAtPoint(selectedPoint.X, selectedPoint.Y);
            // Rebuilds selectedColor from selectedPoint, so the point must be updated first.
            ApplyBrightness();
            UpdateUI();
        }

        private void UpdateBrightness(int x)
        {
            // Fraction of the bar width, clamped to 0..1. For example, x = 85 on a 340-pixel bar
            // gives 0.25, and any x past the right edge gives 1.
            brightness = Math.Max(0, Math.Min(1, (float)x / brightnessPanel.Width));
            ApplyBrightness();
            UpdateUI();
        }

        private Color GetColorAtPoint(int x, int y)
        {
            // Map x,y to HSV as the area draws it: at t = y / height the white fading out and the black
            // fading in (from transparent white) leave (1 - t) * (1 + t * hue color) in each channel
            float hue = (float)x / colorPanel.Width * 360;
            float t = (float)y / colorPanel.Height;
            // Both follow from that formula: with a hue channel of 1 the brightest channel is 1 -
            // t², and with 0 the darkest is 1 - t. At y = 140 of 280, t = 0.5 gives saturation 1/3
            // and value 0.75.
            float saturation = t / (1 + t);
            float value = 1 - t * t;

            // Convert HSV to RGB
            return ColorFromHSV(hue, saturation, value);
        }

        private void ApplyBrightness()
        {
            Color baseColor = GetColorAtPoint(selectedPoint.X, selectedPoint.Y);
            // Scales each channel of the undimmed area color, giving an opaque result. Because
            // brightness stays in 0..1, the channels stay in 0..255; for example, (200, 100, 50)
            // at 0.5 becomes (100, 50, 25).
            selectedColor = Color.FromArgb(
                (int)(baseColor.R * brightness),
                (int)(baseColor.G * brightness),
                (int)(baseColor.B * brightness)
            );
        }

        private void UpdateUI()
        {
            previewPanel.BackColor = selectedColor;

            // Update hex text without re-triggering the change handler, nor rewriting what the user types there
            hexTextBox.TextChanged -= HexTextBox_TextChanged;
            if (!isTypingHex)
                hexTextBox.Text = ColorTranslator.ToHtml(selectedColor);
            hexTextBox.TextChanged += HexTextBox_TextChanged;

            // The bar repaints too, because its right-end color follows the marker.
            colorPanel.Invalidate();
            brightnessPanel.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Created in CreateColorGradient and owned by the form; it is released here when
                // disposing.
                colorGradientBitmap?.Dispose();
                brightnessGradientBitmap?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void UpdateFromColor(Color color)
        {
            float hue, saturation, brightness;
            ColorToHSV(color, out hue, out saturation, out brightness);
            
            // Mark the point in the hue's column whose drawn color, dimmed by the brightness bar, comes nearest
            // (the area draws no saturation over one half)
            this.selectedPoint = new Point((int)(hue / 360 * colorPanel.Width), 0);
            float nearest = float.MaxValue;
            for (int y = 0; y < colorPanel.Height; y++)
            {
                Color drawn = GetColorAtPoint(selectedPoint.X, y);
                // dim is the least-squares factor that scales the drawn color closest to the
                // target. It is capped at 1 because the bar can only darken, and the added 1 keeps
                // the denominator above zero.
                float dim = Math.Min(1, (color.R * drawn.R + color.G * drawn.G + color.B * drawn.B)
                    / (drawn.R * drawn.R + drawn.G * drawn.G + drawn.B * drawn.B + 1f));
                float r = color.R - dim * drawn.R, g = color.G - dim * drawn.G, b = color.B - dim * drawn.B;
                float distance = r * r + g * g + b * b;
                // The strict comparison keeps the topmost of equally close rows, and the winning
                // row's factor becomes the bar position.
                if (distance < nearest)
                {
                    nearest = distance;
                    this.selectedPoint.Y = y;
                    this.brightness = dim;
                }
            }
            
            UpdateUI();
        }

        private void HexTextBox_TextChanged(object sender, EventArgs e)
        {
            try 
            {
                // Parse HTML color format, e.g. #RRGGBB
                Color color = ColorTranslator.FromHtml(hexTextBox.Text);
                // Set only after a successful parse, so that UpdateUI, reached through the setter,
                // leaves the typed text alone; it is reset below on both paths.
                isTypingHex = true;
                SelectedColor = color;
            }
            catch 
            {
                // Invalid color value, ignore
            }
            isTypingHex = false;
        }

        private Color ColorFromHSV(float hue, float saturation, float value)
        {
            // Gives the sector 0..5 of the hue circle, with f as the position inside it. For
            // example, hue 90 gives sector 1 and f = 0.5, so with saturation and value 1 the
            // channels come out (128, 255, 0), since Convert.ToInt32 rounds 127.5 to even.
            int hi = Convert.ToInt32(Math.Floor(hue / 60f)) % 6;
            double f = hue / 60f - Math.Floor(hue / 60f);

            value = value * 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            if (hi == 0)
                return Color.FromArgb(255, v, t, p);
            else if (hi == 1)
                return Color.FromArgb(255, q, v, p);
            else if (hi == 2)
                return Color.FromArgb(255, p, v, t);
            else if (hi == 3)
                return Color.FromArgb(255, p, q, v);
            else if (hi == 4)
                return Color.FromArgb(255, t, p, v);
            else
                return Color.FromArgb(255, v, p, q);
        }

        private void ColorToHSV(Color color, out float hue, out float saturation, out float value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            hue = color.GetHue();
            // Black has max = 0, so saturation is set to 0 instead of dividing by zero. For
            // example, (255, 128, 0) gives saturation 1, value 1 and GetHue about 30.
            saturation = (max == 0) ? 0 : 1f - (1f * min / max);
            value = max / 255f;
        }
    }
}
