// Stands in for the Infragistics grid's enumerations, with the names the callers use; where the
// callers name one setting two ways (DeleteSelectedRow/DeleteSelectedRows, None/NoAction,
// DataRow/DataRecord) both names stand for the same value.
namespace Infragistics.Controls.Grids
{
    /// <summary>What the Delete key does to the selected rows.</summary>
    public enum DeleteKeyAction
    {
        None,
        NoAction = None,
        DeleteSelectedRows,
        DeleteSelectedRow = DeleteSelectedRows
    }

    /// <summary>The kind of a grid row.</summary>
    public enum RowType
    {
        DataRow,
        DataRecord = DataRow,
        AddNewRow
    }

    /// <summary>How many rows a click may select.</summary>
    public enum SelectionType
    {
        Single,
        Multiple
    }

    /// <summary>What a click on a cell selects.</summary>
    public enum CellSelectionAction
    {
        SelectCell,
        SelectRow
    }

    /// <summary>Whether cells may be edited.</summary>
    public enum EditingType
    {
        None,
        Cell
    }

    /// <summary>Which mouse action starts editing a cell.</summary>
    public enum MouseEditingAction
    {
        None,
        SingleClick,
        DoubleMouseClick
    }

    /// <summary>Where the row for adding a new item stands.</summary>
    public enum AddNewRowLocation
    {
        None,
        Top
    }
}
