/*
 * A user control defined by its XAML; the constructor only loads that markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public partial class ModuleTabPanel: UserControl
    {
        public ModuleTabPanel()
        {
            InitializeComponent();
        }
    }
}
