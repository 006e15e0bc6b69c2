/*
 * Code-behind that only loads this control's XAML-defined content.
 */
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class RadioButtonField : UserControl
	{
		public RadioButtonField()
		{
			InitializeComponent();
		}
	}
}
