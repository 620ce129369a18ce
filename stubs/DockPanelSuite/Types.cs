// A small stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking) written for BRIRIBEX:
// no registry serves the real one. Only the members BRIRIBEX calls are here.
using System;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>Where a content is shown.</summary>
    public enum DockState { Unknown, Float, Document, DockTop, DockLeft, DockBottom, DockRight, Hidden }

    /// <summary>The states a content may take (Hidden is always allowed).</summary>
    [Flags]
    public enum DockAreas { Float = 1, DockLeft = 2, DockRight = 4, DockTop = 8, DockBottom = 16, Document = 32 }

    /// <summary>The side of the previous pane a nested pane takes in a float window.</summary>
    public enum DockAlignment { Left, Right, Top, Bottom }

    /// <summary>Turns a persist string written by <see cref="DockPanel.SaveAsXml"/> back into a content (null: skip it).</summary>
    public delegate IDockContent DeserializeDockContent(string persistString);

    public interface IDockContent
    {
        DockContentHandler DockHandler { get; }
    }

    /// <summary>Something that holds panes side by side (here: a <see cref="FloatWindow"/>).</summary>
    public interface INestedPanesContainer
    {
        System.Collections.ObjectModel.ReadOnlyCollection<DockPane> NestedPanes { get; }
    }

    public class DockContentEventArgs : EventArgs
    {
        public DockContentEventArgs(IDockContent content) { Content = content; }
        public IDockContent Content { get; }
    }

    /// <summary>How a pane sits in its float window: it takes <see cref="Proportion"/> of
    /// <see cref="PreviousPane"/>'s room on the side <see cref="Alignment"/>.</summary>
    public class NestedDockingStatus
    {
        public DockAlignment Alignment { get; internal set; } = DockAlignment.Left;
        public double Proportion { get; internal set; } = 0.5;
        public DockPane PreviousPane { get; internal set; }
    }

    /// <summary><c>DockPanel.Theme.Extender.DockPaneFactory</c>.</summary>
    public class ThemeBase
    {
        internal ThemeBase(DockPanel panel) { Extender = new DockPanelExtender(panel); }
        public DockPanelExtender Extender { get; }
    }

    public class DockPanelExtender
    {
        internal DockPanelExtender(DockPanel panel) { DockPaneFactory = new DockPaneFactory(panel); }
        public DockPaneFactory DockPaneFactory { get; }
    }

    public class DockPaneFactory
    {
        private readonly DockPanel _panel;
        internal DockPaneFactory(DockPanel panel) { _panel = panel; }

        /// <summary>Moves <paramref name="content"/> into a new pane. For Float the pane is new; with
        /// <paramref name="show"/> false it sits in no window until <see cref="DockPane.DockTo"/> places it,
        /// with true it gets a float window of its own. The other states have one pane each in the panel:
        /// the content goes there and that pane is returned.</summary>
        public DockPane CreateDockPane(IDockContent content, DockState visibleState, bool show)
        {
            var handler = content.DockHandler;
            if (handler.DockPanel != _panel) handler.Attach(_panel);
            if (visibleState != DockState.Float)
            {
                handler.DockState = visibleState;
                return handler.Pane;
            }
            handler.CheckValid(DockState.Float);
            var pane = new DockPane(_panel, DockState.Float);
            if (show) _panel.NewFloatWindow(pane, handler.DefaultFloatBounds());
            handler.MoveTo(pane, -1);
            if (show) pane.FloatWindow.Show();
            return pane;
        }
    }
}
