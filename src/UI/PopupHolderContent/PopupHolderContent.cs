using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView.UI.PopupHolderContent
{
    /// <summary>
    /// A dock content that holds a page's popup window; a web tab looks it up among the dock panel's contents.
    /// </summary>
    public class PopupHolderContent : DockContent
    {
        public PopupHolderContent()
        {
            Text = "Popup";
            BackColor = Color.FromArgb(30, 30, 30);
            DockAreas = DockAreas.Float | DockAreas.Document;
        }
    }
}
