/*
 * A dialog window built on the Infragistics XamDialogWindow that adds an IconImageSource
 * dependency property for its XAML to use. The property's change callback does nothing, so setting
 * it only stores the value for bindings to read.
 */
using Sollador.DataSpider.WebStudio.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Controls.Interactions;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Menus.Primitives;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public partial class ConfigDialog : XamDialogWindow
	{
		public static readonly DependencyProperty IconImageSourceProperty = DependencyProperty.Register("IconImageSource", typeof(ImageSource), typeof(ConfigDialog), new PropertyMetadata((d, e) => { }));

		public ConfigDialog()
		{
			InitializeComponent();
		}

		public ImageSource IconImageSource
		{
			get { return (ImageSource)GetValue(IconImageSourceProperty); }
			set { SetValue(IconImageSourceProperty, value); }
		}
	}
}
