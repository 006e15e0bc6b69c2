namespace Sollador.DataSpider.WebStudio.Resources.Designer.Schema {
    /// <summary>
    ///    リソースの検索などを行う、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SchemaStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SchemaStrings() {
        }
        /// <summary>
        ///    このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Schema.SchemaString" +
                            "s", typeof(SchemaStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///    厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///    現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CompareDescription {
            get {
                return ResourceManager.GetString("CompareDescription", resourceCulture);
            }
        }
        
        public static string CompareTitle {
            get {
                return ResourceManager.GetString("CompareTitle", resourceCulture);
            }
        }
        
        public static string Completed {
            get {
                return ResourceManager.GetString("Completed", resourceCulture);
            }
        }
        
        public static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        public static string ComponentModificationHeader {
            get {
                return ResourceManager.GetString("ComponentModificationHeader", resourceCulture);
            }
        }
        
        public static string ComponentModificationMessage {
            get {
                return ResourceManager.GetString("ComponentModificationMessage", resourceCulture);
            }
        }
        
        public static string Execute {
            get {
                return ResourceManager.GetString("Execute", resourceCulture);
            }
        }
        
        public static string Failure {
            get {
                return ResourceManager.GetString("Failure", resourceCulture);
            }
        }
        
        public static string GlobalSchemaBaseName {
            get {
                return ResourceManager.GetString("GlobalSchemaBaseName", resourceCulture);
            }
        }
        
        public static string GlobalSchemaName {
            get {
                return ResourceManager.GetString("GlobalSchemaName", resourceCulture);
            }
        }
        
        public static string GlobalSchemaRegistration {
            get {
                return ResourceManager.GetString("GlobalSchemaRegistration", resourceCulture);
            }
        }
        
        public static string InformationOnExecution {
            get {
                return ResourceManager.GetString("InformationOnExecution", resourceCulture);
            }
        }
        
        public static string InformationOnUpdate {
            get {
                return ResourceManager.GetString("InformationOnUpdate", resourceCulture);
            }
        }
        
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        
        public static string Io {
            get {
                return ResourceManager.GetString("Io", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LocalSchema {
            get {
                return ResourceManager.GetString("LocalSchema", resourceCulture);
            }
        }
        
        public static string Lock {
            get {
                return ResourceManager.GetString("Lock", resourceCulture);
            }
        }
        
        public static string LockedResult {
            get {
                return ResourceManager.GetString("LockedResult", resourceCulture);
            }
        }
        
        public static string MappingLinkBroken {
            get {
                return ResourceManager.GetString("MappingLinkBroken", resourceCulture);
            }
        }
        
        public static string NameUnspecified {
            get {
                return ResourceManager.GetString("NameUnspecified", resourceCulture);
            }
        }
        
        public static string NewRegistration {
            get {
                return ResourceManager.GetString("NewRegistration", resourceCulture);
            }
        }
        
        public static string NoComponentFound {
            get {
                return ResourceManager.GetString("NoComponentFound", resourceCulture);
            }
        }
        
        public static string NotMofidied {
            get {
                return ResourceManager.GetString("NotMofidied", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        public static string ProjectLoadErrorMessage {
            get {
                return ResourceManager.GetString("ProjectLoadErrorMessage", resourceCulture);
            }
        }
        
        public static string ProjectLoadErrorMessageForUpdate {
            get {
                return ResourceManager.GetString("ProjectLoadErrorMessageForUpdate", resourceCulture);
            }
        }
        
        public static string ProjectLoadErrorTitle {
            get {
                return ResourceManager.GetString("ProjectLoadErrorTitle", resourceCulture);
            }
        }
        
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        public static string RegisterInputSchema {
            get {
                return ResourceManager.GetString("RegisterInputSchema", resourceCulture);
            }
        }
        
        public static string RegisterOutputSchema {
            get {
                return ResourceManager.GetString("RegisterOutputSchema", resourceCulture);
            }
        }
        
        public static string Saving {
            get {
                return ResourceManager.GetString("Saving", resourceCulture);
            }
        }
        
        public static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        public static string ServerSchema {
            get {
                return ResourceManager.GetString("ServerSchema", resourceCulture);
            }
        }
        
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        public static string Unwritable {
            get {
                return ResourceManager.GetString("Unwritable", resourceCulture);
            }
        }
        
        public static string UnwritableErrorMessage {
            get {
                return ResourceManager.GetString("UnwritableErrorMessage", resourceCulture);
            }
        }
        
        public static string UnwritableResult {
            get {
                return ResourceManager.GetString("UnwritableResult", resourceCulture);
            }
        }
        
        public static string UpdateReferers {
            get {
                return ResourceManager.GetString("UpdateReferers", resourceCulture);
            }
        }
        
        public static string UpdateReferersDescription {
            get {
                return ResourceManager.GetString("UpdateReferersDescription", resourceCulture);
            }
        }
        
        public static string UpdateResult {
            get {
                return ResourceManager.GetString("UpdateResult", resourceCulture);
            }
        }
        
        public static string Updating {
            get {
                return ResourceManager.GetString("Updating", resourceCulture);
            }
        }
        
        public static string Writability {
            get {
                return ResourceManager.GetString("Writability", resourceCulture);
            }
        }
        
        public static string Writable {
            get {
                return ResourceManager.GetString("Writable", resourceCulture);
            }
        }
    }
}
