/*
 * Handles group editing with a grid and a data form that share one GroupViewModel. Selecting a
 * grid row sets GroupListModel.SelectedGroup. The data form's command buttons and edit template
 * change with the login user's role, the group name and whether the repository is available. A
 * commit runs AddGroup or UpdateGroup only after both the model and the form validate, and a
 * delete runs only after a confirmation dialog.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class GroupPanel : UserControl
	{
		public GroupPanel()
		{
			InitializeComponent();
		}

		public GroupViewModel ViewModel
		{
			get { return Framework.Util.ControlUtil.CastDataContext<GroupViewModel>( this ); }
		}

		private void SetCommandButtonsVisibilityToNone()
		{
			this.GroupDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.None;
		}

		/// <summary>
		/// Root users get Add, Edit, Commit and Cancel, plus Delete for any group other than
		/// "users" and "root". If the repository is unavailable, root users get no buttons. Group
		/// owners get Edit, Commit and Cancel only, and all other users get none. With no current
		/// item, the buttons stay as they were.
		/// </summary>
		private void SetCommandButtonsVisibility()
		{
			if (this.ViewModel.IsLoginUserRoot)
			{
				GroupModel group = (GroupModel) this.GroupDataForm.CurrentItem;

				if (group == null)
				{
					return;
				}

				if (group.Name == "users" || group.Name == "root")
				{
					if (this.ViewModel.IsRepositoryAvailable)
					{
						this.GroupDataForm.CommandButtonsVisibility =
							DataFormCommandButtonsVisibility.Add |
							DataFormCommandButtonsVisibility.Edit |
							DataFormCommandButtonsVisibility.Commit |
							DataFormCommandButtonsVisibility.Cancel;
					}
					else
					{
						this.SetCommandButtonsVisibilityToNone();
					}
				}
				else
				{
					if (this.ViewModel.IsRepositoryAvailable)
					{
						this.GroupDataForm.CommandButtonsVisibility =
							DataFormCommandButtonsVisibility.Add |
							DataFormCommandButtonsVisibility.Edit |
							DataFormCommandButtonsVisibility.Delete |
							DataFormCommandButtonsVisibility.Commit |
							DataFormCommandButtonsVisibility.Cancel;
					}
					else
					{
						SetCommandButtonsVisibilityToNone();
					}
				}
			}
			else if (this.ViewModel.IsLoginUserOwner)
			{
				this.GroupDataForm.CommandButtonsVisibility =
					DataFormCommandButtonsVisibility.Edit |
					DataFormCommandButtonsVisibility.Commit |
					DataFormCommandButtonsVisibility.Cancel;
			}
			else
			{
				SetCommandButtonsVisibilityToNone();
			}
		}

		private void OnGroupDataFormAddingNewItem( object sender, DataFormAddingNewItemEventArgs e )
		{
			// While a new item is being added, only Add, Commit and Cancel are shown. EditEnded
			// restores the buttons that match the role.
			this.GroupDataForm.CommandButtonsVisibility = DataFormCommandButtonsVisibility.Add | DataFormCommandButtonsVisibility.Commit | DataFormCommandButtonsVisibility.Cancel;
		}

		private void OnGroupDataFormBeginningEdit(object sender, CancelEventArgs e)
		{
			this.GroupDataForm.CommandButtonsVisibility =
				DataFormCommandButtonsVisibility.Edit |
				DataFormCommandButtonsVisibility.Commit |
				DataFormCommandButtonsVisibility.Cancel;

			// Root and owner users get different edit templates. For any other user the template
			// is left unchanged.
			if (this.ViewModel.IsLoginUserRoot)
			{
				this.GroupDataForm.EditTemplate = this.Resources["RootEditTemplate"] as System.Windows.DataTemplate;
			}
			else if (this.ViewModel.IsLoginUserOwner)
			{
				this.GroupDataForm.EditTemplate = this.Resources["OwnerEditTemplate"] as System.Windows.DataTemplate;
			}
		}

		private void OnGroupDataFormEditEnded(object sender, DataFormEditEndedEventArgs e)
		{
			this.SetCommandButtonsVisibility();
		}

		private void OnGroupDataFormCurrentItemChanged(object sender, EventArgs e)
		{
			SetCommandButtonsVisibility();
		}

		private void OnGroupGridSelectedRowsCollectionChanged( object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e )
		{
			// Any pending edit is cancelled before the selection moves, so uncommitted changes do
			// not carry over to the next group.
			this.GroupDataForm.CancelEdit();
			if (e.NewSelectedItems.Count > 0)
			{
				Row row = e.NewSelectedItems[0];
				GroupModel group = (GroupModel) row.Data;
				this.ViewModel.GroupListModel.SelectedGroup = group;
			}
		}

		private void OnGroupDataFormDeletingItem(object sender, CancelEventArgs e)
		{
			// The data form's own delete is always cancelled. The group is actually removed in
			// OnDeleteConfDialogClosed, and only if the user chooses Yes.
			e.Cancel = true;
			ConfirmDialog dialog = new ConfirmDialog(
				UserAccountStrings.GroupDeleteDialogHeader,
				string.Format( UserAccountStrings.GroupDeleteDialogMessage, this.ViewModel.GroupListModel.SelectedGroup.Name )
			);
			dialog.Closed += this.OnDeleteConfDialogClosed;
			dialog.Show( this.LayoutRoot );
		}

		private void OnDeleteConfDialogClosed( object sender, ConfirmDialogResult e )
		{
			if (e.Option == ConfirmDialogOption.Yes)
			{
				this.ViewModel.DeleteGroup();
			}
		}

		private void OnGroupDataFormEditEnding(object sender, DataFormEditEndingEventArgs e)
		{
			// Only commit actions are checked; cancel actions pass through. An invalid item sets
			// e.Cancel, which keeps the form in its current mode so the user can correct the
			// input.
			if (this.GroupDataForm.Mode == DataFormMode.AddNew && e.EditAction == DataFormEditAction.Commit)
			{
				GroupModel item = (GroupModel) this.GroupDataForm.CurrentItem;
				if (ValidationUtil.IsValid( item ) && this.GroupDataForm.IsItemValid)
				{
					this.ViewModel.AddGroup();
				}
				else
				{
					e.Cancel = true;
				}
			}
			else if (this.GroupDataForm.Mode == DataFormMode.Edit && e.EditAction == DataFormEditAction.Commit)
			{
				GroupModel item = (GroupModel) this.GroupDataForm.CurrentItem;
				if (ValidationUtil.IsValid( item ) && this.GroupDataForm.IsItemValid)
				{
					this.ViewModel.UpdateGroup();
				}
				else
				{
					e.Cancel = true;
				}
			}
		}

		private void OnTextChanged( object sender, TextChangedEventArgs e )
		{
			// Validates each text box as the user types, not only when the edit is committed.
			ValidationUtil.Validate( (TextBox) sender );
		}

		private void OnLoaded( object sender, RoutedEventArgs e )
		{
			//grid にすべての行が入り切って、スクロールバーが出なくなるまで時間がかかるので
			//読み込んだ直後はすべての行が表示できておらず、最後に欠けた行が選択されてしまう場合がある。
			//そこで選択行がなくて、グリッドになんらかの行が存在するなら、選択する。
			//この方法だと、グリッドにスクロールバーができたら、先頭の行が選択されるようになる。
			this.Dispatcher.BeginInvoke( () =>
			{
				if (this.GroupGrid.SelectionSettings.SelectedRows.Count == 0 && this.GroupGrid.Rows.Count > 0)
				{
					this.GroupGrid.SelectionSettings.SelectedRows.Add( this.GroupGrid.Rows[0] );
				}
			} );
			// Detached after the first run so later loads do not select the first row again.
			this.Loaded -= this.OnLoaded;
		}

		private void OnUnloaded( object sender, RoutedEventArgs e )
		{
			// Leaving the panel throws away any unfinished edit.
			this.GroupDataForm.CancelEdit();
		}
	}
}
