/*
 * Supplies the group list and group actions for the account tool. The constructor loads the list
 * by asking the user service for every user name, then for the groups, and passes both to
 * GroupListModel.SetGroups. Add, update and delete act on the group selected in GroupListModel.
 * Each sends it to the user service, and in the completion callback reloads the list and raises
 * Updated so other panels can react. A group must be selected before these actions run, because
 * they read SelectedGroup.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public class GroupViewModel : StudioBaseViewModel
	{
		private readonly GroupListModel groupListModel;
		private readonly IUserService userService;

		/// <summary>
		/// Starts with an empty handler, so NotifyUpdated can invoke it without a null check even
		/// when nothing has subscribed.
		/// </summary>
		public event System.EventHandler<System.EventArgs> Updated = (sender, e) => {  };

		public GroupViewModel(StudioContext studioContext)
			: base(studioContext)
		{
			this.userService = studioContext.GetService<IUserService>();

			this.groupListModel = new GroupListModel();

			// The list is filled inside the service callbacks, so the panel gets its data without
			// a separate Refresh call.
			RefreshGroupListModel();
		}

		public GroupListModel GroupListModel
		{
			get { return this.groupListModel; }
		}

		public bool IsLoginUserRoot
		{
			get { return this.StudioContext.LoginUser.IsRoot; }
		}

		public bool IsLoginUserOwner
		{
			get
			{
				// With no selection the user is treated as not an owner, so owner-only actions
				// stay off.
				if (this.groupListModel.SelectedGroup == null)
				{
					return false;
				}
				return this.groupListModel.SelectedGroup.IsOwner(this.StudioContext.LoginUser.Name);
			}
		}

		public bool IsRepositoryAvailable
		{
			get { return this.StudioContext.IsRepositoryAvailable; }
		}

		public void AddGroup()
		{
			this.userService.AddGroup(CreateUserArgs(), dsGroup =>
			{
				// Reload and notify only inside the callback, so the refreshed list reflects the
				// change the service made.
				RefreshGroupListModel();
				NotifyUpdated();
			});
		}

		public void UpdateGroup()
		{
			this.userService.UpdateGroup(CreateUserArgs(), dsGroup =>
			{
				RefreshGroupListModel();
				NotifyUpdated();
			});
		}

		public void DeleteGroup()
		{
			// Only the group name is sent, and the callback receives no group object.
			this.userService.DeleteGroup(this.groupListModel.SelectedGroup.Name, () =>
			{
				RefreshGroupListModel();
				NotifyUpdated();
			});
		}

		public void Refresh()
		{
			RefreshGroupListModel();
		}

		private void RefreshGroupListModel()
		{
			// Nested so that the group fetch starts only after the user names arrive, since
			// SetGroups needs both lists.
			this.userService.GetUserNames(allUsers =>
			{
				this.userService.GetGroups(dsGroups =>
				{
					this.groupListModel.SetGroups(dsGroups, allUsers);
				});
			});
		}

		/// <summary>
		/// Builds the arguments from the selected group. For members a (owner) and b, Users is [a,
		/// b] and Owners is [a].
		/// </summary>
		private GroupArgs CreateUserArgs()
		{
			GroupModel group = this.groupListModel.SelectedGroup;

			return new GroupArgs()
			{
				Name = group.Name,
				Description = group.Description,
				Users = GetUserNames(group),
				Owners = GetOwnerNames(group)
			};
		}

		private void NotifyUpdated()
		{
			this.Updated(this, System.EventArgs.Empty);
		}

		private static string[] GetUserNames(GroupModel group)
		{
			if (group.Users != null)
			{
				System.Collections.Generic.List<string> users = new System.Collections.Generic.List<string>();
				foreach (GroupModel.GroupUser user in group.Users)
				{
					users.Add(user.Name);
				}
				return users.ToArray();
			}
			// A null Users collection yields null, not an empty array. An empty collection yields
			// an empty array.
			return null;
		}

		private static string[] GetOwnerNames(GroupModel group)
		{
			if (group.Users != null)
			{
				System.Collections.Generic.List<string> owners = new System.Collections.Generic.List<string>();
				foreach (GroupModel.GroupUser user in group.Users)
				{
					if (user.IsOwner)
					{
						owners.Add(user.Name);
					}
				}
				return owners.ToArray();
			}
			// As in GetUserNames, null Users gives null, and a group with no owners gives an empty
			// array.
			return null;
		}
	}
}
