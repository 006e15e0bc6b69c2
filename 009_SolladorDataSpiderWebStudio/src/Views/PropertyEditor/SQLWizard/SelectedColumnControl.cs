/*
 * Shows the columns chosen for the SQL statement in a grid and lets the user add, delete and
 * reorder them, keeping the Move Up, Move Down and Delete buttons in step with the row selection.
 * All edits go through the SelectedColumnControlViewModel read from DataContext, so DataContext
 * must be set before any handler runs. The grid displays either the bound SelectedColumnList or a
 * substitute list built for the current statement type. AddColumn, ClearColumn, the cell-edit
 * handler and the delete handler raise SelectedColumnListChanged after changing the list so
 * listeners can refresh. UpdateSelectedColumns switches the header and the visible grid columns
 * when the statement type changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Infragistics.Collections;
using Infragistics.Controls.Grids;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    public partial class SelectedColumnControl : UserControl
    {
        public SelectedColumnControl()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Setting this property rebinds the grid through the change callback below, so the grid
        /// follows whichever collection is assigned here.
        /// </summary>
        public ObservableCollection<ColumnInfo> SelectedColumnList
        {
            get { return (ObservableCollection<ColumnInfo>)GetValue(SelectedColumnListProperty); }
            set { SetValue(SelectedColumnListProperty, value); }
        }

        public static readonly DependencyProperty SelectedColumnListProperty =
            DependencyProperty.Register(
                "SelectedColumnList",
                typeof(ObservableCollection<ColumnInfo>),
                typeof(SelectedColumnControl),
                new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    SelectedColumnControl control = (SelectedColumnControl)d;
                    // The callback fires only when a different collection is assigned, so
                    // assigning the same instance again does not rebind the grid;
                    // UpdateSelectedColumns assigns a new collection when it expands an
                    // all-columns entry.
                    control.SelectedColumnGrid.ItemsSource = (ObservableCollection<ColumnInfo>)e.NewValue;
                }));
        
        /// <summary>
        /// Casts DataContext on every call, so it is null until DataContext is set and throws if
        /// DataContext holds any other type.
        /// </summary>
        public SelectedColumnControlViewModel ViewModel
        {
            get { return (SelectedColumnControlViewModel)DataContext; }
        }

        /// <summary>
        /// Add a selected Column.
        /// </summary>
        /// <param name="tableInfo">TableInfo instance.</param>
        /// <param name="columnName">The name of the column.</param>
        public void AddSelectedColumn(TableInfo tableInfo, string columnName)
        {
            // An empty columnName stands for the whole table. When the view model refuses the
            // column, the user either sees a duplicate notice or is asked whether to replace the
            // table already in use.
            if(!ViewModel.IsColumnAddable(new ColumnInfo(tableInfo, columnName)))
            {
                if (ViewModel.IsColumnAlreadySelected(new ColumnInfo(tableInfo, columnName)))
                {
                    //the table/column has been already selected, show a message
                    string title = SQLWizardStrings.SelectColumnDialogTitle;
                    // The table-level message takes only the table name, while the column-level
                    // message takes the table name followed by the column name.
                    string message = String.IsNullOrEmpty(columnName)
                                         ? String.Format(SQLWizardStrings.DuplicateTableDialogMessage,
                                                         tableInfo.TableName)
                                         : String.Format(SQLWizardStrings.DuplicateColumnDialogMessage,
                                                         tableInfo.TableName, columnName);
                    MessageDialog dialog = new MessageDialog(title, message);
                    dialog.Show(Studio.MainContentPanel);
                    return;
                }
                //the table is changed, show the dialog,
                //only one table can be operated in one sql
                string messageTitle = SQLWizardStrings.ChangeTableDialogTitle;
                string messageContent = String.Format(SQLWizardStrings.ChangeTableDialogMessage, tableInfo.TableName);
                ConfirmDialog confirmDialog = new ConfirmDialog(messageTitle, messageContent);
                // The replacement runs inside the Closed handler and only when the user picks Yes;
                // any other option leaves the current list unchanged.
                confirmDialog.Closed +=
                    new ConfirmDialogClosedEventHandler(delegate(object s, ConfirmDialogResult e)
                    {
                        if (e.Option == ConfirmDialogOption.Yes)
                        {
                            ClearColumn();
                            this.AddColumn(tableInfo, columnName);
                            // In Delete mode the grid must show a single row, so the list is
                            // filtered again after the new table is added.
                            if (ViewModel.SqlStatementType == StatementType.Delete)
                            {
                                this.UpdateSelectedColumns(StatementType.Delete);
                            }
                        }
                    });
                confirmDialog.Show(Studio.MainContentPanel);
            }
            else
            {
                this.AddColumn(tableInfo, columnName);
            }

            // Selects the grid's last row and then refreshes the button states from that
            // selection.
            int index = SelectedColumnGrid.Rows.Count - 1;
            SelectedColumnGrid.Rows[index].IsSelected = true;
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Reconfigures the grid for a statement type by setting the header, showing only the
        /// columns that type uses and choosing what the grid displays. Delete shows just the first
        /// entry. Insert and Update expand a single all-columns entry into one row per table
        /// column. Every other case shows the bound list as it is.
        /// </summary>
        public void UpdateSelectedColumns(StatementType type)
        {
            this.SetHeaderText(type);
            this.SetColumnVisibility("ColumnName", type != StatementType.Delete ? Visibility.Visible : Visibility.Collapsed);
            this.SetColumnVisibility("TableAlias", type == StatementType.Select && ViewModel.HasTableAlias ? Visibility.Visible : Visibility.Collapsed);
            this.SetColumnVisibility("SelectAs", type == StatementType.Select ? Visibility.Visible : Visibility.Collapsed);
            this.SetColumnVisibility("ColumnValue", (type == StatementType.Insert || type == StatementType.Update) ? Visibility.Visible : Visibility.Collapsed);
            
            // The grid gets a one-item copy holding the first entry, while the view model's list
            // keeps every entry. With an empty list the grid keeps its current source.
            if (type == StatementType.Delete)
            {
                if (this.SelectedColumnList.Count >= 1)
                {
                    ColumnInfo info = this.SelectedColumnList[0];
                    List<ColumnInfo> list = new List<ColumnInfo>();
                    list.Add(info);
                    this.SelectedColumnGrid.ItemsSource = list;
                }
            }
            else
            {
                // For example, Update with one all-columns entry for a table with three structure
                // items becomes three rows, one per column name, all sharing a new TableInfo built
                // from the same name and items. Select keeps the all-columns entry as a single
                // row.
                if (type != StatementType.Select && (this.SelectedColumnList.Count == 1) && this.SelectedColumnList[0].AllColumns)
                {
                    List<ColumnInfo> list = new List<ColumnInfo>();
                    ColumnInfo selectedInsertColumn = this.SelectedColumnList[0];
                    TableStructureItem[] items = selectedInsertColumn.TableInfo.StructureItems;
                    TableInfo colInfo = new TableInfo(selectedInsertColumn.TableName, items);
                    foreach (TableStructureItem i in items)
                    {
                        ColumnInfo col = new ColumnInfo(colInfo, i.Name);
                        list.Add(col);
                    }
                    // Replacing the view model's list and then this property fires the property
                    // callback, which binds the grid to the expanded collection.
                    this.ViewModel.SelectedColumnList = new ObservableCollection<ColumnInfo>(list);
                    this.SelectedColumnList = this.ViewModel.SelectedColumnList;
                }
                else
                {
                    this.SelectedColumnGrid.ItemsSource = SelectedColumnList;
                }
            }

            this.UpdateButtonStatus();
        }
        
        /// <summary>
        /// A statement type outside the four handled cases leaves the header text as it was.
        /// </summary>
        private void SetHeaderText(StatementType type)
        {
            switch (type)
            {
                case StatementType.Select:
                    this.SelectedColumnBlockHeader.Text = SQLWizardStrings.SelectColumnHeader;
                    break;
                case StatementType.Insert:
                    this.SelectedColumnBlockHeader.Text = SQLWizardStrings.InsertRecordHeader;
                    break;
                case StatementType.Update:
                    this.SelectedColumnBlockHeader.Text = SQLWizardStrings.UpdateRecordHeader;
                    break;
                case StatementType.Delete:
                    this.SelectedColumnBlockHeader.Text = SQLWizardStrings.DeleteTableHeader;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The key must name one of the grid's columns.
        /// </summary>
        private void SetColumnVisibility(string columnKey, Visibility visibility)
        {
            SelectedColumnGrid.Columns[columnKey].Visibility = visibility;
        }
        
        /// <summary>
        /// Empties the view model's list and notifies listeners; it runs before a replacement table
        /// is added.
        /// </summary>
        private void ClearColumn()
        {
            ViewModel.ClearSelectedColumnList();
            if(this.SelectedColumnListChanged != null)
            {
                this.SelectedColumnListChanged(
                    this, 
                    new SelectedColumnListChangedEventArgs());
            }
        }

        /// <summary>
        /// An empty columnName adds every column of the table in one call; otherwise a single
        /// column is added with false as the third argument. HasTableAlias is read again after the
        /// add to set the alias column's visibility, and then listeners are notified.
        /// </summary>
        private void AddColumn(TableInfo tableInfo, string columnName)
        {
            if (String.IsNullOrEmpty(columnName))
            {
                ViewModel.AddSelectedColumns(tableInfo);
            }
            else
            {
                ViewModel.AddSelectedColumn(tableInfo, columnName, false);
            }
            SelectedColumnGrid.Columns["TableAlias"].Visibility = ViewModel.HasTableAlias
                                                                      ? Visibility.Visible
                                                                      : Visibility.Collapsed;
            
            if (this.SelectedColumnListChanged != null)
            {
                this.SelectedColumnListChanged(
                    this, 
                    new SelectedColumnListChangedEventArgs());
            }
        }

        /// <summary>
        /// Selected rows move together, so Move Up is disabled when row 0 is selected and Move Down
        /// when the last row is selected. With no rows or no selection, all three buttons are
        /// disabled. For example, with rows 0 to 4 and rows 1 and 4 selected, Up and Delete are
        /// enabled but Down is not.
        /// </summary>
        private void UpdateButtonStatus()
        {
            ISet<int> selectdIndexes = this.GetSelectedRowIndexSet();
            if (this.SelectedColumnList.Count == 0 || this.SelectedColumnGrid.Rows == null ||
                selectdIndexes.Count == 0)
            {
                this.MoveUp.IsEnabled = false;
                this.MoveDown.IsEnabled = false;
                this.Delete.IsEnabled = false;
                return;
            }
            
            bool isSelected = selectdIndexes.Count > 0;
            bool isMovable = !selectdIndexes.Contains(0);
            bool isDown = !selectdIndexes.Contains(this.SelectedColumnGrid.Rows.Count - 1);

            this.MoveUp.IsEnabled = isSelected && isMovable;
            this.MoveDown.IsEnabled = isSelected && isDown;
            this.Delete.IsEnabled = isSelected;
        }

        /// <summary>
        /// The indices come out in the hash set's enumeration order, which is not guaranteed to be
        /// sorted; OnDeleteButtonClick sorts its copy before using it.
        /// </summary>
        private int[] GetSelectedRowIndices()
        {
            ISet<int> selectedIndices = this.GetSelectedRowIndexSet();
            int[] selectedIndicesArray = new int[selectedIndices.Count];
            selectedIndices.CopyTo(selectedIndicesArray, 0);

            return selectedIndicesArray;
        }

        /// <summary>
        /// Scans every grid row for IsSelected, so the indices are positions in the grid's current
        /// row order. A null Rows gives an empty set.
        /// </summary>
        private ISet<int> GetSelectedRowIndexSet()
        {
            ISet<int> indices = new HashSet<int>();
            
            if (this.SelectedColumnGrid.Rows == null)
            {
                return indices;
            }

            for (int i = 0; i < this.SelectedColumnGrid.Rows.Count; i++)
            {
                if (this.SelectedColumnGrid.Rows[i].IsSelected)
                {
                    indices.Add(i);
                }
            }

            return indices;
        } 

        void OnSelectedColumnGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only the first newly selected row is checked; with none newly selected the button
            // states are still refreshed.
            Row row = e.NewSelectedItems.Count > 0 ? e.NewSelectedItems[0] : null;
            if (row != null || e.NewSelectedItems.Count == 0)
            {
                this.UpdateButtonStatus();
            }
        }

        /// <summary>
        /// In Insert or Update mode, the edited row's value is replaced by its quoted form when the
        /// column requires quoting. Listeners are notified after an edit for every statement type.
        /// </summary>
        void OnSelectedColumnGridCellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            if (ViewModel.SqlStatementType == StatementType.Insert || ViewModel.SqlStatementType == StatementType.Update)
            {
                ColumnInfo columnInfo = (ColumnInfo)e.Cell.Row.Data;
                if (columnInfo.IsQuoteRequired())
                {
                    columnInfo.ColumnValue = SQLWizardUtil.QuoteString(columnInfo.ColumnValue);
                }
            }

            if (this.SelectedColumnListChanged != null)
            {
                this.SelectedColumnListChanged(
                    this,
                    new SelectedColumnListChangedEventArgs());
            }
        }

        /// <summary>
        /// Delete mode works on one table, so deleting clears the whole list and rebinds the grid.
        /// Other modes remove only the selected indices.
        /// </summary>
        void OnDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            int[] indices = this.GetSelectedRowIndices();
            if (indices.Length == 0)
            {
                return;
            }

            if (ViewModel.SqlStatementType == StatementType.Delete)
            {
                ViewModel.ClearSelectedColumnList();
                SelectedColumnGrid.ItemsSource = ViewModel.SelectedColumnList;
            }
            else
            {
                ViewModel.RemoveSelectedColumn(indices);
            }

            // Selection moves to the row above the lowest deleted index, or to the first row when
            // that index was 0. For example, deleting rows 2 and 3 selects row 1, and deleting row
            // 0 selects the new row 0 if any rows remain.
            Array.Sort(indices);
            if ((indices[0] - 1) >= 0)
            {
                this.SelectedColumnGrid.Rows[indices[0] - 1].IsSelected = true;
            }
            else if (this.SelectedColumnGrid.Rows.Count >= 1)
            {
                this.SelectedColumnGrid.Rows[0].IsSelected = true;
            }

            this.UpdateButtonStatus();

            if (this.SelectedColumnListChanged != null)
            {
                this.SelectedColumnListChanged(
                    this,
                    new SelectedColumnListChangedEventArgs()); 
            }
        }

        /// <summary>
        /// The clicked button's Name sets the direction. If any selected row already sits at the
        /// edge, the whole move is cancelled so the rows keep their spacing. Each index maps to its
        /// neighbour; for example, Up on rows 2 and 4 gives from {2,4} to {1,3}.
        /// </summary>
        void OnMoveButtonClick(object sender, RoutedEventArgs e)
        {
            int[] indices = this.GetSelectedRowIndices();
            if (indices.Length == 0)
            {
                return;
            }

            int[] fromIndices = new int[indices.Length];
            int[] toIndices = new int[indices.Length];

            MoveMode mode;
            Button button = sender as Button;
            if ((button != null) && (button.Name == "MoveUp"))
            {
                mode = MoveMode.Up;
                
                for (int i = 0, j = indices.Length; i <j; i++)
                {
                    int item = indices[i];
                    if (item == 0)
                    {
                        return;
                    }

                    fromIndices[i] = item;
                    toIndices[i] = item - 1;
                }
            }
            else if ((button != null) && (button.Name == "MoveDown"))
            {
                mode = MoveMode.Down;
                
                for (int i = indices.Length - 1; i >= 0; i--)
                {
                    int item = indices[i];
                    if (item == (this.SelectedColumnGrid.Rows.Count - 1))
                    {
                        return;
                    }

                    fromIndices[i] = item;
                    toIndices[i] = item + 1;
                }
            }
            else
            {
                return;
            }

            ViewModel.MoveRows(fromIndices, toIndices, mode);
            
            // After the view model moves the rows, the rows at the target indices are added to the
            // selection so the moved items stay highlighted.
            foreach (int index in toIndices)
            {
                Row rowToMove = this.SelectedColumnGrid.Rows[index];
                this.SelectedColumnGrid.SelectionSettings.SelectedRows.Add(rowToMove);
            }

            this.UpdateButtonStatus();
        }

        /// <summary>
        /// The event starts with an empty handler, so raising it with no subscribers does nothing.
        /// </summary>
        public event SelectedColumnListChanegdEventHandler SelectedColumnListChanged = delegate {  };
        
        public delegate void SelectedColumnListChanegdEventHandler(object sender, SelectedColumnListChangedEventArgs e);

        public class SelectedColumnListChangedEventArgs : EventArgs
        {
            public ObservableCollection<ColumnInfo> SelectedColumnList;
        }
        
    }
}
