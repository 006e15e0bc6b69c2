// Stands in for Infragistics' XamGridRowsManager: the grid's keeper of its special rows, here the
// add-new row at the top.
namespace Infragistics.Controls.Grids
{
    public class XamGridRowsManager
    {
        private readonly XamGrid _grid;

        internal XamGridRowsManager(XamGrid grid)
        {
            this._grid = grid;
        }

        /// <summary>The row that makes a new item, while AddNewRowSettings put it at the top; else null.</summary>
        public AddNewRow AddNewRowTop
        {
            get { return this._grid.AddNewRowInternal; }
        }
    }
}
