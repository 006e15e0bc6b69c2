/*
 * Backs the tab that lists the foreign keys of one table. TableReferenceTabViewModel.Update asks
 * DBConnection.GetTableForeignkeys for a table's keys and passes two callbacks. The first clears
 * the list and shows a progress dialog. The second fills the list from the returned rows or shows
 * an error dialog. A shared ProgressStatusInfo links the two callbacks, and results are applied
 * only while it still reads InProgress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableReferenceTab : UserControl
    {
        public TableReferenceTab()
        {
            InitializeComponent();
        }
    }

    #region Proxy

    namespace ViewModel
    {
        /// <summary>
        /// Holds the foreign key rows that the tab's grid binds to.
        /// </summary>
        public class TableReferenceTabViewModel : StudioBaseViewModel
        {
            private readonly System.Collections.ObjectModel.ObservableCollection<TableReferenceItem> tableReferenceItems
                 = new System.Collections.ObjectModel.ObservableCollection<TableReferenceItem>();

            public TableReferenceTabViewModel(Sollador.DataSpider.WebStudio.Models.StudioContext context) : base(context) { }
            public System.Collections.ObjectModel.ObservableCollection<TableReferenceItem> TableReferenceItems { get { return this.tableReferenceItems; } }
            /// <summary>
            /// The list is cleared inside the first callback passed to GetTableForeignkeys,
            /// together with showing the progress dialog, and not before the call.
            /// </summary>
            public void Update(ConfigElementField field, string tableName) 
            {
                ProgressStatusInfo statusInfo = new ProgressStatusInfo(TableBrowserStrings.ProgressStatusRetrieveTableRelationTitle,
                    TableBrowserStrings.ProgressStatusRetrieveTableRelationMessage);

                Sollador.DataSpider.WebStudio.Models.DBCommon.DBConnection.GetTableForeignkeys(field, tableName, () =>
                {
                    this.Clear();
                    this.StudioContext.GetUiService<IStudioUiService>().ShowProgressDialog(statusInfo);
                }, (foreignKeys, errorInfo) =>
                {
                    try
                    {
                        // Results are ignored unless the progress status still reads InProgress;
                        // in that case the list stays as the first callback left it.
                        if (statusInfo.ProgressDialogStatus == ProgressDialogStatus.InProgress)
                        {
                            // On failure the error dialog names the requested table and shows the
                            // error's stack trace, and no rows are added.
                            if (errorInfo != null)
                            {
                                string errorMessage = string.Format(TableBrowserStrings.RetrieveTableRelationErrorDialogMessage, tableName);
                                this.StudioContext.GetUiService<IStudioUiService>().ShowErrorDialog(TableBrowserStrings.RetrieveTableRelationErrorDialogTitle,
                                    errorMessage, errorInfo.ErrorStackTrace, null);
                                return;
                            }

                            foreach (var foreignKey in foreignKeys)
                            {
                                // Each foreign key row is read by position as from table, from
                                // column, to table, to column; e.g. {"ORDERS", "CUST_ID",
                                // "CUSTOMERS", "ID"} gives a reference from ORDERS.CUST_ID to
                                // CUSTOMERS.ID.
                                var tableReferenceDatum = new TableReferenceItem(foreignKey[0], foreignKey[1], foreignKey[2], foreignKey[3]);
                                this.Add(tableReferenceDatum);
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every path, including the error return and any exception while
                        // adding rows, so the status ends as Completed.
                        statusInfo.ProgressDialogStatus = ProgressDialogStatus.Completed;
                    }
                });
            }
            public void Clear() { this.tableReferenceItems.Clear(); }
            public void Add(TableReferenceItem tableReferenceDatum) { this.tableReferenceItems.Add(tableReferenceDatum); }
        }

        /// <summary>
        /// One foreign key column pair, fixed once constructed.
        /// </summary>
        public class TableReferenceItem : IComparable<TableReferenceItem>
        {
            private string fromTable;
            private string fromColumn;
            private string toTable;
            private string toColumn;

            public TableReferenceItem(string fromTable, string fromColumn, string toTable, string toColumn)
            {
                this.fromTable = fromTable;
                this.fromColumn = fromColumn;
                this.toTable = toTable;
                this.toColumn = toColumn;
            }

            public string FromTable { get { return this.fromTable; } }
            public string FromColumn { get { return this.fromColumn; } }
            public string ToTable { get { return this.toTable; } }
            public string ToColumn { get { return this.toColumn; } }
            /// <summary>
            /// Orders by FromTable only, so references from the same table compare as equal.
            /// </summary>
            public int CompareTo(TableReferenceItem other) { return this.FromTable.CompareTo(other.FromTable); }
        }
    }

    #endregion

}
