/*
 * Drives the user panel: it owns a UserListModel, loads it from IUserService and sends add, update
 * and delete requests for the selected user. Each request's completion callback reloads the list
 * and raises Updated so other parts of the tool can react. CreateUserArgs turns the selected
 * UserModel into service arguments, choosing the password by edit mode and converting permissions
 * back into a umask.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    public class UserViewModel : StudioBaseViewModel
    {
        private readonly UserListModel userListModel;
        private readonly IUserService userService;

        /// <summary>
        /// Starts with an empty handler so NotifyUpdated can raise it without checking for null.
        /// </summary>
        public event EventHandler<EventArgs> Updated = (sender, e) => { };

        public UserViewModel(StudioContext context) : base(context)
        {
            userListModel = new UserListModel();
            userService = StudioContext.GetService<IUserService>();
            // The list starts loading as soon as the view model is built.
            RefreshUserListModel();
        }

        public UserListModel UserListModel
        {
            get { return userListModel; }
        }

        public bool IsLoginUserRoot
        {
            get { return StudioContext.LoginUser.IsRoot; }
        }

        public bool IsRepositoryAvailable
        {
            get { return StudioContext.IsRepositoryAvailable; }
        }

        public void AddUser()
        {
            // Sends the selected Add-mode model; the list is reloaded only when the service
            // reports success through the callback.
            userService.AddUser(CreateUserArgs(),
                (dsUser) =>
                {
                    RefreshUserListModel();
                    NotifyUpdated();
                });
        }

        public void UpdateUser()
        {
            userService.UpdateUser(CreateUserArgs(),
                (DSUser dsUser) =>
                {
                    RefreshUserListModel();
                    NotifyUpdated();
                });
        }

        public void DeleteUser()
        {
            // SelectedUser must be set, since only its name is passed to the service.
            userService.DeleteUser(userListModel.SelectedUser.Name,
                () => 
                {
                    RefreshUserListModel();
                    NotifyUpdated();
                });
        }

        public void Refresh()
        {
            RefreshUserListModel();
        }

        private void RefreshUserListModel()
        {
            userService.GetUsers(
                (dsUsers) =>
                {
                    userListModel.SetUsers(dsUsers);
                });
        }

        private void NotifyUpdated()
        {
            this.Updated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uses the current selection; an Edit-mode user whose new password was never typed sends a
        /// null Password, while an Add-mode user sends the Password field.
        /// </summary>
        private UserArgs CreateUserArgs()
        {
            var model = userListModel.SelectedUser;
            return new UserArgs()
            {
                Name = model.Name,
                Password = (model.EditMode == EditMode.Edit ? model.NewPassword : model.Password),
                PrimaryGroup = model.PrimaryGroup,
                Umask = Umask.ToUmask(model.Mode),
                Description = model.Description,
            };
        }
    }
}
