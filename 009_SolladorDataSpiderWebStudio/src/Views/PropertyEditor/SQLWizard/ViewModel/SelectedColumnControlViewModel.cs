/*
 * Keeps the ordered list of columns picked in the SQL wizard, plus a static list of the distinct
 * tables those columns come from. Adding and removing columns rebuild that table list through
 * CreateSelectedTableList, and the statement-type rules in IsColumnAddable and the table placement
 * in SetTablePositionIfNeeded both read it. An add runs through AddSelectedColumns and then
 * AddSelectedColumn, which places the table, checks the rules, sets aliases for Select, appends
 * the column and rebuilds the table list. The table list is static, so GetCurrentSelectedTableList
 * returns whatever the last instance to rebuild it left there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using System.Windows;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
    public class SelectedColumnControlViewModel : StudioBaseViewModel
    {
        private ObservableCollection<ColumnInfo> selectedColumnList;
        /// <summary>
        /// Shared by all instances and derived from selectedColumnList, holding each TableInfo once
        /// in order of first appearance.
        /// </summary>
        private static List<TableInfo> selectedTableList;
        private SQLWizardViewModel sqlWizardViewModel;

        public SelectedColumnControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
            : base(context)
        {
            this.sqlWizardViewModel = sqlWizardViewModel;

            this.selectedColumnList = new ObservableCollection<ColumnInfo>();

            // In Edit mode the list starts as a copy of the model's existing columns; in any other
            // mode it starts empty.
            if (sqlWizardViewModel.SqlEditMode == EditMode.Edit)
            {
                this.selectedColumnList = new ObservableCollection<ColumnInfo>(sqlWizardViewModel.SqlWizardModel.SelectedColumnList);
            }

            // Builds the table list before anything else can run, because IsColumnAddable reads
            // its Count without a null check.
            this.CreateSelectedTableList();
        }

        /// <summary>
        /// 生命周期结束，销毁事件或者对象.
        /// </summary>
        public override void Dispose()
        {
            // After this, HasTableAlias returns false and GetCurrentSelectedTableList returns null
            // until some instance rebuilds the list.
            selectedTableList = null;
        }

        public ObservableCollection<ColumnInfo> SelectedColumnList
        {
            get { return this.selectedColumnList; }
            set { this.selectedColumnList = value; }
        }

        public StatementType SqlStatementType
        {
            get { return this.sqlWizardViewModel.SqlStatementType; }
        }

        public bool HasTableAlias
        {
            get
            {
                // True as soon as any distinct selected table has a non-empty alias; an empty or
                // null list gives false.
                if (selectedTableList == null || selectedTableList.Count == 0)
                {
                    return false;
                }

                foreach (TableInfo item in selectedTableList)
                {
                    if (!string.IsNullOrEmpty(item.TableAlias))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static List<TableInfo> GetCurrentSelectedTableList()
        {
            return selectedTableList;
        }

        public void AddSelectedColumns(TableInfo tableInfo)
        {
            // Select and Delete add one table-only entry. Insert and Update add one entry per
            // column name, and IsColumnAddable skips any duplicate. Any other statement type adds
            // nothing, though the table list is still rebuilt.
            switch (this.sqlWizardViewModel.SqlStatementType)
            {
                case StatementType.Select:
                case StatementType.Delete:
                    this.AddSelectedColumn(tableInfo, "", true);
                    break;
                case StatementType.Insert:
                case StatementType.Update:
                    foreach (var columnName in tableInfo.ColumnNames)
                    {
                        this.AddSelectedColumn(tableInfo, columnName, false);
                    }
                    break;
            }

            this.CreateSelectedTableList();
        }
        
        public void AddSelectedColumn(TableInfo tableInfo, string columnName, bool useAsterisk)
        {
            // This runs before the addability check, so a table can get a position even when its
            // column is then rejected.
            this.SetTablePositionIfNeeded(tableInfo);

            //已經存在，不能新增!!!
            ColumnInfo column = useAsterisk ? new ColumnInfo(tableInfo) : new ColumnInfo(tableInfo, columnName);

            // A rejected column leaves both the column list and the table list unchanged.
            if (!this.IsColumnAddable(column))
            {
                return;
            }

            if (sqlWizardViewModel.SqlStatementType == StatementType.Select)
            {
                this.SetTableAliasIfNeeded(column);
            }

            this.selectedColumnList.Add(column);

            this.CreateSelectedTableList();
        }

        public bool IsColumnAddable(ColumnInfo column)
        {
            switch (this.sqlWizardViewModel.SqlStatementType)
            {
                case StatementType.Delete:
                    // For Delete, once any table is selected no further entry is accepted, so the
                    // list holds at most one entry.
                    if (selectedTableList.Count > 0 || selectedTableList.Contains(column.TableInfo))
                    {
                        return false;
                    }
                    break;
                case StatementType.Insert:
                case StatementType.Update:
                    // Insert and Update require every column to come from the table already
                    // selected, and HasSameInfo must not match any existing entry.
                    if (selectedTableList.Count > 0 && !selectedTableList.Contains(column.TableInfo))
                    {
                        return false;
                    }
                    if (this.IsColumnAlreadySelected(column))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Each pair is applied as a remove and then an insert on the live list, so each later pair
        /// sees the list as the earlier pairs left it. Down walks the pairs in reverse order. The
        /// table list is not rebuilt here.
        /// </summary>
        public void MoveRows(int[] fromIndices, int[] toIndices, MoveMode moveMode)
        {
            if (moveMode == MoveMode.Up)
            {
                //fromIndices - 4,3,12
                //toIndices - 5,6,10
                for (int i = 0, j = fromIndices.Length; i < j; i++)
                {
                    var row = selectedColumnList[fromIndices[i]];
                    selectedColumnList.RemoveAt(fromIndices[i]);
                    selectedColumnList.Insert(toIndices[i], row);
                }
            }
            else if (moveMode == MoveMode.Down)
            {
                for (var i = fromIndices.Length - 1; i >= 0; i--)
                {
                    var row = selectedColumnList[fromIndices[i]];
                    selectedColumnList.RemoveAt(fromIndices[i]);
                    selectedColumnList.Insert(toIndices[i], row);
                }
            }
        }

        /// <summary>
        /// Remove Selected
        /// </summary>
        /// <param name="selectedIndices">Row Index.</param>
        public void RemoveSelectedColumn(int[] selectedIndices)
        {
            // The rows are gathered before anything is removed, so removing one row cannot shift
            // the indices still to be read. Remove then deletes the first equal occurrence of
            // each.
            var removedItems = new List<ColumnInfo>();
            foreach (int rowIndex in selectedIndices)
            {
                removedItems.Add(this.SelectedColumnList[rowIndex]);
            }

            foreach (var removedItem in removedItems)
            {
                this.SelectedColumnList.Remove(removedItem);
            }

            this.CreateSelectedTableList();
        }

        public void ClearSelectedColumnList()
        {
            this.selectedColumnList.Clear();
            // Empties the shared list object in place rather than building a new one, so
            // references callers already hold also become empty.
            selectedTableList.Clear();
        }

        public bool IsColumnAlreadySelected(ColumnInfo column)
        {
            foreach (var item in selectedColumnList)
            {
                if (item.HasSameInfo(column))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An alias is needed only when both entries name the same table and either one is
        /// all-columns or both name the same column. For example, T.a against T.a is true, T.a
        /// against T.b is false, and T.* against T.b is true.
        /// </summary>
        private bool IsTableAliasNeeded(ColumnInfo column, ColumnInfo newColumn)
        {
            if (column.TableName != newColumn.TableName)
            {
                return false;
            }

            if (column.AllColumns || newColumn.AllColumns)
            {
                return true;
            }

            if (column.ColumnName == newColumn.ColumnName)
            {
                return true;
            }

            return false;
        }

        private void SetTableAliasIfNeeded(ColumnInfo newColumn)
        {
            if (this.selectedColumnList == null)
            {
                return;
            }

            // Candidates are a snapshot of the selected columns plus one table-only entry for each
            // joined table.
            var existedColumns = new List<ColumnInfo>(this.selectedColumnList);

            var selectedTableList = JoinTablesInfoWizardDialogPageViewModel.GetCurrentJoinedTableList();
            if (selectedTableList != null)
            {
                existedColumns.AddRange(selectedTableList.Select(table => new ColumnInfo(table)));
            }

            foreach (var column in existedColumns)
            {
                if (this.IsTableAliasNeeded(column, newColumn))
                {
                    // On the first match, the existing entry gets an alias if it lacks one, then
                    // the new column gets the next alias, and the search stops.
                    if (string.IsNullOrEmpty(column.TableAlias))
                    {
                        column.TableAlias = TableAliasUtil.NextAlias();
                    }
                    newColumn.TableAlias = TableAliasUtil.NextAlias();
                    break;
                }
            }
        }

        private void SetTablePositionIfNeeded(TableInfo tableInfo)
        {
            // Only a table at exactly (0,0) is treated as not yet placed.
            if (tableInfo.Position.X.Equals(0) && tableInfo.Position.Y.Equals(0))
            {
                if (selectedTableList == null || selectedTableList.Count == 0)
                {
                    tableInfo.Position = new Point( 20, 20);
                }
                else
                {
                    // The new table goes 150 units right of the rightmost selected table, at that
                    // table's Y; on a tie the first such table in the list wins. With tables at
                    // (20,20) and (170,40), the new one lands at (320,40).
                    var points = new List<Point>(selectedTableList.Select(item => item.Position));
                    var xFromPoints = new List<double>(points.Select(item => item.X));
                    double maxX = xFromPoints.Max();
                    var maxXPoint = points.FirstOrDefault(item => item.X.Equals(maxX));
                    tableInfo.Position = new Point ( maxXPoint.X + 150, maxXPoint.Y );
                }
            }
        }

        private void CreateSelectedTableList()
        {
            // Each rebuild assigns a new list object, so a list returned earlier by
            // GetCurrentSelectedTableList no longer reflects later changes.
            selectedTableList = new List<TableInfo>();

            foreach (var column in this.SelectedColumnList)
            {
                var tableInfo = column.TableInfo;

                if (!selectedTableList.Contains(tableInfo))
                {
                    selectedTableList.Add(tableInfo);
                }
            }
        }
    }
}
