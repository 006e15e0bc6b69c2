/*
 * Backs one row of the group editor in the user-account control panel. It runs in Add mode for a
 * new, empty group or in Edit mode for an existing DSGroup. An Edit-mode instance copies name,
 * description and owners from the group. It splits all known users into members (Users, each
 * flagged as owner or not) and non-members (Others), and keeps a comma-joined member string in
 * step with Users. Setters validate through data annotations and raise PropertyChanged so bound
 * views refresh. Through IEditableObject, BeginEdit rebuilds a snapshot from the original group
 * and CancelEdit copies it back, while nested GroupUser rows ask the parent about ownership when
 * deciding what the logged-in user may remove or change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    public class GroupModel : INotifyPropertyChanged, IEditableObject
    {
        /// <summary>
        /// Set only by the Edit-mode constructor together with allUsers; BeginEdit rebuilds its
        /// snapshot from these two, so both stay null in Add mode.
        /// </summary>
        private readonly DSGroup dsGroup;
        private readonly string[] allUsers;
        private readonly EditMode editMode;

        /// <summary>
        /// Snapshot taken by BeginEdit and read by CancelEdit; null outside an edit.
        /// </summary>
        private GroupModel cache;

        private string name;
        private string description;
        private ObservableCollection<GroupUser> users;
        private string usersDisplayString;
        private ObservableCollection<string> others;
        /// <summary>
        /// Filled by the service callback in the Add-mode constructor and read only by the Name
        /// setter's duplicate check, which runs only in Add mode.
        /// </summary>
        private IList<string> groupNames;
        /// <summary>
        /// Read-only copy of the group's owners, set only in Edit mode; CreateGroupUsers and
        /// IsOwner both read it.
        /// </summary>
        private IList<string> ownerList;
        private bool hasChanges;

        /// <summary>
        /// Starts with an empty handler so NotifyPropertyChanged can invoke it without checking for
        /// null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public GroupModel()
        {
            editMode = EditMode.Add;
            var userService = Studio.StudioContext.GetService<IUserService>();
            // The group names arrive through this callback; they are needed before a Name is set
            // in Add mode.
            userService.GetGroupNames(
                groups =>
                    {
                        groupNames = new List<string>(groups);
                    });
        }

        public GroupModel(DSGroup dsGroup, string[] allUsers)
        {
            // Edit mode is set before Name is assigned, so the Name setter skips the duplicate
            // check and never touches groupNames, which is null here.
            this.editMode = EditMode.Edit;
            this.dsGroup = dsGroup;
            this.allUsers = allUsers;

            Name = dsGroup.Name;
            Description = dsGroup.Description;
            // ownerList must be filled before CreateGroupUsers runs, because each member's IsOwner
            // flag is looked up in it.
            ownerList = new ReadOnlyCollection<string>(new List<string>(dsGroup.Owners));
            Users = CreateGroupUsers(dsGroup.Users);
            Others = CreateOthers(dsGroup.Users);
        }

        public static string ImageUri
        {
            get { return @"/WebStudio.Studio;component/Images/ControlPanel/UserAccount/Group_small.png"; }
        }

        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "GroupNameRequiredErrorMessage")]
        [Display(
            Name = "GroupName",
            Description = "GroupNameDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string Name
        {
            get { return name; }
            set
            {
                // Annotation rules run first, so an empty name fails with the Required message
                // before the duplicate check; either failure throws and leaves the old name
                // unchanged.
                ValidationUtil.ValidateProperty(this, value, "Name");
                if (editMode == EditMode.Add && groupNames.Contains(value))
                {
                    throw new ValidationException(UserAccountStrings.DuplicateGroupNameErrorMessage);
                }
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "GroupDescriptionRequiredErrorMessage")]
        [Display(
            Name = "GroupDescription",
            Description = "GroupDescriptionDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string Description
        {
            get { return description; }
            set 
            {
                ValidationUtil.ValidateProperty(this, value, "Description");
                description = value; 
                NotifyPropertyChanged("Description");
            }
        }

        public ObservableCollection<GroupUser> Users
        {
            get { return users; }
            set
            {
                users = value;
                NotifyPropertyChanged("Users");
                // The display string is rebuilt only when a new collection is assigned; adding or
                // removing items in the existing collection does not refresh it.
                UsersDisplayString = EnumerableConverter.Concat(users, ", ");
            }
        }

        public string UsersDisplayString
        {
            get { return usersDisplayString; }
            set
            {
                usersDisplayString = value;
                NotifyPropertyChanged("UsersDisplayString");
            }
        }

        public ObservableCollection<string> Others
        {
            get { return others; }
            set 
            {
                others = value;
                NotifyPropertyChanged("Others");
            }
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            set 
            {
                hasChanges = value;
                NotifyPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Ownership is known only in Edit mode, where ownerList is filled; any other mode throws
        /// InvalidOperationException.
        /// </summary>
        public bool IsOwner(string userName)
        {
            if (editMode != EditMode.Edit)
            {
                throw new InvalidOperationException(string.Format("Invalid EditMode: [{0}]", editMode));
            }
            return ownerList.Contains(userName);
        }

        private ObservableCollection<GroupUser> CreateGroupUsers(string[] users)
        {
            var groupUesrs = new ObservableCollection<GroupUser>();
            foreach (var user in users)
            {
                // Each row keeps a reference to this model so its IsRemovable check can call
                // IsOwner.
                groupUesrs.Add(new GroupUser(this)
                {
                    Name = user,
                    IsOwner = ownerList.Contains(user)
                });
            }
            return groupUesrs;
        }

        /// <summary>
        /// Returns every known user who is not a member, in allUsers order; for example allUsers
        /// {a, b, c} with members {b} gives {a, c}.
        /// </summary>
        private ObservableCollection<string> CreateOthers(string[] users)
        {
            var others = new List<string>(allUsers);
            foreach (var user in users)
            {
                // List.Remove drops only the first match and ignores members that are missing from
                // allUsers.
                others.Remove(user);
            }

            var collection = new ObservableCollection<string>();
            foreach (var username in others)
            {
                collection.Add(username);
            }
            return collection;
        }

        #region NotifyPropertyChanged Member

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IEditableObject Member

        public void BeginEdit()
        {
            if (editMode == EditMode.Edit)
            {
                // The snapshot is rebuilt from the original group, not from the current edited
                // values.
                cache = new GroupModel(dsGroup, allUsers);
                // The field is set directly, so no HasChanges notification is raised.
                hasChanges = false;
            }
        }

        public void CancelEdit()
        {
            // Requires BeginEdit to have run first in Edit mode; only Description, Users and
            // Others are restored, and Name is left as it is.
            if (editMode == EditMode.Edit)
            {
                Description = cache.Description;
                Users = cache.Users;
                Others = cache.Others;
                hasChanges = false;
                cache = null;
            }
        }

        public void EndEdit()
        {
            hasChanges = false;
            cache = null;
        }

        #endregion

        /// <summary>
        /// One member row; its flags decide whether the logged-in user may remove the member or
        /// change it.
        /// </summary>
        public class GroupUser
        {
            private readonly GroupModel group;

            public GroupUser(GroupModel group)
            {
                this.group = group;
            }

            public string Name { get; set; }
            public bool IsOwner { get; set; }
            public bool IsRemovable
            {
                get
                {
                    var loginUser = Studio.StudioContext.LoginUser;
                    // A root login may remove anyone except the user named root; any other login
                    // must own the group, and may then remove only members who are neither root
                    // nor owners.
                    if (loginUser.IsRoot)
                    {
                        return Name != "root";
                    }
                    return group.IsOwner(loginUser.Name) && Name != "root" && !IsOwner;
                }
            }
            public bool IsChangeable
            {
                get
                {
                    var loginUser = Studio.StudioContext.LoginUser;
                    // Only a root login may change a member, and never the user named root.
                    return loginUser.IsRoot && Name != "root";
                }
            }
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
