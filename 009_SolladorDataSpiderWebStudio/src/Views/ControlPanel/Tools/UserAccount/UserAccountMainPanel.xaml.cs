/*
 * Hosts the user and group panels and keeps them in step. When one panel's view model raises
 * Updated, the other one is refreshed. The View menu's Refresh item calls the main view model's
 * Refresh. The child view models are taken from DataContext when Loaded fires.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class UserAccountMainPanel : UserControl
	{
		public UserAccountMainPanel()
		{
			// Required to initialize variables
			InitializeComponent();

			this.CreateViewMenu();

			// Subscriptions are made in the Loaded handler, so the view models are read from
			// DataContext at that point and not in the constructor.
			this.Loaded += OnUserAccountPaneLoaded;
		}

		public UserAccountMainViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<UserAccountMainViewModel>(this); }
		}

		private void CreateViewMenu()
		{
			var refresh = new MenuCommand()
			{
				Label = MenuStrings.Refresh
			};

			// The lambda reads ViewModel when clicked, so it always uses the current DataContext.
			refresh.ExecuteInvoked += (s, e) => this.ViewModel.Refresh();

			this.ViewMenu.Items.Add(new CommandMenuItem(refresh));
		}

		private void OnUserAccountPaneLoaded(object sender, RoutedEventArgs e)
		{
			UserViewModel userViewModel = this.ViewModel.UserPanelViewModel;
			userViewModel.Updated += OnUserViewModelUpdated;

			GroupViewModel groupViewModel = this.ViewModel.GroupPanelViewModel;
			groupViewModel.Updated += OnGroupViewModelUpdated;
		}

		/// <summary>
		/// Group membership is built from the list of all user names, so a user change reloads the
		/// groups.
		/// </summary>
		private void OnUserViewModelUpdated(object sender, System.EventArgs e)
		{
			GroupViewModel groupViewModel = this.ViewModel.GroupPanelViewModel;
			// GroupViewModel.Refresh does not raise Updated, so this handler cannot trigger itself
			// again through the group side.
			groupViewModel.Refresh();
		}

		private void OnGroupViewModelUpdated(object sender, System.EventArgs e)
		{
			UserViewModel userViewModel = this.ViewModel.UserPanelViewModel;
			userViewModel.Refresh();
		}
	}
}
