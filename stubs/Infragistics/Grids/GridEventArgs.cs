// Stands in for the Infragistics grid's event data: clicks, the steps of editing a cell, cell
// controls made, rows deleted or added, and column resizing.
using System;
using System.Windows;

namespace Infragistics.Controls.Grids
{
    public class CellClickedEventArgs : EventArgs
    {
        public CellClickedEventArgs(Cell cell) { this.Cell = cell; }

        public Cell Cell { get; private set; }
    }

    public class CellControlAttachedEventArgs : EventArgs
    {
        public CellControlAttachedEventArgs(Cell cell) { this.Cell = cell; }

        public Cell Cell { get; private set; }
    }

    /// <summary>A cell is about to be edited; Cancel keeps it from being.</summary>
    public class BeginEditingCellEventArgs : CancellableEventArgs
    {
        public BeginEditingCellEventArgs(Cell cell) { this.Cell = cell; }

        public Cell Cell { get; private set; }
    }

    /// <summary>A cell is being edited with the Editor.</summary>
    public class EditingCellEventArgs : EventArgs
    {
        public EditingCellEventArgs(Cell cell, FrameworkElement editor)
        {
            this.Cell = cell;
            this.Editor = editor;
        }

        public Cell Cell { get; private set; }

        public FrameworkElement Editor { get; private set; }
    }

    /// <summary>A cell's editing is about to end, kept (EditingCanceled false) or dropped; Cancel keeps it editing.</summary>
    public class ExitEditingCellEventArgs : CancellableEventArgs
    {
        public ExitEditingCellEventArgs(Cell cell, FrameworkElement editor, bool editingCanceled)
        {
            this.Cell = cell;
            this.Editor = editor;
            this.EditingCanceled = editingCanceled;
        }

        public Cell Cell { get; private set; }

        public FrameworkElement Editor { get; private set; }

        public bool EditingCanceled { get; private set; }
    }

    public class CellExitedEditingEventArgs : EventArgs
    {
        public CellExitedEditingEventArgs(Cell cell) { this.Cell = cell; }

        public Cell Cell { get; private set; }
    }

    /// <summary>A row is about to be deleted; Cancel keeps it.</summary>
    public class CancellableRowEventArgs : CancellableEventArgs
    {
        public CancellableRowEventArgs(Row row) { this.Row = row; }

        public Row Row { get; private set; }
    }

    /// <summary>The add-new row's item is about to be added to the items; Cancel keeps it out.</summary>
    public class CancellableRowAddingEventArgs : CancellableEventArgs
    {
        public CancellableRowAddingEventArgs(Row row) { this.Row = row; }

        public Row Row { get; private set; }
    }

    /// <summary>A column is about to be resized; Cancel stops it.</summary>
    public class CancellableColumnResizingEventArgs : CancellableEventArgs
    {
    }

    public class ColumnResizedEventArgs : EventArgs
    {
    }
}
