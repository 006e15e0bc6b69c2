// Stands in for the Infragistics grid's rows: RowBase, Row (one data item: its cells, index and
// selection), AddNewRow (the row that makes a new item) and the grid's RowCollection.
using System.Collections.Generic;
using Infragistics.Collections;
using Infragistics.Controls.Grids.Primitives;

namespace Infragistics.Controls.Grids
{
    public abstract class RowBase
    {
        internal RowBase(XamGrid grid, object data)
        {
            this.Grid = grid;
            this.Data = data;
        }

        public object Data { get; internal set; }

        public abstract RowType RowType { get; }

        internal XamGrid Grid { get; private set; }
    }

    public class Row : RowBase
    {
        private CellCollection _cells;
        private List<Column> _cellColumns;
        private System.Windows.Style _cellStyle;
        private ChildBandCollection _childBands;

        internal Row(XamGrid grid, object data)
            : base(grid, data)
        {
        }

        public override RowType RowType
        {
            get { return RowType.DataRow; }
        }

        /// <summary>The row's place among the grid's data rows, or -1.</summary>
        public int Index
        {
            get { return this.Grid.Rows.IndexOf(this); }
        }

        public bool IsSelected
        {
            get { return this.Grid.SelectionSettings.SelectedRows.Contains(this); }
            set
            {
                SelectedRowsCollection selected = this.Grid.SelectionSettings.SelectedRows;
                if (value && !selected.Contains(this))
                    selected.Add(this);
                else if (!value)
                    selected.Remove(this);
            }
        }

        /// <summary>One cell per column of the grid.</summary>
        public CellCollection Cells
        {
            get
            {
                IList<Column> columns = this.Grid.ColumnsFor(this);
                if (this._cells == null || !SameColumns(this._cellColumns, columns))
                {
                    List<Cell> cells = new List<Cell>();
                    foreach (Column column in columns)
                    {
                        Cell existing = this._cells == null ? null : FindCell(this._cells, column);
                        cells.Add(existing ?? new Cell(this, column));
                    }
                    this._cells = new CellCollection(cells);
                    this._cellColumns = new List<Column>(columns);
                }
                return this._cells;
            }
        }

        /// <summary>The style of the row's cell controls where a cell sets none.</summary>
        public System.Windows.Style CellStyle
        {
            get { return this._cellStyle; }
            set
            {
                this._cellStyle = value;
                if (this.Control != null)
                    foreach (Cell cell in this.Cells)
                        if (cell.Control != null)
                            cell.Control.ApplyCellStyle();
            }
        }

        /// <summary>The panel that shows the row, while it is shown.</summary>
        public CellsPanel Control { get; internal set; }

        /// <summary>The rows of the item's child collections.</summary>
        public ChildBandCollection ChildBands
        {
            get { return this._childBands ?? (this._childBands = this.Grid.CreateChildBands(this)); }
        }

        /// <summary>The child collection that holds this row's item, for a row of a child band; else null.</summary>
        internal string BandKey { get; set; }

        /// <summary>Forgets the child bands, to make them again from the item.</summary>
        internal void ResetChildBands()
        {
            this._childBands = null;
        }

        private static bool SameColumns(List<Column> a, IList<Column> b)
        {
            if (a == null || a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        private static Cell FindCell(IEnumerable<Cell> cells, Column column)
        {
            foreach (Cell cell in cells)
                if (cell.Column == column)
                    return cell;
            return null;
        }
    }

    public class AddNewRow : Row
    {
        internal AddNewRow(XamGrid grid, object data)
            : base(grid, data)
        {
        }

        public override RowType RowType
        {
            get { return RowType.AddNewRow; }
        }
    }

    public class RowCollection : CollectionBase<Row>
    {
    }
}
