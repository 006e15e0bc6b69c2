/*
 * Code-behind for the grid of aggregate output columns. Each row's source is picked in a combo
 * filled with fresh candidates from the view model, and rows can be added, deleted and moved up or
 * down. Editing is blocked while there are no input columns. Add and delete forward the first
 * collection change to the grid through one-shot handlers. Disabling the grid drops any edit,
 * active cell and selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
	public partial class AggregateConverterOutputConfigPanel : UserControl
	{
		private const string KeyDisplayName = "DisplayName";

		private AggregateConverterConfigViewModel viewModel;
		/// <summary>
		/// Index in OutputSettings of the first selected row, held from the delete click until the
		/// collection-change handler uses it, then reset to 0.
		/// </summary>
		private int deleteStartingIndex;

		public AggregateConverterOutputConfigPanel()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(AggregateConverterConfigViewModel dataContext)
		{
			this.viewModel = dataContext;
			this.DataContext = this.viewModel;
		}

		private void OutputGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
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
		
		private void OutputGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
		{
			if (e.Cell.Column.Key == KeyDisplayName)
			{
				var editor = (XamComboEditor)e.Editor;
				var viewModel = this.viewModel;
				if (viewModel == null)
				{
					return; 
				}

				// A new candidate list is built on each edit, so the preselection below matches by
				// DisplayName text rather than by object identity.
				var settings = viewModel.CreateOutputSettings();
				editor.ItemsSource = settings;
				
				var setting = (AggregateConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;
				if (!string.IsNullOrEmpty(setting.DisplayName))
				{
					var inputColumn = settings.FirstOrDefault(row => setting.DisplayName.Equals(row.DisplayName));
					if (null != inputColumn)
					{
						editor.SelectedItem = inputColumn;
					}
				}
				// Closing the drop-down commits the edit; the handler removes itself, so each
				// later edit subscribes afresh.
				editor.DropDownClosed += this.OutputGridEditorOnDropDownClosed;
			}
		}

		private void OutputGridEditorOnDropDownClosed(object sender, System.EventArgs eventArgs)
		{
			var editor = sender as XamComboEditor;
			if (editor == null)
			{
				return;
			}

			editor.DropDownClosed -= this.OutputGridEditorOnDropDownClosed;

			this.OutputGrid.ExitEditMode(false);
		}

		private void OutputGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
		{
			if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
			{
				var editor = (XamComboEditor)e.Editor;
				// The chosen item is only a candidate: its SettingSource is copied into the row's
				// own OutputSetting, so the row object in OutputSettings stays the same.
				var inputColumn = editor.SelectedItem as AggregateConverterConfigViewModel.OutputSetting;

				var setting = (AggregateConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;
				if (inputColumn != null)
				{
					setting.SettingSource = inputColumn.SettingSource;
				}
				else
				{
					// Clearing the combo selection clears the row's source.
					setting.SettingSource = null;
				}
			}
		}

		private void OutputGridIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			bool isEnabled = (bool)e.NewValue;
			if (!isEnabled)
			{
				// Passing true cancels the pending edit, so no half-made choice is committed into
				// a grid the user can no longer reach.
				this.OutputGrid.ExitEditMode(true);
				this.OutputGrid.ActiveCell = null;
				this.OutputGrid.SelectionSettings.SelectedRows.Clear();
			}
		}

		private static IList<AggregateConverterConfigViewModel.OutputSetting> GetSelectedOutputSettings(XamGrid xamGrid)
		{
			var selectedRows = xamGrid.SelectionSettings.SelectedRows;
			// Rows whose data is not an OutputSetting become null entries.
			return selectedRows.Select(row => row.Data as AggregateConverterConfigViewModel.OutputSetting).ToList();
		}

		private void OutputUpButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			// The view model performs the move on the selected settings; with no selection an
			// empty list is passed.
			this.viewModel.MoveUpOutputSettings(GetSelectedOutputSettings(this.OutputGrid));
		}

		private void OutputDownButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			this.viewModel.MoveDownOutputSettings(GetSelectedOutputSettings(this.OutputGrid));
		}

		private void OutputAddButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			// Subscribed before AddOutputSetting so the change that call raises reaches
			// OutputSettingsOnCollectionAdded, which unsubscribes at once; only that first event
			// is forwarded to the grid.
			this.viewModel.OutputSettings.CollectionChanged += this.OutputSettingsOnCollectionAdded;
			this.viewModel.AddOutputSetting();
		}

		private void OutputSettingsOnCollectionAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			this.viewModel.OutputSettings.CollectionChanged -= this.OutputSettingsOnCollectionAdded;

			XamGridEventHandlers.OnCollectionAdded(this.OutputGrid, args);
		}

		private void OutputDeleteButtonClick(object sender, RoutedEventArgs e)
		{
			if (this.viewModel == null)
			{
				return;
			}

			var selected = GetSelectedOutputSettings(this.OutputGrid);
			if (!selected.Any())
			{
				return;
			}

			// Captured before deletion, while the first selected setting is still in
			// OutputSettings.
			this.deleteStartingIndex = this.viewModel.OutputSettings.IndexOf(selected.First());

			this.viewModel.OutputSettings.CollectionChanged += this.OutputSettingsOnCollectionDeleted;
			this.viewModel.DeleteOutputSettings(selected);
		}

		private void OutputSettingsOnCollectionDeleted(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			this.viewModel.OutputSettings.CollectionChanged -= this.OutputSettingsOnCollectionDeleted;

			// The stored index is needed because the removed rows are no longer in OutputSettings
			// when this runs.
			XamGridEventHandlers.OnCollectionDeleted(this.OutputGrid, args, this.deleteStartingIndex);

			this.deleteStartingIndex = 0;
		}
	}
}
