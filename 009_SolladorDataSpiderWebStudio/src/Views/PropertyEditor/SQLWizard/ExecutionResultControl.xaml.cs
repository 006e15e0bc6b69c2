/*
 * Code-behind for a user control holding the QueryResultSet grid and updated-rows message the
 * execution page fills.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
  public partial class ExecutionResultControl : UserControl
  {
    public ExecutionResultControl()
    {
      this.InitializeComponent();
    }
  }
}
