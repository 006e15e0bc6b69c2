namespace Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ExecLogStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExecLogStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog.ExecLogStrings", typeof(ExecLogStrings).Assembly);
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
        
        public static string ExecLogCompileFailedErrorDialogMessage0 {
            get {
                return ResourceManager.GetString("ExecLogCompileFailedErrorDialogMessage0", resourceCulture);
            }
        }
        
        public static string ExecLogCompileFailedErrorDialogMessage1 {
            get {
                return ResourceManager.GetString("ExecLogCompileFailedErrorDialogMessage1", resourceCulture);
            }
        }
        
        public static string ExecLogExecutionEndedDialogMessage {
            get {
                return ResourceManager.GetString("ExecLogExecutionEndedDialogMessage", resourceCulture);
            }
        }
        
        public static string ExecLogExecutionEndedDialogTitle {
            get {
                return ResourceManager.GetString("ExecLogExecutionEndedDialogTitle", resourceCulture);
            }
        }
        
        public static string ExecLogExecutionErrorDialogMessage0 {
            get {
                return ResourceManager.GetString("ExecLogExecutionErrorDialogMessage0", resourceCulture);
            }
        }
        
        public static string ExecLogExecutionErrorDialogMessage1 {
            get {
                return ResourceManager.GetString("ExecLogExecutionErrorDialogMessage1", resourceCulture);
            }
        }
        
        public static string ExecLogExecutionErrorDialogTitle {
            get {
                return ResourceManager.GetString("ExecLogExecutionErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ExecLogMessageCodeLabel {
            get {
                return ResourceManager.GetString("ExecLogMessageCodeLabel", resourceCulture);
            }
        }
        
        public static string ExecLogOmittedMessage {
            get {
                return ResourceManager.GetString("ExecLogOmittedMessage", resourceCulture);
            }
        }
        
        public static string ExecLogStartExecuteScript {
            get {
                return ResourceManager.GetString("ExecLogStartExecuteScript", resourceCulture);
            }
        }
    }
}
