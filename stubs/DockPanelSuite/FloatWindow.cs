// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>A window (owned by the panel's form) holding floating panes side by side. It closes itself
    /// when its last pane goes; closing it by hand closes its contents (hiding those with HideOnClose).</summary>
    public class FloatWindow : Form, INestedPanesContainer
    {
        private readonly List<DockPane> _panes = new List<DockPane>();
        private bool _closingContents;

        internal FloatWindow(DockPanel panel, Rectangle bounds)
        {
            DockPanel = panel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Bounds = bounds;
        }

        internal DockPanel DockPanel { get; }

        /// <summary>The panes in the order they were put in (a copy).</summary>
        public ReadOnlyCollection<DockPane> NestedPanes => _panes.ToList().AsReadOnly();

        internal void AddPane(DockPane pane, DockPane previousPane, DockAlignment alignment, double proportion)
        {
            _panes.Remove(pane);
            var status = pane.NestedDockingStatus;
            status.PreviousPane = previousPane != pane && _panes.Contains(previousPane) ? previousPane : null;
            status.Alignment = alignment;
            status.Proportion = proportion;
            pane.FloatWindow = this;
            pane.Dock = DockStyle.None;
            _panes.Add(pane);
            if (pane.Parent != this) Controls.Add(pane);
            LayoutPanes();
            RefreshText();
        }

        internal void RemovePane(DockPane pane)
        {
            if (!_panes.Remove(pane)) return;
            foreach (var other in _panes)
                if (other.NestedDockingStatus.PreviousPane == pane)
                    other.NestedDockingStatus.PreviousPane = pane.NestedDockingStatus.PreviousPane;
            pane.FloatWindow = null;
            if (!IsDisposed && !Disposing) Controls.Remove(pane);
            if (_panes.Count > 0)
            {
                LayoutPanes();
                RefreshText();
                return;
            }
            DockPanel.ForgetFloatWindow(this);
            if (_closingContents || IsDisposed || Disposing) return;
            Close();
            if (!IsDisposed) Dispose();
        }

        /// <summary>The first pane fills the window; each later one takes its Proportion of its PreviousPane's
        /// room on its Alignment side (a pane whose PreviousPane is gone splits the first pane's room).</summary>
        private void LayoutPanes()
        {
            var rooms = new Dictionary<DockPane, Rectangle>();
            foreach (var pane in _panes)
            {
                if (rooms.Count == 0)
                {
                    rooms[pane] = ClientRectangle;
                    continue;
                }
                var status = pane.NestedDockingStatus;
                var previous = status.PreviousPane != null && rooms.ContainsKey(status.PreviousPane) ? status.PreviousPane : _panes[0];
                var r = rooms[previous];
                var k = Math.Min(0.9, Math.Max(0.1, status.Proportion));
                var w = (int)(r.Width * k);
                var h = (int)(r.Height * k);
                switch (status.Alignment)
                {
                    case DockAlignment.Left:
                        rooms[pane] = new Rectangle(r.X, r.Y, w, r.Height);
                        rooms[previous] = new Rectangle(r.X + w, r.Y, r.Width - w, r.Height);
                        break;
                    case DockAlignment.Right:
                        rooms[pane] = new Rectangle(r.Right - w, r.Y, w, r.Height);
                        rooms[previous] = new Rectangle(r.X, r.Y, r.Width - w, r.Height);
                        break;
                    case DockAlignment.Top:
                        rooms[pane] = new Rectangle(r.X, r.Y, r.Width, h);
                        rooms[previous] = new Rectangle(r.X, r.Y + h, r.Width, r.Height - h);
                        break;
                    default:
                        rooms[pane] = new Rectangle(r.X, r.Bottom - h, r.Width, h);
                        rooms[previous] = new Rectangle(r.X, r.Y, r.Width, r.Height - h);
                        break;
                }
            }
            foreach (var room in rooms) room.Key.Bounds = room.Value;
        }

        /// <summary>The window's title is the caption of its first pane's selected content.</summary>
        internal void RefreshText()
        {
            var content = _panes.Select(p => p.ActiveContent).FirstOrDefault(c => c != null);
            Text = content?.DockHandler.TabCaption ?? "";
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            LayoutPanes();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || e.CloseReason != CloseReason.UserClosing || _panes.Count == 0) return;
            _closingContents = true;
            try
            {
                foreach (var content in _panes.SelectMany(p => p.Contents).ToList())
                    content.DockHandler.Close();
            }
            finally { _closingContents = false; }
            if (_panes.Count > 0) e.Cancel = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            DockPanel.ForgetFloatWindow(this);
            base.OnFormClosed(e);
        }
    }
}
