// Stands in for the Infragistics grid's cells: CellBase and Cell (one column of one row: its value,
// style, activity and selection) and the row's CellCollection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Controls.Grids
{
    public abstract class CellBase
    {
        internal CellBase(Row row, Column column)
        {
            this.Row = row;
            this.Column = column;
        }

        public Row Row { get; private set; }

        public Column Column { get; private set; }

        /// <summary>Whether this is the grid's active cell; setting it makes it so.</summary>
        public bool IsActive
        {
            get { return this.Row.Grid != null && this.Row.Grid.ActiveCell == this; }
            set
            {
                if (this.Row.Grid == null)
                    return;
                if (value)
                    this.Row.Grid.ActiveCell = (Cell)this;
                else if (this.IsActive)
                    this.Row.Grid.ActiveCell = null;
            }
        }
    }

    public class Cell : CellBase
    {
        private Style _style;

        internal Cell(Row row, Column column)
            : base(row, column)
        {
        }

        /// <summary>The value of the column's Key property of the row's data.</summary>
        public object Value
        {
            get
            {
                object data = this.Row.Data;
                string key = this.Column.Key;
                if (data == null || string.IsNullOrEmpty(key))
                    return null;
                IDictionary dictionary = data as IDictionary;
                if (dictionary != null)
                    return dictionary.Contains(key) ? dictionary[key] : null;
                PropertyDescriptor property = TypeDescriptor.GetProperties(data).Find(key, false);
                return property != null ? property.GetValue(data) : null;
            }
        }

        /// <summary>The style of the cell's control; unset, the row's and then the column's CellStyle apply.</summary>
        public Style Style
        {
            get { return this._style; }
            set
            {
                this._style = value;
                if (this.Control != null)
                    this.Control.ApplyCellStyle();
            }
        }

        internal bool IsSelected
        {
            get { return this.Row.Grid != null && this.Row.Grid.SelectionSettings.SelectedCells.Contains(this); }
        }

        /// <summary>The element that shows the cell, while its row is shown.</summary>
        public CellControl Control { get; internal set; }

        /// <summary>A binding to the column's Key property of the row's data.</summary>
        internal Binding CreateBinding(BindingMode mode)
        {
            string key = this.Column.Key;
            if (string.IsNullOrEmpty(key))
                return null;
            string path = this.Row.Data is IDictionary ? "[" + key + "]" : key;
            return new Binding(path) { Source = this.Row.Data, Mode = mode };
        }
    }

    public class CellCollection : ReadOnlyCollection<Cell>
    {
        internal CellCollection(IList<Cell> cells)
            : base(cells)
        {
        }

        /// <summary>The cell of the column with the key, or null.</summary>
        public Cell this[string key]
        {
            get
            {
                foreach (Cell cell in this.Items)
                    if (cell.Column.Key == key)
                        return cell;
                return null;
            }
        }
    }
}
