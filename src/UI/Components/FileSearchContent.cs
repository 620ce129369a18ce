using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView.UI.Components
{
    /// <summary>
    /// A dock content hosting the FileSearch control: index a folder, then search the files by name and content.
    /// </summary>
    public class FileSearchContent : DockContent
    {
        public FileSearchContent()
        {
            FileSearch = new FileSearch { Dock = DockStyle.Fill };
            Controls.Add(FileSearch);
            Text = "File Search";
        }

        /// <summary>
        /// Created once in the constructor and docked to fill this content, so hosts reach the
        /// search control here.
        /// </summary>
        public FileSearch FileSearch { get; }
    }
}
