using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
    /// <summary>
    /// Represents a sharing configuration panel.
    /// </summary>
    public partial class SharingConfigPanel : UserControl
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SharingConfigPanel"/> class.
        /// </summary>
        public SharingConfigPanel()
        {
            InitializeComponent();
        }
    }
}
