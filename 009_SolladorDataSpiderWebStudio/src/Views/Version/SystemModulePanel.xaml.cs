/*
 * Panel describing system modules. After the XAML is built, the message text is filled from a
 * localized format string with the product abbreviation inserted.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.Version;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    /// <summary>
    /// Shows information about each system module.
    /// </summary>
    public partial class SystemModulePanel : UserControl
    {
        public SystemModulePanel()
        {
            InitializeComponent();
            Message.Text = string.Format(VersionStrings.SystemModulesDescription, ProductInfo.Abbreviation);
        }
    }
}
