/*
 * Yearly pattern panel whose code only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public partial class YearlyPatternPanel : UserControl
    {
        public YearlyPatternPanel()
        {
            InitializeComponent();
        }
    }
}
