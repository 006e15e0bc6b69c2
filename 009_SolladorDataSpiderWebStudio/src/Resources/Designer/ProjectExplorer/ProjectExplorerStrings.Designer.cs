namespace Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどします。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ProjectExplorerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ProjectExplorerStrings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer.ProjectExplorerStr" +
                            "ings", typeof(ProjectExplorerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての資格情報ルックアップの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        public static string DeleteConfirmDialogTitle {
            get {
                return ResourceManager.GetString("DeleteConfirmDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteProjectDialogTitle {
            get {
                return ResourceManager.GetString("DeleteProjectDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteProjectErrorMessage1 {
            get {
                return ResourceManager.GetString("DeleteProjectErrorMessage1", resourceCulture);
            }
        }
        
        public static string DeleteProjectErrorMessage2 {
            get {
                return ResourceManager.GetString("DeleteProjectErrorMessage2", resourceCulture);
            }
        }
        
        public static string FolderNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("FolderNameInvalidErrorMessage", resourceCulture);
            }
        }
        
        public static string NameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("NameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorDialogTitle {
            get {
                return ResourceManager.GetString("PasteErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string PasteErrorMessage {
            get {
                return ResourceManager.GetString("PasteErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("ScriptNameInvalidErrorMessage", resourceCulture);
            }
        }
        
        public static string VariableNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("VariableNameInvalidErrorMessage", resourceCulture);
            }
        }
    }
}
