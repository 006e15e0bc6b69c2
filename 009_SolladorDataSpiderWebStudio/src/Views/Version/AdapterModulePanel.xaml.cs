/*
 * Panel describing adapter modules. After the XAML is built, the message text is filled from a
 * localized format string with the product abbreviation inserted.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.Version;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    /// <summary>
    /// Shows general information about each adapter.
    /// </summary>
    public partial class AdapterModulePanel : UserControl
    {
        public AdapterModulePanel()
        {
            InitializeComponent();
            Message.Text = string.Format(VersionStrings.AdapterModulesDescription, ProductInfo.Abbreviation);
        }
    }
}
