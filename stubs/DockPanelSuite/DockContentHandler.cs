// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>Does the docking work of one content: which panel, pane and state it is in.</summary>
    public class DockContentHandler
    {
        private static readonly DockState[] FallbackStates =
            { DockState.Document, DockState.DockLeft, DockState.DockRight, DockState.DockTop, DockState.DockBottom, DockState.Float };

        private readonly Func<string> _persistString;
        private DockState _state = DockState.Unknown;
        private DockState _lastVisibleState = DockState.Unknown;
        private DockState _lastPanelState = DockState.Unknown;
        private int _lastPanelIndex = -1;
        private TabPage _tabPage;

        internal DockContentHandler(Form form, IDockContent content, Func<string> persistString)
        {
            Form = form;
            Content = content;
            _persistString = persistString;
            form.TextChanged += (s, e) => RefreshTabText();
            form.Disposed += (s, e) =>
            {
                // Mono raises Disposed while the form still sits in its tab page: take it out before
                // disposing the page, which would otherwise dispose the form again (and again).
                var page = _tabPage;
                _tabPage = null;
                DockPanel?.RemoveContent(Content);
                if (page == null || page.IsDisposed) return;
                if (Form.Parent == page) page.Controls.Remove(Form);
                page.Dispose();
            };
        }

        internal Form Form { get; }
        internal IDockContent Content { get; }
        internal DockAreas DockAreas { get; set; } =
            DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;
        internal bool HideOnClose { get; set; }
        internal DockState ShowHint { get; set; } = DockState.Unknown;
        internal string PersistString => _persistString();

        public DockPanel DockPanel { get; private set; }

        /// <summary>The pane that holds the content now (null when hidden or not in a panel).</summary>
        public DockPane Pane { get; private set; }

        /// <summary>The content's pane when it floats, else null.</summary>
        public DockPane FloatPane => _state == DockState.Float ? Pane : null;

        /// <summary>Moves the content to another state (it must be in a panel and allowed by DockAreas).</summary>
        public DockState DockState
        {
            get => _state;
            set
            {
                if (DockPanel == null) throw new InvalidOperationException("The content is not shown in a DockPanel.");
                if (value == _state && (Pane != null || value == DockState.Hidden)) return;
                CheckValid(value);
                if (value == DockState.Hidden)
                {
                    var wasActive = DockPanel.ActiveContent == Content;
                    var oldPane = Pane;
                    Detach();
                    Form.Visible = false;
                    SetState(DockState.Hidden);
                    if (wasActive) DockPanel.PickActive(oldPane);
                }
                else if (value == DockState.Float)
                    FloatAt(DefaultFloatBounds());
                else
                    MoveTo(DockPanel.PanelPane(value), value == _lastPanelState ? _lastPanelIndex : -1);
            }
        }

        /// <summary>Hides the content when HideOnClose is set, else closes (and so disposes) its form.</summary>
        public void Close()
        {
            if (DockPanel != null && HideOnClose)
            {
                DockState = DockState.Hidden;
                return;
            }
            var closed = false;
            FormClosedEventHandler onClosed = (s, e) => closed = true;
            Form.FormClosed += onClosed;
            Form.Close();
            Form.FormClosed -= onClosed;
            if (closed && !Form.IsDisposed) Form.Dispose();
        }

        /// <summary>Shows the content again if hidden, selects its tab and makes it the panel's active content.</summary>
        public void Activate()
        {
            if (DockPanel == null)
            {
                Form.Activate();
                return;
            }
            if (Pane == null) DockState = DefaultState();
            if (Pane == null) return;
            Pane.ActiveContent = Content;
            DockPanel.SetActiveContent(Content);
            if (Pane.FloatWindow != null && Pane.FloatWindow.Visible) Pane.FloatWindow.Activate();
            if (Form.IsHandleCreated && !Form.ContainsFocus)
            {
                // As on Windows, a form that gets the focus hands it on to its active control (else its first one):
                // Mono's Form.Focus() keeps it on the form itself, so typing would go nowhere.
                Form.Focus();
                if (Form.ActiveControl != null) Form.ActiveControl.Focus();
                else Form.SelectNextControl(null, true, true, true, false);
            }
        }

        /// <summary>Floats the content alone in a float window with these bounds.</summary>
        public void FloatAt(Rectangle floatWindowBounds)
        {
            if (DockPanel == null) throw new InvalidOperationException("The content is not shown in a DockPanel.");
            CheckValid(DockState.Float);
            var window = Pane?.FloatWindow;
            if (_state == DockState.Float && window != null && window.NestedPanes.Count == 1 && Pane.Contents.Count == 1)
            {
                window.Bounds = floatWindowBounds;
                return;
            }
            var pane = new DockPane(DockPanel, DockState.Float);
            window = DockPanel.NewFloatWindow(pane, floatWindowBounds);
            MoveTo(pane, -1);
            window.Show();
        }

        /// <summary>Puts the content into <paramref name="pane"/> at <paramref name="contentIndex"/> (-1: last).
        /// DockStyle.Fill joins the pane; another style next to a floating pane makes a new pane on that side.</summary>
        public void DockTo(DockPane pane, DockStyle dockStyle, int contentIndex)
        {
            if (pane == null) throw new ArgumentNullException(nameof(pane));
            if (DockPanel != pane.DockPanel) Attach(pane.DockPanel);
            CheckValid(pane.DockState);
            if (dockStyle == DockStyle.Fill || dockStyle == DockStyle.None || pane.FloatWindow == null)
            {
                MoveTo(pane, contentIndex);
                return;
            }
            var alignment = dockStyle switch
            {
                DockStyle.Left => DockAlignment.Left,
                DockStyle.Right => DockAlignment.Right,
                DockStyle.Top => DockAlignment.Top,
                _ => DockAlignment.Bottom,
            };
            var newPane = new DockPane(DockPanel, DockState.Float);
            pane.FloatWindow.AddPane(newPane, pane, alignment, 0.5);
            MoveTo(newPane, -1);
        }

        internal void Show(DockPanel panel, DockState state)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));
            if (state == DockState.Unknown)
            {
                if (DockPanel == panel && Pane != null)
                {
                    Activate();
                    return;
                }
                state = DefaultState();
            }
            CheckValid(state);
            var isNew = DockPanel != panel;
            if (isNew) Attach(panel, false);
            DockState = state;
            if (isNew) panel.RaiseContentAdded(Content);
            if (state != DockState.Hidden) Activate();
        }

        /// <summary>Makes the content one of <paramref name="panel"/>'s contents (hidden until placed).</summary>
        internal void Attach(DockPanel panel, bool raiseContentAdded = true)
        {
            DockPanel?.RemoveContent(Content);
            DockPanel = panel;
            _state = DockState.Unknown;
            panel.AddContent(Content);
            if (raiseContentAdded) panel.RaiseContentAdded(Content);
        }

        internal void DetachFromPanel()
        {
            Detach();
            DockPanel = null;
            _state = DockState.Unknown;
            _lastVisibleState = DockState.Unknown;
        }

        internal void CheckValid(DockState state)
        {
            if (!IsValid(state))
                throw new InvalidOperationException($"{Form.GetType().Name} may not be shown as {state} (DockAreas: {DockAreas}).");
        }

        private bool IsValid(DockState state)
        {
            var area = state switch
            {
                DockState.Float => DockAreas.Float,
                DockState.Document => DockAreas.Document,
                DockState.DockLeft => DockAreas.DockLeft,
                DockState.DockRight => DockAreas.DockRight,
                DockState.DockTop => DockAreas.DockTop,
                DockState.DockBottom => DockAreas.DockBottom,
                _ => (DockAreas)0,
            };
            return state == DockState.Hidden || (DockAreas & area) != 0;
        }

        private DockState DefaultState()
        {
            foreach (var s in new[] { _lastVisibleState, ShowHint }.Concat(FallbackStates))
                if (s != DockState.Unknown && s != DockState.Hidden && IsValid(s)) return s;
            return DockState.Hidden;
        }

        internal Rectangle DefaultFloatBounds()
        {
            var size = new Size(Math.Max(Form.Width, 300), Math.Max(Form.Height, 300));
            var origin = DockPanel != null && DockPanel.IsHandleCreated
                ? DockPanel.PointToScreen(new Point(60, 60))
                : new Point(100, 100);
            return new Rectangle(origin, size);
        }

        /// <summary>The tab page that carries the form (made non-top-level) inside a pane.</summary>
        internal TabPage TabPage
        {
            get
            {
                if (_tabPage == null || _tabPage.IsDisposed)
                {
                    _tabPage = new TabPage { Tag = Content, Text = TabCaption };
                    Form.TopLevel = false;
                    Form.FormBorderStyle = FormBorderStyle.None;
                    Form.Dock = DockStyle.Fill;
                    _tabPage.Controls.Add(Form);
                }
                return _tabPage;
            }
        }

        internal string TabCaption => (Form as DockContent)?.TabCaption ?? Form.Text;

        internal void RefreshTabText()
        {
            if (_tabPage != null && !_tabPage.IsDisposed) _tabPage.Text = TabCaption;
            Pane?.FloatWindow?.RefreshText();
        }

        /// <summary>Moves the content into <paramref name="pane"/> (at <paramref name="index"/>, -1: last).</summary>
        internal void MoveTo(DockPane pane, int index)
        {
            if (Pane == pane)
            {
                if (index >= 0) pane.MoveContent(Content, index);
                return;
            }
            Detach();
            // Mono does not show again a TabPage moved into another TabControl: the form gets a new page
            var oldPage = _tabPage;
            _tabPage = null;
            if (oldPage != null && !oldPage.IsDisposed)
            {
                oldPage.Controls.Remove(Form);
                oldPage.Dispose();
            }
            pane.Insert(Content, index);
            Pane = pane;
            if (!Form.Visible) Form.Visible = true;
            SetState(pane.DockState);
        }

        /// <summary>Takes the content out of its pane (remembering its place in a panel pane).</summary>
        private void Detach()
        {
            var old = Pane;
            if (old == null) return;
            Pane = null;
            if (old.FloatWindow == null && old.DockState != DockState.Float)
            {
                _lastPanelState = old.DockState;
                _lastPanelIndex = old.Contents.IndexOf(Content);
            }
            old.Remove(Content);
        }

        private void SetState(DockState state)
        {
            if (state != DockState.Hidden && state != DockState.Unknown) _lastVisibleState = state;
            if (state == _state) return;
            _state = state;
            (Form as DockContent)?.RaiseDockStateChanged();
        }
    }
}
