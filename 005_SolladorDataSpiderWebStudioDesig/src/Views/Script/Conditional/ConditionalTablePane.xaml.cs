/*
 * Code-behind for the table of sub-condition rows: buttons add, delete and move the selected row
 * within the ConditionViewModel's SubConditions list, and a popup SubConditionEditor edits a row
 * in place. When a cell leaves edit mode, the view model is asked for that row's new display
 * string. The DataContext must be a ConditionalConfigViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
	public partial class ConditionalTablePane : UserControl
	{
		public ConditionalTablePane()
		{
			InitializeComponent();
		}

		#region Properties
		private ConditionalConfigViewModel ViewModel
		{
			get { return (ConditionalConfigViewModel)DataContext; }
		}

		private ConditionViewModel Condition
		{
			get { return ViewModel.Condition; }
		}
		#endregion

		#region Methods
		private void UpButton_Click(object sender, RoutedEventArgs e)
		{
			if (Table.SelectionSettings.SelectedRows.Count > 0)
			{
				var row = Table.SelectionSettings.SelectedRows[0];
				// Clamped at 0, so Up on the first row swaps it with itself; for example, row 3
				// moves to index 2.
				var index = row.Index - 1 < 0 ? 0 : row.Index - 1;
				Move(row, index);
				ResetSelection(index);
			}
		}

		private void DownButton_Click(object sender, RoutedEventArgs e)
		{
			if (Table.SelectionSettings.SelectedRows.Count > 0)
			{
				var count = Condition.SubConditions.Count;
				var row = Table.SelectionSettings.SelectedRows[0];
				// Clamped to the last index; with 4 rows, Down on index 3 leaves it at 3.
				var index = row.Index + 1 > count - 1 ? count - 1 : row.Index + 1;
				Move(row, index);
				ResetSelection(index);
			}
		}

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			Condition.SubConditions.Add(new SubConditionViewModel());
		}

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			if (Table.SelectionSettings.SelectedRows.Count > 0)
			{
				var row = Table.SelectionSettings.SelectedRows[0];
				var subCondition = (SubConditionViewModel)row.Data;
				var index = row.Index;
				// The same index is selected next, which now holds the following row, or the last
				// row if the deleted one was last.
				Condition.SubConditions.Remove(subCondition);
				ResetSelection(index);
			}
		}

		private void Table_CellEnteredEditMode(object sender, EditingCellEventArgs e)
		{
			var editor = (SubConditionEditor)e.Editor;
			var subViewModel = (SubConditionViewModel)e.Cell.Row.Data;
			// Defaults are filled in before the editor is bound to the row.
			subViewModel.SetDefaultValues();
			editor.DataContext = subViewModel;
			editor.Closed -= Editor_Closed; // In case it's already registered
			editor.Closed += Editor_Closed;

			// Opening the popup is deferred through the dispatcher instead of happening inside the
			// edit-mode event.
			Dispatcher.BeginInvoke(delegate
			                       {
			                       	editor.IsPopupOpen = true;
			                       });
		}

		private void Editor_Closed(object sender, EventArgs e)
		{
			// Let the table know editing has ended, so the cell can be shown
			// (or otherwise it remains the editor, even after popup closed)
			Table.ExitEditMode(false); // don't cancel
		}

		private void Table_CellExitedEditMode(object sender, CellExitedEditingEventArgs e)
		{
			var subViewModel = (SubConditionViewModel)e.Cell.Row.Data;
			// The displayed text of the row changes only when the service's reply arrives.
			ViewModel.RequestDisplayStringFor(subViewModel);
		}

		private void Move(Row row, int newIndex)
		{
			var subCondition = (SubConditionViewModel)row.Data;
			var oldIndex = Condition.SubConditions.IndexOf(subCondition);
			// Rows at the old and new index trade places, which for neighbouring indices equals a
			// one-step move.
			var tmp = Condition.SubConditions[newIndex];
			Condition.SubConditions[oldIndex] = tmp;
			Condition.SubConditions[newIndex] = subCondition;
		}

		private void ResetSelection(int index)
		{
			var count = Condition.SubConditions.Count;
			// An empty list selects nothing; an index past the end falls back to the last row.
			if (count > 0)
			{
				var row = index < count ? Table.Rows[index] : Table.Rows[count - 1];
				Table.SelectionSettings.SelectedRows.Add(row);
			}
		}
		#endregion
	}
}
