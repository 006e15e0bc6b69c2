/*
 * Code-behind for a grid of sort-converter output settings, passing grid edit events and button
 * clicks to a SortConverterConfigViewModel that is supplied through SetDataContext. Editing is
 * cancelled while the view model has no input columns. The DisplayName column edits through a
 * combo box that is refilled from CreateOutputSettings each time, and committing that edit copies
 * the chosen setting's Source and SourceIndex into the row or clears them. Up, Down and Delete act
 * on the selected rows. Add and Delete attach a one-shot CollectionChanged handler before changing
 * the collection, so XamGridEventHandlers can update the grid once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public partial class SortConverterOutputConfigPanel
    {
        /// <summary>
        /// Column key that marks the combo-edited column in the edit-mode handlers.
        /// </summary>
        private const string KeyDisplayName = "DisplayName";

        private SortConverterConfigViewModel viewModel;

        /// <summary>
        /// Collection index of the first selected setting, taken before a delete and passed to the
        /// one-shot delete handler, which then resets it to 0.
        /// </summary>
        private int deleteStartingIndex;

        public SortConverterOutputConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Until this is called, the button handlers and the DisplayName editor setup return early
        /// because viewModel is null.
        /// </summary>
        public void SetDataContext(SortConverterConfigViewModel dataContext)
        {
            viewModel = dataContext;
            DataContext = viewModel;
        }

        private void OutputGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // With no input columns there is nothing to choose from, so the edit is cancelled.
            if (!viewModel.InputColumns.Any())
            {
                e.Cancel = true;
            }
        }

        private void OutputGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyDisplayName)
            {
                var editor = (XamComboEditor) e.Editor;
                if (viewModel == null)
                {
                    return;
                }

                // The list is rebuilt on every edit, so it reflects the current input columns. Its
                // items are new objects, which is why the current row is matched by DisplayName
                // below rather than by reference.
                var outputSettings = viewModel.CreateOutputSettings();
                editor.ItemsSource = outputSettings;
                var outputSetting = (SortConverterConfigViewModel.OutputSetting) e.Cell.Row.Data;
                if (!string.IsNullOrEmpty(outputSetting.DisplayName))
                {
                    var first = outputSettings.FirstOrDefault(
                        setting => outputSetting.DisplayName.Equals(setting.DisplayName));
                    if (first != null)
                    {
                        editor.SelectedItem = first;
                    }
                }

                // Attached on every edit. The drop-down handler detaches itself on the first
                // close, so it runs once per edit.
                editor.DropDownClosed += OutputGridEditorOnDropDownClosed;
            }
        }

        private void OutputGridEditorOnDropDownClosed(object sender, EventArgs eventArgs)
        {
            var xamComboEditor = sender as XamComboEditor;

            if (xamComboEditor == null)
            {
                return;
            }

            xamComboEditor.DropDownClosed -= OutputGridEditorOnDropDownClosed;

            // Passing false ends editing without cancelling it, so closing the drop-down commits
            // the choice through OutputGridCellExitingEditMode.
            OutputGrid.ExitEditMode(false);
        }

        private void OutputGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            // Only a DisplayName edit that was not cancelled writes back to the row.
            if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor) e.Editor;
                var setting = editor.SelectedItem as SortConverterConfigViewModel.OutputSetting;
                var outputSetting = (SortConverterConfigViewModel.OutputSetting) e.Cell.Row.Data;
                if (setting != null)
                {
                    outputSetting.Source = setting.Source;
                    outputSetting.SourceIndex = setting.SourceIndex;
                }
                else
                {
                    // No selected item clears both Source and SourceIndex on the row.
                    outputSetting.Source = null;
                    outputSetting.SourceIndex = null;
                }
            }
        }

        private void OutputGridIsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The value is the grid's new IsEnabled value. When the grid is disabled, any edit is
            // cancelled and the active cell and row selection are cleared.
            var isChecked = (bool) e.NewValue;
            if (!isChecked)
            {
                OutputGrid.ExitEditMode(true);
                OutputGrid.ActiveCell = null;
                OutputGrid.SelectionSettings.SelectedRows.Clear();
            }
        }

        /// <summary>
        /// Returns row data in selection order. Rows whose data is not an OutputSetting give null
        /// entries.
        /// </summary>
        private static IList<SortConverterConfigViewModel.OutputSetting> GetSelectedOutputSettings(XamGrid xamGrid)
        {
            SelectedRowsCollection selectedRowsCollection = xamGrid.SelectionSettings.SelectedRows;
            return selectedRowsCollection.Select(
                row => row.Data as SortConverterConfigViewModel.OutputSetting).ToList();
        }

        private void OutputUpButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            IList<SortConverterConfigViewModel.OutputSetting> outputSettings = GetSelectedOutputSettings(OutputGrid);
            if (!outputSettings.Any())
            {
                return;
            }

            viewModel.MoveUpOutputSettings(outputSettings);
        }

        private void OutputDownButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            IList<SortConverterConfigViewModel.OutputSetting> outputSettings = GetSelectedOutputSettings(OutputGrid);
            if (!outputSettings.Any())
            {
                return;
            }

            viewModel.MoveDownOutputSettings(outputSettings);
        }

        private void OutputAddButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // Subscribed just before AddOutputSetting so the handler sees that add notification.
            // The handler detaches itself on the first notification it gets.
            viewModel.OutputSettings.CollectionChanged += OutputSettingsOnCollectionAdded;
            viewModel.AddOutputSetting();
        }

        private void OutputSettingsOnCollectionAdded(
            object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            viewModel.OutputSettings.CollectionChanged -= OutputSettingsOnCollectionAdded;
            XamGridEventHandlers.OnCollectionAdded(OutputGrid, args);
        }

        private void OutputDeleteButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            IList<SortConverterConfigViewModel.OutputSetting> outputSettings = GetSelectedOutputSettings(OutputGrid);
            if (!outputSettings.Any())
            {
                return;
            }

            // Read before deleting, while the item is still in the collection. If the first
            // selected row is the third setting, the value is 2. This is the first row in
            // selection order, not necessarily the lowest index.
            deleteStartingIndex = viewModel.OutputSettings.IndexOf(outputSettings.First());

            viewModel.OutputSettings.CollectionChanged += OutputSettingsOnCollectionDeleted;
            viewModel.DeleteOutputSettings(outputSettings);
        }

        private void OutputSettingsOnCollectionDeleted(
            object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Detaching first means that only the first CollectionChanged notification raised by
            // DeleteOutputSettings reaches the grid helper, even if several items are removed.
            viewModel.OutputSettings.CollectionChanged -= OutputSettingsOnCollectionDeleted;
            XamGridEventHandlers.OnCollectionDeleted(OutputGrid, args, deleteStartingIndex);
            deleteStartingIndex = 0;
        }
    }
}
