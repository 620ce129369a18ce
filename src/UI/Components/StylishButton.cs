/*
 * Draws a flat button entirely by itself. The constructor turns on user painting and double
 * buffering, and ApplyStyle loads a preset palette whose colours the properties can then change
 * one at a time. The mouse overrides track hover and a left-button press in two flags and request
 * a repaint. OnPaint takes the fill from StateBackColor, then draws the border and the centred
 * text. Every colour setter invalidates, so a change shows at the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components
{
    public enum ButtonStyleType
    {
        Blue,
        White
    }

    /// <summary>
    /// A flat button that paints itself with its own colours: normal, hover, pressed and disabled.
    /// </summary>
    public class StylishButton : Button
    {
        private ButtonStyleType _currentStyle = ButtonStyleType.Blue;
        private Color _borderColor;
        private float _borderThickness = 1F;
        private Color _normalBackColor;
        private Color _hoverBackColor;
        private Color _pressedBackColor;
        private Color _disabledBackColor;
        private bool _isHovered;
        private bool _isPressed;

        public StylishButton()
        {
            // UserPaint with AllPaintingInWmPaint makes OnPaint the only painter, with no separate
            // background erase; ResizeRedraw repaints the whole face on any size change, because
            // the text is centred.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            FlatStyle = FlatStyle.Flat;
            // A zero border hides the default flat border; the border comes from OnPaint instead.
            FlatAppearance.BorderSize = 0;
            // Loads the Blue palette so every colour field is set before the first paint.
            ApplyStyle(_currentStyle);
        }

        /// <summary>Sets all colours to the style's own; colours set afterwards override it.</summary>
        [Category("Appearance")]
        public ButtonStyleType CurrentStyle
        {
            get => _currentStyle;
            set
            {
                // Setting a style overwrites the colours set earlier, including DisabledBackColor
                // and ForeColor, so set single colours after the style.
                _currentStyle = value;
                ApplyStyle(value);
            }
        }

        [Category("Appearance")]
        public Color BorderColor
        {
            get => _borderColor;
            set { _borderColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public float BorderThickness
        {
            get => _borderThickness;
            // A thickness of zero or less draws no border at all.
            set { _borderThickness = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color NormalBackColor
        {
            get => _normalBackColor;
            set { _normalBackColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color HoverBackColor
        {
            get => _hoverBackColor;
            set { _hoverBackColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color PressedBackColor
        {
            get => _pressedBackColor;
            set { _pressedBackColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color DisabledBackColor
        {
            get => _disabledBackColor;
            set { _disabledBackColor = value; Invalidate(); }
        }

        private void ApplyStyle(ButtonStyleType style)
        {
            switch (style)
            {
                case ButtonStyleType.Blue:
                    _borderColor = Color.FromArgb(0, 99, 179);
                    _normalBackColor = Color.FromArgb(0, 122, 204);
                    _hoverBackColor = Color.FromArgb(28, 151, 234);
                    _pressedBackColor = Color.FromArgb(0, 103, 173);
                    ForeColor = Color.White;
                    break;
                case ButtonStyleType.White:
                    _borderColor = Color.FromArgb(200, 200, 200);
                    _normalBackColor = Color.FromArgb(62, 62, 64);
                    _hoverBackColor = Color.FromArgb(72, 72, 74);
                    _pressedBackColor = Color.FromArgb(52, 52, 54);
                    ForeColor = Color.FromArgb(220, 220, 220);
                    break;
            }
            // Both styles share this disabled fill.
            _disabledBackColor = Color.FromArgb(62, 62, 64);
            Invalidate();
        }

        /// <summary>The colour the button is painted with in its present state.</summary>
        private Color StateBackColor
        {
            get
            {
                // Checked in this order: disabled beats pressed, and pressed beats hover.
                if (!Enabled) return _disabledBackColor;
                if (_isPressed) return _pressedBackColor;
                // A modal window can take the mouse away without a MouseLeave
                if (_isHovered && ClientRectangle.Contains(PointToClient(MousePosition))) return _hoverBackColor;
                return _normalBackColor;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _isHovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isHovered = false;
            // Leaving also drops the pressed look, so dragging off a held button shows it normal;
            // coming back shows hover, not pressed.
            _isPressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button gives the pressed look.
            if (e.Button == MouseButtons.Left)
            {
                _isPressed = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The pressed flag is cleared whichever button is released.
            _isPressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Repaints because both StateBackColor and the text colour depend on Enabled.
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var bounds = ClientRectangle;

            using (var back = new SolidBrush(StateBackColor))
            {
                g.FillRectangle(back, bounds);
            }

            if (_borderThickness > 0)
            {
                using (var pen = new Pen(_borderColor, _borderThickness))
                {
                    // A pen is centred on its path, so insetting by half the thickness keeps the
                    // whole stroke inside: for thickness 2 on a 100×30 button the rectangle is at
                    // 1,1 with size 98×28, and its stroke covers 0 to 100 across and 0 to 30 down.
                    float inset = _borderThickness / 2F;
                    g.DrawRectangle(pen, inset, inset, bounds.Width - _borderThickness, bounds.Height - _borderThickness);
                }
            }

            // Disabled text uses a fixed grey whatever ForeColor is.
            var textColor = Enabled ? ForeColor : Color.FromArgb(140, 140, 140);
            // One line, centred both ways, ending in an ellipsis when the text is too wide.
            TextRenderer.DrawText(g, Text, Font, bounds, textColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }
    }
}
