/*
 * Drives the last page of the SQL wizard, which shows tabs for the statement editor, the execution
 * results and the execution errors. Test runs in the statement control raise return-code events
 * that switch tabs. Each tab change refreshes the messages and either builds or clears the result
 * grid. Next, labelled Finish, compares the edited text with a freshly generated statement. If
 * they are identical, the result is stored with its XML form; if not, the user must confirm, and
 * the result is stored without XML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
  public partial class ExecutionInfoWizardDialogPage
  {
    private readonly WizardDialog wizardDialog;

    public ExecutionInfoWizardDialogPage(WizardDialog wizardDialog, SQLWizardViewModel sqlWizardViewModel)
    {
      this.InitializeComponent();
      this.DataContext = sqlWizardViewModel;
      this.wizardDialog = wizardDialog;
      this.Loaded += (s, e) => this.OnLoaded();
      // Unlike the detail page, this handler leaves e.Cancel untouched.
      this.NextClicked += (s, e) => this.OnNextClicked();
      this.ExecutionStatementControl.SQLReturnCodeChanged += this.OnSQLReturnCodeChanged;
    }

    public SQLWizardViewModel ViewModel
    {
      get
      {
        return (SQLWizardViewModel) this.DataContext;
      }
    }

    public override void InitButtons()
    {
      this.IsBackEnabled = true;
      this.IsNextEnabled = true;
      this.IsFinishEnabled = false;
      this.IsCancelEnabled = true;
      this.wizardDialog.NextButton.Content = (object) SQLWizardStrings.FinishButton;
    }

    private void OnLoaded()
    {
      this.ExecutionInfoTabControl.SelectedItem = (object) this.SQLStatementTabItem;
    }

    private void OnNextClicked()
    {
      // Selecting all and reading Selection.Text yields the whole editor content; the selection is
      // left covering everything.
      this.ExecutionStatementControl.SQLStatement.SelectAll();
      string statement = this.ExecutionStatementControl.SQLStatement.Selection.Text;
      string statementFromResult = SQLStatementGenerateUtil.GenerateStatement(this.ViewModel.SqlWizardModel);
      // The XML stays empty unless the text matches the generated statement, so hand-edited SQL is
      // saved without XML.
      SQLWizardResult result = new SQLWizardResult(statement, "");
      string statementXml = "";
      if (statement == statementFromResult)
      {
        statementXml = SQLStatementGenerateXmlUtil.GenerateStatementXml(this.ViewModel.SqlWizardModel);
        result.SqlStatementXml = statementXml;
        this.UpdateResult(result);
        this.Finish();
      }
      else
      {
        ConfirmDialog dialog = new ConfirmDialog(SQLWizardStrings.SqlModifiedDialogTitle, SQLWizardStrings.SqlModifiedDialogMessage);
        dialog.Closed += (s, e) =>
        {
          // Any option other than Yes leaves the page open with nothing saved.
          if (e.Option != ConfirmDialogOption.Yes)
            return;
          this.UpdateResult(result);
          this.Finish();
        };
        dialog.Show(this.LayoutRoot);
      }
      // The status is set immediately, before the confirm dialog, if shown, has closed.
      this.ViewModel.SqlWizardStatus = SQLWizardStatus.ExecutionInfoDone;
    }

    private void OnExecutionInfoTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Guards against selection events raised before the named tab control field is assigned.
      if (this.ExecutionInfoTabControl == null)
        return;
      this.SetQueryResultMessages();
      if (this.ExecutionInfoTabControl.SelectedItem != this.SQLExecResultsTabItem)
      {
        // Leaving the results tab drops the grid's data; entering it again rebuilds the columns
        // and rows from ResultSetInfo.
        this.ExecutionResultControl.QueryResultSet.ItemsSource = null;
      }
      else
      {
        this.SetQueryResultColumns();
      }
    }

    private void OnSQLReturnCodeChanged(object sender, ExecutionStatementControl.SQLReturnCodeChangedEventArgs e)
    {
      // Return codes other than Failed and Completed leave the selected tab unchanged.
      switch (e.SQLReturnCode)
      {
        case QueryResultSetInfo.ExecReturnCode.Failed:
          this.ExecutionInfoTabControl.SelectedItem = this.SQLExecErrorTabItem;
          break;
        case QueryResultSetInfo.ExecReturnCode.Completed:
          this.ExecutionInfoTabControl.SelectedItem = this.SQLExecResultsTabItem;
          break;
      }
    }

    private void SetQueryResultColumns()
    {
      this.ExecutionResultControl.QueryResultSet.Columns.Clear();
      // Example: column names {"ID","NAME"} give headers ID and NAME with keys Column0 and
      // Column1, all read-only.
      int length = this.ViewModel.ResultSetInfo.ColumnNames.Length;
      for (int index = 0; index < length; ++index)
        this.ExecutionResultControl.QueryResultSet.Columns.Add(new Infragistics.Controls.Grids.TextColumn()
        {
          HeaderText = this.ViewModel.ResultSetInfo.ColumnNames[index],
          Key = "Column" + index.ToString(),
          IsReadOnly = true
        });
      this.ExecutionResultControl.QueryResultSet.ItemsSource = this.ViewModel.ResultSetInfo.CreateDataTable();
    }

    private void SetQueryResultMessages()
    {
      this.ExecutionErrorControl.SQLFailedMessage.Text = this.ViewModel.ResultSetInfo.ErrorStackTrace;
      this.ExecutionResultControl.SQLUpdatedMessage.Text = this.ViewModel.ResultSetInfo.UpdatedMessage;
    }

    private void UpdateResult(SQLWizardResult result)
    {
      this.ViewModel.SqlWizardModel.SqlWizardResult = result;
      // The no-op callback means nothing further happens after the statement XML is sent; the
      // model already holds the result.
      Action onSuccess = () => { };
      DBConnection.SetSqlWizardStatement(this.ViewModel.SqlWizardModel.ConfigElementField, result.SqlStatementXml, onSuccess);
    }
  }
}
