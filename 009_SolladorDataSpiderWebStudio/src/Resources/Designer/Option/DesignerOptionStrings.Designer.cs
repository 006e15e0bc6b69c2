namespace Sollador.DataSpider.WebStudio.Resources.Designer.Option {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索するなどします。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class DesignerOptionStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DesignerOptionStrings() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Option.DesignerOptionStrings", typeof(DesignerOptionStrings).Assembly);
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
        
        public static string EditOptionPanelBackupIntervalLabel {
            get {
                return ResourceManager.GetString("EditOptionPanelBackupIntervalLabel", resourceCulture);
            }
        }
        
        public static string EditOptionPanelCheckBoxContentEnableAutoBackup {
            get {
                return ResourceManager.GetString("EditOptionPanelCheckBoxContentEnableAutoBackup", resourceCulture);
            }
        }
        
        public static string EditOptionPanelCheckBoxContentEnableSmartCompiler {
            get {
                return ResourceManager.GetString("EditOptionPanelCheckBoxContentEnableSmartCompiler", resourceCulture);
            }
        }
        
        public static string EditOptionPanelCheckBoxContentShowSaveProjectConfirmationDialog {
            get {
                return ResourceManager.GetString("EditOptionPanelCheckBoxContentShowSaveProjectConfirmationDialog", resourceCulture);
            }
        }
        
        public static string EditOptionPanelMinuteLabel {
            get {
                return ResourceManager.GetString("EditOptionPanelMinuteLabel", resourceCulture);
            }
        }
        
        public static string EditOptionPanelRecentProjectHistoryButtonLabel {
            get {
                return ResourceManager.GetString("EditOptionPanelRecentProjectHistoryButtonLabel", resourceCulture);
            }
        }
        
        public static string EditOptionPanelRecentProjectHistorySizeLabel {
            get {
                return ResourceManager.GetString("EditOptionPanelRecentProjectHistorySizeLabel", resourceCulture);
            }
        }
        
        public static string EditOptionPanelResetProjectHitoryConfirmationDialogMessage {
            get {
                return ResourceManager.GetString("EditOptionPanelResetProjectHitoryConfirmationDialogMessage", resourceCulture);
            }
        }
        
        public static string EditOptionPanelResetProjectHitoryConfirmationDialogTitle {
            get {
                return ResourceManager.GetString("EditOptionPanelResetProjectHitoryConfirmationDialogTitle", resourceCulture);
            }
        }
        
        public static string EditOptionPanelSubCategoryAutoBackup {
            get {
                return ResourceManager.GetString("EditOptionPanelSubCategoryAutoBackup", resourceCulture);
            }
        }
        
        public static string EditOptionPanelSubCategoryGeneral {
            get {
                return ResourceManager.GetString("EditOptionPanelSubCategoryGeneral", resourceCulture);
            }
        }
        
        public static string EditOptionPanelSubCategoryService {
            get {
                return ResourceManager.GetString("EditOptionPanelSubCategoryService", resourceCulture);
            }
        }
        
        public static string EditOptionPanelSubCategorySmartCompiler {
            get {
                return ResourceManager.GetString("EditOptionPanelSubCategorySmartCompiler", resourceCulture);
            }
        }
        
        public static string ExecTypeDisplayNameProduction {
            get {
                return ResourceManager.GetString("ExecTypeDisplayNameProduction", resourceCulture);
            }
        }
        
        public static string ExecTypeDisplayNameTest {
            get {
                return ResourceManager.GetString("ExecTypeDisplayNameTest", resourceCulture);
            }
        }
        
        public static string OptionDialogCategoryEdit {
            get {
                return ResourceManager.GetString("OptionDialogCategoryEdit", resourceCulture);
            }
        }
        
        public static string OptionDialogCategoryRun {
            get {
                return ResourceManager.GetString("OptionDialogCategoryRun", resourceCulture);
            }
        }
        
        public static string OptionDialogTitle {
            get {
                return ResourceManager.GetString("OptionDialogTitle", resourceCulture);
            }
        }
        
        public static string RunOptionPanelCheckBoxContentEnableTypeSwitch {
            get {
                return ResourceManager.GetString("RunOptionPanelCheckBoxContentEnableTypeSwitch", resourceCulture);
            }
        }
        
        public static string RunOptionPanelCheckBoxContentShowNonDefaultTypeConfirmationDialog {
            get {
                return ResourceManager.GetString("RunOptionPanelCheckBoxContentShowNonDefaultTypeConfirmationDialog", resourceCulture);
            }
        }
        
        public static string RunOptionPanelCheckBoxContentSpecifyType {
            get {
                return ResourceManager.GetString("RunOptionPanelCheckBoxContentSpecifyType", resourceCulture);
            }
        }
        
        public static string RunOptionPanelExecutionTypeLabel {
            get {
                return ResourceManager.GetString("RunOptionPanelExecutionTypeLabel", resourceCulture);
            }
        }
        
        public static string RunOptionPanelLogLevelLabel {
            get {
                return ResourceManager.GetString("RunOptionPanelLogLevelLabel", resourceCulture);
            }
        }
        
        public static string RunOptionPanelSubCategoryExecutionType {
            get {
                return ResourceManager.GetString("RunOptionPanelSubCategoryExecutionType", resourceCulture);
            }
        }
        
        public static string RunOptionPanelSubCategoryLog {
            get {
                return ResourceManager.GetString("RunOptionPanelSubCategoryLog", resourceCulture);
            }
        }
        
        public static string RunOptionPanelXmlLogEnabled {
            get {
                return ResourceManager.GetString("RunOptionPanelXmlLogEnabled", resourceCulture);
            }
        }
        
        public static string RunOptionPanelXmlLogLabel {
            get {
                return ResourceManager.GetString("RunOptionPanelXmlLogLabel", resourceCulture);
            }
        }
    }
}
