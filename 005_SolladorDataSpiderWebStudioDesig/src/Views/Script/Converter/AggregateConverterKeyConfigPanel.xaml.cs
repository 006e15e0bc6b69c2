/*
 * Code-behind for the grid of aggregation keys. A user picks each key's source from the view
 * model's input columns through a combo editor, and can add or delete key rows. Editing is blocked
 * while there are no input columns, and a chosen column is stored on the row both as the column
 * object and as its index in text form. Add and delete attach a one-shot CollectionChanged handler
 * before calling the view model, so the grid is told about only the first collection change that
 * the call raises.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
	public partial class AggregateConverterKeyConfigPanel : UserControl
	{
		private const string KeyDisplayName = "DisplayName";

		/// <summary>
		/// Set by SetDataContext; until then the edit-start and button handlers return early.
		/// </summary>
		private AggregateConverterConfigViewModel viewModel;
		/// <summary>
		/// Index in KeySettings of the first selected row, kept between the delete click and the
		/// collection-change handler that needs it; it is reset to 0 afterwards.
		/// </summary>
		private int deleteStartingIndex;

		public AggregateConverterKeyConfigPanel()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(AggregateConverterConfigViewModel dataContext)
		{
			this.viewModel = dataContext;
			this.DataContext = this.viewModel;
		}

		private void KeyGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			if (!this.viewModel.InputColumns.Any())
			{
				e.Cancel = true;
			}
		}

		private void KeyGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
		{
			if (e.Cell.Column.Key == KeyDisplayName)
			{
				var editor = (XamComboEditor)e.Editor;
				var viewModel = this.viewModel;
				if (viewModel == null)
				{
					return;
				}

				editor.ItemsSource = viewModel.InputColumns;

				// SourceIndex holds the column index as text, so the match compares strings. For
				// example, a column with Index 3 is preselected when SourceIndex is "3"; if
				// nothing matches, no preselection is made here.
				var setting = (AggregateConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
				if (!string.IsNullOrEmpty(setting.SourceIndex))
				{
					var inputColumn = viewModel.InputColumns.FirstOrDefault(row => row.Index.ToString().Equals(setting.SourceIndex));
					if (null != inputColumn)
					{
						editor.SelectedItem = inputColumn;
					}
				}
				// Closing the drop-down commits the edit at once rather than waiting for the user
				// to leave the cell; the handler detaches itself when it runs.
				editor.DropDownClosed += this.KeyGridEditorOnDropDownClosed;
			}
		}

		private void KeyGridEditorOnDropDownClosed(object sender, System.EventArgs eventArgs)
		{
			var editor = sender as XamComboEditor;
			if (editor == null)
			{
				return;
			}

			editor.DropDownClosed -= this.KeyGridEditorOnDropDownClosed;

			// Passing false means the edit is not cancelled, so the chosen column is kept.
			this.KeyGrid.ExitEditMode(false);
		}

		private void KeyGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
		{
			// A cancelled edit leaves the row untouched; clearing the combo selection clears both
			// Source and SourceIndex.
			if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
			{
				var editor = (XamComboEditor)e.Editor;
				var inputColumn = editor.SelectedItem as ConverterConfigViewModel.ColumnInfo;

				var setting = (AggregateConverterConfigViewModel.KeySetting)e.Cell.Row.Data;
				if (inputColumn != null)
				{
					setting.Source = inputColumn;
					setting.SourceIndex = inputColumn.Index.ToString();
				}
				else
				{
					setting.Source = null;
					setting.SourceIndex = null;
				}
			}
		}

		private static ICollection<AggregateConverterConfigViewModel.KeySetting> GetSelectedKeySettings(XamGrid xamGrid)
		{
			var selectedRows = xamGrid.SelectionSettings.SelectedRows;
			// Rows come in selection-list order; a row whose data is not a KeySetting yields a
			// null entry.
			return selectedRows.Select(row => row.Data as AggregateConverterConfigViewModel.KeySetting).ToList();
		}

		private void KeyGridAddButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			this.viewModel.KeySettings.CollectionChanged += this.KeySettingsOnCollectionAdded;
			this.viewModel.AddKeySetting();
		}

		private void KeySettingsOnCollectionAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			this.viewModel.KeySettings.CollectionChanged -= this.KeySettingsOnCollectionAdded;

			XamGridEventHandlers.OnCollectionAdded(this.KeyGrid, args);
		}

		private void KeyGridDeleteButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			var selected = GetSelectedKeySettings(this.KeyGrid);
			if (!selected.Any())
			{
				return;
			}

			// Captured before deletion, while the setting is still in KeySettings and its index is
			// still valid.
			this.deleteStartingIndex = this.viewModel.KeySettings.IndexOf(selected.First());

			this.viewModel.KeySettings.CollectionChanged += this.KeySettingsOnCollectionChangedDeleted;
			this.viewModel.DeleteKeySettings(selected);
		}

		private void KeySettingsOnCollectionChangedDeleted(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			this.viewModel.KeySettings.CollectionChanged -= this.KeySettingsOnCollectionChangedDeleted;

			// The stored index is passed along because the deleted rows are already gone from
			// KeySettings by the time this runs.
			XamGridEventHandlers.OnCollectionDeleted(this.KeyGrid, args, this.deleteStartingIndex);

			this.deleteStartingIndex = 0;
		}
	}
}
