/*
 * Wraps one column of a TableInfo for the SQL wizard and renders it as the text used in SELECT,
 * WHERE and ORDER BY pieces. A column either names one TableStructureItem of its table or stands
 * for all columns, shown as "*". Table name and alias are read from and written to the shared
 * TableInfo, so changing the alias here changes it for every object holding that table.
 * ColumnNameWithTableName puts the alias or table name in front, ColumnNameForSelect adds an
 * optional AS part, and IsQuoteRequired uses the column's type to decide whether columnValue needs
 * quoting.
 */
using System;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    public class ColumnInfo
    {
        #region constants
        private const string DOT = ".";
        private const string AS = " AS ";
        #endregion constants

        #region instance fields
        /// <summary>
        /// Shared with every other ColumnInfo built on the same table, so alias changes made
        /// through this object reach all of them.
        /// </summary>
        private TableInfo tableInfo;
        /// <summary>
        /// Only the column-name constructor sets this; members that read its Name or Type assume it
        /// has been set.
        /// </summary>
        private TableStructureItem structureItem;
        /// <summary>
        /// Backs both SelectAs and ColumnValue, so setting either one changes the other.
        /// </summary>
        private string columnValue;
        /// <summary>
        /// When true, ColumnName reports "*" whatever structureItem holds.
        /// </summary>
        private bool allColumns;
        #endregion instance fields

        #region constructors
        /// <summary>
        /// Initializes a new instance of the ColumnInfo class.
        /// </summary>
        /// <param name="tableInfo">table info</param>
        /// <param name="columnName">column name</param>
        public ColumnInfo(TableInfo tableInfo, string columnName)
        {
            this.tableInfo = tableInfo;
            // A null or empty name means the whole table is selected, yet GetStructureItem is
            // still called with that name.
            this.allColumns = string.IsNullOrEmpty(columnName);
            this.structureItem = tableInfo.GetStructureItem(columnName);
        }

        /// <summary>
        /// Initializes a new instance of the ColumnInfo class.
        /// </summary>
        /// <param name="tableInfo">table info</param>
        public ColumnInfo(TableInfo tableInfo)
        {
            this.tableInfo = tableInfo;
            // structureItem is left unset here.
            this.allColumns = true;
        }
        #endregion constructors

        public string TableName
        {
            get
            {
                return tableInfo.TableName;
            }
        }

        public string TableAlias
        {
            get
            {
                return tableInfo.TableAlias;
            }
            set
            {
                tableInfo.TableAlias = value;
            }
        }

        public string TableNameWithAlias
        {
            get
            {
                return tableInfo.TableNameWithAlias;
            }
        }

        public string TableNameWithAliasBracket
        {
            get
            {
                return tableInfo.TableNameWithAliasBracket;
            }
        }

        public string ColumnName
        {
            get
            {
                // The all-columns check runs first, so "*" is returned even when a structure item
                // is set.
                if (allColumns)
                {
                    return "*";
                }
                // A table whose structure items are not loaded yields an empty name instead of
                // reading structureItem.
                if (tableInfo.StructureItems == null)
                {
                    return "";
                }
                return structureItem.Name;
            }
            set
            {
                // Names the table doesn't know are ignored and the previous column is kept, so
                // this setter can never clear the column.
                TableStructureItem tsi = tableInfo.GetStructureItem(value);
                if (tsi == null)
                {
                    return;
                }
                structureItem = tsi;
            }
        }

        public bool AllColumns
        {
            get
            {
                return allColumns;
            }
            set
            {
                allColumns = value;
            }
        }

        public string SelectAs
        {
            get
            {
                return columnValue;
            }
            set
            {
                columnValue = value;
            }
        }

        public string ColumnValue
        {
            get
            {
                return columnValue;
            }
            set
            {
                columnValue = value;
            }
        }

        public string ColumnDataType
        {
            get
            {
                return structureItem.Type;
            }
        }

        /// <summary>
        /// Return the following pattern when columnValue is not null
        /// columnNameWithTableName + AS + columnValue ex) tab.col AS val
        /// Otherwise, return this.columnNameWithTableName
        /// </summary>
        public string ColumnNameForSelect
        {
            get
            {
                // Example: ColumnNameWithTableName "t.col" with columnValue "val" gives "t.col AS
                // val"; a null or empty columnValue gives just "t.col".
                string columnNameForSelect = string.IsNullOrEmpty(columnValue) ? ColumnNameWithTableName : ColumnNameWithTableName + AS + columnValue;
                return columnNameForSelect;
            }
        }

        /// <summary>
        /// Return the following pattern
        /// tableAlias + DOT + columnName
        /// or if tableAlias is not set,
        /// tableName + DOT + columnName
        /// </summary>
        public string ColumnNameWithTableName
        {
            get
            {
                // The alias takes precedence: alias "a" and column "id" give "a.id", no alias with
                // table "ORDERS" gives "ORDERS.id", and an all-columns instance gives "a.*".
                string columnNameWithTableName = !string.IsNullOrEmpty(tableInfo.TableAlias) ? tableInfo.TableAlias : tableInfo.TableName;
                columnNameWithTableName = columnNameWithTableName + DOT + ColumnName;
                return columnNameWithTableName;
            }
        }

        public TableInfo TableInfo
        {
            get
            {
                return tableInfo;
            }
        }

        /// <summary>
        /// Two columns match only when their TableInfo objects are equal and either the other has
        /// no column name, both names are equal, or either side stands for all columns.
        /// </summary>
        public bool HasSameInfo(object obj)
        {
            if (obj is ColumnInfo == false)
            {
                return false;
            }
            ColumnInfo other = (ColumnInfo)obj;
            if (this.TableInfo.Equals(other.TableInfo))
            {
                if (other.ColumnName == null)
                {
                    return true;
                }
                if (this.ColumnName == other.ColumnName)
                {
                    return true;
                }
                if (allColumns || other.allColumns)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// String formatting of the object yields the qualified name, e.g. "a.id".
        /// </summary>
        public override string ToString()
        {
            return ColumnNameWithTableName;
        }

        public bool IsDataTypeString()
        {
            // The type is upper-cased before each comparison, so "varchar" and "VarChar" both
            // count as text; a type carrying a length such as "VARCHAR(10)" matches none of these
            // names.
            if (ColumnDataType.ToUpper() == "CHAR")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "NCHAR")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "VARCHAR")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "NVARCHAR")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "VARCHAR2")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "NVARCHAR2")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "TEXT")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "MEDIUMTEXT")
            {
                return true;
            }
            if (ColumnDataType.ToUpper() == "LONGTEXT")
            {
                return true;
            }

            return false;
        }

        public bool IsQuoteRequired()
        {
            // Quoting is needed only for a non-null value on a text-typed column that
            // SQLWizardUtil judges neither already quoted nor an SQL parameter.
            if (columnValue == null || IsDataTypeString() == false)
            {
                return false;
            }
            if (SQLWizardUtil.IsQuoted(columnValue) || SQLWizardUtil.IsSQLParameter(columnValue))
            {
                return false;
            }
            return true;
        }
    }
}
