/*
 * Shows a banner made of a title, a description and an image, each set as a string from XAML or a
 * binding. Each dependency property's change callback copies the new value into the matching CLR
 * property. That property's setter writes straight into the named child element, and its getter
 * reads back from that element rather than from the dependency property store.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public partial class BannerPanel : UserControl
	{
		/// <summary>
		/// One converter shared by all instances turns an image URI string into an ImageSource and
		/// turns a source back into a string.
		/// </summary>
		private static readonly ImageSourceConverter ImageSourceConverter = new ImageSourceConverter();

		public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(BannerPanel),
			new PropertyMetadata(
				(d, a) =>
				{
					var self = (BannerPanel)d;
					self.Title = (string)a.NewValue;
				}));

		public static DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(BannerPanel),
			new PropertyMetadata(
				(d, a) =>
				{
					var self = (BannerPanel)d;
					self.Description = (string)a.NewValue;
				}));

		public static DependencyProperty ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(string), typeof(BannerPanel),
			new PropertyMetadata(
				(d, a) =>
				{
					var self = (BannerPanel)d;
					self.ImageUri = (string)a.NewValue;
				}));


		public BannerPanel()
		{
			InitializeComponent();
		}

		public string Title
		{
			get { return BannerTitle.Text; }
			set { BannerTitle.Text = value; }
		}

		public string Description
		{
			get { return BannerDescription.Text; }
			set { BannerDescription.Text = value; }
		}

		public string ImageUri
		{
			// The value is read from the image's current Source, not from ImageUriProperty.
			get { return ImageSourceConverter.ConvertToString(BannerImage.Source); }
			set { BannerImage.Source = (ImageSource)ImageSourceConverter.ConvertFromString(value); }
		}
	}
}
