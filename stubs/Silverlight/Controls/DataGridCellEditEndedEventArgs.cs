// Stands in for the Silverlight runtime: System.Windows.Controls.DataGridCellEditEndedEventArgs.
namespace System.Windows.Controls
{
    public class DataGridCellEditEndedEventArgs : EventArgs
    {
        internal DataGridCellEditEndedEventArgs(DataGridColumn column)
        {
            Column = column;
        }

        /// <summary>The column of the cell whose edit ended.</summary>
        public DataGridColumn Column { get; private set; }
    }
}
