/*
 * User control that creates its own view model from the shared studio context and binds it as
 * DataContext. It forwards control events to that view model: Start when loaded, Stop when
 * unloaded, and Release when the release button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class ConnectionSizePanel : UserControl
	{
		#region Member

		private readonly ConnectionSizeViewModel viewModel;

		#endregion

		#region Constructor

		public ConnectionSizePanel()
		{
			InitializeComponent();

			viewModel = new ConnectionSizeViewModel(Studio.StudioContext);
			DataContext = viewModel;
		}

		#endregion

		#region EventHandler

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			viewModel.Start();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			viewModel.Stop();
		}

		private void OnReleaseButtonClick(object sender, RoutedEventArgs e)
		{
			viewModel.Release();
		}
		#endregion
	}
}
