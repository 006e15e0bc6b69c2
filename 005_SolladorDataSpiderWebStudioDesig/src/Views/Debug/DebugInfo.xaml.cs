/*
 * Debug panel that lists script variables in a hierarchical grid and marks changed values. On load
 * it subscribes to the view model's ChangedVariablesDetected and ExecutionEnded events; Dispose
 * unsubscribes and disposes the view model. A change event gives the Value cell of each listed
 * variable the ValueChangedStyle and clears it on all others, and the end of execution clears it
 * everywhere. Selecting a cell in a variable row makes that variable current in the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Debug
{
	public partial class DebugInfo : UserControl
	{
		public DebugInfo()
		{
			InitializeComponent();
		}

		public void Dispose()
		{
			var viewModel = (DebugInfoViewModel)DataContext;

			if (viewModel != null)
			{
				viewModel.ChangedVariablesDetected -= OnChangedVariablesDetected;
				viewModel.ExecutionEnded -= OnExecutionEnded;
				viewModel.Dispose();
			}
		}

		/// <summary>
		/// ViewModel
		/// </summary>
		public DebugInfoViewModel ViewModel
		{
			get { return this.CastDataContext<DebugInfoViewModel>(); }
		}

		private IEnumerable<Row> VariableRows
		{
			get
			{
				foreach (var scriptRow in VariableGrid.Rows)
				{
					// Goes one level deep only: the rows of every child band under each top-level
					// script row.
					var variableRows = scriptRow.ChildBands.SelectMany(childBand => childBand.Rows);

					foreach (var variableRow in variableRows)
					{
						yield return variableRow;
					}
				}
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ViewModel.ChangedVariablesDetected += OnChangedVariablesDetected;
			ViewModel.ExecutionEnded += OnExecutionEnded;

			Loaded -= OnLoaded;
		}

		private void SelectedCellsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedCellsCollection> e)
		{
			// Only the first newly selected cell counts, and only when its row holds a
			// VariableInfo, so selecting in a script row changes nothing.
			if (e.NewSelectedItems.Count > 0 && e.NewSelectedItems[0].Row.Data is VariableInfo)
			{
				var variable = (VariableInfo)e.NewSelectedItems[0].Row.Data;

				var viewModel = ViewModel;
				if (viewModel != null)
				{
					viewModel.SetCurrentVariable(variable);
				}
			}
		}

		private void OnChangedVariablesDetected(object sender, ChangedVariablesDetectedEventArgs e)
		{
			var variableIds = e.VariableIds;

			foreach (var variableRow in VariableRows)
			{
				var variable = (VariableInfo)variableRow.Data;
				var changed = variableIds.Any(id => id == variable.Id);

				variableRow.Cells["Value"].Style =
						changed ?
						(Style)Resources["ValueChangedStyle"] :
						null;
			}
		}

		private void OnExecutionEnded(object sender, EventArgs e)
		{
			foreach (var variableRow in VariableRows)
			{
				variableRow.Cells["Value"].Style = null;
			}
		}
	}
}
