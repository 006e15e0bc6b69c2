/*
 * A user control whose code only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class GenerateDocumentPanel : UserControl
    {
        public GenerateDocumentPanel()
        {
            InitializeComponent();
        }
    }
}
