namespace Sollador.DataSpider.WebStudio.Resources.MyApps.Logs {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは ResGen または Visual Studio のようなツールを使って StronglyTypedResourceBuilder
    // クラスから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class MyLogsStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyLogsStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.MyApps.Logs.MyLogsStrings", typeof(MyLogsStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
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
        
        public static string AllLogLabel {
            get {
                return ResourceManager.GetString("AllLogLabel", resourceCulture);
            }
        }
        
        public static string DeleteConfDialogMessageMultiple {
            get {
                return ResourceManager.GetString("DeleteConfDialogMessageMultiple", resourceCulture);
            }
        }
        
        public static string DeleteConfDialogMessageSingle {
            get {
                return ResourceManager.GetString("DeleteConfDialogMessageSingle", resourceCulture);
            }
        }
        
        public static string DeleteConfDialogTitle {
            get {
                return ResourceManager.GetString("DeleteConfDialogTitle", resourceCulture);
            }
        }
        
        public static string EndLabel {
            get {
                return ResourceManager.GetString("EndLabel", resourceCulture);
            }
        }
        
        public static string ExecIdLabel {
            get {
                return ResourceManager.GetString("ExecIdLabel", resourceCulture);
            }
        }
        
        public static string ExitStatusFailedLabel {
            get {
                return ResourceManager.GetString("ExitStatusFailedLabel", resourceCulture);
            }
        }
        
        public static string ExitStatusInterruptedLabel {
            get {
                return ResourceManager.GetString("ExitStatusInterruptedLabel", resourceCulture);
            }
        }
        
        public static string ExitStatusLabel {
            get {
                return ResourceManager.GetString("ExitStatusLabel", resourceCulture);
            }
        }
        
        public static string ExitStatusRunningLabel {
            get {
                return ResourceManager.GetString("ExitStatusRunningLabel", resourceCulture);
            }
        }
        
        public static string ExitStatusSucceededLabel {
            get {
                return ResourceManager.GetString("ExitStatusSucceededLabel", resourceCulture);
            }
        }
        
        public static string LogNotAvailableDialogMessage {
            get {
                return ResourceManager.GetString("LogNotAvailableDialogMessage", resourceCulture);
            }
        }
        
        public static string LogNotAvailableDialogTitle {
            get {
                return ResourceManager.GetString("LogNotAvailableDialogTitle", resourceCulture);
            }
        }
        
        public static string MenuCloseLabel {
            get {
                return ResourceManager.GetString("MenuCloseLabel", resourceCulture);
            }
        }
        
        public static string MenuCreateConditionDescription {
            get {
                return ResourceManager.GetString("MenuCreateConditionDescription", resourceCulture);
            }
        }
        
        public static string MenuCreateConditionLabel {
            get {
                return ResourceManager.GetString("MenuCreateConditionLabel", resourceCulture);
            }
        }
        
        public static string MenuDeleteLabel {
            get {
                return ResourceManager.GetString("MenuDeleteLabel", resourceCulture);
            }
        }
        
        public static string MenuDownloadTextLogDescription {
            get {
                return ResourceManager.GetString("MenuDownloadTextLogDescription", resourceCulture);
            }
        }
        
        public static string MenuDownloadTextLogLabel {
            get {
                return ResourceManager.GetString("MenuDownloadTextLogLabel", resourceCulture);
            }
        }
        
        public static string MenuEditConditionLabel {
            get {
                return ResourceManager.GetString("MenuEditConditionLabel", resourceCulture);
            }
        }
        
        public static string MenuShowExecutionTraceDescription {
            get {
                return ResourceManager.GetString("MenuShowExecutionTraceDescription", resourceCulture);
            }
        }
        
        public static string MenuShowExecutionTraceLabel {
            get {
                return ResourceManager.GetString("MenuShowExecutionTraceLabel", resourceCulture);
            }
        }
        
        public static string NewConditionDescription {
            get {
                return ResourceManager.GetString("NewConditionDescription", resourceCulture);
            }
        }
        
        public static string RunByDesignerLabel {
            get {
                return ResourceManager.GetString("RunByDesignerLabel", resourceCulture);
            }
        }
        
        public static string ScriptLabel {
            get {
                return ResourceManager.GetString("ScriptLabel", resourceCulture);
            }
        }
        
        public static string SearchConditionListLabel {
            get {
                return ResourceManager.GetString("SearchConditionListLabel", resourceCulture);
            }
        }
        
        public static string ServiceLabel {
            get {
                return ResourceManager.GetString("ServiceLabel", resourceCulture);
            }
        }
        
        public static string StartLabel {
            get {
                return ResourceManager.GetString("StartLabel", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string TotalLabel {
            get {
                return ResourceManager.GetString("TotalLabel", resourceCulture);
            }
        }
        
        public static string TypeDefaultLabel {
            get {
                return ResourceManager.GetString("TypeDefaultLabel", resourceCulture);
            }
        }
        
        public static string TypeDevelopmentLabel {
            get {
                return ResourceManager.GetString("TypeDevelopmentLabel", resourceCulture);
            }
        }
        
        public static string TypeLabel {
            get {
                return ResourceManager.GetString("TypeLabel", resourceCulture);
            }
        }
        
        public static string TypeProductionLabel {
            get {
                return ResourceManager.GetString("TypeProductionLabel", resourceCulture);
            }
        }
        
        public static string TypeTestLabel {
            get {
                return ResourceManager.GetString("TypeTestLabel", resourceCulture);
            }
        }
        
        public static string UserLabel {
            get {
                return ResourceManager.GetString("UserLabel", resourceCulture);
            }
        }
    }
}
