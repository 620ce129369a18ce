/*
 * Holds a bookmark's name, URL, profile and tag as plain settable properties.
 */
namespace MultiDocWebView.UI.BookmarkForms
{
    public class BookmarkModel
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Profile { get; set; }
        public string TagName { get; set; }
    }
}
