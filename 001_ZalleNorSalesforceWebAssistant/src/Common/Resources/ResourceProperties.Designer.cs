namespace ZalleNor.SalesforceWebAssistant.Common.Resources {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder という、ResGen または Visual Studio のようなツールを使用して
    // クラスから自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、その後 /str オプションを指定して
    // ResGen を再実行するか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class ResourceProperties {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceProperties() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalleNor.SalesforceWebAssistant.Common.Resources.ResourceProperties", typeof(ResourceProperties).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して。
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
        
        /// <summary>
        ///   「キャンセル」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextCancel {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「閉じる」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextClose {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「SOQL検索条件が作成」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextCreateSoqlSearchConditions {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextCreateSoqlSearchConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「削除」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextDelete {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「＞の選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextGoSelect {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextGoSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「＜の選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextGoUnselect {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextGoUnselect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「不可」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextInpossible {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextInpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「挿入」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextInsert {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextOk {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「可能」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextPossible {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextPossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「印刷」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextPrint {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複製」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextReplication {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextReplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「スキーマが未選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSchemaNotSelect {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSchemaNotSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「検索条件の追加」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsAdd {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「検索条件の削除」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsDelete {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「検索条件の保管」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsReservation {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsReservation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「検索条件の項目選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSelectConditionsField {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSelectConditionsField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「項目選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSelectField {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSelectField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表の選択」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSelectTable {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSelectTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「WHERE句でのSOQL検索条件」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextSoqlSearchConditionsInWhere {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextSoqlSearchConditionsInWhere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表情報」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextTableInfo {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextTableInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「左表情報」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextTableInfoLeft {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextTableInfoLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表名」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextTableName {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表名」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextTableStructure {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextTableStructure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「項目を削除」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextUnselectField {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextUnselectField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「更新」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantDialogTextUpdate {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantDialogTextUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「&lt;choose>」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantFirstItemName {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantFirstItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「桁数」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleDigits {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleDigits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「createable」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DefaulOnCreate」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsDefaultedOnCreate {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsDefaultedOnCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ExternalId」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsExternalid {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsExternalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Nullable」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「UPDATE可否」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Value」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleIsValue {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleIsValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「参照先.」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonSalesforceAssistantTableHeaderTitleReferenceToDot {
            get {
                return ResourceManager.GetString("BundleKeyCommonSalesforceAssistantTableHeaderTitleReferenceToDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「値列タイプ」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonValueColumnType {
            get {
                return ResourceManager.GetString("BundleKeyCommonValueColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「テーブル作成」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonValueCreateSchema {
            get {
                return ResourceManager.GetString("BundleKeyCommonValueCreateSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表示用ラベル」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyCommonValueElementTypeLabel {
            get {
                return ResourceManager.GetString("BundleKeyCommonValueElementTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Operator」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeySfValueOperator {
            get {
                return ResourceManager.GetString("BundleKeySfValueOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「And/Or」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyValueAndOr {
            get {
                return ResourceManager.GetString("BundleKeyValueAndOr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「リテラル型変換」値を状態をさせ、検索します。
        /// </summary>
        public static string BundleKeyValueApi {
            get {
                return ResourceManager.GetString("BundleKeyValueApi", resourceCulture);
            }
        }
    }
}
