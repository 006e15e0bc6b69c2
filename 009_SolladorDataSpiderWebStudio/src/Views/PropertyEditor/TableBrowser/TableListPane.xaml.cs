/*
 * Shows a grid of table names and reports two things to its owner. A row selection raises
 * SelectedTableNameChanged with the first newly selected name. A finished row drag raises
 * TableDropped with a payload built when the drag starts. While a drag is running the grid uses
 * single row selection, and it returns to multiple on drop or cancel. On load the row for the view
 * model's SelectedTableName is selected again, and the view model below holds that name and the
 * bound list of TableNameItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Infragistics.Controls.Grids;
using Infragistics.DragDrop;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableListPane : UserControl
    {
        public delegate void SelectedTableNameChangedEventHandler(object sender, SelectedTableNameChangedEventArgs e);

        /// <summary>
        /// Both backing events start with an empty handler, so they can be raised without a null
        /// check even when nobody has subscribed; the public events below only forward add and
        /// remove to them.
        /// </summary>
        private event SelectedTableNameChangedEventHandler SelectedTableNameChangedEvent = (sender, e) => { };
        private event EventHandler<TableOrColumnDroppedEventArgs> TableDroppedEvent = (sender, e) => { };

        public event SelectedTableNameChangedEventHandler SelectedTableNameChanged
        {
            add { this.SelectedTableNameChangedEvent += value; }
            remove { this.SelectedTableNameChangedEvent -= value; }
        }

        public event EventHandler<TableOrColumnDroppedEventArgs> TableDropped
        {
            add { this.TableDroppedEvent += value; }
            remove { this.TableDroppedEvent -= value; }
        }

        public TableListPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects, activates and scrolls to the first row whose first cell equals tableName
        /// ignoring case, e.g. "orders" matches a cell holding "Orders". A null or empty name, or
        /// no match, leaves the grid unchanged.
        /// </summary>
        public void SelectRowOnXamGridTableList(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            foreach (var row in this.XamGridTableList.Rows)
            {
                var cell = row.Cells[0];
                if (((string)cell.Value).ToLower() == tableName.ToLower())
                {
                    row.IsSelected = true;
                    cell.IsActive = true;
                    this.XamGridTableList.ScrollCellIntoView(cell);
                    break;
                }
            }
        }

        private void OnXamGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only the first newly selected row is reported; a change that adds no rows, such as a
            // deselection, raises nothing.
            if (e.NewSelectedItems.Count > 0)
            {
                var tableNameItem = (TableNameItem)e.NewSelectedItems[0].Data;
                SelectedTableNameChangedEvent(this, new SelectedTableNameChangedEventArgs() 
                { 
                    TableName = tableNameItem.Name 
                });
            }
        }

        private void OnDragSourceDragStart(object sender, DragDropStartEventArgs e)
        {
            // Single selection lasts only for the drag; OnDragSourceDrop and
            // OnDragSourceDragCancel set it back to Multiple.
            this.XamGridTableList.SelectionSettings.RowSelection = SelectionType.Single;
            foreach (var row in this.XamGridTableList.Rows)
            {
                // The dragged row is the one whose control is an ancestor of the element where the
                // drag began.
                if (ControlUtil.FindParent(e.OriginalDragSource, obj => obj == row.Control) != null)
                {
                    var tableName = (string)row.Cells[0].Value;
                    // A table drag carries only the table name; the column name and column list
                    // are null, unlike the payload built by TableStructureTab.
                    var args = new TableOrColumnDroppedEventArgs(tableName, null, null);
                    e.Data = args;
                    return;
                }
            }
            // A drag that began outside every row is cancelled with no payload.
            e.Cancel = true;
        }

        private void OnDragSourceDrop(object sender, DropEventArgs e)
        {
            this.XamGridTableList.SelectionSettings.RowSelection = SelectionType.Multiple;
            // Passes the payload set in OnDragSourceDragStart to TableDropped subscribers
            // unchanged.
            this.TableDroppedEvent(this, (TableOrColumnDroppedEventArgs)e.Data);
        }

        private void OnXamGridTableListLoaded(object sender, RoutedEventArgs e)
        {
            // Expects the DataContext to be a TableListPaneViewModel; the selection is restored on
            // grid load because SelectRowOnXamGridTableList searches the grid's rows.
            var vm = (TableListPaneViewModel)this.DataContext;
            this.SelectRowOnXamGridTableList(vm.SelectedTableName);
        }

        private void OnDragSourceDragCancel(object sender, DragDropEventArgs e)
        {
            this.XamGridTableList.SelectionSettings.RowSelection = SelectionType.Multiple;
        }
    }

    /// <summary>
    /// Carries the selected table name from TableListPane to its SelectedTableNameChanged
    /// subscribers.
    /// </summary>
    public class SelectedTableNameChangedEventArgs : EventArgs
    {
        public string TableName;
    }

    #region Proxy

    namespace ViewModel
    {
        /// <summary>
        /// Holds the table names shown by TableListPane and the name it selects again on load.
        /// </summary>
        public class TableListPaneViewModel : StudioBaseViewModel
        {
            private string selectedTableName;
            private readonly System.Collections.ObjectModel.ObservableCollection<TableNameItem> tableNames
                 = new System.Collections.ObjectModel.ObservableCollection<TableNameItem>();

            public TableListPaneViewModel(Sollador.DataSpider.WebStudio.Models.StudioContext context) : base(context) { }
            public string SelectedTableName 
            {
                get { return this.selectedTableName; }
                set
                {
                    // Notifies on every set, even when the value is unchanged.
                    this.selectedTableName = value;
                    this.NotifyPropertyChanged("SelectedTableName");
                }
            }
            /// <summary>
            /// Always returns the same collection instance; Clear and Add change it in place, so
            /// bindings see each change through the collection's notifications.
            /// </summary>
            public System.Collections.ObjectModel.ObservableCollection<TableNameItem> TableNames { get { return this.tableNames; } }
            public void Clear() { this.tableNames.Clear(); }
            public void Add(TableNameItem tableName) { this.tableNames.Add(tableName); }
        }
        public class TableNameItem : IComparable<TableNameItem>
        {
            private string name;
            /// <summary>
            /// Leaves Name null.
            /// </summary>
            public TableNameItem() { }
            public TableNameItem(string name) { this.name = name; }
            public string Name { get { return this.name; } }
            /// <summary>
            /// Orders items by Name using string.CompareTo, which compares by the current culture.
            /// </summary>
            public int CompareTo(TableNameItem other) { return this.Name.CompareTo(other.Name); }
        }
    }

    #endregion
}
