/*
 * Holds the user list and the current selection for the user panel, raising PropertyChanged when
 * either is replaced so bound views refresh. SetUsers wraps each DSUser from the service in an
 * Edit-mode UserModel and swaps the new list in with one assignment.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    public class UserListModel : INotifyPropertyChanged 
    {
        private List<UserModel> users = new List<UserModel>();
        private UserModel selectedUser;

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// An empty array gives an empty list; SelectedUser is left unchanged, so it can still
        /// refer to a model from the previous list.
        /// </summary>
        public void SetUsers(DSUser[] dsUsers)
        {
            var userList = new List<UserModel>();
            foreach (var dsUser in dsUsers)
            {
                userList.Add(new UserModel(dsUser));
            }
            Users = userList;
        }

        public List<UserModel> Users
        {
            get { return users; }
            set 
            {
                users = value;
                NotifyPropertyChanged("Users");
            }
        }

        public UserModel SelectedUser
        {
            get { return selectedUser; }
            set 
            {
                selectedUser = value;
                NotifyPropertyChanged("SelectedUser");
            }
        }

        #region NotifyPropertyChanged Member
        
        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
               
        #endregion
    }
}
