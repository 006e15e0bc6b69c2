/*
 * Code-behind for a user control whose SQLFailedMessage text the execution page fills with the
 * error stack trace.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
  public partial class ExecutionErrorControl : UserControl
  {
    public ExecutionErrorControl()
    {
      this.InitializeComponent();
    }
  }
}
