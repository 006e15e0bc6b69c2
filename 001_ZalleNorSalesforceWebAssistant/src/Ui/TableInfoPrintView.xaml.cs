/*
 * A user control laid out for printing one object's field table. Its constructor loads the XAML,
 * sets the caption labels and column headers from resource strings, and binds the grid to Items.
 * Rows added to the ObservableCollection Items appear in the grid because it is the grid's
 * ItemsSource.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ZalleNor.SalesforceWebAssistant.Common.Resources;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;

namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class TableInfoPrintView : UserControl
    {
        public ObservableCollection<SchemaDataItem> Items = new ObservableCollection<SchemaDataItem>();
        /// <summary>
        /// Headers are assigned by index, so the order of these strings must match the order of the
        /// grid's columns, and there must be at least as many strings as columns.
        /// </summary>
        private string[] printTableDataGridHeaderString = new string[]{ResourceProperties.BundleKeyCommonValueElementTypeLabel
                                                                         , ResourceProperties.BundleKeyValueApi
                                                                         , ResourceProperties.BundleKeyCommonValueColumnType
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleDigits
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsExternalid
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsDefaultedOnCreate
                                                                         , ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleReferenceToDot};

		public TableInfoPrintView()
		{
			// All setup happens during construction, so the labels and the grid binding are ready
			// before the control is first shown.
			run();
		}

        /// <summary>
        /// 実行.
        /// </summary>
        private void run()
        {
			// Must run first, because the named elements used below are only created when the XAML
			// is loaded.
			this.InitializeComponent();
			this.setupBundleName();
			// Items is bound once here, so callers must add rows to this collection rather than
			// replace it.
			this.printTableDataGrid.ItemsSource  = this.Items;
        }

        private void setupBundleName()
        {
            this.tableNameLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableName;
            this.craeteableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextInsert;
            this.updateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextUpdate;
            this.deletableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextDelete;
            this.replicateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextReplication;
            // Table表示領域表示項目のヘッダ部読込
            for (int i = 0; i < this.printTableDataGrid.Columns.Count; i++)
            {
                // Column i receives header string i. A grid with more than ten columns would run
                // past the end of the array.
                this.printTableDataGrid.Columns[i].Header = printTableDataGridHeaderString[i];
            }
        }
    }
}
