/*
 * Run-settings options panel whose execution-type combo box filter accepts every item, so typing
 * never hides any of the choices.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public partial class RunOptionPanel : UserControl {
        public RunOptionPanel() {
            InitializeComponent();

            this.ExecutionType.EditableComboBox.ItemFilter = (search, item) => true;
        }
    }
}
