/*
 * Code-behind for a panel that edits an aggregate converter's target rows in an Infragistics
 * XamGrid. Entering edit mode fills a combo editor: the column combo gets input columns not
 * already used as keys, and the function combo gets functions valid for the row's source type.
 * Exiting edit mode writes the choice back to the row's TargetSetting, and closing a dropdown ends
 * the edit at once. The Add and Delete buttons call the view model and attach one-shot
 * CollectionChanged handlers that pass the resulting change to the grid helper. SetDataContext
 * must be called first, because most handlers do nothing while no view model is set.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    public partial class AggregateConverterProcessConfigPanel
    {
        /// <summary>
        /// These must equal the grid's column keys. The edit handlers compare against them to tell
        /// which cell is being edited.
        /// </summary>
        const string KeyDisplayName = "DisplayName";
        const string KeyFunctionDisplayName = "FunctionDisplayName";

        AggregateConverterConfigViewModel viewModel;
        /// <summary>
        /// Holds the index of the first selected row from the delete click until the
        /// CollectionChanged handler consumes it.
        /// </summary>
        int deleteStartingIndex;

        public AggregateConverterProcessConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets both the field the handlers read and the DataContext used by the XAML bindings.
        /// </summary>
        public void SetDataContext(AggregateConverterConfigViewModel dataContext)
        {
            viewModel = dataContext;
            DataContext = viewModel;
        }

        void TargetGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            if (viewModel == null)
                return;

            // With no input columns there is nothing to choose, so editing is refused in every
            // column.
            if (!viewModel.InputColumns.Any())
            {
                e.Cancel = true;
                return;
            }

            // A function cannot be chosen before a source column, because the function list
            // depends on the source's type.
            if (e.Cell.Column.Key == KeyFunctionDisplayName)
            {
                var targetSetting = (AggregateConverterConfigViewModel.TargetSetting) e.Cell.Row.Data;
                if (targetSetting.Source == null)
                    e.Cancel = true;
            }
        }

        void TargetGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyDisplayName)
            {
                var editor = (XamComboEditor) e.Editor;
                if (viewModel == null) return;
                // Drops input columns whose index text equals some key setting's SourceIndex. For
                // example, with inputs at indexes 0, 1 and 2 and one key with SourceIndex "1", the
                // combo offers 0 and 2. The match is on strings, so SourceIndex must hold the
                // index as produced by ToString.
                var matchedIndecies = viewModel.InputColumns.Where(info => !viewModel.KeySettings.Any(key => key.SourceIndex != null && key.SourceIndex.Equals(info.Index.ToString())));
                List<ConverterConfigViewModel.ColumnInfo> columns = matchedIndecies.ToList();
                editor.ItemsSource = columns;

                var data = (AggregateConverterConfigViewModel.TargetSetting) e.Cell.Row.Data;
                if (data.Source != null)
                {
                    var info = viewModel.InputColumns.FirstOrDefault(i => data.Source.Index.Equals(i.Index));
                    if (info != null)
                        editor.SelectedItem = info;
                }

                // Detached again by TargetGridEditorOnDropDownClosed when the dropdown closes.
                editor.DropDownClosed += TargetGridEditorOnDropDownClosed;
            }

            if (e.Cell.Column.Key == KeyFunctionDisplayName)
            {
                var editor = (XamComboEditor) e.Editor;
                var setting = (AggregateConverterConfigViewModel.TargetSetting) e.Cell.Row.Data;
                // A null source leaves the list empty. Normally TargetGridCellEnteringEditMode has
                // already cancelled editing in that case.
                editor.ItemsSource = setting.Source != null ? AggregateConverterUtil.CreateFunctions(setting.Source.Type) : null;

                if (setting.Function != null)
                    editor.SelectedItem = setting.Function;

                editor.DropDownClosed += TargetGridEditorOnDropDownClosed;
            }
        }

        void TargetGridEditorOnDropDownClosed(object sender, System.EventArgs eventArgs)
        {
            var editor = sender as XamComboEditor;
            if (editor == null)
                return;
            // Unsubscribes first so this runs once per subscription. Passing false leaves the edit
            // uncancelled, so TargetGridCellExitingEditMode still writes the selection back.
            editor.DropDownClosed -= TargetGridEditorOnDropDownClosed;
            TargetGrid.ExitEditMode(false);
        }

        void TargetGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            // Source and SourceIndex are always set together, and an empty selection clears both.
            // SourceIndex stores the index as text, which is the form the key filter compares
            // against.
            if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor) e.Editor;
                var info = editor.SelectedItem as ConverterConfigViewModel.ColumnInfo;
                var targetSetting = (AggregateConverterConfigViewModel.TargetSetting) e.Cell.Row.Data;
                if (info != null)
                {
                    targetSetting.Source = info;
                    targetSetting.SourceIndex = info.Index.ToString();
                }
                else
                {
                    targetSetting.Source = null;
                    targetSetting.SourceIndex = null;
                }
            }

            // Unlike the column cell, an empty selection here keeps the previous function.
            if (e.Cell.Column.Key == KeyFunctionDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor) e.Editor;
                var function = editor.SelectedItem as AggregateFunction;
                if (function != null)
                {
                    var targetSetting = (AggregateConverterConfigViewModel.TargetSetting) e.Cell.Row.Data;
                    targetSetting.Function = function;
                }
            }
        }

        static ICollection<AggregateConverterConfigViewModel.TargetSetting> GetSelectedTargetSettings(XamGrid xamGrid)
        {
            SelectedRowsCollection rows = xamGrid.SelectionSettings.SelectedRows;
            // A selected row whose data is not a TargetSetting becomes a null entry in the list.
            return rows.Select(row => row.Data as AggregateConverterConfigViewModel.TargetSetting).ToList();
        }

        void TargetGridAddButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null) return;
            // One-shot handler that is removed on the first change notification, so it handles the
            // change raised by AddTargetSetting.
            viewModel.TargetSettings.CollectionChanged += TargetSettingsOnCollectionAdded;
            viewModel.AddTargetSetting();
        }

        void TargetSettingsOnCollectionAdded(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (viewModel == null) return;
            viewModel.TargetSettings.CollectionChanged -= TargetSettingsOnCollectionAdded;
            XamGridEventHandlers.OnCollectionAdded(TargetGrid, args);
        }

        void TargetGridDeleteButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel == null) return;
            ICollection<AggregateConverterConfigViewModel.TargetSetting> settings = GetSelectedTargetSettings(TargetGrid);
            if (!settings.Any()) return;
            // The position of the first item in selection order, which is not necessarily the
            // lowest index. It is saved before the delete changes the positions.
            deleteStartingIndex = viewModel.TargetSettings.IndexOf(settings.First());
            viewModel.TargetSettings.CollectionChanged += TargetSettingsOnCollectionDeleted;
            viewModel.DeleteTargetSettings(settings);
        }

        void TargetSettingsOnCollectionDeleted(object sender, NotifyCollectionChangedEventArgs args)
        {
            viewModel.TargetSettings.CollectionChanged -= TargetSettingsOnCollectionDeleted;
            XamGridEventHandlers.OnCollectionDeleted(TargetGrid, args, deleteStartingIndex);
            // Reset after use so that the next delete starts fresh.
            deleteStartingIndex = 0;
        }
    }
}
