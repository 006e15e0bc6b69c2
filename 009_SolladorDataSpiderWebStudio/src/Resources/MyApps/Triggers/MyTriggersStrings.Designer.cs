namespace Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class MyTriggersStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyTriggersStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers.MyTriggersStrings", typeof(MyTriggersStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AmazonKinesisTriggerLabel {
            get {
                return ResourceManager.GetString("AmazonKinesisTriggerLabel", resourceCulture);
            }
        }
        
        public static string AppFabricTriggerLabel {
            get {
                return ResourceManager.GetString("AppFabricTriggerLabel", resourceCulture);
            }
        }
        
        public static string DBTriggerLabel {
            get {
                return ResourceManager.GetString("DBTriggerLabel", resourceCulture);
            }
        }
        
        public static string DebugLabel {
            get {
                return ResourceManager.GetString("DebugLabel", resourceCulture);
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
        
        public static string DisabledLabel {
            get {
                return ResourceManager.GetString("DisabledLabel", resourceCulture);
            }
        }
        
        public static string EnableConfDialogMessage {
            get {
                return ResourceManager.GetString("EnableConfDialogMessage", resourceCulture);
            }
        }
        
        public static string EnableConfDialogSummary {
            get {
                return ResourceManager.GetString("EnableConfDialogSummary", resourceCulture);
            }
        }
        
        public static string EnableConfDialogTitle {
            get {
                return ResourceManager.GetString("EnableConfDialogTitle", resourceCulture);
            }
        }
        
        public static string ExecutionResultDialogFailureMessage {
            get {
                return ResourceManager.GetString("ExecutionResultDialogFailureMessage", resourceCulture);
            }
        }
        
        public static string ExecutionResultDialogSuccessMessage {
            get {
                return ResourceManager.GetString("ExecutionResultDialogSuccessMessage", resourceCulture);
            }
        }
        
        public static string FTPTriggerLabel {
            get {
                return ResourceManager.GetString("FTPTriggerLabel", resourceCulture);
            }
        }
        
        public static string FileTriggerLabel {
            get {
                return ResourceManager.GetString("FileTriggerLabel", resourceCulture);
            }
        }
        
        public static string FinestLabel {
            get {
                return ResourceManager.GetString("FinestLabel", resourceCulture);
            }
        }
        
        public static string FinfoLabel {
            get {
                return ResourceManager.GetString("FinfoLabel", resourceCulture);
            }
        }
        
        public static string HttpTriggerLabel {
            get {
                return ResourceManager.GetString("HttpTriggerLabel", resourceCulture);
            }
        }
        
        public static string HulftScriptTriggerLabel {
            get {
                return ResourceManager.GetString("HulftScriptTriggerLabel", resourceCulture);
            }
        }
        
        public static string HulftTriggerLabel {
            get {
                return ResourceManager.GetString("HulftTriggerLabel", resourceCulture);
            }
        }
        
        public static string InfoLabel {
            get {
                return ResourceManager.GetString("InfoLabel", resourceCulture);
            }
        }
        
        public static string MenuCloseLabel {
            get {
                return ResourceManager.GetString("MenuCloseLabel", resourceCulture);
            }
        }
        
        public static string MenuCreateNewLabel {
            get {
                return ResourceManager.GetString("MenuCreateNewLabel", resourceCulture);
            }
        }
        
        public static string MenuCreateTriggerDescription {
            get {
                return ResourceManager.GetString("MenuCreateTriggerDescription", resourceCulture);
            }
        }
        
        public static string MenuDeleteLabel {
            get {
                return ResourceManager.GetString("MenuDeleteLabel", resourceCulture);
            }
        }
        
        public static string MenuDisableLabel {
            get {
                return ResourceManager.GetString("MenuDisableLabel", resourceCulture);
            }
        }
        
        public static string MenuEnableLabel {
            get {
                return ResourceManager.GetString("MenuEnableLabel", resourceCulture);
            }
        }
        
        public static string MenuOpenLabel {
            get {
                return ResourceManager.GetString("MenuOpenLabel", resourceCulture);
            }
        }
        
        public static string MenuRenameLabel {
            get {
                return ResourceManager.GetString("MenuRenameLabel", resourceCulture);
            }
        }
        
        public static string MenuSuspendLabel {
            get {
                return ResourceManager.GetString("MenuSuspendLabel", resourceCulture);
            }
        }
        
        public static string MenuXmlLogLabel {
            get {
                return ResourceManager.GetString("MenuXmlLogLabel", resourceCulture);
            }
        }
        
        public static string NoticeLabel {
            get {
                return ResourceManager.GetString("NoticeLabel", resourceCulture);
            }
        }
        
        public static string SapBcTriggerLabel {
            get {
                return ResourceManager.GetString("SapBcTriggerLabel", resourceCulture);
            }
        }
        
        public static string SapTriggerLabel {
            get {
                return ResourceManager.GetString("SapTriggerLabel", resourceCulture);
            }
        }
        
        public static string ScheruleTriggerLabel {
            get {
                return ResourceManager.GetString("ScheruleTriggerLabel", resourceCulture);
            }
        }
        
        public static string TaskDisabledMessage {
            get {
                return ResourceManager.GetString("TaskDisabledMessage", resourceCulture);
            }
        }
        
        public static string TaskExpiredMessage {
            get {
                return ResourceManager.GetString("TaskExpiredMessage", resourceCulture);
            }
        }
        
        public static string TaskItemSystemDescription {
            get {
                return ResourceManager.GetString("TaskItemSystemDescription", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string WebServicesTriggerLabel {
            get {
                return ResourceManager.GetString("WebServicesTriggerLabel", resourceCulture);
            }
        }
    }
}
