namespace Sollador.DataSpider.WebStudio.Resources.PropertyConstraints {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class PropertyConstraintsStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PropertyConstraintsStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.PropertyConstraints.PropertyConstraintsStrings", typeof(PropertyConstraintsStrings).Assembly);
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
        
        public static string InitializeEditorFailureErrorMessage {
            get {
                return ResourceManager.GetString("InitializeEditorFailureErrorMessage", resourceCulture);
            }
        }
        
        public static string PropertyErrorDialogTitle {
            get {
                return ResourceManager.GetString("PropertyErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string SQLWizardHeaderSelect {
            get {
                return ResourceManager.GetString("SQLWizardHeaderSelect", resourceCulture);
            }
        }
        
        public static string SQLWizardHeaderUpdate {
            get {
                return ResourceManager.GetString("SQLWizardHeaderUpdate", resourceCulture);
            }
        }
        
        public static string TableBrowserHeader {
            get {
                return ResourceManager.GetString("TableBrowserHeader", resourceCulture);
            }
        }
        
        public static string TablePreviewerHeader {
            get {
                return ResourceManager.GetString("TablePreviewerHeader", resourceCulture);
            }
        }
    }
}
