/*
 * Panel for applied patches. The constructor builds the XAML and fills the description text with
 * the product abbreviation. When the panel is loaded, the shared grid helpers give the inner patch
 * grid select-all and copy key handlers and a copy context menu.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.Version;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    /// <summary>
    /// Shows information about applied patches.
    /// </summary>
    public partial class PatchInfoPanel : UserControl
    {
        public PatchInfoPanel()
        {
            InitializeComponent();
            Message.Text = string.Format(VersionStrings.PatchInformationDescription, ProductInfo.Abbreviation);
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            XamGridUtil.AddSelectAllKeyHandler(PatchInfoGrid);
            XamGridUtil.AddCopyKeyHandler(PatchInfoGrid);
            XamGridUtil.AddCopyContextMenu(PatchInfoGrid);
        }
    }
}
