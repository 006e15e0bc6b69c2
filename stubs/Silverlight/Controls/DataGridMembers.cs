// Stands in for the Silverlight runtime: DataGrid.CellEditEnded, which WPF lacks: raised once a cell's
// edit has been committed or cancelled (after WPF's CellEditEnding, unless that was cancelled).
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Threading;

public static class SilverlightDataGridMembers
{
    private sealed class Handlers
    {
        internal EventHandler<DataGridCellEditEndedEventArgs> Handler;

        internal void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var grid = (DataGrid)sender;
            // The edit ends after every CellEditEnding handler has run and the cell has committed.
            grid.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
            {
                EventHandler<DataGridCellEditEndedEventArgs> handler = Handler;
                if (!e.Cancel && handler != null)
                    handler(grid, new DataGridCellEditEndedEventArgs(e.Column));
            }));
        }
    }

    private static readonly ConditionalWeakTable<DataGrid, Handlers> table = new ConditionalWeakTable<DataGrid, Handlers>();

    extension(DataGrid grid)
    {
        /// <summary>The handlers of ended cell edits. Used as an event: += and -=.</summary>
        public EventHandler<DataGridCellEditEndedEventArgs> CellEditEnded
        {
            get
            {
                Handlers handlers;
                return table.TryGetValue(grid, out handlers) ? handlers.Handler : null;
            }
            set
            {
                Handlers handlers;
                if (!table.TryGetValue(grid, out handlers))
                {
                    handlers = new Handlers();
                    table.Add(grid, handlers);
                    grid.CellEditEnding += handlers.OnCellEditEnding;
                }
                handlers.Handler = value;
            }
        }
    }
}
