/*
 * Panel whose content is defined entirely by its XAML markup.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    public partial class GeneralInfoPanel : UserControl
    {
        public GeneralInfoPanel()
        {
            InitializeComponent();
        }
    }
}
