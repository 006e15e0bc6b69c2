/*
 * Dock pane that tells subscribers when it is closing and closed. Once loaded it finds its
 * enclosing XamDockManager and listens to the manager's pane closing and closed events, reacting
 * only when the pane is this one. Raising Closed also disposes the pane, which detaches it from
 * the manager and resets both events to no-op handlers. The header image is loaded from ImageUri
 * once both the URI and the image control are present.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Layouts;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	/// <summary>
	/// XamDockManager용 <see cref="TabItem"/>로 <see cref="OnImageLoaded"/>로 연결된 이미지를 이용하여 닫기 버튼을 만든다.
	/// 컨트롤을 닫을 때 <see cref="Closing"/>와 <see cref="Closed"/>가 호출된다.
	/// </summary>
	public partial class CloseableDockTabItem : ContentPane, IDisposable
	{
		/// <summary>
		/// <see cref="ImageUriProperty"/>의 의존 속성
		/// </summary>
		public static readonly DependencyProperty ImageUriProperty =
				DependencyProperty.Register(
					"ImageUri",
					typeof(string),
					typeof(CloseableDockTabItem),
					   new PropertyMetadata((d, e) => ((CloseableDockTabItem)d).RefreshImage()));

		/// <summary>
		/// 컨트롤이 닫히기 바로 전에 발생
		/// </summary>
		public event EventHandler Closing = (sender, e) => {};

		/// <summary>
		/// 컨트롤이 닫힌 후 발생
		/// </summary>
		public event EventHandler Closed = (sender, e) => {};

		public CloseableDockTabItem()
		{
			InitializeComponent();

			Loaded += OnLoaded;
			HeaderTemplate = (DataTemplate)Resources["CloseableDockTabItemHeaderTemplate"];
		}

		/// <summary>
		/// The disposed flag makes repeated calls return early; resetting both events drops every
		/// subscriber added from outside.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			Closing = (sender, e) => {};
			Closed = (sender, e) => {};

			if (xamDockManager != null)
			{
				xamDockManager.PaneClosing -= OnXamDockManagerPaneClosing;
				xamDockManager.PaneClosed -= OnXamDockManagerPaneClosed;
				xamDockManager = null;
			}

			disposed = true;
			GC.SuppressFinalize(this);
		}

		public string ImageUri
		{
			get { return (string)GetValue(ImageUriProperty); }
			set { SetValue(ImageUriProperty, value); }
		}

		/// <summary>
		/// Collapsing raises only Closing; Closed comes solely from the dock manager's PaneClosed
		/// event.
		/// </summary>
		protected override void OnVisibilityChanged()
		{
			if (Visibility == Visibility.Collapsed)
			{
				NotifyClosing();
			}
		}

		/// <summary>
		/// Overridden with an empty body, so asking this pane to dock as a tabbed document does
		/// nothing.
		/// </summary>
		public override void DockAsTabbedDocument()
		{
		}

		private void OnLoaded(object sender, RoutedEventArgs args)
		{
			// Expects a XamDockManager ancestor when loaded; the handler then removes itself so a
			// later Loaded does not subscribe twice.
			xamDockManager = this.FindParent<XamDockManager>();
			xamDockManager.PaneClosing += OnXamDockManagerPaneClosing;
			xamDockManager.PaneClosed += OnXamDockManagerPaneClosed;

			Loaded -= OnLoaded;
		}

		private void OnImageLoaded(object sender, RoutedEventArgs e)
		{
			image = (Image)sender;
			RefreshImage();
		}

		private void OnXamDockManagerPaneClosing(object sender, CancellablePaneEventArgs e)
		{
			if (e.Pane == this)
			{
				NotifyClosing();
			}
		}

		private void OnXamDockManagerPaneClosed(object sender, PaneEventArgs e)
		{
			if (e.Pane == this)
			{
				NotifyClosed();
			}
		}

		private void NotifyClosing()
		{
			Closing(this, EventArgs.Empty);
		}

		private void NotifyClosed()
		{
			Closed(this, EventArgs.Empty);
			// Dispose runs after the event, so Closed subscribers still run before the handlers
			// are reset.
			Dispose();
		}

		private void RefreshImage()
		{
			// Either the image control or ImageUri may be missing at first; whichever arrives
			// second triggers the load, through OnImageLoaded or the property-changed callback.
			if (image == null || ImageUri == null)
			{
				return;
			}

			image.Source = new BitmapImage(new Uri(ImageUri, UriKind.RelativeOrAbsolute));
		}

		private Image image;
		private XamDockManager xamDockManager;
		private bool disposed;
	}
}
