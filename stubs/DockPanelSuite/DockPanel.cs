// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>Holds the contents: documents are tabs of the document area in the middle; DockLeft/Right/Top/Bottom
    /// contents are tabs of a pane at that edge (with a splitter); floating ones sit in <see cref="FloatWindow"/>s.
    /// Put it on the main form with Dock = Fill.</summary>
    public class DockPanel : Control
    {
        private static readonly DockState[] SideStates = { DockState.DockLeft, DockState.DockRight, DockState.DockTop, DockState.DockBottom };

        private readonly List<IDockContent> _contents = new List<IDockContent>();
        private readonly List<FloatWindow> _floatWindows = new List<FloatWindow>();
        private readonly Dictionary<DockState, DockPane> _sidePanes = new Dictionary<DockState, DockPane>();
        private readonly DockPane _documentPane;
        private IDockContent _activeContent;
        private bool _disposing;

        /// <summary>Above 0 while the panel itself moves tabs: tab selections then are not the user's.</summary>
        internal int Busy;

        public DockPanel()
        {
            Theme = new ThemeBase(this);
            _documentPane = new DockPane(this, DockState.Document) { Dock = DockStyle.Fill };
            Controls.Add(_documentPane);
        }

        public ThemeBase Theme { get; }

        /// <summary>The content last activated (by <c>Activate()</c>, <c>Show</c>, or a click on its tab or into it).</summary>
        public IDockContent ActiveContent => _activeContent;

        /// <summary>The selected tab of the document area.</summary>
        public IDockContent ActiveDocument => _documentPane.ActiveContent;

        /// <summary>All contents shown in this panel, hidden ones included (a copy: safe to close them while iterating).</summary>
        public ReadOnlyCollection<IDockContent> Contents => _contents.ToList().AsReadOnly();

        public ReadOnlyCollection<FloatWindow> FloatWindows => _floatWindows.ToList().AsReadOnly();

        public event EventHandler<DockContentEventArgs> ContentAdded;
        public event EventHandler<DockContentEventArgs> ContentRemoved;

        /// <summary>Writes each content's persist string, DockState, and which one is active, to an XML file.</summary>
        public void SaveAsXml(string fileName)
        {
            var root = new XElement("DockPanel");
            var written = new HashSet<IDockContent>();
            var panes = new[] { _documentPane }
                .Concat(SideStates.Where(_sidePanes.ContainsKey).Select(s => _sidePanes[s]))
                .Concat(_floatWindows.SelectMany(w => w.NestedPanes));
            foreach (var pane in panes)
                foreach (var content in pane.Contents)
                    if (written.Add(content)) root.Add(Describe(content, pane));
            foreach (var content in _contents)
                if (written.Add(content)) root.Add(Describe(content, content.DockHandler.Pane));
            root.Save(fileName);
        }

        /// <summary>Reads a file written by <see cref="SaveAsXml"/>: asks <paramref name="deserializeContent"/> for each
        /// content (null: skipped) and shows it in its saved state; each floating one gets a window of its own.</summary>
        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            var root = XDocument.Load(fileName).Root;
            var selected = new List<IDockContent>();
            IDockContent active = null;
            foreach (var element in root.Elements("Content"))
            {
                var content = deserializeContent((string)element.Attribute("PersistString"));
                if (content == null) continue;
                Enum.TryParse((string)element.Attribute("DockState"), out DockState state);
                var handler = content.DockHandler;
                try
                {
                    var bounds = ParseBounds((string)element.Attribute("FloatBounds"));
                    if (state == DockState.Float && bounds.HasValue)
                    {
                        var isNew = handler.DockPanel != this;
                        if (isNew) handler.Attach(this, false);
                        handler.FloatAt(bounds.Value);
                        if (isNew) RaiseContentAdded(content);
                    }
                    else
                        handler.Show(this, state);
                }
                catch (InvalidOperationException)
                {
                    handler.Show(this, DockState.Unknown);
                }
                if ((bool?)element.Attribute("Selected") == true) selected.Add(content);
                if ((bool?)element.Attribute("Active") == true) active = content;
            }
            foreach (var content in selected)
                if (content.DockHandler.Pane != null) content.DockHandler.Pane.ActiveContent = content;
            if (active?.DockHandler.Pane != null) active.DockHandler.Activate();
        }

        private XElement Describe(IDockContent content, DockPane pane)
        {
            var handler = content.DockHandler;
            var element = new XElement("Content",
                new XAttribute("PersistString", handler.PersistString ?? ""),
                new XAttribute("DockState", handler.DockState));
            if (pane != null && pane.ActiveContent == content) element.Add(new XAttribute("Selected", true));
            if (content == _activeContent) element.Add(new XAttribute("Active", true));
            var window = pane?.FloatWindow;
            if (window != null)
            {
                var b = window.WindowState == FormWindowState.Normal ? window.Bounds : window.RestoreBounds;
                element.Add(new XAttribute("FloatBounds", $"{b.X},{b.Y},{b.Width},{b.Height}"));
            }
            return element;
        }

        private static Rectangle? ParseBounds(string text)
        {
            var parts = (text ?? "").Split(',');
            if (parts.Length != 4) return null;
            var n = new int[4];
            for (var i = 0; i < 4; i++)
                if (!int.TryParse(parts[i], out n[i])) return null;
            return n[2] > 0 && n[3] > 0 ? new Rectangle(n[0], n[1], n[2], n[3]) : (Rectangle?)null;
        }

        /// <summary>The one pane of the panel for Document or a side state (a side pane is made on first use).</summary>
        internal DockPane PanelPane(DockState state)
        {
            if (state == DockState.Document) return _documentPane;
            if (_sidePanes.TryGetValue(state, out var pane)) return pane;
            var dock = state switch
            {
                DockState.DockLeft => DockStyle.Left,
                DockState.DockRight => DockStyle.Right,
                DockState.DockTop => DockStyle.Top,
                DockState.DockBottom => DockStyle.Bottom,
                _ => throw new ArgumentException($"{state} has no pane in the panel.", nameof(state)),
            };
            pane = new DockPane(this, state) { Dock = dock, Visible = false };
            if (dock == DockStyle.Left || dock == DockStyle.Right) pane.Width = 250;
            else pane.Height = 200;
            pane.Splitter = new Splitter { Dock = dock, Visible = false };
            // Docking goes from the back of the z-order: the pane takes the edge, its splitter lies inside it,
            // and the document area (brought to the front) fills what is left.
            Controls.Add(pane.Splitter);
            Controls.Add(pane);
            _documentPane.BringToFront();
            _sidePanes[state] = pane;
            return pane;
        }

        /// <summary>A new float window (not shown yet) holding <paramref name="pane"/>.</summary>
        internal FloatWindow NewFloatWindow(DockPane pane, Rectangle bounds)
        {
            var window = new FloatWindow(this, bounds);
            window.AddPane(pane, null, DockAlignment.Left, 0.5);
            var owner = FindForm();
            if (owner != null && !owner.IsDisposed) window.Owner = owner;
            _floatWindows.Add(window);
            return window;
        }

        internal void ForgetFloatWindow(FloatWindow window) => _floatWindows.Remove(window);

        internal void AddContent(IDockContent content)
        {
            if (!_contents.Contains(content)) _contents.Add(content);
        }

        internal void RaiseContentAdded(IDockContent content) => ContentAdded?.Invoke(this, new DockContentEventArgs(content));

        internal void RemoveContent(IDockContent content)
        {
            if (!_contents.Remove(content)) return;
            var pane = content.DockHandler.Pane;
            content.DockHandler.DetachFromPanel();
            if (_activeContent == content) PickActive(pane);
            ContentRemoved?.Invoke(this, new DockContentEventArgs(content));
        }

        internal void SetActiveContent(IDockContent content) => _activeContent = content;

        /// <summary>After the active content left: the selected tab of its old pane, else the active document.</summary>
        internal void PickActive(DockPane oldPane)
        {
            _activeContent = null;
            if (_disposing) return;
            _activeContent = (oldPane != null && !oldPane.IsDisposed ? oldPane.ActiveContent : null) ?? ActiveDocument;
        }

        internal bool IsClosingDown => _disposing || IsDisposed;

        protected override void Dispose(bool disposing)
        {
            _disposing = true;
            if (disposing)
                foreach (var window in _floatWindows.ToList())
                    window.Dispose();
            base.Dispose(disposing);
        }
    }
}
