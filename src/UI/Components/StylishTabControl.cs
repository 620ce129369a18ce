/*
 * Draws a TabControl by itself. OnPaint fills the client area, calls DrawTab for each visible tab
 * and frames the page area, using the colour properties and the hover index that the mouse
 * overrides keep. HideTab and ShowTab address tabs by a fixed index counted over all tabs, hidden
 * ones included. Hidden pages wait in a sorted dictionary under that index, and both methods turn
 * the index into a position among the visible pages by subtracting the hidden indices below it.
 * Callers keep using these all-tabs indices, not TabPages positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components
{
    /// <summary>
    /// A tab control that paints its tabs with its own colours and can hide a tab and show it again at its own place.
    /// </summary>
    public class StylishTabControl : TabControl
    {
        private Color _accentColor = Color.FromArgb(0, 122, 204);
        private Color _borderColor = Color.FromArgb(45, 45, 48);
        private Color _hoverTabColor = Color.FromArgb(60, 60, 65);
        private Color _selectedTabColor = Color.FromArgb(37, 37, 38);
        private Color _selectedTabTextColor = Color.White;
        private Color _tabBackColor = Color.FromArgb(45, 45, 48);
        private Color _tabBackgroundColor = Color.FromArgb(30, 30, 30);
        private Color _tabTextColor = Color.FromArgb(200, 200, 200);
        /// <summary>
        /// Visible-tab index of the tab under the mouse, or -1 when there is none.
        /// </summary>
        private int _hoverIndex = -1;

        // Hidden pages by the index they had among all pages
        private readonly SortedDictionary<int, TabPage> _hiddenTabs = new SortedDictionary<int, TabPage>();

        public StylishTabControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // OwnerDrawFixed gives every tab the same size; the drawing itself happens in OnPaint
            // because UserPaint is set.
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        [Category("Appearance")]
        public Color AccentColor
        {
            get => _accentColor;
            set { _accentColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color BorderColor
        {
            get => _borderColor;
            set { _borderColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color HoverTabColor
        {
            get => _hoverTabColor;
            set { _hoverTabColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color SelectedTabColor
        {
            get => _selectedTabColor;
            set { _selectedTabColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color SelectedTabTextColor
        {
            get => _selectedTabTextColor;
            set { _selectedTabTextColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color TabBackColor
        {
            get => _tabBackColor;
            set { _tabBackColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color TabBackgroundColor
        {
            get => _tabBackgroundColor;
            set { _tabBackgroundColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        public Color TabTextColor
        {
            get => _tabTextColor;
            set { _tabTextColor = value; Invalidate(); }
        }

        /// <summary>Takes the tab that has this index among all tabs (hidden ones counted) out of view.</summary>
        public void HideTab(int index)
        {
            // A tab that is already hidden is left alone, so hiding it twice changes nothing.
            if (_hiddenTabs.ContainsKey(index))
                return;

            // Example with tabs A, B, C, D at indices 0 to 3: hiding 1 removes B; hiding 3 then
            // counts one hidden index below 3, so it removes position 2 of A, C, D, which is D.
            int position = index - _hiddenTabs.Keys.Count(k => k < index);
            // A negative index, or one past the last tab, is ignored.
            if (position < 0 || position >= TabPages.Count)
                return;

            var page = TabPages[position];
            _hiddenTabs[index] = page;
            TabPages.Remove(page);
        }

        /// <summary>Puts a hidden tab back at its own index.</summary>
        public void ShowTab(int index)
        {
            if (!_hiddenTabs.TryGetValue(index, out var page))
                return;

            // The page's own index is removed before counting so it is not subtracted. Showing 1
            // in the example gives position 1, which puts B back between A and C.
            _hiddenTabs.Remove(index);
            int position = index - _hiddenTabs.Keys.Count(k => k < index);
            // Min keeps Insert in range when there are fewer visible pages than the index implies;
            // the page is then appended at the end.
            TabPages.Insert(Math.Min(position, TabPages.Count), page);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int index = -1;
            // Finds the visible tab under the cursor. The repaint below runs only when this
            // changes, so moving within one tab does not repaint.
            for (int i = 0; i < TabCount; i++)
            {
                if (GetTabRect(i).Contains(e.Location))
                {
                    index = i;
                    break;
                }
            }
            if (index != _hoverIndex)
            {
                _hoverIndex = index;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hoverIndex = -1;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;

            using (var background = new SolidBrush(_tabBackgroundColor))
            {
                // Covers the whole client area, including the strip behind and beside the tabs.
                g.FillRectangle(background, ClientRectangle);
            }

            for (int i = 0; i < TabCount; i++)
            {
                DrawTab(g, i);
            }

            if (SelectedTab != null)
            {
                var pageBounds = DisplayRectangle;
                // DisplayRectangle is the page area; growing it by one pixel puts the frame just
                // outside the page.
                pageBounds.Inflate(1, 1);
                using (var pen = new Pen(_borderColor))
                {
                    // Width and height are reduced by one because DrawRectangle covers one pixel
                    // more than its size on the right and bottom.
                    g.DrawRectangle(pen, pageBounds.X, pageBounds.Y, pageBounds.Width - 1, pageBounds.Height - 1);
                }
            }
        }

        private void DrawTab(Graphics g, int index)
        {
            var bounds = GetTabRect(index);
            bool selected = index == SelectedIndex;

            // Selection beats hover, so a selected tab under the mouse keeps the selected colour.
            Color back = selected ? _selectedTabColor : index == _hoverIndex ? _hoverTabColor : _tabBackColor;
            using (var brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, bounds);
            }

            if (selected)
            {
                // The accent bar on the side of the tab that faces its page
                Rectangle accent;
                switch (Alignment)
                {
                    case TabAlignment.Left:
                        accent = new Rectangle(bounds.Left, bounds.Top, 3, bounds.Height);
                        break;
                    case TabAlignment.Right:
                        accent = new Rectangle(bounds.Right - 3, bounds.Top, 3, bounds.Height);
                        break;
                    case TabAlignment.Bottom:
                        accent = new Rectangle(bounds.Left, bounds.Bottom - 3, bounds.Width, 3);
                        break;
                    default:
                        // Top-aligned tabs take this case: a three-pixel bar along the top edge.
                        accent = new Rectangle(bounds.Left, bounds.Top, bounds.Width, 3);
                        break;
                }
                using (var brush = new SolidBrush(_accentColor))
                {
                    g.FillRectangle(brush, accent);
                }
            }

            using (var pen = new Pen(_borderColor))
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }

            using (var brush = new SolidBrush(selected ? _selectedTabTextColor : _tabTextColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                // Looks up the page by its visible index, the same index GetTabRect uses.
                string text = TabPages[index].Text;
                // Only side tabs taller than they are wide get rotated text; a side tab wider than
                // it is high draws its text flat.
                if ((Alignment == TabAlignment.Left || Alignment == TabAlignment.Right) && bounds.Height > bounds.Width)
                {
                    // Side tabs are tall and narrow: the text runs along them
                    var state = g.Save();
                    // Moves the origin to the tab's centre so the rotation turns the text about
                    // that point.
                    g.TranslateTransform(bounds.Left + bounds.Width / 2F, bounds.Top + bounds.Height / 2F);
                    // Left tabs read from bottom to top, and right tabs from top to bottom.
                    g.RotateTransform(Alignment == TabAlignment.Left ? -90F : 90F);
                    // The layout box swaps width and height and is centred on the origin: a tab 30
                    // wide and 100 high gives a box at -50,-15 sized 100×30, which the quarter
                    // turn lays over the tab.
                    g.DrawString(text, Font, brush, new RectangleF(-bounds.Height / 2F, -bounds.Width / 2F, bounds.Height, bounds.Width), format);
                    // Undoes the transform so the next tab is drawn unrotated.
                    g.Restore(state);
                }
                else
                {
                    g.DrawString(text, Font, brush, bounds, format);
                }
            }
        }
    }
}
