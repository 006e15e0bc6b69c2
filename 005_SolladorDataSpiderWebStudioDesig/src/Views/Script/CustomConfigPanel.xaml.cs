/*
 * Code-behind for the custom settings panel; after loading its XAML it attaches an input-helper
 * handler to the component-name text box's TextChanged event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
	/// <summary>
	/// カスタム設定画面の中核部です。
	/// </summary>
	public partial class CustomConfigPanel : UserControl
	{
		public CustomConfigPanel()
		{
			this.InitializeComponent();

			this.ComponentName.TextChanged += TextBoxInputHelper.NewHandler();
		}
	}
}
