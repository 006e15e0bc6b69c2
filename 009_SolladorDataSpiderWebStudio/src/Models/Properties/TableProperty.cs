    /*
     * Holds a named table property: a fixed set of column names and a list of row string arrays.
     * Each method that changes rows first takes a deep Clone, then edits the list, then raises
     * PropertyValueChanged with the clone as old value and the table itself as new value.
     * GetFields flattens the table into PropertyFields named name::type, name::columns, name::rows
     * and name::row::i::column::c, the layout PropertyUtil.CreateProperty reads. Update rebuilds
     * the rows from such a set, and cell fields handed out by GetFields write edits back through
     * SetValue.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
    using Sollador.DataSpider.WebStudio.Resources;

    namespace Sollador.DataSpider.WebStudio.Models.Properties
    {

        public class TableProperty : Property, IEquatable<TableProperty>
        {

            private readonly string name;
            /// <summary>
            /// Fixed at construction. No method adds or removes columns, and Clone passes this same
            /// array to the copy.
            /// </summary>
            private readonly string[] columnNames;
            /// <summary>
            /// One string array per row, in display order. AddRow checks each new row's length
            /// against ColumnCount.
            /// </summary>
            private List<string[]> values = new List<string[]>();

            /// <summary>
            /// Starts with an empty delegate, so the methods below can invoke it without a null
            /// check.
            /// </summary>
            public event EventHandler<PropertyChangedEventArgs> PropertyValueChanged = delegate { };

            /// <summary>
            /// A table starts with no rows. Through params, callers can pass column names inline,
            /// and a passed array is kept by reference, not copied.
            /// </summary>
            public TableProperty(string name, params string[] columnNames)
            {
                this.name = name;
                this.columnNames = columnNames;
            }

            public string Name
            {
                get { return name; }
            }

            public string[] ColumnNames
            {
                get { return columnNames; }
            }

            public int ColumnCount
            {
                get { return columnNames.Length; }
            }

            public int RowCount
            {
                get
                {
                    return values.Count;
                }
            }

            public string[][] Values
            {
                // The outer array is new on each read, but the row arrays inside are the table's
                // own, so writing into them changes the table without raising the event.
                get { return values.ToArray(); }
                set
                {
                    // The snapshot is taken before clearing, so the event's OldValue holds the
                    // previous rows. The row arrays of value are stored as given.
                    Property oldProp = Clone();
                    values.Clear();
                    values.AddRange(value);
                    PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
                }
            }

            /// <summary>
            /// Example: table t with columns a,b and one row [x,y] yields t::type=table,
            /// t::columns=a::b, t::rows=1, t::row::0::column::a=x and t::row::0::column::b=y.
            /// </summary>
            public PropertyField[] GetFields()
            {
                List<PropertyField> result = new List<PropertyField>();
                result.Add(TypeField);
                result.Add(ColumnsField);
                result.Add(new PropertyField(this.name, "rows", this.values.Count.ToString()));

                for(int rowIndex = 0; rowIndex < this.RowCount; rowIndex++) {
                    // This local row array shadows the values field inside the loop.
                    string[] values = this.values[rowIndex];
                    int colIndex = 0;
                    foreach(string column in this.ColumnNames) {
                        PropertyField field = new PropertyField(this.Name, string.Format("row::{0}::column::{1}", rowIndex, column), values[colIndex]);
                        // These are copies of the loop counters. rowIndex is one variable for the
                        // whole loop and colIndex keeps changing, so a lambda capturing them
                        // directly would see their final values instead of this cell's position.
                        int row2 = rowIndex;
                        int col2 = colIndex;
                        // Edits to this cell field are written back into the table through
                        // SetValue, which also raises PropertyValueChanged.
                        field.FieldValueChanged += (s, e) => {
                            SetValue((string) e.NewValue, row2, col2);
                        };
                        result.Add(field);
                        colIndex++;
                    }
                }

                return result.ToArray();
            }

            /// <summary>
            /// Replaces every row from fields in the GetFields layout and keeps the current column
            /// names. The old rows are snapshotted first for the event.
            /// </summary>
            public void Update(PropertyField[] fields)
            {
                Property oldProp = Clone();
                values.Clear();
                // Indexes the fields by attribute name, such as rows or row::0::column::a, which
                // drops the key part before the first ::.
                var fieldMap = ArrayUtil.Map(fields, f => f.AttributeName);
                // The rows field decides how many rows are read, and each row then needs a cell
                // field for every current column.
                int rows = int.Parse(fieldMap["rows"].TypedValue);
                for(int i = 0; i < rows; i++) {
                    List<string> rowValues = new List<string>();
                    foreach(string colName in this.columnNames) {
                        rowValues.Add(fieldMap[string.Format("row::{0}::column::{1}", i, colName)].TypedValue);
                    }
                    this.values.Add(rowValues.ToArray());
                }

                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public void AddRow(string[] values)
            {
                // The length is checked before the snapshot, so a rejected row raises no event and
                // leaves the table unchanged. An accepted array is stored itself, not copied.
                if (values.Length != ColumnCount)
                {
                    throw new ArgumentException(string.Format(ModelsStrings.InvalidColumnCountErrorMessage, ColumnCount, values.Length));
                }

                Property oldProp = Clone();
                this.values.Add(values);
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public void RemoveRow(int rowIndex)
            {
                Property oldProp = Clone();
                values.RemoveAt(rowIndex);
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public void RemoveRows(int[] rowIndices)
            {
                Property oldProp = Clone();
                // Row arrays are collected first and then removed by reference, so removals can't
                // shift indices still to be read. Removing [0,1] from A,B,C leaves C, whereas
                // RemoveAt(0) then RemoveAt(1) would leave B.
                List<string[]> removingRows = new List<string[]>();
                foreach(int index in rowIndices) {
                    removingRows.Add(values[index]);
                }

                foreach(var row in removingRows) {
                    values.Remove(row);
                }

                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public void MoveRow(int fromIndex, int toIndex)
            {
                Property oldProp = Clone();
                // Removing first shifts later rows up, so toIndex counts positions in the list
                // without the moved row. Moving 0 to 2 in A,B,C,D gives B,C,A,D.
                string[] movingRow = values[fromIndex];
                values.RemoveAt(fromIndex);
                values.Insert(toIndex, movingRow);
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public void MoveRows(int[] fromIndices, int[] toIndices, bool moveUp)
            {
                // Each pair fromIndices[i] to toIndices[i] gets one remove-and-insert. The loop
                // direction keeps source indices that are not yet moved valid when the indices are
                // given in ascending order.
                Property oldProp = Clone();
                // Moving up, each row lands above its source, so earlier moves leave higher source
                // indices in place. For example, from [2,3] to [1,2] on A,B,C,D, moving 2 to 1
                // gives A,C,B,D, then moving 3 to 2 gives A,C,D,B.
                if(moveUp) {
                    for(int i = 0; i < fromIndices.Length; i ++) {
                        string[] movingRow = values[fromIndices[i]];
                        values.RemoveAt(fromIndices[i]);
                        values.Insert(toIndices[i], movingRow);
                    }
                } else {
                    // Moving down runs from the last pair backwards, so lower rows are moved
                    // before the rows above them shift anything.
                    for(int i = fromIndices.Length - 1; i >= 0; i --) {
                        string[] movingRow = values[fromIndices[i]];
                        values.RemoveAt(fromIndices[i]);
                        values.Insert(toIndices[i], movingRow);
                    }
                }
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));

            }

            /// <summary>
            /// Gets the index of column(0 base). Returns -1 if there is no match.
            /// </summary>
            /// <param name="columnName">Target column name</param>
            /// <returns>Column index</returns>
            public int GetColumnIndex(string columnName)
            {
                int matchIndex = -1;
                // The == comparison is ordinal and case-sensitive, and the first matching column
                // wins.
                for (int i = 0, imax = columnNames.Length; i < imax; i++)
                {
                    if (columnName == columnNames[i])
                    {
                        matchIndex = i;
                        break;
                    }
                }
                return matchIndex;
            }

            /// <summary>
            /// Returns specific column's value
            /// </summary>
            /// <param name="columnName">column name</param>
            /// <returns>column values</returns>
            public string[] GetColumnValues(string columnName)
            {
                int columnIndex = GetColumnIndex(columnName);
                // A missing column throws InvalidOperationException; zero rows yields an empty
                // array.
                if (columnIndex < 0)
                {
                    throw new InvalidOperationException(string.Format(ModelsStrings.ColumnNotFoundErrorMessage, columnName));
                }

                string[] columnVals = new string[RowCount];
                for (int i = 0; i < RowCount; i++)
                {
                    columnVals[i] = values[i][columnIndex];
                }

                return columnVals;
            }

            /// <summary>
            /// Returns specific row's value
            /// </summary>
            /// <param name="rowIndex">Row index</param>
            /// <returns>Row values</returns>
            public string[] GetRow(int rowIndex)
            {
                // This is the stored row array itself, so changes to it bypass the event.
                return values[rowIndex];
            }

            /// <summary>
            /// Sets row's specific column's value
            /// </summary>
            /// <param name="value">New value</param>
            /// <param name="row">Row index(0 base)</param>
            /// <param name="column">Column index(0 base)</param>
            public void SetValue(string value, int row, int column)
            {
                // An out-of-range row or column throws after the clone, before any change or
                // event.
                Property oldProp = Clone();
                values[row][column] = value;
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            /// <summary>
            /// Sets row's specific column's value
            /// </summary>
            /// <param name="value">New value</param>
            /// <param name="row">Row index(0 base)</param>
            /// <param name="columnName">Column name</param>
            public void SetValue(string value, int row, string columnName)
            {
                Property oldProp = Clone();
                // Array.IndexOf matches the exact name and gives -1 for an unknown one, which
                // makes the indexer throw.
                values[row][Array.IndexOf(columnNames, columnName)] = value;
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            /// <summary>
            /// Sets the same value for column in all row
            /// </summary>
            /// <param name="value">new value</param>
            /// <param name="columnIndex">column index(0 base)</param>
            public void FillColumnValue(string value, int columnIndex)
            {
                // A single event is raised for the whole fill, even when no cell changed.
                Property oldProp = Clone();
                for(int i = 0, imax = values.Count; i < imax; i++) {
                    // Cells already equal to value are left alone. Equals is called on the cell,
                    // so the cell must not be null.
                    if(!values[i][columnIndex].Equals(value))
                        values[i][columnIndex] = value;
                }
                PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldProp, this));
            }

            public PropertyField TypeField
            {
                // Built anew on each read. The type value table is what
                // PropertyUtil.CreateProperty switches on.
                get { return new PropertyField(name, "type", "table"); }
            }

            public PropertyField ColumnsField
            {
                get
                {
                    // Columns are joined with ::, matching the split in
                    // PropertyUtil.CreateProperty.
                    string columnString = string.Join("::", columnNames);
                    return new PropertyField(name, "columns", columnString);
                }
            }

            public FieldConstraint FieldConstraint
            {
                get { throw new NotSupportedException(); }
            }

            public Property Clone()
            {
                // Each row array is copied, so later cell edits on this table leave the snapshot
                // unchanged. The column names array is shared.
                TableProperty clone = new TableProperty(name, columnNames);
                foreach (string[] row in values)
                {
                    string[] clonedRow = new string[row.Length];
                    Array.Copy(row, clonedRow, row.Length);
                    clone.values.Add(clonedRow);
                }

                return clone;
            }

            public override int GetHashCode()
            {
                // Name, column names and each row are mixed in order with the 17/31 scheme, so the
                // hash follows the same members Equals compares.
                int hash = 17;
                hash = 31 * hash + (Name == null ? 0 : Name.GetHashCode());
                hash = 31 * hash + ArrayUtil.HashCode(ColumnNames);
                return Values.Aggregate(hash, (current, row) => 31 * current + ArrayUtil.HashCode(row));
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(obj, null) || GetType() != obj.GetType())
                {
                    return false;
                }

                return Equals((TableProperty)obj);
            }

            public bool Equals(TableProperty other)
            {
                if (ReferenceEquals(other, null))
                {
                    return false;
                }

                if (Name != other.Name)
                {
                    return false;
                }

                // Columns and rows are compared position by position with ==, so the same cells in
                // another row order are not equal.
                if (!ArrayUtil.Equals(ColumnNames, other.ColumnNames, (thisCol, otherCol) => thisCol == otherCol))
                {
                    return false;
                }

                return ArrayUtil.Equals(Values, other.Values, (thisRow, otherRow) => ArrayUtil.Equals(thisRow, otherRow, (thisValue, otherValue) => thisValue == otherValue));
            }

            /// <summary>
            /// Plain name/value pair with settable properties.
            /// </summary>
            public class Column
            {
                private string name;
                private string value;

                public Column() { }

                public Column(string name, string value)
                {
                    this.name = name;
                    this.value = value;
                }

                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }

                public string Value
                {
                    get { return this.value; }
                    set { this.value = value; }
                }
            }
        }
    }
