/*
 * Builds a WinForms menu tree from MenuModel objects, recursing through Children so each model
 * becomes a ToolStripMenuItem under its parent. The caller supplies a factory that makes one click
 * handler per model. It is called for every model, the root included, but only non-root items with
 * a MenuURL attach the handler. MenuModel carries property-grid attributes, with a collection
 * editor for sub menus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ApplicationClasses {

    public static class UIMenuUtility {

        public static ToolStripMenuItem CreateMenu(MenuModel menu, Func<MenuModel, EventHandler> createClickHandler) {
            ToolStripMenuItem rootMenuItem = CreateMenuItem(menu, createClickHandler(menu), true);
            AddChildMenuItems(rootMenuItem, menu.Children, createClickHandler);
            return rootMenuItem;
        }

        /// <summary>
        /// The root's text gets an &amp; prefix so its first letter becomes the Alt mnemonic, and
        /// every item stores MenuURL in Tag. The root never gets a Click handler.
        /// </summary>
        private static ToolStripMenuItem CreateMenuItem(MenuModel menu, EventHandler clickHandler, bool isRoot = false) {
            var menuItem = new ToolStripMenuItem {
                Text = isRoot ? "&" + menu.MenuName : menu.MenuName,
                Tag = menu.MenuURL
            };
            if(!isRoot) {
                if(!string.IsNullOrEmpty(menu.MenuURL)) {
                    menuItem.Click += clickHandler;
                } else if(menu.Children?.Count > 0) {
                    // An item with no URL but with children clicks each child in turn; nested
                    // groups repeat this, so every actionable item beneath it runs. Children are
                    // added after this item is created, so DropDownItems is read at click time.
                    menuItem.Click += (x, y) => {
                        foreach(ToolStripMenuItem item in menuItem.DropDownItems) {
                            item.PerformClick();
                        }
                    };
                }
            }
            return menuItem;
        }

        private static void AddChildMenuItems(ToolStripMenuItem parentMenuItem, List<MenuModel> children, Func<MenuModel, EventHandler> createClickHandler) {
            // A null Children list ends the recursion just as an empty one does.
            if(children == null) {
                return;
            }
            foreach(var childMenu in children) {
                var childMenuItem = CreateMenuItem(childMenu, createClickHandler(childMenu));
                parentMenuItem.DropDownItems.Add(childMenuItem);
                AddChildMenuItems(childMenuItem, childMenu.Children, createClickHandler);
            }
        }
    }

    public class MenuModel {

        [Category("Menu Settings"), DisplayName("Menu Name"), Description("The display name of the menu item.")]
        public string MenuName {
            get;
            set;
        }

        [Category("Menu Settings"), DisplayName("Menu Url"), Description("If this menu item is actionable, provide its Url; otherwise, leave empty.")]
        public string MenuURL {
            get;
            set;
        }

        public override string ToString() {
            // Falls back to "New Menu" when the name is null.
            return MenuName ?? "New Menu";
        }

        /// <summary>
        /// Defaults to "Profile1" and is shown through GlobalVariable.ReadOnlyConverter.
        /// </summary>
        [Category("Profile"), DisplayName("Profile"), Description("If Profile is empty, a default profile will be used. For display-only menus, this should remain empty.")]
        [TypeConverter(typeof(GlobalVariable.ReadOnlyConverter))]
        public string Profile {
            get;
            set;
        } = "Profile1";

        [Category("Menu Settings"), DisplayName("Sub Menus"), Description("Child menu items of this menu.")]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public List<MenuModel> Children {
            get;
            set;
        } = new List<MenuModel>();
    }
}
