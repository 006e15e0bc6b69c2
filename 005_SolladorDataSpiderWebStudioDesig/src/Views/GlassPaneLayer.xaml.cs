/*
 * Wraps a content element in a layer with a glass pane overlay and shares the content's
 * DataContext. IsLocked is stored only as the glass pane's visibility. Dispose unlocks the layer
 * and detaches the content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Views {
	public partial class GlassPaneLayer : IDisposable {
		#region constructor
		public GlassPaneLayer(FrameworkElement content) {
			Assert.NotNull(content, "FrameworkElement");
			Assert.NotNull(content.DataContext, "DataContext");
			InitializeComponent();
			ContentGrid.Children.Add(content);
			DataContext = content.DataContext;
			IsLocked = false;
		}
		#endregion

		#region IDisposable
		public void Dispose() {
			IsLocked = false;
			DataContext = null;
			ContentGrid.Children.Clear();
		}
		#endregion

		#region public properties
		public bool IsLocked {
			get { return GlassPane.GlassVisibility == Visibility.Visible; }
			set { GlassPane.GlassVisibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}
		#endregion
	}
}
