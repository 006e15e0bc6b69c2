namespace Sollador.DataSpider.WebStudio.Resources.Designer.Converter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ConverterStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ConverterStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Converter.ConverterStrings", typeof(ConverterStrings).Assembly);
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
        
        public static string AggregateFunctionCount {
            get {
                return ResourceManager.GetString("AggregateFunctionCount", resourceCulture);
            }
        }
        
        public static string AggregateFunctionFirst {
            get {
                return ResourceManager.GetString("AggregateFunctionFirst", resourceCulture);
            }
        }
        
        public static string AggregateFunctionFirstNonNull {
            get {
                return ResourceManager.GetString("AggregateFunctionFirstNonNull", resourceCulture);
            }
        }
        
        public static string AggregateFunctionLast {
            get {
                return ResourceManager.GetString("AggregateFunctionLast", resourceCulture);
            }
        }
        
        public static string AggregateFunctionLastNonNull {
            get {
                return ResourceManager.GetString("AggregateFunctionLastNonNull", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMaxLexical {
            get {
                return ResourceManager.GetString("AggregateFunctionMaxLexical", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMaxNumerical {
            get {
                return ResourceManager.GetString("AggregateFunctionMaxNumerical", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMaxTemporal {
            get {
                return ResourceManager.GetString("AggregateFunctionMaxTemporal", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMinLexical {
            get {
                return ResourceManager.GetString("AggregateFunctionMinLexical", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMinNumerical {
            get {
                return ResourceManager.GetString("AggregateFunctionMinNumerical", resourceCulture);
            }
        }
        
        public static string AggregateFunctionMinTemporal {
            get {
                return ResourceManager.GetString("AggregateFunctionMinTemporal", resourceCulture);
            }
        }
        
        public static string AggregateFunctionSum {
            get {
                return ResourceManager.GetString("AggregateFunctionSum", resourceCulture);
            }
        }
        
        public static string AggregateFunctionUniq {
            get {
                return ResourceManager.GetString("AggregateFunctionUniq", resourceCulture);
            }
        }
        
        public static string JoinTypeInner {
            get {
                return ResourceManager.GetString("JoinTypeInner", resourceCulture);
            }
        }
        
        public static string JoinTypeLeft {
            get {
                return ResourceManager.GetString("JoinTypeLeft", resourceCulture);
            }
        }
        
        public static string JoinTypeRight {
            get {
                return ResourceManager.GetString("JoinTypeRight", resourceCulture);
            }
        }
        
        public static string SortAsTypeDateTime {
            get {
                return ResourceManager.GetString("SortAsTypeDateTime", resourceCulture);
            }
        }
        
        public static string SortAsTypeNumber {
            get {
                return ResourceManager.GetString("SortAsTypeNumber", resourceCulture);
            }
        }
        
        public static string SortAsTypeString {
            get {
                return ResourceManager.GetString("SortAsTypeString", resourceCulture);
            }
        }
        
        public static string SortInOrderAscending {
            get {
                return ResourceManager.GetString("SortInOrderAscending", resourceCulture);
            }
        }
        
        public static string SortInOrderDescending {
            get {
                return ResourceManager.GetString("SortInOrderDescending", resourceCulture);
            }
        }
        
        public static string SourceOfOutputJoinKey {
            get {
                return ResourceManager.GetString("SourceOfOutputJoinKey", resourceCulture);
            }
        }
        
        public static string SourceOfOutputLeft {
            get {
                return ResourceManager.GetString("SourceOfOutputLeft", resourceCulture);
            }
        }
        
        public static string SourceOfOutputRight {
            get {
                return ResourceManager.GetString("SourceOfOutputRight", resourceCulture);
            }
        }
    }
}
