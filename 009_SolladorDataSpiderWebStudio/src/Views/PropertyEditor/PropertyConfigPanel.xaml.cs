/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content and adds no
 * behaviour of its own.
 */
using System.Windows.Controls;
using System.Windows.Resources;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class PropertyConfigPanel : UserControl
	{
		public PropertyConfigPanel()
		{
			this.InitializeComponent();
		}
	}
}
