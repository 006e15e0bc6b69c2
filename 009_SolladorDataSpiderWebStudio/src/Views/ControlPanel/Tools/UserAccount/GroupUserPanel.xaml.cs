/*
 * Moves users between a group's member list and its list of other users, both held by the
 * GroupModel in DataContext, and sets HasChanges after each move. IsReadOnly hides the other-users
 * side and the move buttons and widens the member list. On load, a permission message is chosen by
 * the group name and by whether the login user is root, taken from the GroupPanel's view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class GroupUserPanel : UserControl
	{
		/// <summary>
		/// No default value is given, so IsReadOnly starts as false and the callback runs only when
		/// the value changes.
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty =
			DependencyProperty.Register( "IsReadOnly", typeof( bool ), typeof( GroupUserPanel ),
				new PropertyMetadata( new PropertyChangedCallback( OnIsReadOnlyChanged ) ) );

		public GroupUserPanel()
		{
			InitializeComponent();
			this.Loaded += this.OnLoaded;
		}

		public bool IsReadOnly
		{
			get { return (bool) this.GetValue( IsReadOnlyProperty ); }
			set { this.SetValue( IsReadOnlyProperty, value ); }
		}

		private static void OnIsReadOnlyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			bool value = (bool) e.NewValue;
			var visibility = value ? Visibility.Collapsed : Visibility.Visible;

			GroupUserPanel panel = (GroupUserPanel) d;
			panel.GroupUserLabel.Visibility = visibility;
			panel.OthersLabel.Visibility = visibility;
			panel.ButtonPanel.Visibility = visibility;
			panel.OthersList.Visibility = visibility;

			// In read-only mode the member list is disabled and spans 3 columns instead of 1.
			panel.RootGroupUserList.IsEnabled = value == false;

			int columnSpan = value ? 3 : 1;
			Grid.SetColumnSpan( panel.RootGroupUserList, columnSpan );
		}

		private void OnToOthersButtonClick( object sender, RoutedEventArgs e )
		{
			if (this.RootGroupUserList.SelectedItems.Count > 0)
			{
				GroupModel group = (GroupModel) this.DataContext;
				// Only users whose IsRemovable is true are moved; the rest stay in the member
				// list. ToArray takes a snapshot first, because removing from Users can change
				// SelectedItems during the loop.
				foreach (GroupModel.GroupUser user in this.RootGroupUserList.SelectedItems.Cast<GroupModel.GroupUser>().Where( user => user.IsRemovable ).ToArray())
				{
					group.Users.Remove( user );
					group.Others.Add( user.Name );
					group.HasChanges = true;
				}
			}
		}

		private void OnToGroupUserButtonClick( object sender, RoutedEventArgs e )
		{
			if (this.OthersList.SelectedItems.Count > 0)
			{
				GroupModel group = (GroupModel) this.DataContext;
				// "root" is never moved into a group from this list. Each new member gets its
				// IsOwner value from group.IsOwner.
				foreach (string user in this.OthersList.SelectedItems.Cast<string>().Where( user => user != "root" ).ToArray())
				{
					group.Others.Remove( user );
					group.Users.Add( new GroupModel.GroupUser( group ) { Name = user, IsOwner = group.IsOwner( user ) } );
					group.HasChanges = true;
				}
			}
		}

		private void OnLoaded( object sender, RoutedEventArgs e )
		{
			GroupViewModel viewModel = GetGroupPanelViewModel( this );
			InitializeControls( viewModel );
		}

		private void InitializeControls( GroupViewModel viewModel )
		{
			GroupModel group = (GroupModel) this.DataContext;
			if (this.IsReadOnly == false)
			{
				// For the "users" group, the other-users list and both move buttons are disabled,
				// so membership cannot be changed here.
				if (group.Name == "users")
				{
					this.Message.Visibility = Visibility.Visible;
					this.Message.Text = viewModel.IsLoginUserRoot ?
						UserAccountStrings.PermissionDeniedErrorMessageForUsersGroupRootUser : UserAccountStrings.PermissionDeniedErrorMessageForUsersGroup;
					this.OthersList.IsEnabled = false;
					this.ToOthersButton.IsEnabled = false;
					this.ToGroupUserButton.IsEnabled = false;
				}
				else if (group.Name == "root")
				{
					this.Message.Visibility = Visibility.Visible;
					this.Message.Text = viewModel.IsLoginUserRoot ?
						UserAccountStrings.PermissionDeniedErrorMessageForRootGroupRootUser : UserAccountStrings.PermissionDeniedErrorMessageForRootGroup;
				}
				else
				{
					this.Message.Visibility = Visibility.Visible;
					this.Message.Text = viewModel.IsLoginUserRoot ?
						UserAccountStrings.PermissionDeniedErrorMessageForRootUser : UserAccountStrings.PermissionDeniedErrorMessage;
				}
			}
			else
			{
				// The message is shown only when the panel is editable; read-only mode hides it.
				this.Message.Visibility = Visibility.Collapsed;
			}
		}

		private static GroupViewModel GetGroupPanelViewModel( FrameworkElement element )
		{
			// The group panel is looked up under the application panel, not through this element's
			// ancestors.
			GroupPanel groupPanel = ControlUtil.FindChild<GroupPanel>( MainPanel.ApplicationPanel );
			return ControlUtil.CastDataContext<GroupViewModel>( groupPanel );
		}
	}
}
