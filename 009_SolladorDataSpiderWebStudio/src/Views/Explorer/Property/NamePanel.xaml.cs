/*
 * Code-behind for a panel whose layout comes only from its XAML.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System.Windows.Controls;

    public partial class NamePanel : UserControl
    {
        public NamePanel()
        {
            InitializeComponent();
        }
    }
}
