/*
 * Provides an editable SQL statement box with highlighting. On load, a highlighter is attached
 * with regex patterns taken from the view model for reserved words and variables. The editor is
 * then reset to one paragraph holding the view model's statement. Each edit writes the plain text
 * back to the view model and refreshes its option list. The Test button executes the statement and
 * reports the return code through SQLReturnCodeChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
  public partial class ExecutionStatementControl : UserControl
  {
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event ExecutionStatementControl.SQLReturnCodeChangedEventHandler SQLReturnCodeChanged = (sender, e) => {};

    private readonly Color reservedWordColor = Color.FromArgb((byte) 255, (byte) 0, (byte) 120, byte.MaxValue);
    private readonly Color variableColor = Color.FromArgb((byte) 255, byte.MaxValue, (byte) 120, (byte) 0);

    public ExecutionStatementControl()
    {
      this.InitializeComponent();
      this.Loaded += (s, e) => this.OnLoaded();
      this.Unloaded += (s, e) => this.OnUnloaded();
    }

    public ExecutionStatementControlViewModel ViewModel
    {
      get
      {
        return (ExecutionStatementControlViewModel) this.DataContext;
      }
    }

    /// <summary>
    /// Created in OnLoaded and disposed in OnUnloaded; each load builds a fresh instance.
    /// </summary>
    private SyntaxHighlighter highlighter;

    private void OnLoaded()
    {
      this.highlighter = new SyntaxHighlighter(this.SQLStatement);
      // The patterns are regex strings from the view model; an invalid pattern makes the Regex
      // constructor throw.
      RegexHighlightPattern reservedWordPattern = new RegexHighlightPattern(new System.Text.RegularExpressions.Regex(this.ViewModel.ReservedWords), this.reservedWordColor);
      RegexHighlightPattern variablePattern = new RegexHighlightPattern(new System.Text.RegularExpressions.Regex(this.ViewModel.VariableExpression), this.variableColor);
      this.highlighter.AddHilightPattern(reservedWordPattern);
      this.highlighter.AddHilightPattern(variablePattern);
      // Replacing all blocks with a single plain Run drops any earlier formatting, leaving
      // colouring to the highlighter.
      this.SQLStatement.Blocks.Clear();
      Run plainTextRun = new Run();
      plainTextRun.Text = this.ViewModel.SqlStatement;
      Paragraph plainTextParagraph = new Paragraph();
      plainTextParagraph.Inlines.Add(plainTextRun);
      this.SQLStatement.Blocks.Add(plainTextParagraph);
    }

    private void OnUnloaded()
    {
      this.highlighter.Dispose();
    }

    private void OnTestButtonClick(object sender, RoutedEventArgs e)
    {
      // Select-all captures the full text, so execution always uses the current editor content.
      this.SQLStatement.SelectAll();
      this.ViewModel.SqlStatement = this.SQLStatement.Selection.Text;
      this.TestProgressBar.IsIndeterminate = true;
      // The progress bar stays indeterminate until ExecSQL invokes the callback with the return
      // code.
      this.ViewModel.ExecSQL(returnCode =>
      {
        this.TestProgressBar.IsIndeterminate = false;
        this.SQLReturnCodeChanged((object) this, new ExecutionStatementControl.SQLReturnCodeChangedEventArgs()
        {
          SQLReturnCode = returnCode
        });
      });
    }

    private void OnContentChanged(object sender, TextChangedEventArgs e)
    {
      // Edits are ignored while the editor field or the view model's statement is still null.
      if (this.SQLStatement == null || this.ViewModel.SqlStatement == null)
        return;
      this.ViewModel.SqlStatement = RichTextUtil.BuildPlainText(this.SQLStatement);
      this.ViewModel.UpdateOptionList();
    }

    public class SQLReturnCodeChangedEventArgs : EventArgs
    {
      public QueryResultSetInfo.ExecReturnCode SQLReturnCode;
    }

    public delegate void SQLReturnCodeChangedEventHandler(object sender, ExecutionStatementControl.SQLReturnCodeChangedEventArgs e);
  }
}
