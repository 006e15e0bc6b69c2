/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class SQLFillin : UserControl
    {
        public SQLFillin()
        {
            InitializeComponent();
        }
    }
}
