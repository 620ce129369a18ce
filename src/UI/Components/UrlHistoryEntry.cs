/*
 * One history entry: a URL and when it was last entered.
 */
using System;

namespace MultiDocWebView.UI.Components
{
    public class UrlHistoryEntry
    {
        public string Url { get; set; }
        public DateTime LastVisited { get; set; }
    }
}
