/*
 * Hosts the task manager child panels and drives one shared TaskManagerMainViewModel. On load it
 * gives the child view models to it and calls Start. It calls Stop on unload, or when an unhandled
 * application exception is a communication error.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public partial class TaskManagerMainPanel : UserControl
	{
		public TaskManagerMainPanel()
		{
			InitializeComponent();

			this.Loaded += this.OnLoaded;
			this.Unloaded += this.OnUnloaded;
			ApplicationContext.Application.UnhandledException -= this.OnUnhandledException;
			ApplicationContext.Application.UnhandledException += this.OnUnhandledException;

			// Users who are not root do not see the session panel or the splitter. The memory
			// panel then spans every row, because the grid clamps the int.MaxValue span to its row
			// count.
			if (Studio.StudioContext.LoginUser.IsRoot == false)
			{
				this.Splitter.Visibility = Visibility.Collapsed;
				this.SessionPanel.Visibility = Visibility.Collapsed;
				Grid.SetRowSpan( this.MemoryPanel, int.MaxValue );
			}
		}

		private TaskManagerMainViewModel ViewModel
		{
			get { return Framework.Util.ControlUtil.CastDataContext<TaskManagerMainViewModel>( this ); }
		}

		private void OnLoaded( object sender, RoutedEventArgs e )
		{
			// All four child view models are assigned before Start runs.
			this.ViewModel.MemoryViewModel = this.MemoryPanel.ViewModel;
			this.ViewModel.ScriptProcessViewModel = this.ScriptProcessPanel.ViewModel;
			this.ViewModel.SessionViewModel = this.SessionPanel.ViewModel;
			this.ViewModel.ThreadInfoViewModel = this.ThreadInfoPanel.ViewModel;

			this.ViewModel.Start();
		}

		private void OnUnloaded( object sender, RoutedEventArgs e )
		{
			this.ViewModel.Stop();
		}

		private void OnUnhandledException( object sender, ApplicationUnhandledExceptionEventArgs e )
		{
			if (ExceptionUtil.IsCommunicationError( e.ExceptionObject ))
			{
				this.ViewModel.Stop();
			}
		}
	}
}
