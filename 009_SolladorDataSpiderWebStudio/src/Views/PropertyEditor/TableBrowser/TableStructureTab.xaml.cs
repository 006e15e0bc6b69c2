/*
 * Shows the columns of the selected table in a grid and reports selections and drags to its owner.
 * A row selection stores the column name and raises SelectedColumnNameChanged. A drag from a row
 * builds a TableOrColumnDroppedEventArgs from three parts: the view model's table name, the
 * dragged column name and a copy of all column items. That payload is raised as ColumnDropped on
 * drop. As in TableListPane, row selection is single only while a drag is running.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Infragistics.Controls.Grids;
using Infragistics.DragDrop;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableStructureTab : UserControl
    {
        public delegate void SelectedColumnNameChangedEventHandler(object sender, TableBrowserControl.SelectedColumnNameChangedEventArgs e);

        /// <summary>
        /// Both start with an empty handler so they can be raised with no subscribers.
        /// </summary>
        private event SelectedColumnNameChangedEventHandler SelectedColumnNameChangedEvent = (sender, e) => { };
        private event EventHandler<TableOrColumnDroppedEventArgs> ColumnDroppedEvent = (sender, e) => { };
        /// <summary>
        /// The last column name reported through SelectedColumnNameChanged.
        /// </summary>
        private string selectedColumnName;

        public event SelectedColumnNameChangedEventHandler SelectedColumnNameChanged
        {
            add { this.SelectedColumnNameChangedEvent += value; }
            remove { this.SelectedColumnNameChangedEvent -= value; }
        }

        public event EventHandler<TableOrColumnDroppedEventArgs> ColumnDropped
        {
            add { this.ColumnDroppedEvent += value; }
            remove { this.ColumnDroppedEvent -= value; }
        }

        public TableStructureTab()
        {
            InitializeComponent();
        }

        private void OnXamGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only the first newly selected row counts; a change that adds no rows raises nothing.
            var selectedRow = e.NewSelectedItems.Count > 0 ? e.NewSelectedItems[0] : null;
            if (selectedRow != null)
            {
                var tableStructureItem = (TableStructureItem)selectedRow.Data;
                this.selectedColumnName = tableStructureItem.Name;
                this.SelectedColumnNameChangedEvent(this, new TableBrowserControl.SelectedColumnNameChangedEventArgs() 
                {
                    ColumnName = selectedColumnName 
                });
            }
        }

        private void OnDragSourceDragStart(object sender, DragDropStartEventArgs e)
        {
            this.XamGridTableStructure.SelectionSettings.RowSelection = SelectionType.Single;
            // The DataContext must be a TableStructureTabViewModel; its SelectedTableName is the
            // table whose columns were last loaded successfully.
            var vm = (TableStructureTabViewModel)this.DataContext;
            var tableName = vm.SelectedTableName;
            // ToArray copies the current items, so the payload keeps them even if the list is
            // reloaded before the drop.
            var tableStructureItems = vm.TableStructureItems.ToArray();

            foreach (var row in this.XamGridTableStructure.Rows)
            {
                if (ControlUtil.FindParent(e.OriginalDragSource, obj => obj == row.Control) != null)
                {
                    // The column name is read from the first cell of the dragged row.
                    var args = new TableOrColumnDroppedEventArgs(tableName, (string)row.Cells[0].Value, tableStructureItems);
                    e.Data = args;
                    return;
                }
            }
            // A drag that began outside every row is cancelled.
            e.Cancel = true;
        }

        private void OnDragSourceDrop(object sender, DropEventArgs e)
        {
            // Restores multiple selection before passing the drag-start payload to ColumnDropped
            // subscribers.
            this.XamGridTableStructure.SelectionSettings.RowSelection = SelectionType.Multiple;
            this.ColumnDroppedEvent(this, (TableOrColumnDroppedEventArgs)e.Data);
        }

        private void OnDragSouceDragCancel(object sender, DragDropEventArgs e)
        {
            this.XamGridTableStructure.SelectionSettings.RowSelection = SelectionType.Multiple;
        }
    }
}
