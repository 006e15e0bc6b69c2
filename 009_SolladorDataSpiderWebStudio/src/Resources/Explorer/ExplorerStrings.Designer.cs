namespace Sollador.DataSpider.WebStudio.Resources.Explorer {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ExplorerStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExplorerStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Explorer.ExplorerStrings", typeof(ExplorerStrings).Assembly);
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
        
        public static string LockLabel {
            get {
                return ResourceManager.GetString("LockLabel", resourceCulture);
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
        
        public static string MenuDirectoryLabel {
            get {
                return ResourceManager.GetString("MenuDirectoryLabel", resourceCulture);
            }
        }
        
        public static string MenuDownloadLabel {
            get {
                return ResourceManager.GetString("MenuDownloadLabel", resourceCulture);
            }
        }
        
        public static string MenuLockLabel {
            get {
                return ResourceManager.GetString("MenuLockLabel", resourceCulture);
            }
        }
        
        public static string MenuMountLabel {
            get {
                return ResourceManager.GetString("MenuMountLabel", resourceCulture);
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
        
        public static string MenuPropertiesLabel {
            get {
                return ResourceManager.GetString("MenuPropertiesLabel", resourceCulture);
            }
        }
        
        public static string MenuRenameLabel {
            get {
                return ResourceManager.GetString("MenuRenameLabel", resourceCulture);
            }
        }
        
        public static string MenuTextFileLabel {
            get {
                return ResourceManager.GetString("MenuTextFileLabel", resourceCulture);
            }
        }
        
        public static string MenuUnlockLabel {
            get {
                return ResourceManager.GetString("MenuUnlockLabel", resourceCulture);
            }
        }
        
        public static string MenuUploadLabel {
            get {
                return ResourceManager.GetString("MenuUploadLabel", resourceCulture);
            }
        }
        
        public static string MenuXmlFileLabel {
            get {
                return ResourceManager.GetString("MenuXmlFileLabel", resourceCulture);
            }
        }
        
        public static string ModeLabel {
            get {
                return ResourceManager.GetString("ModeLabel", resourceCulture);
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
        
        public static string OverwriteConfDialogMessage {
            get {
                return ResourceManager.GetString("OverwriteConfDialogMessage", resourceCulture);
            }
        }
        
        public static string OverwriteConfDialogTitle {
            get {
                return ResourceManager.GetString("OverwriteConfDialogTitle", resourceCulture);
            }
        }
        
        public static string OverwriteConfDialogYesAllText {
            get {
                return ResourceManager.GetString("OverwriteConfDialogYesAllText", resourceCulture);
            }
        }
        
        public static string SizeLabel {
            get {
                return ResourceManager.GetString("SizeLabel", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string TypeLabel {
            get {
                return ResourceManager.GetString("TypeLabel", resourceCulture);
            }
        }
    }
}
