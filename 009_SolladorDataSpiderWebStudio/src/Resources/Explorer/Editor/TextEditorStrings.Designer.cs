namespace Sollador.DataSpider.WebStudio.Resources.Explorer.Editor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TextEditorStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextEditorStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Explorer.Editor.TextEditorStrings", typeof(TextEditorStrings).Assembly);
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

        public static string MenuCloseLabel {
            get {
                return ResourceManager.GetString("MenuCloseLabel", resourceCulture);
            }
        }
        
        public static string MenuNewLabel {
            get {
                return ResourceManager.GetString("MenuNewLabel", resourceCulture);
            }
        }
        
        public static string MenuOpenLabel {
            get {
                return ResourceManager.GetString("MenuOpenLabel", resourceCulture);
            }
        }
        
        public static string MenuReloadLabel {
            get {
                return ResourceManager.GetString("MenuReloadLabel", resourceCulture);
            }
        }
        
        public static string MenuSaveAsLabel {
            get {
                return ResourceManager.GetString("MenuSaveAsLabel", resourceCulture);
            }
        }
        
        public static string MenuSaveLabel {
            get {
                return ResourceManager.GetString("MenuSaveLabel", resourceCulture);
            }
        }
        
        public static string OversizedFileDownloadConfMessage {
            get {
                return ResourceManager.GetString("OversizedFileDownloadConfMessage", resourceCulture);
            }
        }
        
        public static string OversizedFileDownloadConfSummary {
            get {
                return ResourceManager.GetString("OversizedFileDownloadConfSummary", resourceCulture);
            }
        }
        
        public static string OversizedFileDownloadConfTitle {
            get {
                return ResourceManager.GetString("OversizedFileDownloadConfTitle", resourceCulture);
            }
        }
        
        public static string SaveConfDialogMessage {
            get {
                return ResourceManager.GetString("SaveConfDialogMessage", resourceCulture);
            }
        }
        
        public static string SaveConfDialogTitle {
            get {
                return ResourceManager.GetString("SaveConfDialogTitle", resourceCulture);
            }
        }
        
        public static string UntitledName {
            get {
                return ResourceManager.GetString("UntitledName", resourceCulture);
            }
        }
        
        public static string XmlSchemaPreviewerTitle {
            get {
                return ResourceManager.GetString("XmlSchemaPreviewerTitle", resourceCulture);
            }
        }
    }
}
