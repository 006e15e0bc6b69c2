/*
 * Code-behind that only loads the XAML-defined content of this partial class.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class ServerAccessURL
	{
		public ServerAccessURL()
		{
			this.InitializeComponent();
		}
	}
}
