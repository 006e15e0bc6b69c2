namespace Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class ProjectUploadStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ProjectUploadStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload.ProjectUploadStrings", typeof(ProjectUploadStrings).Assembly);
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
        
        public static string DuplicateNameErrorMessage {
            get {
                return ResourceManager.GetString("DuplicateNameErrorMessage", resourceCulture);
            }
        }
        
        public static string FileTypeUnknownErrorMessage {
            get {
                return ResourceManager.GetString("FileTypeUnknownErrorMessage", resourceCulture);
            }
        }
        
        public static string NameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("NameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string NoExistingProjectsMessage {
            get {
                return ResourceManager.GetString("NoExistingProjectsMessage", resourceCulture);
            }
        }
        
        public static string ProjectRepositoryMessage {
            get {
                return ResourceManager.GetString("ProjectRepositoryMessage", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string VersionSnapshotMessage {
            get {
                return ResourceManager.GetString("VersionSnapshotMessage", resourceCulture);
            }
        }
    }
}
