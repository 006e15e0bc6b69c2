namespace Sollador.DataSpider.WebStudio.Resources.Designer.Debug {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DebugStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DebugStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Debug.DebugStrings", typeof(DebugStrings).Assembly);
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

        public static string DebugInfoScriptListLabel {
            get {
                return ResourceManager.GetString("DebugInfoScriptListLabel", resourceCulture);
            }
        }
        
        public static string DebugInfoVarivableNameLabel {
            get {
                return ResourceManager.GetString("DebugInfoVarivableNameLabel", resourceCulture);
            }
        }
        
        public static string DebugInfoVarivableValueLabel {
            get {
                return ResourceManager.GetString("DebugInfoVarivableValueLabel", resourceCulture);
            }
        }
        
        public static string DebugInfoViewModelCopyAllCommandMenuLabel {
            get {
                return ResourceManager.GetString("DebugInfoViewModelCopyAllCommandMenuLabel", resourceCulture);
            }
        }
        
        public static string DebugInfoViewModelCopyCommandMenuLabel {
            get {
                return ResourceManager.GetString("DebugInfoViewModelCopyCommandMenuLabel", resourceCulture);
            }
        }
        
        public static string DebugInfoXmlVariableValue {
            get {
                return ResourceManager.GetString("DebugInfoXmlVariableValue", resourceCulture);
            }
        }
    }
}
