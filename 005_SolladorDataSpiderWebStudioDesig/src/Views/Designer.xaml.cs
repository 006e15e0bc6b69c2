/*
 * Code-behind for the Designer user control, loading only its XAML.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    public partial class Designer : UserControl
    {
        public Designer()
        {
            InitializeComponent();
        }
    }
}
