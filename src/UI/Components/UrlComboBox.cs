/*
 * Raises OnUrlChanged with committed text after recording that text in a stored URL history. Enter
 * and a committed list pick both go through EnterUrl. EnterUrl trims the text, skips it if empty,
 * calls AddToHistory and then raises the event. AddToHistory reloads the stored history, updates
 * and saves it, and LoadHistory rebuilds the list and the autocomplete source from it. The
 * constructor fills the list from the stored history as well.
 */
using ApplicationClasses;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components
{
    public class UrlChangedEventArgs : EventArgs
    {
        public UrlChangedEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    /// <summary>
    /// The address box of a web tab. Enter (or picking an entry of its list) raises <see cref="OnUrlChanged"/> with
    /// the text; each entered text goes into the URL history (<c>GlobalVariable.Load/SaveUrlHistory</c>), which
    /// fills its list and its suggestions, the latest first.
    /// </summary>
    public class UrlComboBox : ComboBox
    {
        /// <summary>
        /// Each save cuts the history to the 100 most recent entries.
        /// </summary>
        private const int MaxHistoryEntries = 100;

        public event EventHandler<UrlChangedEventArgs> OnUrlChanged;

        public UrlComboBox()
        {
            LoadHistory(GlobalVariable.LoadUrlHistory());
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // SuppressKeyPress keeps the Enter character out of the box, and the list is
                // closed before the typed text is entered.
                e.SuppressKeyPress = true;
                DroppedDown = false;
                EnterUrl(Text);
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            // Items are URL strings, so the picked entry is entered directly.
            if (SelectedItem is string url)
            {
                EnterUrl(url);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            // A negative index means there is no item to draw.
            if (e.Index < 0)
            {
                return;
            }

            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            using (var back = new SolidBrush(selected ? Color.FromArgb(26, 195, 139) : BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds,
                selected ? Color.White : ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        private void EnterUrl(string text)
        {
            var url = text?.Trim();
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            AddToHistory(url);
            OnUrlChanged?.Invoke(this, new UrlChangedEventArgs(url));
        }

        // The file is read again first, so the entries that other tabs added are kept.
        private void AddToHistory(string url)
        {
            var history = GlobalVariable.LoadUrlHistory() ?? new List<UrlHistoryEntry>();
            // Matching ignores case, so a URL that differs only in letter case replaces the old
            // entry and takes the new spelling and time.
            history.RemoveAll(h => string.Equals(h.Url, url, StringComparison.OrdinalIgnoreCase));
            history.Add(new UrlHistoryEntry { Url = url, LastVisited = DateTime.Now });
            // Sorts newest first, then cuts: with 100 stored entries, a new URL drops the oldest
            // one.
            history = history.OrderByDescending(h => h.LastVisited).Take(MaxHistoryEntries).ToList();
            GlobalVariable.SaveUrlHistory(history);
            LoadHistory(history);
        }

        private void LoadHistory(List<UrlHistoryEntry> history)
        {
            // Entries with blank URLs are skipped, and a null history gives an empty list.
            var urls = (history ?? new List<UrlHistoryEntry>())
                .Where(h => !string.IsNullOrWhiteSpace(h.Url))
                .OrderByDescending(h => h.LastVisited)
                .Select(h => h.Url)
                .ToArray();

            // Clearing Items can clear the edit text, so it is saved and put back.
            var text = Text;
            BeginUpdate();
            Items.Clear();
            Items.AddRange(urls);
            EndUpdate();
            Text = text;

            // A new collection replaces the suggestions, so removed entries drop out of them.
            var suggestions = new AutoCompleteStringCollection();
            suggestions.AddRange(urls);
            AutoCompleteCustomSource = suggestions;
        }
    }
}
