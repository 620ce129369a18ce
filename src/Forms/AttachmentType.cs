namespace MultiDocWebView.UI.Forms
{
    /// <summary>
    /// What an <see cref="AttachmentItem"/> names: a folder (its files of the allowed types are attached) or one file.
    /// </summary>
    public enum AttachmentType
    {
        Folder = 0,
        File
    }
}
