/*
 * Code-behind for a panel whose constructor only loads its XAML layout and which holds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property {
  public partial class ScriptInfoPanel : UserControl {

    public ScriptInfoPanel() {
      InitializeComponent();
    }

  }

}
