namespace Sollador.DataSpider.WebStudio.Resources.MyApps.Services {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class MyServicesStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyServicesStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.MyApps.Services.MyServicesStrings", typeof(MyServicesStrings).Assembly);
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
        
        public static string CloneNameInputDialogMessage {
            get {
                return ResourceManager.GetString("CloneNameInputDialogMessage", resourceCulture);
            }
        }
        
        public static string CloneNameInputDialogTitle {
            get {
                return ResourceManager.GetString("CloneNameInputDialogTitle", resourceCulture);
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
        
        public static string DuplicateServiceNameErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateServiceNameErrorMessage", resourceCulture);
            }
        }
        
        public static string MenuCloneLabel {
            get {
                return ResourceManager.GetString("MenuCloneLabel", resourceCulture);
            }
        }
        
        public static string MenuCloseLabel {
            get {
                return ResourceManager.GetString("MenuCloseLabel", resourceCulture);
            }
        }
        
        public static string MenuDeleteLabel {
            get {
                return ResourceManager.GetString("MenuDeleteLabel", resourceCulture);
            }
        }
        
        public static string MenuRenameLabel {
            get {
                return ResourceManager.GetString("MenuRenameLabel", resourceCulture);
            }
        }
        
        public static string MenuShowPropertyLabel {
            get {
                return ResourceManager.GetString("MenuShowPropertyLabel", resourceCulture);
            }
        }
        
        public static string RenameWarningDialogMessage {
            get {
                return ResourceManager.GetString("RenameWarningDialogMessage", resourceCulture);
            }
        }
        
        public static string RenameWarningDialogSummary {
            get {
                return ResourceManager.GetString("RenameWarningDialogSummary", resourceCulture);
            }
        }
        
        public static string RenameWarningDialogTitle {
            get {
                return ResourceManager.GetString("RenameWarningDialogTitle", resourceCulture);
            }
        }
        
        public static string ServiceItemSystemDescription {
            get {
                return ResourceManager.GetString("ServiceItemSystemDescription", resourceCulture);
            }
        }
        
        public static string ServiceNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ServiceNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
