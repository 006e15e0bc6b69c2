/*
 * A tab item whose close button raises events instead of removing the tab, plus ImageHeader, a
 * header model with text, an image URI and a lock flag. Clicking close only raises Closing, and
 * the handler decides what to do. NotifyClosed then raises Closed and resets both events to empty
 * handlers, so every earlier subscriber is dropped after one close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public partial class CloseableImageTabItem : TabItem
	{
		/// <summary>
		/// The empty default delegate lets both events be raised without a null check.
		/// </summary>
		public event EventHandler Closing = (sender, ev) => { };

		public event EventHandler Closed = (sender, ev) => { };

		public CloseableImageTabItem()
		{
			InitializeComponent();
		}

		private void OnTabCloseButtonClick(object sender, RoutedEventArgs e)
		{
			NotifyClosing();
		}

		/// <summary>
		/// Walks up the visual parents from the button and returns the first TabItem ancestor, or
		/// null if there is none.
		/// </summary>
		private TabItem GetTabItemBy(Button closeButton)
		{
			TabItem tabItem = null;
			for (DependencyObject obj = VisualTreeHelper.GetParent(closeButton); obj != null; obj = VisualTreeHelper.GetParent(obj))
			{
				tabItem = obj as TabItem;
				if (tabItem != null)
				{
					return tabItem;
				}
			}
			return null;
		}

		public void NotifyClosing()
		{
			this.Closing(this, EventArgs.Empty);
		}

		public void NotifyClosed()
		{
			this.Closed(this, EventArgs.Empty);
			// Clears all event handlers
			this.Closing = (sender, ev) => { };
			this.Closed = (sender, ev) => { };
		}
	}

	public class ImageHeader : INotifyPropertyChanged
	{
		private string imageUri;
		private string text;
		private bool isLocked;

		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		public ImageHeader(string text, string imageUri)
		{
			this.text = text;
			this.imageUri = imageUri;
			this.isLocked = false;
		}

		/// <summary>
		/// ImageUri has no setter and raises no notification, so it stays as given to the
		/// constructor.
		/// </summary>
		public string ImageUri
		{
			get { return imageUri; }
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				NotifyPropertyChanged("Text");
			}
		}

		public bool IsLocked
		{
			get { return isLocked; }
			set
			{
				isLocked = value;
				NotifyPropertyChanged("IsLocked");
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
