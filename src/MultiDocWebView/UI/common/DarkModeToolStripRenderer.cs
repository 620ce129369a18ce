/*
 * Paints menus and tool strips flat in the five colours the constructor takes. The nested colour
 * table maps the background, border, selected and hover colours onto the professional renderer's
 * gradient and border entries, giving each gradient the same colour at both ends so it paints
 * flat. The renderer itself sets the text and arrow colours, and fills the strip background and
 * image margin without gradients. The table is built once in the constructor and read through
 * ColorTable by the paint overrides.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MultiDocWebView
{
    /// <summary>
    /// Paints menus in dark colours: the background, the border and separators, the text and arrows,
    /// the item under the mouse (selected) and the item pressed or whose submenu is open (hover).
    /// </summary>
    public class DarkModeToolStripRenderer : ToolStripProfessionalRenderer
    {
        private readonly Color _textColor;

        public DarkModeToolStripRenderer(Color backColor, Color borderColor, Color textColor, Color selectedColor, Color hoverColor)
            : base(new DarkModeColorTable(backColor, borderColor, selectedColor, hoverColor))
        {
            _textColor = textColor;
            // Turns off the base renderer's rounded corners so strips keep square edges.
            RoundedEdges = false;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Disabled items keep the text hue at half its alpha, so they look fainter: an opaque
            // text colour with alpha 255 becomes 127 by integer division.
            e.TextColor = e.Item.Enabled ? _textColor : Color.FromArgb(_textColor.A / 2, _textColor);
            base.OnRenderItemText(e);
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // The base method is not called, so this single fill replaces the default gradient;
            // the dropdown background colour is used for every strip, menus and dropdowns alike.
            using (var brush = new SolidBrush(ColorTable.ToolStripDropDownBackground))
            {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // Only the begin colour is used, and the table sets it to the background, so the image
            // column shows no band of its own.
            using (var brush = new SolidBrush(ColorTable.ImageMarginGradientBegin))
            {
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Submenu and dropdown arrows take the text colour, since the colour table has no
            // entry for arrows.
            e.ArrowColor = _textColor;
            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Entries that are not overridden here keep the base table's default values.
        /// </summary>
        private class DarkModeColorTable : ProfessionalColorTable
        {
            private readonly Color _back;
            private readonly Color _border;
            private readonly Color _selected;
            private readonly Color _hover;

            public DarkModeColorTable(Color back, Color border, Color selected, Color hover)
            {
                _back = back;
                _border = border;
                _selected = selected;
                _hover = hover;
            }

            public override Color ToolStripDropDownBackground => _back;
            public override Color ImageMarginGradientBegin => _back;
            public override Color ImageMarginGradientMiddle => _back;
            public override Color ImageMarginGradientEnd => _back;
            public override Color MenuBorder => _border;
            public override Color ToolStripBorder => _border;
            public override Color SeparatorDark => _border;
            public override Color SeparatorLight => _border;

            /// <summary>
            /// The selected colour also serves as the item border, so a selected item shows no
            /// separate outline colour.
            /// </summary>
            public override Color MenuItemSelected => _selected;
            public override Color MenuItemSelectedGradientBegin => _selected;
            public override Color MenuItemSelectedGradientEnd => _selected;
            public override Color MenuItemBorder => _selected;
            public override Color ButtonSelectedHighlight => _selected;
            public override Color ButtonSelectedGradientBegin => _selected;
            public override Color ButtonSelectedGradientMiddle => _selected;
            public override Color ButtonSelectedGradientEnd => _selected;
            public override Color ButtonSelectedBorder => _selected;

            /// <summary>
            /// Pressed entries take the hover colour, which is what an item shows while pressed or
            /// while its submenu is open.
            /// </summary>
            public override Color MenuItemPressedGradientBegin => _hover;
            public override Color MenuItemPressedGradientMiddle => _hover;
            public override Color MenuItemPressedGradientEnd => _hover;
            public override Color ButtonPressedGradientBegin => _hover;
            public override Color ButtonPressedGradientMiddle => _hover;
            public override Color ButtonPressedGradientEnd => _hover;
        }
    }
}
