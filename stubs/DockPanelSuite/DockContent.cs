// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>A Form that can be shown as a tab of a <see cref="DockPanel"/> (then it is a non-top-level
    /// form inside the tab page) or, with no panel, as a plain window.</summary>
    public class DockContent : Form, IDockContent
    {
        private string _tabText;

        public DockContent()
        {
            DockHandler = new DockContentHandler(this, this, () => GetPersistString());
        }

        public DockContentHandler DockHandler { get; }

        public DockPanel DockPanel => DockHandler.DockPanel;

        /// <summary>The tab's caption; when unset the tab shows <see cref="Control.Text"/>.</summary>
        public string TabText
        {
            get => _tabText;
            set { _tabText = value; DockHandler.RefreshTabText(); }
        }

        /// <summary>Shown when the content's tab is right-clicked (after the content is made active).</summary>
        public ContextMenuStrip TabPageContextMenuStrip { get; set; }

        public DockAreas DockAreas
        {
            get => DockHandler.DockAreas;
            set => DockHandler.DockAreas = value;
        }

        /// <summary>When true, <see cref="DockContentHandler.Close"/> hides the content instead of closing it.</summary>
        public bool HideOnClose
        {
            get => DockHandler.HideOnClose;
            set => DockHandler.HideOnClose = value;
        }

        /// <summary>The state <see cref="Show(DockPanel)"/> uses the first time.</summary>
        public DockState ShowHint
        {
            get => DockHandler.ShowHint;
            set => DockHandler.ShowHint = value;
        }

        public DockState DockState
        {
            get => DockHandler.DockState;
            set => DockHandler.DockState = value;
        }

        public event EventHandler DockStateChanged;

        internal void RaiseDockStateChanged() => DockStateChanged?.Invoke(this, EventArgs.Empty);

        internal string TabCaption => string.IsNullOrEmpty(_tabText) ? Text : _tabText;

        /// <summary>What <see cref="DockPanel.SaveAsXml"/> writes for this content.</summary>
        protected virtual string GetPersistString() => GetType().ToString();

        /// <summary>Shows the content in the panel: where it was last, else in <see cref="ShowHint"/>,
        /// else in the first state <see cref="DockAreas"/> allows; then activates it.</summary>
        public void Show(DockPanel dockPanel) => DockHandler.Show(dockPanel, DockState.Unknown);

        public void Show(DockPanel dockPanel, DockState dockState) => DockHandler.Show(dockPanel, dockState);

        /// <summary>In a panel: shows it again there; otherwise a plain <see cref="Form.Show()"/>.</summary>
        public new void Show()
        {
            if (DockPanel != null) DockHandler.Show(DockPanel, DockState.Unknown);
            else base.Show();
        }

        /// <summary>In a panel: <see cref="DockState.Hidden"/>; otherwise a plain <see cref="Control.Hide"/>.</summary>
        public new void Hide()
        {
            if (DockPanel != null) DockHandler.DockState = DockState.Hidden;
            else base.Hide();
        }

        /// <summary>In a panel: selects its tab and makes it the active content; otherwise <see cref="Form.Activate"/>.</summary>
        public new void Activate() => DockHandler.Activate();

        /// <summary>Under Mono a non-top-level form sized 0x0 (its pane squeezed to nothing) recurses without end
        /// when it is shown again (Form.OnVisibleChanged resets its bounds, which maps it, which shows it...):
        /// keep it at least 1x1.</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!TopLevel)
            {
                width = Math.Max(width, 1);
                height = Math.Max(height, 1);
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
