/*
 * Runs the user grid and its DataForm. Choosing a grid row sets SelectedUser. The form's command
 * buttons are recomputed from the login user's root status, repository availability and whether
 * the current item is the root account. Committing in AddNew or Edit mode calls AddUser or
 * UpdateUser only when every check passes. Otherwise the commit is cancelled. The form's own
 * delete is always cancelled and replaced by a confirmation dialog.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class UserPanel : UserControl
	{
		public UserPanel()
		{
			// Required to initialize variables
			InitializeComponent();
		}

		public UserViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<UserViewModel>(this); }
		}

		private void SetCommandButtonsVisibility()
		{
			// A login that is not root gets no command buttons at all.
			if (!this.ViewModel.IsLoginUserRoot) {
				this.UserDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.None;
				return;
			}

			UserModel user = (UserModel)this.UserDataForm.CurrentItem;
			// With no current item, the buttons are left as they were.
			if (user == null) {
				return;
			}

			// Three cases apply. With the repository available, any account other than root gets
			// all five buttons, and root itself gets every button except Delete. With the
			// repository unavailable, only Edit, Commit and Cancel appear. For example, a root
			// login selecting "root" with the repository up gets Add, Edit, Commit and Cancel.
			if (this.ViewModel.IsRepositoryAvailable && user.Name != "root")
			{
				this.UserDataForm.CommandButtonsVisibility =
					DataFormCommandButtonsVisibility.Add |
					DataFormCommandButtonsVisibility.Delete |
					DataFormCommandButtonsVisibility.Edit |
					DataFormCommandButtonsVisibility.Commit |
					DataFormCommandButtonsVisibility.Cancel;
			}
			else if (this.ViewModel.IsRepositoryAvailable && user.Name == "root")
			{
				this.UserDataForm.CommandButtonsVisibility =
					DataFormCommandButtonsVisibility.Add |
					DataFormCommandButtonsVisibility.Edit |
					DataFormCommandButtonsVisibility.Commit |
					DataFormCommandButtonsVisibility.Cancel;
			}
			else
			{
				this.UserDataForm.CommandButtonsVisibility =
					DataFormCommandButtonsVisibility.Edit |
					DataFormCommandButtonsVisibility.Commit |
					DataFormCommandButtonsVisibility.Cancel;
			}
		}

		private void OnUserGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
		{
			// Pending edits are discarded before the selection moves, so uncommitted values are
			// not carried over to another user.
			this.UserDataForm.CancelEdit();

			// Only the first newly selected row is used. A change with no new rows leaves
			// SelectedUser as it was.
			if (e.NewSelectedItems.Count > 0)
			{
				Row row = e.NewSelectedItems[0];
				UserModel user = (UserModel)row.Data;
				this.ViewModel.UserListModel.SelectedUser = user;
			}
		}

		private void OnCheckBoxClick(object sender, RoutedEventArgs e)
		{
			// Feeds the user's current Mode back into SetPermissions. A user must be selected,
			// because SelectedUser is read without a null check.
			int mode = this.ViewModel.UserListModel.SelectedUser.Mode;
			this.ViewModel.UserListModel.SelectedUser.SetPermissions(mode);
		}

		private void OnUserDataFormCurrentItemChanged(object sender, System.EventArgs e)
		{
			SetCommandButtonsVisibility();
		}

		private void OnUserDataFormAddingNewItem(object sender, DataFormAddingNewItemEventArgs e)
		{
			// While adding, the buttons are limited to Add, Commit and Cancel until the edit ends.
			this.UserDataForm.CommandButtonsVisibility =
				DataFormCommandButtonsVisibility.Add |
				DataFormCommandButtonsVisibility.Commit |
				DataFormCommandButtonsVisibility.Cancel;
		}

		private void OnUserDataFormBeginningEdit(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// While editing, only Edit, Commit and Cancel are shown. OnUserDataFormEditEnded
			// restores the normal set.
			this.UserDataForm.CommandButtonsVisibility =
				DataFormCommandButtonsVisibility.Edit |
				DataFormCommandButtonsVisibility.Commit |
				DataFormCommandButtonsVisibility.Cancel;
		}

		private void OnUserDataFormEditEnded(object sender, DataFormEditEndedEventArgs e)
		{
			SetCommandButtonsVisibility();
		}

		private void OnUserDataFormDeletingItem(object sender, CancelEventArgs e)
		{
			// The form's built-in delete is always cancelled. Deletion happens only if Yes is
			// chosen in the dialog.
			e.Cancel = true;

			ConfirmDialog dialog = new ConfirmDialog(
				UserAccountStrings.UserDeleteDialogHeader,
				string.Format(UserAccountStrings.UserDeleteDialogMessage, this.ViewModel.UserListModel.SelectedUser.Name)
			);
			dialog.Closed += OnDeleteConfDialogClosed;
			dialog.Show(this.LayoutRoot);
		}

		private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
		{
			if (e.Option == ConfirmDialogOption.Yes)
			{
				this.ViewModel.DeleteUser();
			}
		}

		private void OnUserDataFormEditEnding(object sender, DataFormEditEndingEventArgs e)
		{
			// New users must pass TryValidatePasswords, and edited users must pass
			// TryValidateNewPasswords. If any check fails, the commit is cancelled and the form
			// stays in edit mode.
			if (this.UserDataForm.Mode == DataFormMode.AddNew && e.EditAction == DataFormEditAction.Commit)
			{
				UserModel user = (UserModel)this.UserDataForm.CurrentItem;
				if (ValidationUtil.IsValid(user) &&
					this.UserDataForm.IsItemValid &&
					user.TryValidatePasswords())
				{
					this.ViewModel.AddUser();
				}
				else
				{
					e.Cancel = true;
				}
			}
			else if (this.UserDataForm.Mode == DataFormMode.Edit && e.EditAction == DataFormEditAction.Commit)
			{
				UserModel user = (UserModel)this.UserDataForm.CurrentItem;
				if (ValidationUtil.IsValid(user) &&
					this.UserDataForm.IsItemValid &&
					user.TryValidateNewPasswords())
				{
					this.ViewModel.UpdateUser();
				}
				else
				{
					e.Cancel = true;
				}
			}
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			ValidationUtil.Validate((TextBox)sender);
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			ValidationUtil.Validate((PasswordBox)sender);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Queued on the dispatcher to run after this handler returns. It selects the first row
			// only when nothing is selected and the grid has rows.
			this.Dispatcher.BeginInvoke(() =>
			{
				if (this.UserGrid.SelectionSettings.SelectedRows.Count == 0 && this.UserGrid.Rows.Count > 0)
				{
					this.UserGrid.SelectionSettings.SelectedRows.Add(this.UserGrid.Rows[0]);
				}
			});

			// Unsubscribing makes the automatic first-row selection happen only on the first load.
			this.Loaded -= OnLoaded;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			// Any edit still open is cancelled when the panel leaves the tree.
			this.UserDataForm.CancelEdit();
		}
	}
}
