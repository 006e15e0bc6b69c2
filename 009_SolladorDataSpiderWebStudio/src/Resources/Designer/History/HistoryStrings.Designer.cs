namespace Sollador.DataSpider.WebStudio.Resources.Designer.History {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどします。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class HistoryStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal HistoryStrings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.History.HistoryStrings", typeof(HistoryStrings).Assembly);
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
        
        public static string ComponentNodeProcessComponentExecutingMessage {
            get {
                return ResourceManager.GetString("ComponentNodeProcessComponentExecutingMessage", resourceCulture);
            }
        }
        
        public static string HistoryTreeNodeHistoryDay {
            get {
                return ResourceManager.GetString("HistoryTreeNodeHistoryDay", resourceCulture);
            }
        }
        
        public static string HistoryTreeNodeHistoryHour {
            get {
                return ResourceManager.GetString("HistoryTreeNodeHistoryHour", resourceCulture);
            }
        }
        
        public static string HistoryTreeNodeHistoryMilliSecond {
            get {
                return ResourceManager.GetString("HistoryTreeNodeHistoryMilliSecond", resourceCulture);
            }
        }
        
        public static string HistoryTreeNodeHistoryMinute {
            get {
                return ResourceManager.GetString("HistoryTreeNodeHistoryMinute", resourceCulture);
            }
        }
        
        public static string HistoryTreeNodeHistorySecond {
            get {
                return ResourceManager.GetString("HistoryTreeNodeHistorySecond", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModeExpandMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModeExpandMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelCopyLogMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelCopyLogMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelDeleteAllMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelDeleteAllMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelDeleteMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelDeleteMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelExpandAllMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelExpandAllMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelFoldAllMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelFoldAllMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelFoldMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelFoldMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelJumpToNextErrorMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelJumpToNextErrorMenuLabel", resourceCulture);
            }
        }
        
        public static string HistoryTreeViewModelJumpToPrevErrorMenuLabel {
            get {
                return ResourceManager.GetString("HistoryTreeViewModelJumpToPrevErrorMenuLabel", resourceCulture);
            }
        }
        
        public static string OmittedNodeLogMessage {
            get {
                return ResourceManager.GetString("OmittedNodeLogMessage", resourceCulture);
            }
        }
        
        public static string ScriptNodeExecutingMessage {
            get {
                return ResourceManager.GetString("ScriptNodeExecutingMessage", resourceCulture);
            }
        }
    }
}
