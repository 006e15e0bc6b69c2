namespace Sollador.DataSpider.WebStudio.Resources.TriggerRetry {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは ResGen または Visual Studio のようなツールを使って StronglyTypedResourceBuilder
    // クラスから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class TriggerRetryStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TriggerRetryStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.TriggerRetry.TriggerRetryStrings", typeof(TriggerRetryStrings).Assembly);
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
        
        public static string CommandClose {
            get {
                return ResourceManager.GetString("CommandClose", resourceCulture);
            }
        }
        
        public static string CommandCopyExecId {
            get {
                return ResourceManager.GetString("CommandCopyExecId", resourceCulture);
            }
        }
        
        public static string CommandDelete {
            get {
                return ResourceManager.GetString("CommandDelete", resourceCulture);
            }
        }
        
        public static string CommandFilterReadOnly {
            get {
                return ResourceManager.GetString("CommandFilterReadOnly", resourceCulture);
            }
        }
        
        public static string CommandFilterUnreadOnly {
            get {
                return ResourceManager.GetString("CommandFilterUnreadOnly", resourceCulture);
            }
        }
        
        public static string CommandMarkAllAsRead {
            get {
                return ResourceManager.GetString("CommandMarkAllAsRead", resourceCulture);
            }
        }
        
        public static string CommandMarkAllAsUnread {
            get {
                return ResourceManager.GetString("CommandMarkAllAsUnread", resourceCulture);
            }
        }
        
        public static string CommandMarkAsRead {
            get {
                return ResourceManager.GetString("CommandMarkAsRead", resourceCulture);
            }
        }
        
        public static string CommandMarkAsUnread {
            get {
                return ResourceManager.GetString("CommandMarkAsUnread", resourceCulture);
            }
        }
        
        public static string CommandRefresh {
            get {
                return ResourceManager.GetString("CommandRefresh", resourceCulture);
            }
        }
        
        public static string CommandRun {
            get {
                return ResourceManager.GetString("CommandRun", resourceCulture);
            }
        }
        
        public static string CommandSelectAll {
            get {
                return ResourceManager.GetString("CommandSelectAll", resourceCulture);
            }
        }
        
        public static string CommandViewInputData {
            get {
                return ResourceManager.GetString("CommandViewInputData", resourceCulture);
            }
        }
        
        public static string DeleteTaskDialogMessage {
            get {
                return ResourceManager.GetString("DeleteTaskDialogMessage", resourceCulture);
            }
        }
        
        public static string DeleteTaskDialogTitle {
            get {
                return ResourceManager.GetString("DeleteTaskDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteTasksDialogMessage {
            get {
                return ResourceManager.GetString("DeleteTasksDialogMessage", resourceCulture);
            }
        }
        
        public static string EditMenuItem {
            get {
                return ResourceManager.GetString("EditMenuItem", resourceCulture);
            }
        }
        
        public static string ExecuteTaskDialogMessage {
            get {
                return ResourceManager.GetString("ExecuteTaskDialogMessage", resourceCulture);
            }
        }
        
        public static string ExecuteTaskDialogTitle {
            get {
                return ResourceManager.GetString("ExecuteTaskDialogTitle", resourceCulture);
            }
        }
        
        public static string ExecutionIdHeader {
            get {
                return ResourceManager.GetString("ExecutionIdHeader", resourceCulture);
            }
        }
        
        public static string FileMenuItem {
            get {
                return ResourceManager.GetString("FileMenuItem", resourceCulture);
            }
        }
        
        public static string NameHeader {
            get {
                return ResourceManager.GetString("NameHeader", resourceCulture);
            }
        }
        
        public static string ReasonRegisteredHeader {
            get {
                return ResourceManager.GetString("ReasonRegisteredHeader", resourceCulture);
            }
        }
        
        public static string RequestedTimeHeader {
            get {
                return ResourceManager.GetString("RequestedTimeHeader", resourceCulture);
            }
        }
        
        public static string RerunExecutedDateHeader {
            get {
                return ResourceManager.GetString("RerunExecutedDateHeader", resourceCulture);
            }
        }
        
        public static string ResultStatusHeader {
            get {
                return ResourceManager.GetString("ResultStatusHeader", resourceCulture);
            }
        }
        
        public static string RetriedStatusHeader {
            get {
                return ResourceManager.GetString("RetriedStatusHeader", resourceCulture);
            }
        }
        
        public static string ToolMenuItem {
            get {
                return ResourceManager.GetString("ToolMenuItem", resourceCulture);
            }
        }
        
        public static string TriggerNameHeader {
            get {
                return ResourceManager.GetString("TriggerNameHeader", resourceCulture);
            }
        }
        
        public static string TriggerRetryLabel {
            get {
                return ResourceManager.GetString("TriggerRetryLabel", resourceCulture);
            }
        }
        
        public static string TriggerTypeHeader {
            get {
                return ResourceManager.GetString("TriggerTypeHeader", resourceCulture);
            }
        }
        
        public static string ValueHeader {
            get {
                return ResourceManager.GetString("ValueHeader", resourceCulture);
            }
        }
        
        public static string ViewingInputDataHeader {
            get {
                return ResourceManager.GetString("ViewingInputDataHeader", resourceCulture);
            }
        }
        
        public static string ViewMenuItem {
            get {
                return ResourceManager.GetString("ViewMenuItem", resourceCulture);
            }
        }
    }
}
