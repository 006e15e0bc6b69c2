/*
 * Provides the wizard page where the user keeps a list of join conditions between tables, using a
 * grid and an edit form bound to the SQL wizard view model held in DataContext. Selecting a grid
 * row makes that join the form's current item. The form's edit events switch which command buttons
 * are shown, and a commit is refused when a join links a table to itself or repeats another join.
 * Next and Finish first commit any open edit and set the wizard status. They then cancel the click
 * itself and move the dialog forward only from the view model's Update callback, on the main
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Infragistics.Controls.Grids;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    public partial class JoinTablesInfoWizardDialogPage : WizardDialogPage
    {
        #region fields

        /// <summary>
        /// The hosting dialog; its buttons are relabelled in InitButtons, and its Next is called
        /// once the view model update calls back.
        /// </summary>
        private WizardDialog wizardDialog;

        #endregion

        #region constructors and destructor

        public JoinTablesInfoWizardDialogPage(WizardDialog wizardDialog, SQLWizardViewModel sqlWizardViewModel)
        {
            InitializeComponent();

            // The view model is stored only as DataContext; both properties below read it back
            // from there, so they depend on it until Dispose clears it.
            this.DataContext = sqlWizardViewModel;
            this.wizardDialog = wizardDialog;

            BackClicked += (s, e) => this.OnBackClicked();
            // The handlers return true, which sets e.Cancel, so these clicks never move the dialog
            // directly; navigation happens later in the Update callback.
            NextClicked += (s, e) => e.Cancel = this.OnNextClicked();
            FinishClicked += (s, e) => e.Cancel = this.OnFinishClicked();
        }

        #endregion

        #region public Properties

        public SQLWizardViewModel ViewModel
        {
            get
            {
                return this.DataContext as SQLWizardViewModel;
            }
        }

        public JoinTablesInfoWizardDialogPageViewModel JoinInfoViewModel
        {
            get
            {
                // This casts without a null check, so it needs a SQLWizardViewModel context to be
                // set.
                return (this.DataContext as SQLWizardViewModel).JoinTablesInfoWizardDialogPageViewModel;
            }
        }

        #endregion

        #region public methods

        public override void InitButtons()
        {
            this.IsBackEnabled = true;
            this.IsNextEnabled = true;
            this.IsFinishEnabled = true;
            this.IsCancelEnabled = true;

            // The labels and width are set on the dialog's own buttons rather than on this page.
            this.wizardDialog.NextButton.Content = SQLWizardStrings.NextButton;
            this.wizardDialog.FinishButton.Width = 200;
            this.wizardDialog.FinishButton.Content = SQLWizardStrings.GenerateSqlButton;
        }

        public void Dispose()
        {
            this.DataContext = null;
        }

        #endregion

        #region private methods

        private void OnBackClicked()
        {
            // Throws away any uncommitted form edit before going back; this handler does not
            // cancel the back navigation.
            this.RelationDataForm.CancelEdit();
        }

        private bool OnNextClicked()
        {
            // Only a form in add or edit mode has something to commit; if CommitEdit fails, true
            // is returned so the user stays on this page to fix the entry.
            if (this.RelationDataForm.Mode != DataFormMode.ReadOnly)
            {
                if (!this.RelationDataForm.CommitEdit())
                {
                    return true;
                }
            }

            // The status is set before Update is called, so Update runs with JoinTablesInfoDone
            // already in place.
            this.ViewModel.SqlWizardStatus = SQLWizardStatus.JoinTablesInfoDone;
            this.ViewModel.Update(() =>
                                      {
                                          // The dialog is a UI object, so the callback passes Next
                                          // through ThreadUtil.InvokeInMainThread instead of
                                          // calling it directly.
                                          ThreadUtil.InvokeInMainThread(() =>
                                                                                 {
                                                                                     this.wizardDialog.Next();
                                                                                 });
                                      });

            // The click is cancelled every time; the page changes only if Update calls the
            // callback above.
            return true;
        }

        private bool OnFinishClicked()
        {
            if (this.RelationDataForm.Mode != DataFormMode.ReadOnly)
            {
                if (!this.RelationDataForm.CommitEdit())
                {
                    return true;
                }
            }
            // Finish records DetailedInfoDone instead of JoinTablesInfoDone, because the pages
            // after this one are skipped.
            this.ViewModel.SqlWizardStatus = SQLWizardStatus.DetailedInfoDone;
            this.ViewModel.Update(() =>
                                      {
                                          ThreadUtil.InvokeInMainThread(() =>
                                                                                 {
                                                                                     // Next is called until HasNextPage turns false,
                                                                                     // which walks past every remaining page to the last
                                                                                     // one.
                                                                                     while (this.wizardDialog.HasNextPage)
                                                                                     {
                                                                                         this.wizardDialog.Next();
                                                                                     }
                                                                                 });
                                      });

            return true;
        }

        #endregion

        #region event handlers

        private void OnRelationGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only the first newly selected row is used; a change that only deselects rows leaves
            // the current item as it is.
            if (e.NewSelectedItems.Count > 0)
            {
                Row rowType = e.NewSelectedItems[0];
                JoinRelationshipInfoViewModel curItem = rowType.Data as JoinRelationshipInfoViewModel;
                // Any pending edit is cancelled before the switch, so unsaved changes to the
                // previous join are dropped and not carried onto the new one.
                if (this.JoinInfoViewModel.CurrentItem != curItem)
                {
                    this.RelationDataForm.CancelEdit();
                    this.JoinInfoViewModel.CurrentItem = curItem;
                }
            }
        }

        private void OnRelationDataFormAddingNewItem(object sender, DataFormAddingNewItemEventArgs e)
        {
            // While a new item is being added, only Add, Commit and Cancel are shown.
            this.RelationDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnRelationDataFormBeginningEdit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While an item is being edited, Edit takes the place of Add.
            this.RelationDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnRelationDataFormEditEnded(object sender, DataFormEditEndedEventArgs e)
        {
            // After an edit ends, the full set of buttons comes back, including Delete.
            this.RelationDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Delete | DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
        }

        private void OnRelationDataFormDeletingItem(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The confirmation does not block, so the delete is cancelled at once; the item is
            // removed only through DeleteCurrentItem when the answer is Yes.
            ConfirmDialog dialog = new ConfirmDialog(SQLWizardStrings.DeleteJoinConditionDialogTitle, SQLWizardStrings.DeleteJoinConditionDialogMessage);
            e.Cancel = true;
            dialog.Closed += (s, result) =>
            {
                if (result.Option == ConfirmDialogOption.Yes)
                {
                    this.JoinInfoViewModel.DeleteCurrentItem();
                }
            };
            dialog.Show(Studio.MainContentPanel);
        }

        private void OnRelationDataFormEditEnding(object sender, DataFormEditEndingEventArgs e)
        {
            // curItem is used on commit without a null check, so the form's current item must be a
            // JoinRelationshipInfoViewModel.
            JoinRelationshipInfoViewModel curItem = this.RelationDataForm.CurrentItem as JoinRelationshipInfoViewModel;
            bool isSameInfo = false;
            // Only commits in AddNew or Edit mode are checked; a cancel action passes through
            // unchanged.
            if (this.RelationDataForm.Mode == DataFormMode.AddNew || this.RelationDataForm.Mode == DataFormMode.Edit)
            {
                if (e.EditAction == DataFormEditAction.Commit)
                {
                    // A join whose target and relation table info are equal by Equals is refused,
                    // and cancelling keeps the edit open for correction.
                    if (curItem.TargetTableInfo.Equals(curItem.RelationTableInfo))
                    {
                        e.Cancel = true;
                        ErrorDialog dialog = new ErrorDialog(SQLWizardStrings.InvalidJoinConditionDialogTitle, SQLWizardStrings.InvalidJoinConditionDialogMessage);
                        dialog.ShowError(Studio.MainContentPanel);
                        return;
                    }

                    // Each other entry is compared with HasSameInfo; the reference check stops the
                    // edited item from matching itself, whether or not it is already in the list.
                    foreach (JoinRelationshipInfoViewModel info in this.JoinInfoViewModel.RelationshipList)
                    {
                        if (info != curItem && info.HasSameInfo(curItem))
                        {
                            isSameInfo = true;
                            break;
                        }
                    }
                    if (isSameInfo)
                    {
                        e.Cancel = true;
                        ErrorDialog dialog = new ErrorDialog(SQLWizardStrings.DuplicateJoinConditionDialogTitle, SQLWizardStrings.DuplicateJoinConditionDialogMessage);
                        dialog.ShowError(Studio.MainContentPanel);
                    }
                    else
                    {
                        if (this.RelationDataForm.Mode == DataFormMode.AddNew)
                        {
                            // A successful add selects the grid's last row; with 3 rows that is
                            // Rows[2].
                            var count = this.RelationGrid.Rows.Count;
                            if (count > 0)
                            {
                                this.RelationGrid.Rows[count - 1].IsSelected = true;
                            }
                        }
                        // Once a commit is accepted, all command buttons are restored.
                        this.RelationDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Edit | DataFormCommandButtonsVisibility.Delete | DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
                    }
                }
            }
        }

        #endregion
    }
}
