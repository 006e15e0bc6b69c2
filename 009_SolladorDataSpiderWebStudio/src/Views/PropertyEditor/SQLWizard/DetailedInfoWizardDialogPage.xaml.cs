/*
 * Drives the detail step of an SQL-building wizard. For SELECT statements the page keeps its tab
 * control with the ORDER BY and WHERE editors. For any other statement type it swaps that tab
 * control for a standalone where-clause control bound to the view model's where settings. Next and
 * Finish first commit pending data-form edits, mark the status, and ask the view model to update.
 * The page then advances from the update callback on the main thread. Back discards edits and may
 * drop the join-tables page when fewer than two tables remain selectable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
  public partial class DetailedInfoWizardDialogPage
  {
    private WizardDialog wizardDialog;
    /// <summary>
    /// Set only for non-SELECT statements and null otherwise; Dispose and the non-SELECT branches
    /// of the edit helpers rely on that.
    /// </summary>
    private readonly WhereClauseSettingControl addedWhereClauseSettingControl;

    public DetailedInfoWizardDialogPage(WizardDialog wizardDialog, SQLWizardViewModel sqlWizardViewModel)
    {
      this.InitializeComponent();
      this.DataContext = sqlWizardViewModel;
      this.wizardDialog = wizardDialog;
      this.BackClicked += (s, e) => this.OnBackClicked();
      // Both handlers return true in every path, so the dialog's own navigation is always
      // cancelled and moves happen only from the update callbacks.
      this.NextClicked += (s, e) => e.Cancel = this.OnNextClicked();
      this.FinishClicked += (s, e) => e.Cancel = this.OnFinishClicked();
      // For non-SELECT statements there is no ordering, so the whole tab control is removed and
      // only a where-clause editor is added in its place.
      if (sqlWizardViewModel.SqlStatementType != StatementType.Select)
      {
        this.LayoutRoot.Children.Remove(this.DetailedInfoTabControl);
        this.addedWhereClauseSettingControl = new WhereClauseSettingControl();
        this.addedWhereClauseSettingControl.DataContext = this.DetailedInfoViewModel.WhereClauseSettingControlViewModel;
        this.LayoutRoot.Children.Add(this.addedWhereClauseSettingControl);
      }
    }

    public SQLWizardViewModel ViewModel
    {
      get
      {
        return (SQLWizardViewModel) this.DataContext;
      }
    }

    public DetailedInfoWizardDialogPageViewModel DetailedInfoViewModel
    {
      get
      {
        return ((SQLWizardViewModel) this.DataContext).DetailedInfoWizardDialogPageViewModel;
      }
    }

    public override void InitButtons()
    {
      this.IsBackEnabled = true;
      this.IsNextEnabled = true;
      this.IsFinishEnabled = false;
      this.IsCancelEnabled = true;
      this.wizardDialog.NextButton.Content = (object) SQLWizardStrings.NextButton;
      this.wizardDialog.FinishButton.Width = 200.0;
      this.wizardDialog.FinishButton.Content = (object) SQLWizardStrings.GenerateSqlButton;
    }

    public void Dispose()
    {
      this.DataContext = null;
      if (this.addedWhereClauseSettingControl != null)
        this.addedWhereClauseSettingControl.DataContext = null;
    }

    private void OnBackClicked()
    {
      // Edits are cancelled before the join page may be removed, so half-typed sort or condition
      // rows are not kept.
      this.DetailedDialogCancelEdit();
      bool joinPageRemoved = this.UpdateWizardPage();
      // Back() is called here only when the join page at index 1 was removed; otherwise the
      // dialog's own back handling runs alone.
      if (!joinPageRemoved)
        return;
      this.wizardDialog.Back();
    }

    private bool OnNextClicked()
    {
      // A failed commit returns true, which cancels navigation and keeps the user on the page to
      // fix the form.
      if (!this.DetailedDialogCommitEdit())
        return true;
      this.ViewModel.SqlWizardStatus = SQLWizardStatus.DetailedInfoDone;
      // Update takes a callback, and Next is marshalled to the main thread so the dialog is
      // changed on the UI thread.
      this.ViewModel.Update(() => ThreadUtil.InvokeInMainThread(() => this.wizardDialog.Next()));
      return true;
    }

    private bool OnFinishClicked()
    {
      if (!this.DetailedDialogCommitEdit())
        return true;
      this.ViewModel.SqlWizardStatus = SQLWizardStatus.DetailedInfoDone;
      this.ViewModel.Update(() => ThreadUtil.InvokeInMainThread(() =>
      {
        // Steps forward until HasNextPage is false, so Finish lands on the last wizard page rather
        // than the next one.
        while (this.wizardDialog.HasNextPage)
          this.wizardDialog.Next();
      }));
      return true;
    }

    private void DetailedDialogCancelEdit()
    {
      if (this.ViewModel.SqlStatementType == StatementType.Select)
      {
        this.OrderByClauseSettingControl.SortDataForm.CancelEdit();
        this.WhereClauseSettingControl.ConditionDataForm.CancelEdit();
      }
      else
        this.addedWhereClauseSettingControl.ConditionDataForm.CancelEdit();
    }

    /// <summary>
    /// A form already in ReadOnly mode counts as committed. Both CommitEdit calls run even if the
    /// first fails: with both forms in edit mode, each is committed, and the result is true only if
    /// both succeed.
    /// </summary>
    private bool DetailedDialogCommitEdit()
    {
      if (this.ViewModel.SqlStatementType == StatementType.Select)
      {
        bool sortCommitted = this.OrderByClauseSettingControl.SortDataForm.Mode == DataFormMode.ReadOnly;
        bool conditionCommitted = this.WhereClauseSettingControl.ConditionDataForm.Mode == DataFormMode.ReadOnly;
        if (!sortCommitted)
          sortCommitted = this.OrderByClauseSettingControl.SortDataForm.CommitEdit();
        if (!conditionCommitted)
          conditionCommitted = this.WhereClauseSettingControl.ConditionDataForm.CommitEdit();
        if (sortCommitted)
          return conditionCommitted;
        return false;
      }
      // For non-SELECT statements only the added where-clause form is checked; if it is read-only
      // there is nothing to commit.
      if (this.addedWhereClauseSettingControl.ConditionDataForm.Mode != DataFormMode.ReadOnly)
        return this.addedWhereClauseSettingControl.ConditionDataForm.CommitEdit();
      return true;
    }

    /// <summary>
    /// Returns true only when the join page was removed; non-SELECT statements always return false.
    /// Example: one table option with HasJoinTablesInfoPage true disposes and removes the page at
    /// index 1 and clears the flag.
    /// </summary>
    private bool UpdateWizardPage()
    {
      if (this.ViewModel.SqlStatementType != StatementType.Select)
        return false;
      List<TableInfo> tableOptionList = SQLWizardViewModel.CreateTableOptionList();
      bool removeJoinPage = tableOptionList.Count < 2 && this.ViewModel.HasJoinTablesInfoPage;
      if (removeJoinPage)
      {
        // Relies on the join page sitting at index 1 of the wizard.
        JoinTablesInfoWizardDialogPage joinPage = (JoinTablesInfoWizardDialogPage) this.wizardDialog.GetPageAt(1);
        joinPage.Dispose();
        this.wizardDialog.RemoveAt(1);
        this.ViewModel.HasJoinTablesInfoPage = false;
      }
      return removeJoinPage;
    }
  }
}
