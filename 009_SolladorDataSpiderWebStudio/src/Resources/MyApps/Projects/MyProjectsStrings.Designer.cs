namespace Sollador.DataSpider.WebStudio.Resources.MyApps.Projects {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは ResGen または Visual Studio のようなツールを使って StronglyTypedResourceBuilder
    // クラスから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class MyProjectsStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyProjectsStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.MyProjectsStrings", typeof(MyProjectsStrings).Assembly);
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
        
        public static string ConfigTagDialogTitle {
            get {
                return ResourceManager.GetString("ConfigTagDialogTitle", resourceCulture);
            }
        }
        
        public static string CreatedLabel {
            get {
                return ResourceManager.GetString("CreatedLabel", resourceCulture);
            }
        }
        
        public static string DeleteConfMessageMultiple {
            get {
                return ResourceManager.GetString("DeleteConfMessageMultiple", resourceCulture);
            }
        }
        
        public static string DeleteConfMessageSingle {
            get {
                return ResourceManager.GetString("DeleteConfMessageSingle", resourceCulture);
            }
        }
        
        public static string DeleteDialogTitle {
            get {
                return ResourceManager.GetString("DeleteDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteNotPermittedMessage {
            get {
                return ResourceManager.GetString("DeleteNotPermittedMessage", resourceCulture);
            }
        }
        
        public static string DeleteNotPermittedSummary {
            get {
                return ResourceManager.GetString("DeleteNotPermittedSummary", resourceCulture);
            }
        }
        
        public static string DisablePspDataFlowMessageMultiple {
            get {
                return ResourceManager.GetString("DisablePspDataFlowMessageMultiple", resourceCulture);
            }
        }
        
        public static string DisablePspDataFlowMessageSingle {
            get {
                return ResourceManager.GetString("DisablePspDataFlowMessageSingle", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowMessageMultiple {
            get {
                return ResourceManager.GetString("EnablePspDataFlowMessageMultiple", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowMessageSingle {
            get {
                return ResourceManager.GetString("EnablePspDataFlowMessageSingle", resourceCulture);
            }
        }
        
        public static string LocalModifiedLabel {
            get {
                return ResourceManager.GetString("LocalModifiedLabel", resourceCulture);
            }
        }
        
        public static string LocalProjectUploadDialogMessage {
            get {
                return ResourceManager.GetString("LocalProjectUploadDialogMessage", resourceCulture);
            }
        }
        
        public static string LocalProjectUploadDialogSummary {
            get {
                return ResourceManager.GetString("LocalProjectUploadDialogSummary", resourceCulture);
            }
        }
        
        public static string LocalProjectUploadDialogTitle {
            get {
                return ResourceManager.GetString("LocalProjectUploadDialogTitle", resourceCulture);
            }
        }
        
        public static string MenuCloseLabel {
            get {
                return ResourceManager.GetString("MenuCloseLabel", resourceCulture);
            }
        }
        
        public static string MenuConfigTagLabel {
            get {
                return ResourceManager.GetString("MenuConfigTagLabel", resourceCulture);
            }
        }
        
        public static string MenuCreateProjectDescription {
            get {
                return ResourceManager.GetString("MenuCreateProjectDescription", resourceCulture);
            }
        }
        
        public static string MenuCreateProjectLabel {
            get {
                return ResourceManager.GetString("MenuCreateProjectLabel", resourceCulture);
            }
        }
        
        public static string MenuDeleteLabel {
            get {
                return ResourceManager.GetString("MenuDeleteLabel", resourceCulture);
            }
        }
        
        public static string MenuDisablePspDataFlow {
            get {
                return ResourceManager.GetString("MenuDisablePspDataFlow", resourceCulture);
            }
        }
        
        public static string MenuDownloadLabel {
            get {
                return ResourceManager.GetString("MenuDownloadLabel", resourceCulture);
            }
        }
        
        public static string MenuEnablePspDataFlow {
            get {
                return ResourceManager.GetString("MenuEnablePspDataFlow", resourceCulture);
            }
        }
        
        public static string MenuGenerateDocumentDescription {
            get {
                return ResourceManager.GetString("MenuGenerateDocumentDescription", resourceCulture);
            }
        }
        
        public static string MenuGenerateDocumentLabel {
            get {
                return ResourceManager.GetString("MenuGenerateDocumentLabel", resourceCulture);
            }
        }
        
        public static string MenuOpenLabel {
            get {
                return ResourceManager.GetString("MenuOpenLabel", resourceCulture);
            }
        }
        
        public static string MenuPspDataFlow {
            get {
                return ResourceManager.GetString("MenuPspDataFlow", resourceCulture);
            }
        }
        
        public static string MenuRenameLabel {
            get {
                return ResourceManager.GetString("MenuRenameLabel", resourceCulture);
            }
        }
        
        public static string MenuShareDescription {
            get {
                return ResourceManager.GetString("MenuShareDescription", resourceCulture);
            }
        }
        
        public static string MenuShareLabel {
            get {
                return ResourceManager.GetString("MenuShareLabel", resourceCulture);
            }
        }
        
        public static string MenuShowPropertyLabel {
            get {
                return ResourceManager.GetString("MenuShowPropertyLabel", resourceCulture);
            }
        }
        
        public static string MenuUploadLabel {
            get {
                return ResourceManager.GetString("MenuUploadLabel", resourceCulture);
            }
        }
        
        public static string ModifiedLabel {
            get {
                return ResourceManager.GetString("ModifiedLabel", resourceCulture);
            }
        }
        
        public static string NameLabel {
            get {
                return ResourceManager.GetString("NameLabel", resourceCulture);
            }
        }
        
        public static string OwnerLabel {
            get {
                return ResourceManager.GetString("OwnerLabel", resourceCulture);
            }
        }
        
        public static string ProjectItemSystemDescription {
            get {
                return ResourceManager.GetString("ProjectItemSystemDescription", resourceCulture);
            }
        }
        
        public static string PspDataFlowDialogTitle {
            get {
                return ResourceManager.GetString("PspDataFlowDialogTitle", resourceCulture);
            }
        }
        
        public static string ServerModifiedLabel {
            get {
                return ResourceManager.GetString("ServerModifiedLabel", resourceCulture);
            }
        }
        
        public static string SharedLabel {
            get {
                return ResourceManager.GetString("SharedLabel", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
