/*
 * Immutable payload for a dropped table or column. It carries the table name, an optional column
 * name and the table's structure items, plus a dotted label built from them for display while
 * dragging.
 */
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using System;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public class TableOrColumnDroppedEventArgs : EventArgs
    {
        readonly string tableName;
        readonly string columnName;
        readonly TableStructureItem[] structureItems;

        public string TableName { get { return tableName; } }
        public string ColumnName { get { return columnName; } }
        public TableStructureItem[] StructureItems { get { return structureItems; } }

        /// <summary>
        /// With no structure items the label is "T.*". With items and a column name it is "T.C".
        /// With items but an empty column name it stays "T." with a trailing dot.
        /// </summary>
        public string DisplayNameOnDrag
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(TableName);
                builder.Append(".");
                if (structureItems == null)
                {
                    builder.Append("*");
                }
                else if (!string.IsNullOrEmpty(columnName))
                {
                    builder.Append(columnName);
                }

                return builder.ToString();
            }
        }

        public TableOrColumnDroppedEventArgs(string tableName, string columnName, TableStructureItem[] structureItems)
        {
            this.tableName = tableName;
            this.structureItems = structureItems;
            this.columnName = columnName;
        }
    }
}
