namespace Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを生成するためのクラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というクラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MountStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MountStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings", typeof(MountStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源ルックアップの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   '選択' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BrowseButtonContent {
            get {
                return ResourceManager.GetString("BrowseButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '取消' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント変更' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ChangeMountPoint {
            get {
                return ResourceManager.GetString("ChangeMountPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイントのマウント先を変更します。DataSpider サーバの再起動後に反映されます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ChangeMountPointDescription {
            get {
                return ResourceManager.GetString("ChangeMountPointDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '完了' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CompleteButtonContent {
            get {
                return ResourceManager.GetString("CompleteButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '現在のマウントポイントのマウント先です。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CurrentMountPoint {
            get {
                return ResourceManager.GetString("CurrentMountPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'デバイス' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[パス] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LocalPathRequiredErrorMessage {
            get {
                return ResourceManager.GetString("LocalPathRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウント' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Mount {
            get {
                return ResourceManager.GetString("Mount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '新しいマウント先' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountDestination {
            get {
                return ResourceManager.GetString("MountDestination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ファイル' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPaneFileMenu {
            get {
                return ResourceManager.GetString("MountPaneFileMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '表示' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPaneViewMenu {
            get {
                return ResourceManager.GetString("MountPaneViewMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPoint {
            get {
                return ResourceManager.GetString("MountPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント変更設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointChangeDialogHeader {
            get {
                return ResourceManager.GetString("MountPointChangeDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0} のマウント先を変更しました。{1}' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointChangeDialogMessage {
            get {
                return ResourceManager.GetString("MountPointChangeDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント毎のマウント先の設定画面です。ファイルを登録したら、DataSpider サーバを再起動してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointConfigDescription {
            get {
                return ResourceManager.GetString("MountPointConfigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'ファイル登録後は、DataSpider サーバを再起動するまで、有効になりません。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointConfigDialogBanner {
            get {
                return ResourceManager.GetString("MountPointConfigDialogBanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント設定' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointConfigDialogHeader {
            get {
                return ResourceManager.GetString("MountPointConfigDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウントポイント毎のマウント先が設定されています。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountPointPathMappingDescription {
            get {
                return ResourceManager.GetString("MountPointPathMappingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'マウント形式' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountType {
            get {
                return ResourceManager.GetString("MountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DBFS' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeDBFS {
            get {
                return ResourceManager.GetString("MountTypeDBFS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'DBFS形式は、DBを使用するデバイスで使われるマウント形式です。一元管理が可能であり、
        ///データの可用性、信頼性の高いデータストアが、複数の DataSpider サーバで共有できます。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeDBFSDescription {
            get {
                return ResourceManager.GetString("MountTypeDBFSDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '拡張 LFS' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeExtendedLFS {
            get {
                return ResourceManager.GetString("MountTypeExtendedLFS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '拡張LFS形式は、LFS データの update, delete を最適化を行ったマウント形式です。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeExtendedLFSDescription {
            get {
                return ResourceManager.GetString("MountTypeExtendedLFSDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '簡易LFS' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeSimpleLFS {
            get {
                return ResourceManager.GetString("MountTypeSimpleLFS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '簡易 LFS 形式は、I/O 処理性能を優先した LFS デバイスです。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MountTypeSimpleLFSDescription {
            get {
                return ResourceManager.GetString("MountTypeSimpleLFSDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '新しいマウントポイント' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NewMountPoint {
            get {
                return ResourceManager.GetString("NewMountPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '新しいマウント先[パス]を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NewPathRequiredErrorMessage {
            get {
                return ResourceManager.GetString("NewPathRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[パス] を入力してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PathRequiredErrorMessage {
            get {
                return ResourceManager.GetString("PathRequiredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '再表示' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '[マウント形式] を選択してください。' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SelectMountTypeMessage {
            get {
                return ResourceManager.GetString("SelectMountTypeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'プロパティ表示' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowProperty {
            get {
                return ResourceManager.GetString("ShowProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   'アンマウント' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Unmount {
            get {
                return ResourceManager.GetString("Unmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0}をアンマウントしますか？' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnmountConfirmMessage {
            get {
                return ResourceManager.GetString("UnmountConfirmMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   '{0}以下をアンマウントしますか？' に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnmountConfirmMessagePlural {
            get {
                return ResourceManager.GetString("UnmountConfirmMessagePlural", resourceCulture);
            }
        }
    }
}
