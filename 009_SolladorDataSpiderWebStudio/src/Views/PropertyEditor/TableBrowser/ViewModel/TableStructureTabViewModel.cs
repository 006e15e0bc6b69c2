/*
 * Loads and holds the column list of one table for the structure tab. Update calls
 * DBConnection.GetTableStructure with two callbacks that share a ProgressStatusInfo. The first
 * clears the list and shows a progress dialog. The second turns each returned row into a
 * TableStructureItem or shows an error dialog, then marks the status Completed. SelectedTableName
 * changes only when a load succeeds, and the view's drag payload reads it together with the items.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class TableStructureTabViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Set only by a successful Update; it keeps the previous table on error or when results
        /// are ignored.
        /// </summary>
        private string tableName;
        private string selectedColumnName;
        private readonly System.Collections.ObjectModel.ObservableCollection<TableStructureItem> tableStructureItems
             = new System.Collections.ObjectModel.ObservableCollection<TableStructureItem>();

        public TableStructureTabViewModel(Sollador.DataSpider.WebStudio.Models.StudioContext context) : base(context) { }
        public System.Collections.ObjectModel.ObservableCollection<TableStructureItem> TableStructureItems { get { return this.tableStructureItems; } }
        public string SelectedColumnName { 
            get { return this.selectedColumnName; }
            set 
            {
                this.selectedColumnName = value;
                this.NotifyPropertyChanged("SelectedColumnName");
            }
        }
        /// <summary>
        /// Read-only; gives the last table whose columns were loaded, not the last one requested.
        /// </summary>
        public string SelectedTableName { get { return this.tableName; } }
        /// <summary>
        /// Clearing happens inside the first callback, together with showing the progress dialog.
        /// </summary>
        public void Update(ConfigElementField field, string tableName)
        {
            ProgressStatusInfo statusInfo = new ProgressStatusInfo(TableBrowserStrings.ProgressStatusRetrieveTableStructureTitle,
                TableBrowserStrings.ProgressStatusRetrieveTableStructureMessage);

            DBConnection.GetTableStructure(field, tableName, () =>
            {
                this.Clear();
                this.StudioContext.GetUiService<IStudioUiService>().ShowProgressDialog(statusInfo);
            }, (tableStructure, errorInfo) =>
            {
                try
                {
                    // Results count only while the status still reads InProgress; otherwise the
                    // list stays cleared and tableName keeps its old value.
                    if (statusInfo.ProgressDialogStatus == ProgressDialogStatus.InProgress)
                    {
                        if (errorInfo != null)
                        {
                            // The error message is formatted with the requested table name, and
                            // the dialog shows the error's stack trace.
                            string errorMessage = string.Format(TableBrowserStrings.RetrieveTableStructureErrorDialogMessage, tableName);
                            this.StudioContext.GetUiService<IStudioUiService>().ShowErrorDialog(TableBrowserStrings.RetrieveTableStructureErrorDialogTitle,
                                errorMessage, errorInfo.ErrorStackTrace, null);
                            return;
                        }

                        foreach (var tableStructureDatum in tableStructure)
                        {
                            // Each row is read by position as name, type, nullable, size, length,
                            // scale.
                            var tableStructureItem = new TableStructureItem(tableStructureDatum[0], tableStructureDatum[1], tableStructureDatum[2],
                                tableStructureDatum[3], tableStructureDatum[4], tableStructureDatum[5]);
                            this.Add(tableStructureItem);
                        }
                        // Assigned after all rows are added, so an exception while adding leaves
                        // the previous name in place.
                        this.tableName = tableName;
                    }
                }
                finally
                {
                    // Runs on every path, including the early error return, so the status ends as
                    // Completed.
                    statusInfo.ProgressDialogStatus = ProgressDialogStatus.Completed;
                }
            });
        }
        /// <summary>
        /// Private here, unlike in the other tab view models, so only Update changes the list.
        /// </summary>
        private void Clear() { this.tableStructureItems.Clear(); }
        private void Add(TableStructureItem tableStructureDatum) { this.tableStructureItems.Add(tableStructureDatum); }
    }

    /// <summary>
    /// One column of a table, with every value kept as the string received.
    /// </summary>
    public class TableStructureItem : IComparable<TableStructureItem>
    {
        private string name;
        private string type;
        private string nullable;
        private string size;
        private string length;
        private string scale;

        public TableStructureItem(string name, string type, string nullable, string size, string length, string scale)
        {
            this.name = name;
            this.type = type;
            this.nullable = nullable;
            this.size = size;
            this.length = length;
            this.scale = scale;
        }

        public string Name { get { return this.name; } }
        public string Type { get { return type; } }
        /// <summary>
        /// Exposes the nullable value under the name Null.
        /// </summary>
        public string Null { get { return nullable; } }
        public string Size { get { return size; } }
        public string Length { get { return length; } }
        public string Scale { get { return scale; } }
        /// <summary>
        /// Orders columns by Name using the culture-sensitive string.CompareTo.
        /// </summary>
        public int CompareTo(TableStructureItem other) { return this.Name.CompareTo(other.Name); }
    }
}
