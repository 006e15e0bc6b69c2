/*
 * Holds an editable snapshot of one file-system entry for the property dialog and tracks whether
 * its owner, group or permission bits differ from the entry it was built from. The constructor
 * copies display values from the entry's EntryInfo. It then creates one owner, one group and one
 * others permission object from the entry's mode and subscribes to each, so edits inside them
 * reach this model. The Owner and Group setters and every permission change rerun
 * CheckFileInfoChange, which recomputes HasChanged against the original EntryInfo. Mode folds the
 * three permissions back into one numeric mode that can be sent to the file system service.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Sollador.DataSpider.WebStudio.Models.FileSystem;
    using Sollador.DataSpider.Framework.Util;

    /// <summary>
    /// ファイルの基本情報を保持するクラス。
    /// </summary>
    public class FileInfoModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The source entry, never reassigned after construction; its EntryInfo is the baseline
        /// that HasOwnerChanged and HasGroupChanged compare against.
        /// </summary>
        private readonly Entry entry;
        private string imageUri;
        private string name;
        private string path;
        private string parentPath;
        private long? size;
        private DateTime created;
        private DateTime modified;
        private string owner;
        private string group;
        /// <summary>
        /// Starts as an empty list rather than null because the Owner and Group setters run
        /// CheckFileInfoChange during construction, before the real permissions are assigned, and
        /// HasPermissionsChanged iterates this list.
        /// </summary>
        private List<Permission> permissionList = new List<Permission>();
        private bool changed;

        /// <summary>
        /// プロパティ変更時に発生するイベント。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// 初期化を行った<see cref="Entry"/>オブジェクトを取得します。
        /// </summary>
        public Entry Entry
        {
            get { return this.entry; }
        }

        /// <summary>
        /// アイコン画像のURIを取得または設定します。
        /// </summary>
        public string ImageUri
        {
            get { return this.imageUri; }
            set
            {
                this.imageUri = value;
                this.NotifyPropertyChanged("ImageUri");
            }
        }

        /// <summary>
        /// ファイル名を取得または設定します。
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// ファイルの絶対パスを取得または設定します。
        /// </summary>
        public string Path
        {
            get { return this.path; }
            set
            {
                this.path = value;
                this.NotifyPropertyChanged("Path");
            }
        }

        /// <summary>
        /// 親ディレクトリの絶対パスを取得または設定します。
        /// </summary>
        public string ParentPath
        {
            get { return this.parentPath; }
            set
            {
                this.parentPath = value;
                this.NotifyPropertyChanged("ParentPath");
            }
        }

        /// <summary>
        /// ファイルのサイズを取得または設定します。
        /// </summary>
        public long? Size
        {
            get { return this.size; }
            set
            {
                this.size = value;
                this.NotifyPropertyChanged("Size");
            }
        }

        /// <summary>
        /// ファイルが作成されたタイムスタンプを取得または設定します。
        /// </summary>
        public DateTime Created
        {
            get { return this.created; }
            set
            {
                this.created = value;
                this.NotifyPropertyChanged("Created");
            }
        }

        /// <summary>
        /// ファイルが最終更新されたタイムスタンプを取得または設定します。
        /// </summary>
        public DateTime Modified
        {
            get { return this.modified; }
            set
            {
                this.modified = value;
                this.NotifyPropertyChanged("Modified");
            }
        }

        /// <summary>
        /// ファイルの所有者を取得または設定します。
        /// </summary>
        public string Owner
        {
            get { return this.owner; }
            set
            {
                this.owner = value;
                this.NotifyPropertyChanged("Owner");
                this.CheckFileInfoChange();
            }
        }

        /// <summary>
        /// ファイルの所有グループを取得または設定します。
        /// </summary>
        public string Group
        {
            get { return this.group; }
            set
            {
                this.group = value;
                this.NotifyPropertyChanged("Group");
                this.CheckFileInfoChange();
            }
        }

        /// <summary>
        /// ファイルに設定されている各アクセス権を取得または設定します。
        /// </summary>
        public List<Permission> Permissions
        {
            get { return this.permissionList; }
            set
            {
                this.permissionList = value;
                this.NotifyPropertyChanged("Permissions");
            }
        }

        /// <summary>
        /// 各アクセス権のモードの合計を取得します。
        /// </summary>
        public int Mode
        {
            get
            {
                // Adds up each permission's bits. With owner read and write (256 + 128), group
                // read (32) and others read (4), the result is 420, which is octal 644. An empty
                // list yields 0.
                int mode = 0;
                foreach (Permission p in this.Permissions)
                {
                    mode += p.Mode;
                }
                return mode;
            }
        }

        /// <summary>
        /// ファイルの基本情報が変更されているかどうかを示す値を取得または設定します。
        /// </summary>
        public bool HasChanged
        {
            get { return this.changed; }
            set
            {
                this.changed = value;
                this.NotifyPropertyChanged("HasChanged");
            }
        }

        private bool HasOwnerChanged
        {
            // String inequality here is ordinal, so a value that differs only in case counts as
            // changed, while null on both sides counts as unchanged.
            get { return this.Owner != this.entry.EntryInfo.Owner; }
        }

        private bool HasGroupChanged
        {
            get { return this.Group != this.entry.EntryInfo.Group; }
        }

        private bool HasPermissionsChanged
        {
            get
            {
                // Returns true as soon as any one permission differs from its own initial bits; a
                // permission that was toggled and then toggled back reports no change.
                foreach (Permission p in this.Permissions)
                {
                    if (p.HasChanged) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// アクセス権が変更された場合のイベント ハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPermissionChanged(object sender, PropertyChangedEventArgs e)
        {
            this.CheckFileInfoChange();
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CheckFileInfoChange()
        {
            // HasChanged is recomputed from scratch rather than only ever set to true, so
            // reverting every edit clears it again.
            if (this.HasOwnerChanged || this.HasGroupChanged || this.HasPermissionsChanged)
            {
                this.HasChanged = true;
            }
            else
            {
                this.HasChanged = false;
            }
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="imageUri">アイコン画像のURI</param>
        public FileInfoModel(Entry entry, string imageUri)
        {
            // Must be assigned before the Owner and Group setters below run, because they call
            // CheckFileInfoChange, which reads this.entry.EntryInfo.
            this.entry = entry;
            // A null or empty URI falls back to a built-in icon, chosen by whether the entry is a
            // Directory.
            if (string.IsNullOrEmpty(imageUri))
            {
                imageUri = entry is Directory
                    ? "/WebStudio.Studio;component/Images/Directory.png" : "/WebStudio.Studio;component/Images/File.png";
            }
            this.ImageUri = imageUri;
            this.Name = entry.Name;
            this.Path = entry.EntryInfo.Path;
            this.ParentPath = new FilePath(entry.EntryInfo.Path).ParentAbsolutePath;
            this.Size = entry.EntryInfo.Size;
            this.Created = DateTimeUtil.FromJavaTime(entry.EntryInfo.Created);
            this.Modified = DateTimeUtil.FromJavaTime(entry.EntryInfo.Modified);
            // Assigning the entry's own owner and group makes CheckFileInfoChange compute false,
            // so a freshly built model starts with HasChanged false.
            this.Owner = entry.EntryInfo.Owner;
            this.Group = entry.EntryInfo.Group;
            // The same mode value feeds all three permission objects, and each one extracts only
            // its own read, write and execute bits.
            int mode = entry.EntryInfo.Mode;
            List<Permission> list = new List<Permission>();
            OwnerPermission userPermission = new OwnerPermission(mode);
            // This subscription lets an edit to a permission flag raise OnPermissionChanged and so
            // update HasChanged.
            userPermission.PropertyChanged += this.OnPermissionChanged;
            list.Add(userPermission);
            GroupPermission groupPermission = new GroupPermission(mode);
            groupPermission.PropertyChanged += this.OnPermissionChanged;
            list.Add(groupPermission);
            OthersPermission othersPermission = new OthersPermission(mode);
            othersPermission.PropertyChanged += this.OnPermissionChanged;
            list.Add(othersPermission);
            // The Permissions setter only raises a notification and does not re-check for changes;
            // HasChanged stays false because every new permission starts equal to its initial
            // bits.
            this.Permissions = list;
        }
    }
}
