namespace Sollador.DataSpider.WebStudio.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class StudioStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StudioStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.StudioStrings", typeof(StudioStrings).Assembly);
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

        public static string AlertBarMessage {
            get {
                return ResourceManager.GetString("AlertBarMessage", resourceCulture);
            }
        }
        
        public static string AlertDialogTitle {
            get {
                return ResourceManager.GetString("AlertDialogTitle", resourceCulture);
            }
        }
        
        public static string AlertMessageLabel {
            get {
                return ResourceManager.GetString("AlertMessageLabel", resourceCulture);
            }
        }
        
        public static string ByteUnit {
            get {
                return ResourceManager.GetString("ByteUnit", resourceCulture);
            }
        }
        
        public static string CommunicationErrorMessage {
            get {
                return ResourceManager.GetString("CommunicationErrorMessage", resourceCulture);
            }
        }
        
        public static string ControlPanelLabel {
            get {
                return ResourceManager.GetString("ControlPanelLabel", resourceCulture);
            }
        }
        
        public static string DesignerLabel {
            get {
                return ResourceManager.GetString("DesignerLabel", resourceCulture);
            }
        }
        
        public static string DuplicateLoginErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateLoginErrorMessage", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string ErrorWindowDefaultMessage {
            get {
                return ResourceManager.GetString("ErrorWindowDefaultMessage", resourceCulture);
            }
        }
        
        public static string ErrorWindowDefaultTitle {
            get {
                return ResourceManager.GetString("ErrorWindowDefaultTitle", resourceCulture);
            }
        }
        
        public static string ErrorWindowDetailsLabel {
            get {
                return ResourceManager.GetString("ErrorWindowDetailsLabel", resourceCulture);
            }
        }
        
        public static string ExplorerLabel {
            get {
                return ResourceManager.GetString("ExplorerLabel", resourceCulture);
            }
        }
        
        public static string HelpLabel {
            get {
                return ResourceManager.GetString("HelpLabel", resourceCulture);
            }
        }
        
        public static string InvalidFileNameErrorMessage {
            get {
                return ResourceManager.GetString("InvalidFileNameErrorMessage", resourceCulture);
            }
        }
        
        public static string Japanese {
            get {
                return ResourceManager.GetString("Japanese", resourceCulture);
            }
        }
        
        public static string LanguageLabel {
            get {
                return ResourceManager.GetString("LanguageLabel", resourceCulture);
            }
        }
        
        public static string LoginButtonText {
            get {
                return ResourceManager.GetString("LoginButtonText", resourceCulture);
            }
        }
        
        public static string LoginErrorMessage {
            get {
                return ResourceManager.GetString("LoginErrorMessage", resourceCulture);
            }
        }
        
        public static string LoginSessionErrorMessage {
            get {
                return ResourceManager.GetString("LoginSessionErrorMessage", resourceCulture);
            }
        }
        
        public static string LogoutConfirmMessage {
            get {
                return ResourceManager.GetString("LogoutConfirmMessage", resourceCulture);
            }
        }
        
        public static string LogoutInProgressMessage {
            get {
                return ResourceManager.GetString("LogoutInProgressMessage", resourceCulture);
            }
        }
        
        public static string LogoutLabel {
            get {
                return ResourceManager.GetString("LogoutLabel", resourceCulture);
            }
        }
        
        public static string MyLogsLabel {
            get {
                return ResourceManager.GetString("MyLogsLabel", resourceCulture);
            }
        }
        
        public static string MyProjectsLabel {
            get {
                return ResourceManager.GetString("MyProjectsLabel", resourceCulture);
            }
        }
        
        public static string MyServicesLabel {
            get {
                return ResourceManager.GetString("MyServicesLabel", resourceCulture);
            }
        }
        
        public static string MyTriggersLabel {
            get {
                return ResourceManager.GetString("MyTriggersLabel", resourceCulture);
            }
        }
        
        public static string NewProjectLabel {
            get {
                return ResourceManager.GetString("NewProjectLabel", resourceCulture);
            }
        }
        
        public static string NoDetailsAvailableMessage {
            get {
                return ResourceManager.GetString("NoDetailsAvailableMessage", resourceCulture);
            }
        }
        
        public static string OnBeforeUnloadMessage {
            get {
                return ResourceManager.GetString("OnBeforeUnloadMessage", resourceCulture);
            }
        }
        
        public static string OpenProjectLabel {
            get {
                return ResourceManager.GetString("OpenProjectLabel", resourceCulture);
            }
        }
        
        public static string OpenTriggerRetryLabel {
            get {
                return ResourceManager.GetString("OpenTriggerRetryLabel", resourceCulture);
            }
        }
        
        public static string PasswordLabel {
            get {
                return ResourceManager.GetString("PasswordLabel", resourceCulture);
            }
        }
        
        public static string PasswordRequiredErrorMessage {
            get {
                return ResourceManager.GetString("PasswordRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string RebootMessageDetails {
            get {
                return ResourceManager.GetString("RebootMessageDetails", resourceCulture);
            }
        }
        
        public static string RebootMessageSummary {
            get {
                return ResourceManager.GetString("RebootMessageSummary", resourceCulture);
            }
        }
        
        public static string RecentProjectLabel {
            get {
                return ResourceManager.GetString("RecentProjectLabel", resourceCulture);
            }
        }
        
        public static string RepositoryAvailableMessage {
            get {
                return ResourceManager.GetString("RepositoryAvailableMessage", resourceCulture);
            }
        }
        
        public static string RepositoryNotAvailableMessage {
            get {
                return ResourceManager.GetString("RepositoryNotAvailableMessage", resourceCulture);
            }
        }
        
        public static string SharedLabel {
            get {
                return ResourceManager.GetString("SharedLabel", resourceCulture);
            }
        }
        
        public static string ShutdownMessageDetails {
            get {
                return ResourceManager.GetString("ShutdownMessageDetails", resourceCulture);
            }
        }
        
        public static string ShutdownMessageSummary {
            get {
                return ResourceManager.GetString("ShutdownMessageSummary", resourceCulture);
            }
        }
        
        public static string TimeoutErrorMessage {
            get {
                return ResourceManager.GetString("TimeoutErrorMessage", resourceCulture);
            }
        }
        
        public static string TriggerRetryLabel {
            get {
                return ResourceManager.GetString("TriggerRetryLabel", resourceCulture);
            }
        }
        
        public static string UserLabel {
            get {
                return ResourceManager.GetString("UserLabel", resourceCulture);
            }
        }
        
        public static string UserRequiredErrorMessage {
            get {
                return ResourceManager.GetString("UserRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string VersionInfoLabel {
            get {
                return ResourceManager.GetString("VersionInfoLabel", resourceCulture);
            }
        }
    }
}
