// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>A group of contents shown as tabs (each tab page holds one content's form).</summary>
    public class DockPane : TabControl
    {
        internal DockPane(DockPanel panel, DockState state)
        {
            DockPanel = panel;
            DockState = state;
        }

        internal DockPanel DockPanel { get; }
        internal DockState DockState { get; }
        internal Splitter Splitter;

        public NestedDockingStatus NestedDockingStatus { get; } = new NestedDockingStatus();

        /// <summary>The float window holding this pane (null for the panel's own panes).</summary>
        public FloatWindow FloatWindow { get; internal set; }

        /// <summary>The contents in tab order (a copy).</summary>
        public ReadOnlyCollection<IDockContent> Contents =>
            TabPages.Cast<TabPage>().Select(p => (IDockContent)p.Tag).ToList().AsReadOnly();

        /// <summary>The content of the selected tab; setting it selects that tab.</summary>
        public IDockContent ActiveContent
        {
            get => SelectedTab?.Tag as IDockContent;
            set
            {
                var page = PageOf(value);
                if (page == null || SelectedTab == page) return;
                DockPanel.Busy++;
                try { SelectedTab = page; }
                finally { DockPanel.Busy--; }
            }
        }

        /// <summary>Puts this floating pane into <paramref name="container"/> (a FloatWindow), taking
        /// <paramref name="proportion"/> of <paramref name="previousPane"/>'s room on the side <paramref name="alignment"/>.</summary>
        public void DockTo(INestedPanesContainer container, DockPane previousPane, DockAlignment alignment, double proportion)
        {
            // Only a FloatWindow is accepted here; DockPanel Suite's DockPane.DockTo also takes
            // the panel's dock windows as the container.
            if (!(container is FloatWindow window)) throw new ArgumentException("Only a FloatWindow holds nested panes here.", nameof(container));
            if (DockState != DockState.Float) throw new InvalidOperationException("Only a floating pane can go into a float window.");
            FloatWindow?.RemovePane(this);
            window.AddPane(this, previousPane, alignment, proportion);
            if (!window.Visible) window.Show();
        }

        internal void Insert(IDockContent content, int index)
        {
            var page = content.DockHandler.TabPage;
            var selected = SelectedTab;
            DockPanel.Busy++;
            try
            {
                if (index < 0 || index >= TabPages.Count) TabPages.Add(page);
                else TabPages.Insert(index, page);
                // Mono keeps the index when a page goes in at or before the selected one, and so names the new
                // page while it shows the old one: select the shown page again
                if (selected != null) SelectedTab = selected;
            }
            finally { DockPanel.Busy--; }
            if (Splitter != null)
            {
                Visible = true;
                Splitter.Visible = true;
            }
            FloatWindow?.RefreshText();
        }

        internal void MoveContent(IDockContent content, int index)
        {
            var page = PageOf(content);
            if (page == null || TabPages.IndexOf(page) == index) return;
            var selected = SelectedTab;
            DockPanel.Busy++;
            try
            {
                TabPages.Remove(page);
                if (index >= TabPages.Count) TabPages.Add(page);
                else TabPages.Insert(index, page);
                // as in Insert: Mono keeps the index, so select the shown page again
                if (selected != null) SelectedTab = selected;
            }
            finally { DockPanel.Busy--; }
        }

        /// <summary>Takes a content's tab out; an empty side pane hides, an empty floating pane goes away.</summary>
        internal void Remove(IDockContent content)
        {
            if (IsDisposed || Disposing || DockPanel.IsClosingDown) return;
            var page = PageOf(content);
            if (page != null)
            {
                DockPanel.Busy++;
                try
                {
                    // Mono keeps the index when the selected tab goes and never shows the (hidden) page that
                    // takes its place: select that next tab first
                    var index = TabPages.IndexOf(page);
                    if (page == SelectedTab && index + 1 < TabPages.Count) SelectedIndex = index + 1;
                    TabPages.Remove(page);
                }
                finally { DockPanel.Busy--; }
            }
            if (TabPages.Count > 0)
            {
                FloatWindow?.RefreshText();
                return;
            }
            if (Splitter != null)
            {
                Visible = false;
                Splitter.Visible = false;
            }
            else if (DockState == DockState.Float)
            {
                FloatWindow?.RemovePane(this);
                Dispose();
            }
        }

        private TabPage PageOf(IDockContent content) =>
            content == null ? null : TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == content);

        private IDockContent ContentAt(Point location)
        {
            for (var i = 0; i < TabPages.Count; i++)
                if (GetTabRect(i).Contains(location)) return TabPages[i].Tag as IDockContent;
            return null;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // As DockPanel Suite does: of a pane's contents only the selected one's form is visible (Mono raises
            // no VisibleChanged on a form whose tab page is hidden)
            foreach (TabPage page in TabPages)
            {
                var form = (page.Tag as IDockContent)?.DockHandler.Form;
                if (form != null) form.Visible = page == SelectedTab;   // (Visible reads false under a hidden page)
            }
            if (DockPanel.Busy == 0 && ActiveContent != null) DockPanel.SetActiveContent(ActiveContent);
            FloatWindow?.RefreshText();
        }

        protected override void OnEnter(EventArgs e)
        {
            // Mono enters a pane whose last tab is being taken out (focus leaving that tab); its TabControl then
            // reads the selected tab of an empty pane and throws
            if (TabPages.Count == 0) return;
            base.OnEnter(e);
            if (ActiveContent != null) DockPanel.SetActiveContent(ActiveContent);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) ContentAt(e.Location)?.DockHandler.Activate();
        }

        /// <summary>A right click on a tab makes its content active (as DockPanel Suite does),
        /// then shows the content's TabPageContextMenuStrip.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var content = ContentAt(e.Location);
            if (content == null) return;
            content.DockHandler.Activate();
            (content as DockContent)?.TabPageContextMenuStrip?.Show(this, e.Location);
        }
    }
}
