/*
 * Code-behind for the panel that edits a called script's input and output variables. The control
 * named IoManualSettingComboBox turns manual setting on or off; that unlocks the first two columns
 * and the add and delete buttons of both grids. Add, delete and reload clicks go to the
 * ScriptCallConfigViewModel cast from DataContext. When a value cell of the input grid enters edit
 * mode, the handler shows either a combo box or a text box, chosen by the row's type. The text box
 * may also get a variable input assistant from editorContext, which must be set before any non-Xml
 * value cell is edited.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    public partial class ScriptCallIoConfigPanel : UserControl
    {
        private EditorContext editorContext;

        public ScriptCallIoConfigPanel()
        {
            InitializeComponent();
            InputVariableDataGrid.CellEnteredEditMode += OnInputVariableDataGridCellEnteredEditMode;
            // Checked and Unchecked both recompute everything from IsChecked, so the grids follow
            // each toggle in either direction.
            IoManualSettingComboBox.Checked += delegate { RefreshIoManualSetting(); };
            IoManualSettingComboBox.Unchecked += delegate { RefreshIoManualSetting(); };
        }

        /// <summary>
        /// 下位コンポーネント設定のビューモデルを取得します。
        /// </summary>
        public ScriptCallConfigViewModel ViewModel
        {
            get { return this.CastDataContext<ScriptCallConfigViewModel>(); }
        }

        /// <summary>
        /// エディタコンテキストを設定します。
        /// </summary>
        public EditorContext EditorContext
        {
            set { editorContext = value; }
        }

        private void RefreshIoManualSetting()
        {
            // A null IsChecked counts as not manual, which locks the columns and disables all four
            // buttons.
            var isManualSetting = IoManualSettingComboBox.IsChecked ?? false;
            InputVariableDataGrid.Columns[0].IsReadOnly = !isManualSetting;
            InputVariableDataGrid.Columns[1].IsReadOnly = !isManualSetting;
            InputVariableAddButton.IsEnabled = isManualSetting;
            InputVariableDeleteButton.IsEnabled = isManualSetting;

            OutputVariableDataGrid.Columns[0].IsReadOnly = !isManualSetting;
            OutputVariableDataGrid.Columns[1].IsReadOnly = !isManualSetting;
            OutputVariableAddButton.IsEnabled = isManualSetting;
            OutputVariableDeleteButton.IsEnabled = isManualSetting;
        }

        /// <summary>
        /// 入力変数テーブルの CellEnteredEditMode イベントハンドラです。
        /// </summary>
        private void OnInputVariableDataGridCellEnteredEditMode(object sender, Infragistics.Controls.Grids.EditingCellEventArgs e)
        {
            // Only the value column's editor is handled here; cells of other columns keep their
            // default editing.
            if (e.Editor.Name != "InputValueEditor")
            {
                return;
            }

            var textbox = (TextBox)e.Editor.FindName("InputValueTextBox");
            var xmlCombobox = (ComboBox)e.Editor.FindName("InputValueXmlComboBox");

            // The row data is cast to InputVariableViewModel, so the grid's items are expected to
            // be of that type, and the cast throws otherwise.
            var viewModel = (InputVariableViewModel) e.Cell.Row.Data;
            // Only one control is bound at a time. Xml rows pick from InputData in the
            // combo box, and other rows take free text. Clearing the hidden control's DataContext
            // keeps its TwoWay binding from writing Value.
            if (viewModel.Type == IoType.Xml.ToDisplayString())
            {
                textbox.DataContext = null;
                xmlCombobox.DataContext = viewModel;

                textbox.Visibility = Visibility.Collapsed;
                xmlCombobox.Visibility = Visibility.Visible;
            }
            else
            {
                textbox.DataContext = viewModel;
                xmlCombobox.DataContext = null;

                textbox.Visibility = Visibility.Visible;
                xmlCombobox.Visibility = Visibility.Collapsed;

                // editorContext is dereferenced here, so a null context throws on the first
                // non-Xml edit. A new assistant is created and attached to the text box each time
                // such a cell enters edit mode.
                if (editorContext.HasTableVariableInputAssistant())
                {
                    IVariableInputAssistant assistant = editorContext.CreateVariableInputAssistant();
                    assistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
                    assistant.AttachTo(textbox);
                }
            }
        }

        private void OnInputVariableAddButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.AddInputVariableRow();
        }

        private void OnInputVariableDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            var index = -1;
            // With no active cell the index stays -1, and RemoveInputVariableRow receives that
            // value unchanged.
            if (InputVariableDataGrid.ActiveCell != null) index = InputVariableDataGrid.ActiveCell.Row.Index;
            ViewModel.RemoveInputVariableRow(index);
        }

        private void OnOutputVariableAddButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.AddOutputVariableRow();
        }

        private void OnOutputVariableDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            var index = -1;
            // As with the input grid, -1 is passed when no cell is active.
            if (OutputVariableDataGrid.ActiveCell != null) index = OutputVariableDataGrid.ActiveCell.Row.Index;
            ViewModel.RemoveOutputVariableRow(index);
        }

        private void OnReloadButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.RefreshIo(true);
        }
    }
}
