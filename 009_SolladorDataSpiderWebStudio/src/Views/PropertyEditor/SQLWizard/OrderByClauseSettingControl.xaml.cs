/*
 * Provides a grid and an edit form for the ORDER BY sort list, reading its view model from
 * DataContext, which this control never sets. Selecting a grid row sets the view model's current
 * item, and the form's edit events switch the visible command buttons. A commit is refused when
 * another entry has the same info, a delete must be confirmed first, and two move buttons shift
 * the current item up or down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    public partial class OrderByClauseSettingControl : UserControl
    {
        public OrderByClauseSettingControl()
        {
            InitializeComponent();
        }

        public OrderByClauseSettingControlViewModel ViewModel
        {
            get
            {
                // Returns null if DataContext holds another type; the handlers below use it
                // without checking for null.
                return this.DataContext as OrderByClauseSettingControlViewModel;
            }
        }

        #region event handlers

        private void OnSortGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            if (e.NewSelectedItems.Count > 0)
            {
                Row rowType = e.NewSelectedItems[0];
                OrderByInfoViewModel curItem = rowType.Data as OrderByInfoViewModel;
                // Rows whose data is not an OrderByInfoViewModel are ignored; a different item
                // cancels any pending form edit before it becomes current.
                if (curItem != null && this.ViewModel.CurrentItem != curItem)
                {
                    this.SortDataForm.CancelEdit();
                    this.ViewModel.CurrentItem = curItem;
                }
            }
        }

        private void OnSortDataFormAddingNewItem(object sender, DataFormAddingNewItemEventArgs e)
        {
            // While adding, only Add, Commit and Cancel are offered; Edit replaces Add during an
            // edit, and the full set including Delete returns when the edit ends.
            this.SortDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnSortDataFormBeginningEdit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SortDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnSortDataFormEditEnded(object sender, DataFormEditEndedEventArgs e)
        {
            this.SortDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Delete | DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnSortDataFormDeletingItem(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ConfirmDialog dialog = new ConfirmDialog(SQLWizardStrings.DeleteSortOrderDialogTitle, SQLWizardStrings.DeleteSortOrderDialogMessage);
            // The delete is cancelled at once because the confirmation does not block;
            // DeleteCurrentItem runs only when the answer is Yes.
            e.Cancel = true;
            dialog.Closed += (s, result) =>
            {
                if (result.Option == ConfirmDialogOption.Yes)
                {
                    this.ViewModel.DeleteCurrentItem();
                }
            };
            dialog.Show(Studio.MainContentPanel);
        }

        private void OnSortDataFormEditEnding(object sender, DataFormEditEndingEventArgs e)
        {
            // The item is kept as object and passed to HasSameInfo as it is; only duplicates are
            // checked here, with no self-reference rule.
            object curItem = this.SortDataForm.CurrentItem;
            bool isSameInfo = false;
            if (this.SortDataForm.Mode == DataFormMode.AddNew || this.SortDataForm.Mode == DataFormMode.Edit)
            {
                if (e.EditAction == DataFormEditAction.Commit)
                {
                    foreach (OrderByInfoViewModel info in this.ViewModel.SortList)
                    {
                        // The reference check skips the entry being edited, so an unchanged item
                        // never counts as its own duplicate.
                        if (info != curItem && info.HasSameInfo(curItem))
                        {
                            isSameInfo = true;
                            break;
                        }
                    }
                    if (isSameInfo)
                    {
                        // Cancelling keeps the form in edit mode with the entered values, so the
                        // user can change the duplicate instead of losing it.
                        e.Cancel = true;
                        ErrorDialog dialog = new ErrorDialog(SQLWizardStrings.DuplicateSortOrderDialogTitle, SQLWizardStrings.DuplicateSortOrderDialogMessage);
                        dialog.ShowError(Studio.MainContentPanel);
                    }
                    else
                    {
                        if (this.SortDataForm.Mode == DataFormMode.AddNew)
                        {
                            // After a successful add, the last grid row is selected; with 4 rows
                            // that is Rows[3].
                            var count = this.SortGrid.Rows.Count;
                            if (count > 0)
                            {
                                this.SortGrid.Rows[count - 1].IsSelected = true;//선택되게
                            }
                        }
                        this.SortDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Delete | DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
                    }
                }
            }
        }

        private void OnMoveButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // Both move buttons share this handler and are told apart only by Name; any other
            // sender, including a non-Button, does nothing, so renaming either button breaks its
            // move.
            if (button != null && button.Name == "MoveUp")
            {
                this.ViewModel.MoveCurrentItem(MoveMode.Up);
            }
            else if (button != null && button.Name == "MoveDown")
            {
                this.ViewModel.MoveCurrentItem(MoveMode.Down);
            }
        }

        #endregion
    }
}
