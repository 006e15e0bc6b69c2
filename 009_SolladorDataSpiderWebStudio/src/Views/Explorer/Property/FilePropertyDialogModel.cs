/*
 * View model behind the file property dialog. It loads the user and group names and then the
 * file's entry through two services, wraps the entry in a FileInfoModel, and works out which
 * fields the login user may edit. Initialize must run first: its nested callbacks set Users and
 * Groups before FileInfo, and the FileInfo setter relies on Groups when it checks the current
 * group. UpdateChanges sends the owner, group and mode, together with per-field flags, to the file
 * system service. It then replaces FileInfo with a model built from the returned entry and raises
 * Updated.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System;
    using System.ComponentModel;
    using Sollador.DataSpider.WebStudio.Models.Auth;
    using Sollador.DataSpider.WebStudio.Models.FileSystem;
    using Sollador.DataSpider.WebStudio.Models.License;
    using Sollador.DataSpider.WebStudio.Services;

    /// <summary>
    /// <see cref="FilePropertyDialog"/>のビューモデルを扱うクラス。
    /// </summary>
    public class FilePropertyDialogModel : INotifyPropertyChanged
    {
        private readonly IFileSystemService fileSystemService;
        private readonly IUserService userService;
        private FileInfoModel fileInfo;
        private string imageUri;
        private string[] users;
        private string[] groups;
        private bool canChangeGroup;
        private bool canChangeMode;
        private bool canUpdate;

        /// <summary>
        /// プロパティ変更時に発生するイベント。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// ファイルに適用する属性情報が更新されたときに発生するイベント。
        /// </summary>
        public event EventHandler Updated = delegate { };

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        public FilePropertyDialogModel()
        {
            // Both services are resolved once, from the global studio context.
            this.fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            this.userService = Studio.StudioContext.GetService<IUserService>();
        }

        /// <summary>
        /// 所有者を変更できる場合は<c>true</c>を取得します。
        /// </summary>
        /// <remarks>
        /// ログインしているユーザーが「root」ユーザかつWebStudioが
        /// RepositoryManagerと接続できている場合のみ<c>true</c>を返します。
        /// </remarks>
        public bool CanChangeOwner
        {
            // Computed on every read and never notified; it depends only on the login user and the
            // repository state, not on the current file.
            get { return this.IsLoginUserRoot && this.IsRepositoryAvailable; }
        }

        /// <summary>
        /// 所有グループを変更できるかどうかを示す値を取得または設定します。
        /// </summary>
        public bool CanChangeGroup
        {
            get { return this.canChangeGroup; }
            set
            {
                this.canChangeGroup = value;
                this.NotifyPropertyChanged("CanChangeGroup");
            }
        }

        /// <summary>
        /// 属性を変更できるかどうかを示す値を取得または設定します。
        /// </summary>
        public bool CanChangeMode
        {
            get { return this.canChangeMode; }
            set
            {
                this.canChangeMode = value;
                this.NotifyPropertyChanged("CanChangeMode");
            }
        }

        /// <summary>
        /// 属性が変更可能かどうかを示す値を取得または設定します。
        /// </summary>
        public bool CanUpdate
        {
            get { return this.canUpdate; }
            set
            {
                this.canUpdate = value;
                this.NotifyPropertyChanged("CanUpdate");
            }
        }

        /// <summary>
        /// ファイルの基本属性を取得または設定します。
        /// </summary>
        public FileInfoModel FileInfo
        {
            get { return this.fileInfo; }
            set
            {
                // Stored before the flags below are computed, because IsLoginUserOwner reads
                // this.FileInfo.Owner.
                this.fileInfo = value;
                // Editing the group or the mode requires the login user to own the file or be
                // root, and also requires the repository to be available.
                this.CanChangeGroup =
                    (this.IsLoginUserOwner || this.IsLoginUserRoot) && this.IsRepositoryAvailable;
                this.CanChangeMode =
                    (this.IsLoginUserOwner || this.IsLoginUserRoot) && this.IsRepositoryAvailable;
                // True when any one of the three fields is editable; UpdateChanges does nothing
                // when this is false.
                this.CanUpdate = this.CanChangeOwner || this.CanChangeGroup || this.CanChangeMode;
                // If the file's group is missing from the offered names, the list is replaced by a
                // one-element array holding just that group, so the list always contains the
                // current value. For example, a non-root user who is outside the file's group sees
                // only that group.
                if (!this.ContainsGroup(this.FileInfo.Group))
                {
                    this.Groups = new string[] {this.FileInfo.Group};
                }
                this.NotifyPropertyChanged("FileInfo");
            }
        }

        /// <summary>
        /// ユーザーの一覧を取得または設定します。
        /// </summary>
        public string[] Users
        {
            get { return this.users; }
            set
            {
                this.users = value;
                this.NotifyPropertyChanged("Users");
            }
        }

        /// <summary>
        /// グループの一覧を取得または設定します。
        /// </summary>
        public string[] Groups
        {
            get { return this.groups; }
            set
            {
                this.groups = value;
                this.NotifyPropertyChanged("Groups");
            }
        }

        /// <summary>
        /// <see cref="FilePropertyDialogModel"/>にコンテキスト情報を初期化します。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="imageUri"></param>
        public void Initialize(string path, string imageUri)
        {
            this.imageUri = imageUri;
            this.userService.GetUserAndGroupNames(
                (users, groups) =>
                {
                    this.Users = users;
                    // Root users are offered every group; other users are offered only the groups
                    // of the login user.
                    this.Groups = this.IsLoginUserRoot ? groups : Studio.StudioContext.LoginUser.Groups;
                    // The entry is requested only after the names arrive, so Groups is already set
                    // when the FileInfo setter calls ContainsGroup.
                    this.fileSystemService.GetEntry(
                        path, entry => this.FileInfo = new FileInfoModel(entry, imageUri));
                });
        }

        /// <summary>
        /// ファイルへの属性の変更を反映させます。
        /// </summary>
        public void UpdateChanges()
        {
            if (this.CanUpdate)
            {
                // Cleared before the request is sent; the callback then replaces FileInfo entirely
                // with a new model built from the returned entry.
                this.FileInfo.HasChanged = false;
                PermissionArgs args = this.CreatePermissionArgs();
                this.fileSystemService.ChangePermissions(
                    args, entry =>
                    {
                        // Reuses the image URI passed to Initialize, so the rebuilt model keeps
                        // the same icon.
                        this.FileInfo = new FileInfoModel(entry, this.imageUri);
                        this.Updated(this, EventArgs.Empty);
                    });
            }
        }

        private bool IsRepositoryAvailable
        {
            get
            {
                // Editing also requires a license package type other than Standalone.
                return Studio.StudioContext.IsRepositoryAvailable
                    && LicenseInfo.Type != LicensePackageType.Standalone;
            }
        }

        private bool IsLoginUserRoot
        {
            get
            {
                DSUser user = Studio.StudioContext.LoginUser;
                return user.IsRoot;
            }
        }

        private bool IsLoginUserOwner
        {
            get
            {
                DSUser user = Studio.StudioContext.LoginUser;
                return user.IsSameUser(this.FileInfo.Owner);
            }
        }

        private PermissionArgs CreatePermissionArgs()
        {
            var builder = PermissionArgs.Create(this.FileInfo.Path);
            // Owner, group and mode are always included, and the Chown, Chgrp and Chmod flags next
            // to them take their values from CanChangeOwner, CanChangeGroup and CanChangeMode.
            builder.Owner(this.FileInfo.Owner).Group(this.FileInfo.Group).Mode(this.FileInfo.Mode);
            builder.Chown(this.CanChangeOwner).Chgrp(this.CanChangeGroup).Chmod(this.CanChangeMode);
            return builder.ToArgs();
        }

        private bool ContainsGroup(string group)
        {
            // Exact, case-sensitive string match over the current Groups array.
            foreach (string g in this.Groups)
            {
                if (g == group) return true;
            }
            return false;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
