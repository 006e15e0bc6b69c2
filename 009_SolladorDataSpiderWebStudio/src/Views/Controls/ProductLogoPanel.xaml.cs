/*
 * Shows two logos by setting DataContext to a model whose properties return fixed image paths for
 * the XAML to bind to.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class ProductLogoPanel
    {
        public ProductLogoPanel()
        {
            InitializeComponent();

            DataContext = new ProductLogoModel();
        }

        public class ProductLogoModel
        {
            public string ComponentLogoUri
            {
                get { return "/images/studio/Component_logo.png"; }
            }

            public string VendorLogoUri
            {
                get { return "/images/studio/Vendor_logo.png"; }
            }
        }
    }
}
