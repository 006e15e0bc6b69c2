/*
 * Attaches row-oriented behaviour to an XamGrid through event handlers: mouse-driven row
 * selection, a context menu whose items depend on where the click landed, copying selected rows to
 * the clipboard with Ctrl+C or a menu item, and selecting every row with Ctrl+A. The key and mouse
 * methods subscribe new handlers on every call, so calling one twice on the same grid runs its
 * handler twice for each event.
 */
using System.Collections;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.Controls {

    public static class XamGridUtil {

        #region Use MouseButton for RowSelection
        public static void AddMouseButtonRowSelectionHandler(XamGrid xamGrid) {
            // A left click on a row leaves the grid's own selection alone, and a click outside any
            // row clears the selection.
            xamGrid.MouseLeftButtonDown += delegate(object o, MouseButtonEventArgs e) {
                HandleMouseButtonDown(o, e, null);
            };
            xamGrid.MouseRightButtonDown += delegate(object o, MouseButtonEventArgs e) {
                // A right click on a data row that is not already selected makes it the only
                // selected row, so a following context menu acts on it. A right click on a row
                // that is already selected keeps the whole selection.
                HandleMouseButtonDown(o, e, (row) => {
                    if (row != null && row.RowType == RowType.DataRow && !xamGrid.SelectionSettings.SelectedRows.Contains(row)) {
                        xamGrid.SelectionSettings.SelectedRows.Clear();
                        xamGrid.SelectionSettings.SelectedRows.Add(row);
                    }
                });
            };
        }

        private static void HandleMouseButtonDown(object sender, MouseButtonEventArgs e, System.Action<Row> inRowAction) {
            Row row = null;
            bool inRow = false;
            var grid = (XamGrid) sender;
            // Hit testing uses the position relative to the root, and the first CellsPanel found
            // marks the click as inside a row; row can still be null when the panel's Row is not a
            // Row.
            var clickedElements = ControlUtil.HitTest(e.GetPosition(null), grid);
            foreach (var element in clickedElements) {
                if (element is Infragistics.Controls.Grids.Primitives.CellsPanel) {
                    row = ((Infragistics.Controls.Grids.Primitives.CellsPanel) element).Row as Row;
                    inRow = true;
                    break;
                }
            }
            if (inRow) {
                if (inRowAction != null) {
                    inRowAction(row);
                }
            } else {
                grid.SelectionSettings.SelectedRows.Clear();
            }
        }
        #endregion

        #region ContextMenu
        public static void SetContextMenu(XamGrid xamGrid, IEnumerable inRowMenuItems, IEnumerable outRowMenuItems) {
            SetContextMenu(xamGrid, inRowMenuItems, null, outRowMenuItems, null);
        }

        /// <summary>
        /// The menu is rebuilt on every Opening from the item lists given here, so the same item
        /// objects are reused each time.
        /// </summary>
        public static void SetContextMenu(XamGrid xamGrid, IEnumerable inRowMenuItems1, IEnumerable inRowMenuItems2, IEnumerable outRowMenuItems, System.Func<object,bool> condition) {
            Assert.NotNull(xamGrid, "XamGrid");
            Assert.NotNull(inRowMenuItems1, "inRowMenuItems1");
            var contextMenu = new XamContextMenu();
            contextMenu.Opening += delegate(object o, OpeningEventArgs e) {
                contextMenu.Items.Clear();
                var panels = e.GetClickedElements<Infragistics.Controls.Grids.Primitives.CellsPanel>();
                if (panels.Count > 0) {
                    var panel = panels.ToArray()[0];
                    if (panel.Row.RowType == RowType.DataRow) {
                        // inRowMenuItems2 is used only when both it and condition are given and
                        // condition returns false for the row's data; otherwise inRowMenuItems1 is
                        // shown.
                        if (condition == null || inRowMenuItems2 == null || condition(panel.Row.Data)) {
                            AddMenuItems(contextMenu, inRowMenuItems1);
                        } else {
                            AddMenuItems(contextMenu, inRowMenuItems2);
                        }
                    } else {
                        // A click on a row of any other RowType opens no menu.
                        e.Cancel = true;
                    }
                } else {
                    AddMenuItems(contextMenu, outRowMenuItems);
                }
            };
            var manager = new ContextMenuManager {
                ContextMenu = contextMenu
            };
            ContextMenuService.SetManager(xamGrid, manager);
        }

        private static void AddMenuItems(XamContextMenu menu, IEnumerable items) {
            foreach (var item in items) {
                menu.Items.Add(item);
            }
        }
        #endregion

        #region CopyToClipboard

        #region CopyKey

        public static void AddCopyKeyHandler(XamGrid xamGrid) {
            xamGrid.KeyDown += delegate(object o, KeyEventArgs e) {
                // The modifiers must be exactly Control, so Ctrl+Shift+C does not copy.
                if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control) {
                    CopyToClipboard(xamGrid);
                }
            };
        }
        #endregion

        #region CopyContextMenu

        public static void AddCopyContextMenu(XamGrid xamGrid) {
            var contextMenu = new XamContextMenu();

            var menuItem = new XamMenuItem {Header = MenuStrings.CopyToClipboard};
            menuItem.Click += delegate {
                CopyToClipboard(xamGrid);
            };
            contextMenu.Items.Add(menuItem);

            var manager = new ContextMenuManager {
                ContextMenu = contextMenu
            };
            ContextMenuService.SetManager(xamGrid, manager);
        }
        #endregion

        #region CopyContent

        private static void CopyToClipboard(XamGrid xamGrid) {
            if (xamGrid.SelectionSettings.SelectedRows.Count > 0) {
                var builder = new StringBuilder();
                // Each selected row becomes one line of cell values joined by commas, with no
                // quoting. A row with cells "a" and 5 yields a,5 and a line break, after Remove
                // drops the trailing comma.
                foreach (var row in xamGrid.SelectionSettings.SelectedRows) {
                    foreach (var cell in row.Cells) {
                        builder.Append(cell.Value).Append(",");
                    }
                    builder.Remove(builder.Length - 1, 1).AppendLine();
                }
                System.Windows.Clipboard.SetText(builder.ToString());
            }
        }
        #endregion

        #endregion

        #region RowSelectionAll

        #region SelectAllKey

        public static void AddSelectAllKeyHandler(XamGrid xamGrid) {
            xamGrid.KeyDown += delegate(object o, KeyEventArgs e) {
                if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control) {
                    // Rows are gathered into a separate RowSelection first and then added with one
                    // AddRange call; a row that SelectItem rejects with
                    // ArgumentOutOfRangeException is left out.
                    var handler = new RowSelection();
                    foreach (var row in xamGrid.Rows) {
                        handler.AddSelected(row);
                    }
                    xamGrid.SelectionSettings.SelectedRows.AddRange(handler);
                }
            };
        }
        #endregion
        #endregion

    }

    public class RowSelection : SelectedRowsCollection {

        public void AddSelected(Row row) {
            try {
                SelectItem(row, true);
            } catch (System.ArgumentOutOfRangeException) {
                //ArgumentOutOfRange
            }
        }

    }

}
