/*
 * Declares the search user control, which builds its designer layout when constructed, and
 * FileEntry, which holds one indexed file's name, path and, if read, its text.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components;

[ToolboxItem(true)]
[DesignTimeVisible(true)]
public partial class FileSearch : UserControl
{
    public FileSearch()
    {
        InitializeComponent();
    }
}

public class FileEntry
{
    public string FileName { get; set; }
    public string FullPath { get; set; }
    public bool ContentSearched { get; set; } = false;
    public string Content { get; set; } = string.Empty;
    public FileEntry(string fileName, string fullPath)
    {
        FileName = fileName;
        FullPath = fullPath;
    }

    /// <summary>
    /// List boxes show each result by its full path.
    /// </summary>
    public override string ToString() => FullPath;
}
