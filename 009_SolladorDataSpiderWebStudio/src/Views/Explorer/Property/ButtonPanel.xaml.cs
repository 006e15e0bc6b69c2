/*
 * Sets the captions of the OK, Cancel and Apply buttons from the ControlsStrings resources once
 * InitializeComponent has created them.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    public partial class ButtonPanel : UserControl
    {
        public ButtonPanel()
        {
            InitializeComponent();
            OKButton.Content = ControlsStrings.OKButtonText;
            CancelButton.Content = ControlsStrings.CancelButtonText;
            ApplyButton.Content = ControlsStrings.ApplyButtonText;
        }
    }
}
