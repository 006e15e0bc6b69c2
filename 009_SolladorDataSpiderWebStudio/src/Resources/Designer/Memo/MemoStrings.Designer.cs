namespace Sollador.DataSpider.WebStudio.Resources.Designer.Memo {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどします。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class MemoStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MemoStrings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Memo.MemoStrings", typeof(MemoStrings).Assembly);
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
        
        public static string ColorConfigDialogBackgroundColorLabel {
            get {
                return ResourceManager.GetString("ColorConfigDialogBackgroundColorLabel", resourceCulture);
            }
        }
        
        public static string ColorConfigDialogForegroundColorLabel {
            get {
                return ResourceManager.GetString("ColorConfigDialogForegroundColorLabel", resourceCulture);
            }
        }
        
        public static string ColorConfigDialogPreviewLabel {
            get {
                return ResourceManager.GetString("ColorConfigDialogPreviewLabel", resourceCulture);
            }
        }
        
        public static string ColorConfigDialogSampleText {
            get {
                return ResourceManager.GetString("ColorConfigDialogSampleText", resourceCulture);
            }
        }
        
        public static string ColorConfigDialogTitle {
            get {
                return ResourceManager.GetString("ColorConfigDialogTitle", resourceCulture);
            }
        }
        
        public static string ExpandedMemoDeleteMenuLabel {
            get {
                return ResourceManager.GetString("ExpandedMemoDeleteMenuLabel", resourceCulture);
            }
        }
        
        public static string ExpandedMemoHelpMenuLabel {
            get {
                return ResourceManager.GetString("ExpandedMemoHelpMenuLabel", resourceCulture);
            }
        }
        
        public static string ExpandedMemoSetColorMenuLabel {
            get {
                return ResourceManager.GetString("ExpandedMemoSetColorMenuLabel", resourceCulture);
            }
        }
        
        public static string ExpandedMemoTitle {
            get {
                return ResourceManager.GetString("ExpandedMemoTitle", resourceCulture);
            }
        }
    }
}
