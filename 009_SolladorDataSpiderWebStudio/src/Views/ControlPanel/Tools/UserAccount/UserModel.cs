/*
 * Backs one user in the account editor, either a new user (Add mode) or an existing DSUser (Edit
 * mode). Add mode fetches the existing user and group names from IUserService, defaults the
 * primary group to the first group and sets the permissions from the default umask. Edit mode
 * copies the user's fields and turns its umask into three Permission entries. Setters validate
 * through data annotations, pair-check passwords and raise PropertyChanged for bound views. Mode
 * adds the entries back into one number, which UserViewModel turns into a umask. BeginEdit
 * snapshots the original user and CancelEdit restores the editable fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    public class UserModel : IEditableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only in Add mode, where it supplies the existing names.
        /// </summary>
        private readonly IUserService userService;
        private readonly DSUser dsUser;
        private readonly EditMode editMode;

        /// <summary>
        /// Snapshot rebuilt from dsUser by BeginEdit and read by CancelEdit; null outside an edit.
        /// </summary>
        private UserModel cache;

        private string name;
        /// <summary>
        /// Existing user names, filled by the Add-mode callback and used only by the Name setter's
        /// duplicate check.
        /// </summary>
        private List<string> userNames;
        private string primaryGroup;
        private string[] groups;
        private string groupsDisplayString;
        private string description;
        private List<Permission> permissions;
        private string password;
        private string passwordConfirm;
        private string newPassword;
        private string newPasswordConfirm;

        /// <summary>
        /// The Edit-mode constructor writes this same value into Password and PasswordConfirm, so
        /// both satisfy Required and match; an edit sends NewPassword to the service instead.
        /// </summary>
        private static readonly string dummyPassword = "xxxxx";

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public UserModel()
        {
            editMode = EditMode.Add;
            userService = Studio.StudioContext.GetService<IUserService>();
            userService.GetUserAndGroupNames(
                (users, groups) =>
                {
                    // Everything here runs when the service answers; groups[0] expects at least
                    // one group, and an empty array throws IndexOutOfRangeException.
                    userNames = new List<string>(users);
                    Groups = groups;
                    PrimaryGroup = groups[0];
                    SetPermissions(Umask.ToFileMode(Umask.DefaultMode));
                });
        }

        public UserModel(DSUser dsUser)
        {
            // Edit mode is set before Name is assigned so the duplicate check, which needs
            // userNames, is skipped.
            editMode = EditMode.Edit;
            this.dsUser = dsUser;
            Name = dsUser.Name;
            Groups = dsUser.Groups;
            Description = dsUser.Description;
            PrimaryGroup = dsUser.PrimaryGroup;
            // The stored umask is converted to a file mode before it is handed to the three
            // permission entries.
            SetPermissions(Umask.ToFileMode(dsUser.Umask.Mode));
            // The fields are written directly, so neither the Required check nor the password pair
            // check runs here.
            password = dummyPassword;
            passwordConfirm = dummyPassword;
        }

        /// <summary>
        /// Each entry receives the same full mode value; replacing the whole list raises a single
        /// Permissions notification.
        /// </summary>
        public void SetPermissions(int mode)
        {
            var permissions = new List<Permission>();
            permissions.Add(new OwnerPermission(mode));
            permissions.Add(new GroupPermission(mode));
            permissions.Add(new OthersPermission(mode));
            Permissions = permissions;
        }

        public EditMode EditMode
        {
            get { return editMode; }
        }

        public static string ImageUri
        {
            get { return @"/WebStudio.Studio;component/Images/ControlPanel/UserAccount/User_small.png"; }
        }
        
        public int Mode
        {
            get
            {
                // Adds up the Mode of every entry in Permissions, which for a list built by
                // SetPermissions means the owner, group and others values together; Permissions
                // must already be set, which in Add mode happens only after the service callback.
                int mode = 0;
                foreach (var permission in Permissions)
                {
                    mode += permission.Mode;
                }
                return mode;
            }
        }

        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "UserNameRequiredErrorMessage")]
        [Display(
            Name = "UserName",
            Description = "UserNameDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string Name
        {
            get { return name; }
            set
            {
                // An empty name fails the Required rule before the duplicate check; in Add mode
                // userNames must already be loaded, and a duplicate throws without changing the
                // name.
                ValidationUtil.ValidateProperty(this, value, "Name");
                if (editMode == EditMode.Add && userNames.Contains(value))
                {
                    throw new ValidationException(UserAccountStrings.DuplicateUserErrorMessage);
                }
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "PrimaryGroupRequiredErrorMessage")]
        [Display(
            Name = "PrimaryGroup",
            Description = "PrimaryGroupDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string PrimaryGroup
        {
            get { return primaryGroup; }
            set
            {
                primaryGroup = value;
                NotifyPropertyChanged("PrimaryGroup");
            }
        }

        public string[] Groups
        {
            get { return groups; }
            set 
            {
                groups = value;
                NotifyPropertyChanged("Groups");
                // The display string is rebuilt from the new array with ", " between entries.
                GroupsDisplayString = EnumerableConverter.Concat(groups, ", ");
            }
        }

        public string GroupsDisplayString
        {
            get { return groupsDisplayString; }
            set 
            {
                groupsDisplayString = value;
                NotifyPropertyChanged("GroupsDisplayString");
            }
        }

        [Display(
            Name = "UserDescription",
            Description = "UserDescriptionDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [Display(
            Name = "Permissions",
            Description = "PermissionsDescription",
            ResourceType = typeof(UserAccountStrings))]
        public List<Permission> Permissions
        {
            get { return permissions; }
            set
            {
                permissions = value;
                NotifyPropertyChanged("Permissions");
            }
        }

        [Display(
            Name = "Password", 
            Description = "PasswordDescription", 
            ResourceType = typeof(UserAccountStrings))]
        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "PasswordRequiredErrorMessage")]
        public string Password
        {
            get { return password; }
            set
            {
                // A failed Required check throws before the field changes.
                ValidationUtil.ValidateProperty(this, value, "Password");
                password = value;
                NotifyPropertyChanged("Password");
            }
        }

        [Required(
            ErrorMessageResourceType = typeof(UserAccountStrings),
            ErrorMessageResourceName = "PasswordConfirmRequiredErrorMessage")]
        [Display(
            Name = "PasswordConfirm",
            Description = "PasswordConfirmDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string PasswordConfirm
        {
            get { return passwordConfirm; }
            set 
            {
                ValidationUtil.ValidateProperty(this, value, "PasswordConfirm");
                passwordConfirm = value;
                NotifyPropertyChanged("PasswordConfirm");
                // The pair check runs after the new value is stored and announced, so whatever it
                // does on a mismatch happens with the new confirmation already in place.
                PasswordValidator.ValidatePasswords(Password, PasswordConfirm);
            }
        }

        /// <summary>
        /// No Required rule applies, so this may stay null; in Edit mode it is the password sent to
        /// the service.
        /// </summary>
        [Display(
            Name = "NewPassword",
            Description = "NewPasswordDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string NewPassword
        {
            get { return newPassword; }
            set 
            { 
                newPassword = value;
                NotifyPropertyChanged("NewPassword");
            }
        }

        [Display(
            Name = "NewPasswordConfirm",
            Description = "PasswordConfirmDescription",
            ResourceType = typeof(UserAccountStrings))]
        public string NewPasswordConfirm
        {
            get { return newPasswordConfirm; }
            set 
            {
                newPasswordConfirm = value;
                NotifyPropertyChanged("NewPasswordConfirm");
                // Checks the new password pair each time the confirmation is set, including when
                // CancelEdit clears both to null.
                PasswordValidator.ValidatePasswords(NewPassword, NewPasswordConfirm);
            }
        }

        /// <summary>
        /// Lets a caller test the pair as a boolean before submitting.
        /// </summary>
        public bool TryValidatePasswords()
        {
            return PasswordValidator.TryValidatePasswords(Password, PasswordConfirm);
        }

        public bool TryValidateNewPasswords()
        {
            return PasswordValidator.TryValidatePasswords(NewPassword, NewPasswordConfirm);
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
                // The snapshot comes from the original DSUser, so cancelling discards every edit
                // made since the model was created.
                cache = new UserModel(dsUser);
            }
        }

        public void CancelEdit()
        {
            if (editMode == EditMode.Edit)
            {
                // Requires BeginEdit first in Edit mode; PrimaryGroup, Description and Permissions
                // are restored, while Name and Groups are not.
                PrimaryGroup = cache.PrimaryGroup;
                Description = cache.Description;
                Permissions = cache.Permissions;
                // Both new-password fields are cleared so a cancelled change is not sent later.
                NewPassword = null;
                NewPasswordConfirm = null;
                cache = null;
            }
        }

        public void EndEdit()
        {
            cache = null;
        }

        #endregion
    }
}
