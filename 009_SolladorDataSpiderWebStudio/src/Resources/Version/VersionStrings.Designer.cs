namespace Sollador.DataSpider.WebStudio.Resources.Version {
    using System;
    
    
    /// <summary>
    ///   指定された型を探す厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは、StronglyTypedResourceBuilder クラスが ResGen
    // またはオプション Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、次に、/str オプションを指定して、
    // ResGen を再実行するか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class VersionStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal VersionStrings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Version.VersionStrings", typeof(VersionStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをすべてについてオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、この厳密に型指定されたリソース クラスを使用して行います。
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
        ///   modules に似た型 AdapterModules のローカライズされた文字列を検索します。
        /// </summary>
        public static string AdapterModulesDescription {
            get {
                return ResourceManager.GetString("AdapterModulesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AdapterModules に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string AdapterModulesHeader {
            get {
                return ResourceManager.GetString("AdapterModulesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DateTime に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string AppliedDateHeader {
            get {
                return ResourceManager.GetString("AppliedDateHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   General に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string GeneralHeader {
            get {
                return ResourceManager.GetString("GeneralHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Name に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string NameHeader {
            get {
                return ResourceManager.GetString("NameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パッチ番号 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string PatchInformationDescription {
            get {
                return ResourceManager.GetString("PatchInformationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パッチ情報 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string PatchInformationHeader {
            get {
                return ResourceManager.GetString("PatchInformationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PatchNumber に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string PatchNameHeader {
            get {
                return ResourceManager.GetString("PatchNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   製品名 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductNameLabel {
            get {
                return ResourceManager.GetString("ProductNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバー に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string ServerLabel {
            get {
                return ResourceManager.GetString("ServerLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   modules に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string SystemModulesDescription {
            get {
                return ResourceManager.GetString("SystemModulesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SystemModules に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string SystemModulesHeader {
            get {
                return ResourceManager.GetString("SystemModulesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Type に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string TypeHeader {
            get {
                return ResourceManager.GetString("TypeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Version に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string VersionHeader {
            get {
                return ResourceManager.GetString("VersionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョン情報 に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string VersionInformationHeader {
            get {
                return ResourceManager.GetString("VersionInformationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   インストーラのバージョン に似たローカライズされた文字列を検索します。
        /// </summary>
        public static string VersionOfInstallerLabel {
            get {
                return ResourceManager.GetString("VersionOfInstallerLabel", resourceCulture);
            }
        }
    }
}
