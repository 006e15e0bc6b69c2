/*
 * Memory panel that binds a MemoryViewModel and shows a blinking completion message when the view
 * model raises GcCompleted. The message text is formatted with the product abbreviation. The
 * run-GC click handler only hides the message and does not start collection itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public partial class MemoryPanel : UserControl
	{
		#region Constructor

		public MemoryPanel()
		{
			InitializeComponent();
			GcComplatedMessage.Text = String.Format(TaskManagerStrings.GCCompletedMessage, ProductInfo.Abbreviation);
			
			DataContext = new MemoryViewModel(Studio.StudioContext);
		}
		#endregion

		#region Property

		public MemoryViewModel ViewModel
		{
			// Reads the view model back from DataContext through ControlUtil instead of keeping a
			// field.
			get { return ControlUtil.CastDataContext<MemoryViewModel>(this); }
		}

		#endregion

		#region EventHandler	

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ViewModel.GcCompleted += OnGcCompleted;
		}

		private void OnGcCompleted(object sender, EventArgs e)
		{
			GcComplatedMessage.Visibility = Visibility.Visible;
			Views.Util.AnimationUtil.Blink(GcComplatedMessage);
		}

		private void OnRunGcButtonClick(object sender, RoutedEventArgs e)
		{
			GcComplatedMessage.Visibility = Visibility.Collapsed;
		}
		#endregion
	}
}
