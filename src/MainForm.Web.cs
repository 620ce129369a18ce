/*
 * Creates web tabs and builds the New Tab, Bookmarks and Compact Mode menu entries. A tab is made
 * from a bookmark, from saved state or from neither, and is shown as a document. The Bookmarks
 * menu is built from GlobalVariable.LoadBookmarks as a MenuModel tree and rebuilt each time it
 * opens. Clicking an entry turns it back into a BookmarkModel. Compact mode is one form-wide
 * toggle held in _documentStyle; switching it sets the top bar of each open web tab and the menu
 * check mark together.
 */
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses.WebContentClasses;
using MultiDocWebView.UI.BookmarkForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    // The web tabs: making them, the New Tab and Bookmarks menus, and compact mode.
    public partial class MainForm
    {
        /// <summary>
        /// Only SetDocumentStyle changes this, flipping it between Default and Compact.
        /// </summary>
        private GlobalVariable.DockingEnum _documentStyle = GlobalVariable.DockingEnum.Default;
        private ToolStripMenuItem _compactModeToolStripMenuItem;

        /// <summary>
        /// Makes a web tab (on the bookmark, the saved state, or UserData.DefaultURL), shows it as a document
        /// and returns it at once; its page loads afterwards.
        /// </summary>
        public WebContent CreateWebContent(BookmarkModel selectedBookmark, WebContentPersistData persistData)
        {
            var webContent = new WebContent(selectedBookmark, persistData);
            webContent.Show(dockPanel, DockState.Document);
            return webContent;
        }

        /// <summary>
        /// Compact mode on and off: hides (or shows again) the top bar of every web tab.
        /// </summary>
        public void SetDocumentStyle(object sender, EventArgs e)
        {
            // Any value other than Compact switches to Compact, so a second click returns to
            // Default.
            _documentStyle = _documentStyle == GlobalVariable.DockingEnum.Compact
                ? GlobalVariable.DockingEnum.Default
                : GlobalVariable.DockingEnum.Compact;

            // Applies to the web tabs open at this moment.
            foreach (var webContent in dockPanel.Contents.OfType<WebContent>())
            {
                // The top bar is visible exactly when the style is Default.
                webContent.TopPanelVisible = _documentStyle == GlobalVariable.DockingEnum.Default;
            }

            _compactModeToolStripMenuItem.Checked = _documentStyle == GlobalVariable.DockingEnum.Compact;
        }

        private void InitializeWebMenu()
        {
            var newTabToolStripMenuItem = new ToolStripMenuItem("New Tab");
            newTabToolStripMenuItem.Click += (s, e) => CreateWebContent(null, null);
            // New Tab goes at the top of File for now; InitializeSettingsMenu, which runs later,
            // puts Settings above it.
            fileToolStripMenuItem.DropDownItems.Insert(0, newTabToolStripMenuItem);
            fileToolStripMenuItem.DropDownItems.Insert(1, new ToolStripSeparator());

            // This first build gives the menu its items; DropDownOpening replaces them each time
            // the menu opens.
            var bookmarksToolStripMenuItem = UIMenuUtility.CreateMenu(CreateBookmarkMenuModel(), CreateBookmarkClickHandler);
            // The bookmarks are read again each time the menu opens
            bookmarksToolStripMenuItem.DropDownOpening += (s, e) =>
            {
                // A whole new menu is built, and only its items are moved into the shown menu.
                var fresh = UIMenuUtility.CreateMenu(CreateBookmarkMenuModel(), CreateBookmarkClickHandler);
                bookmarksToolStripMenuItem.DropDownItems.Clear();
                // ToArray copies the items first, because adding an item to this menu removes it
                // from fresh's collection while it is being read.
                bookmarksToolStripMenuItem.DropDownItems.AddRange(fresh.DropDownItems.Cast<ToolStripItem>().ToArray());
            };
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(fileToolStripMenuItem) + 1, bookmarksToolStripMenuItem);

            _compactModeToolStripMenuItem = new ToolStripMenuItem("Compact Mode")
            {
                ToolTipText = "Make all existing tabs in compact, click it again to exit the mode"
            };
            _compactModeToolStripMenuItem.Click += SetDocumentStyle;
            // Placed directly after Always on Top in the Windows menu.
            windowsToolStripMenuItem.DropDownItems.Insert(
                windowsToolStripMenuItem.DropDownItems.IndexOf(alwaysOnTopToolStripMenuItem) + 1, _compactModeToolStripMenuItem);
        }

        // Bookmarks without a tag come first-level; the others are grouped under their TagName.
        private static MenuModel CreateBookmarkMenuModel()
        {
            var root = new MenuModel { MenuName = "Bookmarks", Profile = "" };
            var tagMenus = new Dictionary<string, MenuModel>();

            foreach (var bookmark in GlobalVariable.LoadBookmarks())
            {
                var item = new MenuModel { MenuName = bookmark.Name, MenuURL = bookmark.Url, Profile = bookmark.Profile };

                // Trimmed so " Work" and "Work" share one submenu; a null or blank tag leaves the
                // bookmark at the top level.
                var tag = bookmark.TagName?.Trim();
                if (string.IsNullOrWhiteSpace(tag))
                {
                    root.Children.Add(item);
                    continue;
                }

                // Tags match case-sensitively. Submenus appear where their tag is first met, among
                // untagged bookmarks in load order: A (no tag), B (Work), C (no tag) gives A, Work
                // with B inside, then C.
                if (!tagMenus.TryGetValue(tag, out var tagMenu))
                {
                    tagMenu = new MenuModel { MenuName = tag, Profile = "" };
                    tagMenus.Add(tag, tagMenu);
                    root.Children.Add(tagMenu);
                }
                tagMenu.Children.Add(item);
            }
            return root;
        }

        private EventHandler CreateBookmarkClickHandler(MenuModel menu)
        {
            // Each entry's click builds a new BookmarkModel from that entry's name, URL and
            // profile and opens it in a new tab.
            return (s, e) => CreateWebContent(
                new BookmarkModel { Name = menu.MenuName, Url = menu.MenuURL, Profile = menu.Profile }, null);
        }
    }
}
