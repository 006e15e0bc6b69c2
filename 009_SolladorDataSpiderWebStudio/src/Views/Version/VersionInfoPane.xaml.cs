using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    /// <summary>
    /// Shows version information about DataSpider.
    /// </summary>
    public partial class VersionInfoPane : UserControl
    {
        public VersionInfoPane()
        {
            InitializeComponent();
            // Each pane builds its own view model, which starts loading data at once.
            DataContext = new VersionInfoViewModel();
        }
    }
}
