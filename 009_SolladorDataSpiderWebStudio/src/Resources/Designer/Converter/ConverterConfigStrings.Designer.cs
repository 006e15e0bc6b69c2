namespace Sollador.DataSpider.WebStudio.Resources.Designer.Converter {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class ConverterConfigStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ConverterConfigStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Converter.ConverterConfigSt" +
                            "rings", typeof(ConverterConfigStrings).Assembly);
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
        
        public static string AggregateConverterKeyTablePaneKey {
            get {
                return ResourceManager.GetString("AggregateConverterKeyTablePaneKey", resourceCulture);
            }
        }
        
        public static string AggregateConverterKeyTablePaneTitle {
            get {
                return ResourceManager.GetString("AggregateConverterKeyTablePaneTitle", resourceCulture);
            }
        }
        
        public static string AggregateConverterKeyTabTitle {
            get {
                return ResourceManager.GetString("AggregateConverterKeyTabTitle", resourceCulture);
            }
        }
        
        public static string AggregateConverterOperationLabel {
            get {
                return ResourceManager.GetString("AggregateConverterOperationLabel", resourceCulture);
            }
        }
        
        public static string AggregateConverterOutputTablePaneSource {
            get {
                return ResourceManager.GetString("AggregateConverterOutputTablePaneSource", resourceCulture);
            }
        }
        
        public static string AggregateConverterOutputTablePaneTitle {
            get {
                return ResourceManager.GetString("AggregateConverterOutputTablePaneTitle", resourceCulture);
            }
        }
        
        public static string AggregateConverterOutputTabTitle {
            get {
                return ResourceManager.GetString("AggregateConverterOutputTabTitle", resourceCulture);
            }
        }
        
        public static string AggregateConverterProcessedSource {
            get {
                return ResourceManager.GetString("AggregateConverterProcessedSource", resourceCulture);
            }
        }
        
        public static string AggregateConverterProcessTablePaneFunction {
            get {
                return ResourceManager.GetString("AggregateConverterProcessTablePaneFunction", resourceCulture);
            }
        }
        
        public static string AggregateConverterProcessTablePaneInput {
            get {
                return ResourceManager.GetString("AggregateConverterProcessTablePaneInput", resourceCulture);
            }
        }
        
        public static string AggregateConverterProcessTablePaneTitle {
            get {
                return ResourceManager.GetString("AggregateConverterProcessTablePaneTitle", resourceCulture);
            }
        }
        
        public static string AggregateConverterProcessTabTitle {
            get {
                return ResourceManager.GetString("AggregateConverterProcessTabTitle", resourceCulture);
            }
        }
        
        public static string InputNoColumn {
            get {
                return ResourceManager.GetString("InputNoColumn", resourceCulture);
            }
        }
        
        public static string JoinConverterJoinTypeLabel {
            get {
                return ResourceManager.GetString("JoinConverterJoinTypeLabel", resourceCulture);
            }
        }
        
        public static string JoinConverterKeyTablePaneLeft {
            get {
                return ResourceManager.GetString("JoinConverterKeyTablePaneLeft", resourceCulture);
            }
        }
        
        public static string JoinConverterKeyTablePaneRight {
            get {
                return ResourceManager.GetString("JoinConverterKeyTablePaneRight", resourceCulture);
            }
        }
        
        public static string JoinConverterKeyTablePaneTitle {
            get {
                return ResourceManager.GetString("JoinConverterKeyTablePaneTitle", resourceCulture);
            }
        }
        
        public static string JoinConverterKeyTabTitle {
            get {
                return ResourceManager.GetString("JoinConverterKeyTabTitle", resourceCulture);
            }
        }
        
        public static string JoinConverterLeftInputData {
            get {
                return ResourceManager.GetString("JoinConverterLeftInputData", resourceCulture);
            }
        }
        
        public static string JoinConverterOperationLabel {
            get {
                return ResourceManager.GetString("JoinConverterOperationLabel", resourceCulture);
            }
        }
        
        public static string JoinConverterOutputTablePaneInput {
            get {
                return ResourceManager.GetString("JoinConverterOutputTablePaneInput", resourceCulture);
            }
        }
        
        public static string JoinConverterOutputTablePaneSource {
            get {
                return ResourceManager.GetString("JoinConverterOutputTablePaneSource", resourceCulture);
            }
        }
        
        public static string JoinConverterOutputTablePaneTitle {
            get {
                return ResourceManager.GetString("JoinConverterOutputTablePaneTitle", resourceCulture);
            }
        }
        
        public static string JoinConverterOutputTabTitle {
            get {
                return ResourceManager.GetString("JoinConverterOutputTabTitle", resourceCulture);
            }
        }
        
        public static string JoinConverterRightInputData {
            get {
                return ResourceManager.GetString("JoinConverterRightInputData", resourceCulture);
            }
        }
        
        public static string ManualOutputSetupLabel {
            get {
                return ResourceManager.GetString("ManualOutputSetupLabel", resourceCulture);
            }
        }
        
        public static string SortConverterKeepOrder {
            get {
                return ResourceManager.GetString("SortConverterKeepOrder", resourceCulture);
            }
        }
        
        public static string SortConverterKeyTablePaneKey {
            get {
                return ResourceManager.GetString("SortConverterKeyTablePaneKey", resourceCulture);
            }
        }
        
        public static string SortConverterKeyTablePaneOrder {
            get {
                return ResourceManager.GetString("SortConverterKeyTablePaneOrder", resourceCulture);
            }
        }
        
        public static string SortConverterKeyTablePaneTitle {
            get {
                return ResourceManager.GetString("SortConverterKeyTablePaneTitle", resourceCulture);
            }
        }
        
        public static string SortConverterKeyTablePaneType {
            get {
                return ResourceManager.GetString("SortConverterKeyTablePaneType", resourceCulture);
            }
        }
        
        public static string SortConverterKeyTabTitle {
            get {
                return ResourceManager.GetString("SortConverterKeyTabTitle", resourceCulture);
            }
        }
        
        public static string SortConverterOperationLabel {
            get {
                return ResourceManager.GetString("SortConverterOperationLabel", resourceCulture);
            }
        }
        
        public static string SortConverterOutputTablePaneSource {
            get {
                return ResourceManager.GetString("SortConverterOutputTablePaneSource", resourceCulture);
            }
        }
        
        public static string SortConverterOutputTablePaneTitle {
            get {
                return ResourceManager.GetString("SortConverterOutputTablePaneTitle", resourceCulture);
            }
        }
        
        public static string SortConverterOutputTabTitle {
            get {
                return ResourceManager.GetString("SortConverterOutputTabTitle", resourceCulture);
            }
        }
    }
}
