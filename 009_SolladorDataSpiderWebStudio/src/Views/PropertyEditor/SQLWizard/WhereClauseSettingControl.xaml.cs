/*
 * Code-behind for a grid of WHERE conditions and a data form that edits the selected condition,
 * with the view model as DataContext. Selecting a grid row makes its condition the view model's
 * current item, cancelling any pending form edit first. The form's command buttons change with its
 * mode: adding, editing, or idle after an edit. A commit is checked for a required value and for
 * duplicates before it is accepted. A delete waits for a yes/no confirmation. The move buttons go
 * to the view model, and the editor context can add a variable input assistant to the value box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;

using Infragistics.Collections;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    /// <summary>
    /// WHERE Clause를 생성하기 위해 WHERE 조건절을 설정하는 UI 입니다.
    /// </summary>
    public partial class WhereClauseSettingControl : UserControl
    {
        public WhereClauseSettingControl()
        {
            InitializeComponent();
        }

        public WhereClauseSettingControlViewModel ViewModel
        {
            // Null until DataContext is set; any other DataContext type makes the cast throw.
            get { return (WhereClauseSettingControlViewModel)DataContext; }
        }

        /// <summary>
        /// 선택된 조건 정보가 변경되었을 때, <see cref="ConditionDataForm"/>에 정보들을 보여줍니다.
        /// </summary>
        private void OnConditionGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // An empty selection is ignored, and only the first newly selected row is used.
            if (e.NewSelectedItems.Count > 0)
            {
                Row selectedRow = e.NewSelectedItems[0];
                ConditionInfoViewModel currentItem = (ConditionInfoViewModel)selectedRow.Data;
                // Selecting the current item again does nothing. Otherwise CancelEdit throws away
                // the form's unsaved edits before the current item is switched.
                if (ViewModel != null && ViewModel.CurrentItem != currentItem)
                {
                    ConditionDataForm.CancelEdit();
                    ViewModel.CurrentItem = currentItem;
                }
            }
        }

        /// <summary>
        /// 조건 정보 추가 버튼을 클릭했을 때 발생합니다.
        /// </summary>
        private void OnConditionDataFormAddNewItem(object sender, DataFormAddingNewItemEventArgs e)
        {
            // While a new item is being added, Delete and Edit are hidden.
            ConditionDataForm.CommandButtonsVisibility =
                DataFormCommandButtonsVisibility.Add |
                DataFormCommandButtonsVisibility.Commit |
                DataFormCommandButtonsVisibility.Cancel;
        }

        /// <summary>
        /// <see cref="ConditionDataForm"/>에서 수정 모드에 들어갔을 때 발생합니다.
        /// </summary>
        private void OnConditionDataFormBeginningEdit(object sender, CancelEventArgs e)
        {
            // While editing, Add and Delete are hidden.
            ConditionDataForm.CommandButtonsVisibility =
                DataFormCommandButtonsVisibility.Edit |
                DataFormCommandButtonsVisibility.Commit |
                DataFormCommandButtonsVisibility.Cancel;
        }

        /// <summary>
        /// <see cref="ConditionDataForm"/>에서 수정은 끝냈을 때나 수정을 취소했을 때 발생합니다.
        /// </summary>
        private void OnConditionDataFormEditEnded(object sender, DataFormEditEndedEventArgs e)
        {
            // After an edit ends or is cancelled, the full set of buttons comes back.
            ConditionDataForm.CommandButtonsVisibility =
                DataFormCommandButtonsVisibility.Add |
                DataFormCommandButtonsVisibility.Delete |
                DataFormCommandButtonsVisibility.Edit |
                DataFormCommandButtonsVisibility.Commit |
                DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnConditionDataFormDeletingItem(object sender, CancelEventArgs e)
        {
            ConfirmDialog confirmDialog = 
                new ConfirmDialog(SQLWizardStrings.DeleteConditionDialogTitle, SQLWizardStrings.DeleteConditionDialogMessage);
            // The form's own delete is always cancelled; the item is removed only through
            // DeleteCurrentItem, after the dialog closes with Yes.
            e.Cancel = true;
            confirmDialog.Closed += (s, result) =>
            {
                if (result.Option == ConfirmDialogOption.Yes)
                {
                    ViewModel.DeleteCurrentItem();
                }
            };
            confirmDialog.Show(Studio.MainContentPanel);
        }

        private void OnConditionDataFormEditEnding(object sender, DataFormEditEndingEventArgs e)
        {
            ConditionInfoViewModel current = (ConditionInfoViewModel)ConditionDataForm.CurrentItem;
            bool isDuplicated = false;
            // Checks run only for commits in AddNew or Edit mode; cancelling an edit passes
            // straight through.
            if (ConditionDataForm.Mode == DataFormMode.AddNew ||
                ConditionDataForm.Mode == DataFormMode.Edit)
            {
                if (e.EditAction == DataFormEditAction.Commit)
                {
                    // 조건값 체크
                    if (current.ConditionType == Models.SQLWizard.ConditionMode.None && string.IsNullOrEmpty(current.ConditionValue))
                    {
                        // A value is required only when ConditionType is None; in that case a null
                        // or empty value cancels the commit and shows an error.
                        e.Cancel = true;

                        ErrorDialog dialog = new ErrorDialog(SQLWizardStrings.ConditionValueRequiredDialogTitle, SQLWizardStrings.ConditionValueRequiredDialogMessage);
                        dialog.ShowError(Studio.MainContentPanel);
                        return;
                    }
                
                    // 중복 체크
                    foreach(ConditionInfoViewModel condition in ViewModel.ConditionList)
	                {
                        // The current item is skipped by reference, so an edited condition is not
                        // a duplicate of itself; any other condition with the same info cancels
                        // the commit.
                        if (condition != current && condition.HasSameInfo(current))
                        {
                            isDuplicated = true;
                            break;
                        }
	                }
                    if (isDuplicated)
                    {
                        e.Cancel = true;

                        ErrorDialog dialog = new ErrorDialog(SQLWizardStrings.DuplicateConditionDialogTitle, SQLWizardStrings.DuplicateConditionDialogMessage);
                        dialog.ShowError(Studio.MainContentPanel);
                        return;
                    }

                    // 반영
                    if (ConditionDataForm.Mode == DataFormMode.AddNew)
                    {
                        // After an add, the last grid row is selected; through the selection
                        // handler it becomes the view model's current item if it differs.
                        int rowCount = ConditionGrid.Rows.Count;
                        if (rowCount > 0)
                        {
                            ConditionGrid.Rows[rowCount - 1].IsSelected = true;
                        }
                    }
                    // A successful commit brings back the full set of buttons.
                    ConditionDataForm.CommandButtonsVisibility =
                        DataFormCommandButtonsVisibility.Add |
                        DataFormCommandButtonsVisibility.Delete |
                        DataFormCommandButtonsVisibility.Edit |
                        DataFormCommandButtonsVisibility.Commit |
                        DataFormCommandButtonsVisibility.Cancel;
                }
            }
        }

        private void OnMoveButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The button's Name picks the direction; other senders and names do nothing.
            if (button != null && button.Name == "MoveUp")
            {
                ViewModel.MoveCurrentItem(MoveMode.Up);
            }
            else if (button != null && button.Name == "MoveDown")
            {
                ViewModel.MoveCurrentItem(MoveMode.Down);
            }
        }

        private void OnConditionDataFormContentLoaded(object sender, DataFormContentLoadEventArgs e)
        {
            // The assistant is added only when the editor context supports one and the form is
            // editable. It is attached to the ConditionValueTextBox if found, and selected
            // variables go to the shared text box handler.
            if (ViewModel.EditorContext.HasVariableInputAssistant() && ConditionDataForm.Mode != DataFormMode.ReadOnly)
            {
                var inputAssistant = ViewModel.EditorContext.CreateVariableInputAssistant();
                inputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;

                TextBox conditionValueTextBox = ConditionDataForm.FindNameInContent("ConditionValueTextBox") as TextBox;
                if (conditionValueTextBox != null)
                {
                    inputAssistant.AttachTo(conditionValueTextBox);
                }
            }
        }
    }
}
