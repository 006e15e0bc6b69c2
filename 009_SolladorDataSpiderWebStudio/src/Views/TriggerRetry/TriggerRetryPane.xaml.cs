/*
 * Code-behind for a pane that lists trigger retry records in FileListGrid. It relays the grid's
 * selected-rows change to the public SelectedRowsCollectionChanged delegate so that outside code
 * can react. It also picks each row's cell style from the pane resources by retry status and read
 * state. A row deletion in the grid becomes an entry in the delete list of the DataContext, which
 * must be a TriggerRetryPaneModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;


namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry
{
    public partial class TriggerRetryPane
    {
        public delegate void SelectedRowsCollectionChangedHandler(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e);
        /// <summary>
        /// Starts as an empty delegate, so OnSelectedRowsCollectionChanged can invoke it without a
        /// null check even when nobody has subscribed.
        /// </summary>
        public SelectedRowsCollectionChangedHandler SelectedRowsCollectionChanged = delegate { };

        
        public TriggerRetryPane() {
            InitializeComponent();
        }

        public void InitStyle(TriggerRetryRecordModel recordModel)
        {
            TriggerRetryRecordModel item;

            // Scans every row and matches by Id, not by reference, so the restyle works when
            // recordModel is a fresh object with the same Id as a bound row.
            foreach (Row row in FileListGrid.Rows)
            {
                item = (TriggerRetryRecordModel)row.Data;

                if (item.Id.Equals(recordModel.Id))
                {
                    Style style = GetStyle(recordModel, recordModel.Unread);
                    row.CellStyle = style;
                }
            }
        }

        public Style GetStyle(TriggerRetryRecordModel recordModel, string unread)
        {
            // A record with an empty retry status gets UnreadStyle or ReadStyle by comparing
            // unread with the UNREAD constant; any other record gets ExecutedStyle whatever its
            // read state.
            if (recordModel.IsRetryStatusEmpty())
            {
                return (Sollador.DataSpider.WebStudio.Models.TriggerRetry.TriggerRetryRecord.UNREAD.Equals(unread) ? Resources["UnreadStyle"] : Resources["ReadStyle"]) as Style;
            }
            else
            {
                return Resources["ExecutedStyle"] as Style;
            }
        }

        private void OnSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e) {
            SelectedRowsCollectionChanged(sender, e);
        }

        private void OnRowDeleting(object sender, CancellableRowEventArgs e)
        {
            TriggerRetryRecordModel recordModel = (TriggerRetryRecordModel)e.Row.Data;
            // Cancelling keeps the row in the grid; the record is only queued in the model's
            // delete list.
            e.Cancel = true;
            ((TriggerRetryPaneModel)DataContext).AddToDeleteList(recordModel);
        }
    }

}
