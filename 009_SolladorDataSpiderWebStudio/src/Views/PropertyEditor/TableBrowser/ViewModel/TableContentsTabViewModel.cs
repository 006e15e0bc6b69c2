/*
 * Holds the rows and column headers for the table contents tab and loads them from the database on
 * demand. Update clears old data and shows a progress dialog. It then turns each returned row
 * array into a dictionary keyed Column0, Column1 and so on, matching the column keys the contents
 * grid builds from ColumnNames.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Collections;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class TableContentsTabViewModel : StudioBaseViewModel
    {
        private IEnumerable tableContents;
        private string[] columnNames;

        public TableContentsTabViewModel(StudioContext context)
            : base(context)
        {
        }

        public IEnumerable TableContents
        {
            get { return tableContents; }
            private set
            {
                this.tableContents = value;
                NotifyPropertyChanged("TableContents");
            }
        }

        public string[] ColumnNames
        {
            get { return columnNames; }
            private set
            {
                this.columnNames = value;
                NotifyPropertyChanged("ColumnNames");
            }
        }

        public void Clear()
        {
            this.TableContents = null;
            // An empty header array, not null, is published; the grid removes all of its columns
            // for either value.
            this.ColumnNames = new string[0];
        }

        public void Update(ConfigElementField field, string tableName)
        {
            ProgressStatusInfo statusInfo = new ProgressStatusInfo(
                TableBrowserStrings.ProgressStatusRetrieveTableContentsTitle,
                TableBrowserStrings.ProgressStatusRetrieveTableContentsMessage);

            // The first callback clears the tab and opens the progress dialog; the second receives
            // the headers, the row data and the error info.
            DBConnection.GetTableContent(field, tableName,
                () =>
                {
                    Clear();
                    StudioContext.GetUiService<IStudioUiService>().ShowProgressDialog(statusInfo);
                },
                (columnNames, dataTable, errorInfo) =>
                {
                    try
                    {
                        if (statusInfo.ProgressDialogStatus == default(ProgressDialogStatus))
                        {
                            // On error, a dialog naming the table is shown and no headers or rows
                            // are set.
                            if (errorInfo != null)
                            {
                                string errMsg =
                                    string.Format(TableBrowserStrings.RetrieveTableContentsErrorDialogMessage, tableName);
                                StudioContext.GetUiService<IStudioUiService>().ShowErrorDialog(
                                    TableBrowserStrings.RetrieveTableContentsErrorDialogTitle,
                                    errMsg, errorInfo.ErrorStackTrace);
                                return;
                            }

                            // Headers are published before rows, so the grid's columns exist by
                            // the time TableContents changes.
                            ColumnNames = columnNames;

                            List<IDictionary> list = new List<IDictionary>();
                            foreach (string[] row in dataTable)
                            {
                                Dictionary<string, string> rowValues = new Dictionary<string, string>();

                                // Each cell is stored under its position, so row {"1","A"} becomes
                                // Column0="1" and Column1="A"; a row longer than the header list
                                // gets keys that no grid column shows.
                                for (int i = 0, icount = row.Length; i < icount; i++)
                                {
                                    rowValues.Add("Column" + i, row[i]);
                                }

                                list.Add(rowValues);
                            }

                            TableContents = DataSourceCreator.ToDataSource(list);
                        }
                    }
                    finally
                    {
                        // Marks the status Completed on every path, including the early return
                        // after an error.
                        statusInfo.ProgressDialogStatus = ProgressDialogStatus.Completed;
                    }
                });
        }
    }
}
