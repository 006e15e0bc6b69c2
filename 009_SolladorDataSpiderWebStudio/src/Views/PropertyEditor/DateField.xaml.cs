/*
 * Code-behind for the date field control. Its constructor only builds the control from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Converters;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class DateField : UserControl
    {
        public DateField()
        {
            InitializeComponent();
        }
    }
}
