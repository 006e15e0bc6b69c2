/*
 * Code-behind for the sort key grid: it manages editing of its three combo-box columns and passes
 * row moves, adds and deletes to SortConverterConfigViewModel. Editing is refused while there are
 * no input columns, and the data type cell is refused unless the key's source is a string column.
 * When an editor opens it is filled with choices and the current value, and a one-shot
 * DropDownClosed handler ends editing once the list closes. On exit, the chosen display name is
 * converted back to the stored value. Add and delete subscribe one-shot CollectionChanged handlers
 * so XamGridEventHandlers can update the grid after the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public partial class SortConverterKeyConfigPanel : UserControl
    {
        /// <summary>
        /// These equal the KeySetting property names and are compared with Column.Key to tell the
        /// three grid columns apart.
        /// </summary>
        private const string KeyDisplayName = "DisplayName";
        private const string KeyDataType = "DataTypeDisplayName";
        private const string KeyOrder = "OrderDisplayName";

        private SortConverterConfigViewModel viewModel;

        /// <summary>
        /// Index of the first selected key, captured before deletion for OnCollectionDeleted and
        /// reset to 0 afterwards.
        /// </summary>
        private int deleteStartingIndex = 0;

        public SortConverterKeyConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the grid is used; until then viewModel is null and the handlers
        /// that check it return at once.
        /// </summary>
        public void SetDataContext(SortConverterConfigViewModel dataContext)
        {
            viewModel = dataContext;
            DataContext = viewModel;
        }

        #region key grid

        private void KeyGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            if (viewModel == null) return;

            // not enable DataType column editing when no source(or not a String type) selected 

            if (!viewModel.InputColumns.Any())
            {
                e.Cancel = true;
                return;
            }

            if (e.Cell.Column.Key == KeyDataType)
            {
                var item = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                // Only string columns may be given a data type, which matches UpdateDataType
                // clearing DataType for every other column type.
                if (item.Source == null || !item.Source.Type.Equals("String", StringComparison.InvariantCultureIgnoreCase))
                {
                    e.Cancel = true;
                }
            }
        }

        private void KeyGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyDisplayName)
            {
                var comboEditor = (XamComboEditor)e.Editor;

                if (viewModel == null) return;
                // The editor lists the view model's own column objects, so the selection read back
                // on exit is a ColumnInfo.
                comboEditor.ItemsSource = viewModel.InputColumns;

                var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                if (!string.IsNullOrEmpty(keySetting.SourceIndex))
                {
                    // Pre-selects by matching index text: SourceIndex "3" selects the column whose
                    // Index.ToString() is "3".
                    var column = viewModel.InputColumns.FirstOrDefault(row => row.Index.ToString().Equals(keySetting.SourceIndex));
                    if (column != null)
                    {
                        comboEditor.SelectedItem = column;
                    }
                }

                // Subscribed each time editing starts; the handler removes itself, so
                // subscriptions do not pile up.
                comboEditor.DropDownClosed += KeyGridEditorOnDropDownClosed;
            }

            if (e.Cell.Column.Key == KeyDataType)
            {
                var comboEditor = (XamComboEditor)e.Editor;
                // The choices are display names, so the selected item is a display name string
                // that is converted back on exit.
                comboEditor.ItemsSource = SortConverterUtil.GetDataTypeSelections();

                var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                if (!string.IsNullOrEmpty(keySetting.DataTypeDisplayName))
                {
                    comboEditor.SelectedItem = keySetting.DataTypeDisplayName;
                }

                comboEditor.DropDownClosed += KeyGridEditorOnDropDownClosed;
            }

            if (e.Cell.Column.Key == KeyOrder)
            {
                var comboEditor = (XamComboEditor)e.Editor;
                comboEditor.ItemsSource = SortConverterUtil.GetOrderSelections();

                var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                if (!string.IsNullOrEmpty(keySetting.OrderDisplayName))
                {
                    comboEditor.SelectedItem = keySetting.OrderDisplayName;
                }

                comboEditor.DropDownClosed += KeyGridEditorOnDropDownClosed;
            }
        }

        /// <summary>
        /// Ends editing as soon as the list closes, so a single pick commits the cell without an
        /// extra click.
        /// </summary>
        private void KeyGridEditorOnDropDownClosed(object sender, EventArgs eventArgs)
        {
            var comboEditor = sender as XamComboEditor;
            if (comboEditor == null)
            {
                return;
            }

            // Unsubscribing first keeps this handler to one run per edit session.
            comboEditor.DropDownClosed -= KeyGridEditorOnDropDownClosed;
            // False means the edit is not cancelled, so KeyGridCellExitingEditMode runs and stores
            // the choice.
            KeyGrid.ExitEditMode(false);

        }

        /// <summary>
        /// Writes the editor's selection into the row's KeySetting, one branch per column key;
        /// nothing is stored when editing was cancelled.
        /// </summary>
        private void KeyGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
            {
                var comboEditor = (XamComboEditor)e.Editor;
                var columnInfo = comboEditor.SelectedItem as SortConverterConfigViewModel.ColumnInfo;

                var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                // Clearing the selection unsets both Source and SourceIndex, which then saves as
                // an empty index.
                if (columnInfo != null)
                {
                    keySetting.Source = columnInfo;
                    keySetting.SourceIndex = columnInfo.Index.ToString();
                }
                else
                {
                    keySetting.Source = null;
                    keySetting.SourceIndex = null;
                }

                // Runs after the new source is set, so a switch to a non-string column clears
                // DataType and a switch to a string column defaults it.
                keySetting.UpdateDataType();
                
            }

            if (e.Cell.Column.Key == KeyDataType && !e.EditingCanceled)
            {
                var comboEditor = (XamComboEditor)e.Editor;
                var item = comboEditor.SelectedItem as string;
                // An empty selection leaves DataType unchanged; returning skips nothing else
                // because only one branch matches a cell's key.
                if (item == null)
                {
                    return;
                }

                // An unknown display name yields an empty type, and the stored value stays as it
                // was.
                var type = SortConverterUtil.GetDataTypeFromDisplayName(item);
                if (!string.IsNullOrEmpty(type))
                {
                    var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                    keySetting.DataType = type;
                }
            }

            if (e.Cell.Column.Key == KeyOrder && !e.EditingCanceled)
            {

                var comboEditor = (XamComboEditor)e.Editor;
                var item = comboEditor.SelectedItem as string;
                if (item == null)
                {
                    return;
                }

                var order = SortConverterUtil.GetOrderFromDisplayName(item);
                if (!string.IsNullOrEmpty(order))
                {
                    var keySetting = (SortConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
                    keySetting.Order = order;
                }

            }

        }

        /// <summary>
        /// Returns the data of the selected rows in selection order; a row whose data is not a
        /// KeySetting gives a null entry.
        /// </summary>
        private static IList<SortConverterConfigViewModel.KeySetting> GetSelectedKeySettings(XamGrid xamGrid)
        {
            SelectedRowsCollection selectedRowsCollection = xamGrid.SelectionSettings.SelectedRows;

            return (from Row row in selectedRowsCollection select row.Data as SortConverterConfigViewModel.KeySetting).ToList();
        }

        private void KeyUpButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null) return;

            IList<SortConverterConfigViewModel.KeySetting> selectedItems = GetSelectedKeySettings(KeyGrid);
            if (!selectedItems.Any())
            {
                return;
            }

            viewModel.MoveUpKeySettings(selectedItems);
        }

        private void KeyDownButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null) return;

            IList<SortConverterConfigViewModel.KeySetting> selectedItems = GetSelectedKeySettings(KeyGrid);
            if (!selectedItems.Any())
            {
                return;
            }

            viewModel.MoveDownKeySettings(selectedItems);
        }

        private void KeyAddButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null) return;
            
            // Subscribed just before the add, so the handler sees that add event and then removes
            // itself.
            viewModel.KeySettings.CollectionChanged += KeySettingsOnCollectionAdded;
            viewModel.AddKeySetting();
        }

        private void KeySettingsOnCollectionAdded(object sender, NotifyCollectionChangedEventArgs args)
        {
            viewModel.KeySettings.CollectionChanged -= KeySettingsOnCollectionAdded;
            XamGridEventHandlers.OnCollectionAdded(KeyGrid, args);
        }

        private void KeyDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null) return;

            IList<SortConverterConfigViewModel.KeySetting> selectedItems = GetSelectedKeySettings(KeyGrid);
            if (!selectedItems.Any())
            {
                return;
            }
            // Read before removal, because afterwards IndexOf would return -1 for the removed
            // item.
            deleteStartingIndex = viewModel.KeySettings.IndexOf(selectedItems.First());
            viewModel.KeySettings.CollectionChanged += KeySettingsOnCollectionDeleted;
            viewModel.DeleteKeySettings(selectedItems);
        }

        private void KeySettingsOnCollectionDeleted(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Unsubscribes first so only this deletion is handled; the index is then reset for the
            // next delete.
            viewModel.KeySettings.CollectionChanged -= KeySettingsOnCollectionDeleted;
            XamGridEventHandlers.OnCollectionDeleted(KeyGrid,args,deleteStartingIndex);
            deleteStartingIndex = 0;
        }

        #endregion
    }
}
