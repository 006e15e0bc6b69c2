/*
 * Models the read, write and execute flags for one class of user on a file, one row of a
 * Unix-style permission grid. The base class records the flags passed to Init as a baseline and
 * reports HasChanged when the current flags differ from it. Each setter raises PropertyChanged,
 * which FileInfoModel listens to. The owner, group and others subclasses decode their bits from a
 * full mode value in their constructors and turn the current flags back into their share of the
 * mode, so adding the three Mode values gives the whole mode.
 */
namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System;
    using System.ComponentModel;
    using Sollador.DataSpider.WebStudio.Models.FileSystem;
    using Sollador.DataSpider.WebStudio.Resources.Explorer.Property;

    /// <summary>
    /// <see cref="Entry"/>に対するアクセス権を扱う基底クラス。
    /// </summary>
    public abstract class Permission : INotifyPropertyChanged
    {
        /// <summary>
        /// Guards Init so that the baseline can be set exactly once per object.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Baseline flags captured at construction; HasChanged compares the current flags against
        /// these.
        /// </summary>
        private bool initialRead;
        private bool initialWrite;
        private bool initialExecute;
        private bool read;
        private bool write;
        private bool execute;

        /// <summary>
        /// プロパティ変更時に発生するイベント。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// アクセス権のモードの合計値を取得します。
        /// </summary>
        public abstract int Mode { get; }

        /// <summary>
        /// アクセス権が設定されるユーザーを示す文字列を取得します。
        /// </summary>
        public abstract string Grantee { get; }

        /// <summary>
        /// 各アクセス権のモードを初期化します。
        /// </summary>
        /// <param name="read">読み取り権限のモード</param>
        /// <param name="write">書き込み権限のモード</param>
        /// <param name="execute">実行権限のモード</param>
        protected void Init(bool read, bool write, bool execute)
        {
            // A second call throws instead of overwriting the baseline, which would otherwise hide
            // earlier edits from HasChanged.
            if (!this.initialized)
            {
                this.initialRead = read;
                this.initialWrite = write;
                this.initialExecute = execute;
                this.read = read;
                this.write = write;
                this.execute = execute;
                this.initialized = true;
            }
            else
            {
                throw new InvalidOperationException("Already initialized.");
            }
        }

        /// <summary>
        /// 読み取り権限の有無を示す値を取得または設定します。
        /// </summary>
        public bool CanRead
        {
            get { return this.read; }
            set
            {
                // The notification fires even when the value is unchanged; FileInfoModel's handler
                // recomputes HasChanged from scratch, so repeated notifications leave its result
                // the same.
                this.read = value;
                this.NotifyPropertyChanged("CanRead");
            }
        }

        /// <summary>
        /// 書き込み権限の有無を示す値を取得または設定します。
        /// </summary>
        public bool CanWrite
        {
            get { return this.write; }
            set
            {
                this.write = value;
                this.NotifyPropertyChanged("CanWrite");
            }
        }

        /// <summary>
        /// 実行権限の有無を示す値を取得または設定します。
        /// </summary>
        public bool CanExecute
        {
            get { return this.execute; }
            set
            {
                this.execute = value;
                this.NotifyPropertyChanged("CanExecute");
            }
        }

        /// <summary>
        /// 読み取り、書き込み、実行権限のいずれかが変更されているかどうかを示す値を取得します。
        /// </summary>
        public bool HasChanged
        {
            get
            {
                // Turning a flag off and back on restores equality with the baseline, so
                // HasChanged returns to false.
                return this.read != this.initialRead
                    || this.write != this.initialWrite
                    || this.execute != this.initialExecute;
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// ユーザー（所有者）に対するアクセス権。
    /// </summary>
    public class OwnerPermission : Permission
    {
        /// <summary>
        /// 各アクセス権のモードの合計値を取得します。
        /// </summary>
        public override int Mode
        {
            get
            {
                int mode = 0;
                // The octal strings give the owner bits 256, 128 and 64, so read plus execute
                // yields 320, which is octal 0500.
                if (this.CanRead) mode += Convert.ToInt32("0400", 8);
                if (this.CanWrite) mode += Convert.ToInt32("0200", 8);
                if (this.CanExecute) mode += Convert.ToInt32("0100", 8);
                return mode;
            }
        }

        /// <summary>
        /// アクセス権が設定される文字列「ユーザー」を取得します。
        /// </summary>
        public override string Grantee
        {
            get { return FilePropertyStrings.OwnerLabel; }
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="mode">アクセス権のモード</param>
        public OwnerPermission(int mode)
        {
            // Init is called from the constructor, so the baseline equals the flags decoded from
            // the mode passed in.
            this.Init(
                read: FilePermission.UserCanRead(mode),
                write: FilePermission.UserCanWrite(mode),
                execute: FilePermission.UserCanExecute(mode));
        }
    }

    /// <summary>
    /// グループに対するアクセス権。
    /// </summary>
    public class GroupPermission : Permission
    {
        /// <summary>
        /// 各アクセス権のモードの合計値を取得します。
        /// </summary>
        public override int Mode
        {
            get
            {
                int mode = 0;
                // The group bits are 32, 16 and 8, so read plus write gives 48, which is octal
                // 060.
                if (this.CanRead) mode += Convert.ToInt32("040", 8);
                if (this.CanWrite) mode += Convert.ToInt32("020", 8);
                if (this.CanExecute) mode += Convert.ToInt32("010", 8);
                return mode;
            }
        }

        /// <summary>
        /// アクセス権が設定される文字列「グループ」を取得します。
        /// </summary>
        public override string Grantee
        {
            get { return FilePropertyStrings.GroupLabel; }
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="mode">アクセス権のモード</param>
        public GroupPermission(int mode)
        {
            // Reads only the group bits of the full mode, so the owner and others bits in the same
            // value are ignored here.
            this.Init(
                read: FilePermission.GroupCanRead(mode),
                write: FilePermission.GroupCanWrite(mode),
                execute: FilePermission.GroupCanExecute(mode));
        }
    }

    /// <summary>
    /// その他のユーザーに対するアクセス権。
    /// </summary>
    public class OthersPermission : Permission
    {
        /// <summary>
        /// 各アクセス権のモードの合計値を取得します。
        /// </summary>
        public override int Mode
        {
            get
            {
                int mode = 0;
                // The others bits are 4, 2 and 1, so all three together give 7.
                if (this.CanRead) mode += Convert.ToInt32("04", 8);
                if (this.CanWrite) mode += Convert.ToInt32("02", 8);
                if (this.CanExecute) mode += Convert.ToInt32("01", 8);
                return mode;
            }
        }

        /// <summary>
        /// アクセス権が設定される文字列「その他」を取得します。
        /// </summary>
        public override string Grantee
        {
            get { return FilePropertyStrings.OthersLabel; }
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="mode">アクセス権のモード</param>
        public OthersPermission(int mode)
        {
            this.Init(
                read: FilePermission.OthersCanRead(mode),
                write: FilePermission.OthersCanWrite(mode),
                execute: FilePermission.OthersCanExecute(mode));
        }
    }
}
