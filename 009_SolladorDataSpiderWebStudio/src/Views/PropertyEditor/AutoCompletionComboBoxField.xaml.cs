/*
 * Code-behind for the auto-completing combo box field. Its constructor only calls
 * InitializeComponent to build the control from its markup, and no other members are declared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class AutoCompletionComboBoxField : UserControl
    {
        public AutoCompletionComboBoxField()
        {
            InitializeComponent();
        }
    }
}
