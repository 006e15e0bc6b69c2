/*
 * List model for the user account tool's groups: it converts server DSGroup records into
 * GroupModel items and tracks which group is selected, raising PropertyChanged so bound views
 * refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
    /// <summary>
    /// グループリストＭＯＤＥＬ
    /// </summary>
    public class GroupListModel : INotifyPropertyChanged
    {
        private GroupModel selectedGroup;
        private List<GroupModel> groups = new List<GroupModel>();

        /// <summary>
        /// Property が変更されたときに発生します。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// サーバからのMODELに変換して保存する
        /// </summary>
        /// <param name="dsGroups">サーバのモデル</param>
        /// <param name="allUsers">ユーザID一覧</param>
        public void SetGroups(DSGroup[] dsGroups, string[] allUsers)
        {
            List<GroupModel> list = new List<GroupModel>();

            // Each group is converted with the full user ID list; a null dsGroups array makes
            // foreach throw NullReferenceException, and an empty array yields an empty list.
            foreach (DSGroup group in dsGroups)
            {
                list.Add(new GroupModel(group, allUsers));
            }

            // The new list replaces the old one in a single assignment, so listeners get one
            // Groups notification; SelectedGroup is left as it was.
            this.Groups = list;
        }

        /// <summary>
        /// グループ一覧を取得/設定する。
        /// </summary>
        public List<GroupModel> Groups
        {
            get
            {
                return this.groups;
            }
            set
            {
                this.groups = value;
                this.NotifyPropertyChanged("Groups");
            }
        }

        /// <summary>
        /// 選択中のグループを 取得/設定する。
        /// </summary>
        public GroupModel SelectedGroup
        {
            get
            {
                return this.selectedGroup;
            }
            set
            {
                this.selectedGroup = value;
                this.NotifyPropertyChanged("SelectedGroup");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // PropertyChanged starts with an empty handler, so no null check is needed.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
