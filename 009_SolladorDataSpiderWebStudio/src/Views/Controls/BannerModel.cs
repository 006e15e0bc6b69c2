/*
 * Holds a banner's title, description and image URI for binding. Every setter raises
 * PropertyChanged with the property's name, even when the value is unchanged.
 */
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public class BannerModel : INotifyPropertyChanged
	{
		private string title;
		private string desc;
		private string imageUri;

		/// <summary>
		/// The empty default handler lets NotifyPropertyChanged raise the event with no subscribers
		/// and without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {  };

		public string Title
		{
			get { return this.title; }
			set
			{
				this.title = value;
				NotifyPropertyChanged("Title");
			}
		}

		public string Description
		{
			get { return this.desc; }
			set
			{
				this.desc = value;
				NotifyPropertyChanged("Description");
			}
		}

		public string ImageUri
		{
			get { return this.imageUri; }
			set
			{
				this.imageUri = value;
				NotifyPropertyChanged("ImageUri");
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
