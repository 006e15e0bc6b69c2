namespace Sollador.DataSpider.WebStudio.Resources.PropertyEditor {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class PropertyEditorStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PropertyEditorStrings() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.PropertyEditor.PropertyEditorStrings", typeof(PropertyEditorStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddButton {
            get {
                return ResourceManager.GetString("AddButton", resourceCulture);
            }
        }
        
        public static string BrowseButton {
            get {
                return ResourceManager.GetString("BrowseButton", resourceCulture);
            }
        }
        
        public static string DeleteButton {
            get {
                return ResourceManager.GetString("DeleteButton", resourceCulture);
            }
        }
        
        public static string DisplayedItemListLabel {
            get {
                return ResourceManager.GetString("DisplayedItemListLabel", resourceCulture);
            }
        }
        
        public static string DownButton {
            get {
                return ResourceManager.GetString("DownButton", resourceCulture);
            }
        }
        
        public static string EditListButton {
            get {
                return ResourceManager.GetString("EditListButton", resourceCulture);
            }
        }
        
        public static string HiddenItemListLabel {
            get {
                return ResourceManager.GetString("HiddenItemListLabel", resourceCulture);
            }
        }
        
        public static string HourMinuteSecondLabel {
            get {
                return ResourceManager.GetString("HourMinuteSecondLabel", resourceCulture);
            }
        }
        
        public static string NameLabel {
            get {
                return ResourceManager.GetString("NameLabel", resourceCulture);
            }
        }
        
        public static string ResourceComboBoxDefaultText {
            get {
                return ResourceManager.GetString("ResourceComboBoxDefaultText", resourceCulture);
            }
        }
        
        public static string RestoreDefaultSettingsButton {
            get {
                return ResourceManager.GetString("RestoreDefaultSettingsButton", resourceCulture);
            }
        }
        
        public static string RunSQLWizardHyperlinkButton {
            get {
                return ResourceManager.GetString("RunSQLWizardHyperlinkButton", resourceCulture);
            }
        }
        
        public static string SearchItemSettingsHeader {
            get {
                return ResourceManager.GetString("SearchItemSettingsHeader", resourceCulture);
            }
        }
        
        public static string SelectAllCheckBox {
            get {
                return ResourceManager.GetString("SelectAllCheckBox", resourceCulture);
            }
        }
        
        public static string UpButton {
            get {
                return ResourceManager.GetString("UpButton", resourceCulture);
            }
        }
        
        public static string YearMonthDayLabel {
            get {
                return ResourceManager.GetString("YearMonthDayLabel", resourceCulture);
            }
        }
    }
}
namespace Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class SQLWizardStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SQLWizardStrings() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard.SQLWizardStrings", typeof(SQLWizardStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddColumnTableLabel {
            get {
                return ResourceManager.GetString("AddColumnTableLabel", resourceCulture);
            }
        }
        
        public static string BasicSettingsDescription {
            get {
                return ResourceManager.GetString("BasicSettingsDescription", resourceCulture);
            }
        }

        public static string BasicSettingsTitle {
            get {
                return ResourceManager.GetString("BasicSettingsTitle", resourceCulture);
            }
        }

        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        public static string ChangeSqlStatementTypeLabel {
            get {
                return ResourceManager.GetString("ChangeSqlStatementTypeLabel", resourceCulture);
            }
        }

        public static string ChangeTableDialogMessage {
            get {
                return ResourceManager.GetString("ChangeTableDialogMessage", resourceCulture);
            }
        }

        public static string ChangeTableDialogTitle {
            get {
                return ResourceManager.GetString("ChangeTableDialogTitle", resourceCulture);
            }
        }

        public static string ColumnAliasHeader {
            get {
                return ResourceManager.GetString("ColumnAliasHeader", resourceCulture);
            }
        }
        
        public static string ColumnHeader {
            get {
                return ResourceManager.GetString("ColumnHeader", resourceCulture);
            }
        }
        
        public static string ConditionAndOrHelp {
            get {
                return ResourceManager.GetString("ConditionAndOrHelp", resourceCulture);
            }
        }
        
        public static string ConditionAndOrLabel {
            get {
                return ResourceManager.GetString("ConditionAndOrLabel", resourceCulture);
            }
        }
        
        public static string ConditionAndSortingSettingsTitle {
            get {
                return ResourceManager.GetString("ConditionAndSortingSettingsTitle", resourceCulture);
            }
        }
        
        public static string ConditionAndSortingSettingsTitleDescription {
            get {
                return ResourceManager.GetString("ConditionAndSortingSettingsTitleDescription", resourceCulture);
            }
        }

        public static string ConditionColumnHelp {
            get {
                return ResourceManager.GetString("ConditionColumnHelp", resourceCulture);
            }
        }

        public static string ConditionColumnLabel {
            get {
                return ResourceManager.GetString("ConditionColumnLabel", resourceCulture);
            }
        }

        public static string ConditionHeader {
            get {
                return ResourceManager.GetString("ConditionHeader", resourceCulture);
            }
        }
        
        public static string ConditionLabel {
            get {
                return ResourceManager.GetString("ConditionLabel", resourceCulture);
            }
        }

        public static string ConditionTableHelp {
            get {
                return ResourceManager.GetString("ConditionTableHelp", resourceCulture);
            }
        }

        public static string ConditionTableLabel {
            get {
                return ResourceManager.GetString("ConditionTableLabel", resourceCulture);
            }
        }

        public static string ConditionTypeEnterDirect {
            get {
                return ResourceManager.GetString("ConditionTypeEnterDirect", resourceCulture);
            }
        }

        public static string ConditionTypeEqual {
            get {
                return ResourceManager.GetString("ConditionTypeEqual", resourceCulture);
            }
        }

        public static string ConditionTypeGreaterThan {
            get {
                return ResourceManager.GetString("ConditionTypeGreaterThan", resourceCulture);
            }
        }

        public static string ConditionTypeGreaterThanEqual {
            get {
                return ResourceManager.GetString("ConditionTypeGreaterThanEqual", resourceCulture);
            }
        }

        public static string ConditionTypeHelp {
            get {
                return ResourceManager.GetString("ConditionTypeHelp", resourceCulture);
            }
        }

        public static string ConditionTypeLabel {
            get {
                return ResourceManager.GetString("ConditionTypeLabel", resourceCulture);
            }
        }

        public static string ConditionTypeLessThan {
            get {
                return ResourceManager.GetString("ConditionTypeLessThan", resourceCulture);
            }
        }

        public static string ConditionTypeLessThanEqual {
            get {
                return ResourceManager.GetString("ConditionTypeLessThanEqual", resourceCulture);
            }
        }

        public static string ConditionTypeNotEqual {
            get {
                return ResourceManager.GetString("ConditionTypeNotEqual", resourceCulture);
            }
        }

        public static string ConditionValueHelp {
            get {
                return ResourceManager.GetString("ConditionValueHelp", resourceCulture);
            }
        }

        public static string ConditionValueLabel {
            get {
                return ResourceManager.GetString("ConditionValueLabel", resourceCulture);
            }
        }

        public static string ConditionValueRequiredDialogMessage {
            get {
                return ResourceManager.GetString("ConditionValueRequiredDialogMessage", resourceCulture);
            }
        }

        public static string ConditionValueRequiredDialogTitle {
            get {
                return ResourceManager.GetString("ConditionValueRequiredDialogTitle", resourceCulture);
            }
        }

        public static string DeleteConditionDialogMessage {
            get {
                return ResourceManager.GetString("DeleteConditionDialogMessage", resourceCulture);
            }
        }

        public static string DeleteConditionDialogTitle {
            get {
                return ResourceManager.GetString("DeleteConditionDialogTitle", resourceCulture);
            }
        }

        public static string DeleteJoinConditionDialogMessage {
            get {
                return ResourceManager.GetString("DeleteJoinConditionDialogMessage", resourceCulture);
            }
        }

        public static string DeleteJoinConditionDialogTitle {
            get {
                return ResourceManager.GetString("DeleteJoinConditionDialogTitle", resourceCulture);
            }
        }

        public static string DeleteSortOrderDialogMessage {
            get {
                return ResourceManager.GetString("DeleteSortOrderDialogMessage", resourceCulture);
            }
        }

        public static string DeleteSortOrderDialogTitle {
            get {
                return ResourceManager.GetString("DeleteSortOrderDialogTitle", resourceCulture);
            }
        }

        public static string DeleteTableHeader {
            get {
                return ResourceManager.GetString("DeleteTableHeader", resourceCulture);
            }
        }
        
        public static string DetailOfConditionHeader {
            get {
                return ResourceManager.GetString("DetailOfConditionHeader", resourceCulture);
            }
        }
        
        public static string DetailOfJoinConditionHeader {
            get {
                return ResourceManager.GetString("DetailOfJoinConditionHeader", resourceCulture);
            }
        }
        
        public static string DetailOfSortOrderHeader {
            get {
                return ResourceManager.GetString("DetailOfSortOrderHeader", resourceCulture);
            }
        }
        
        public static string DownButton {
            get {
                return ResourceManager.GetString("DownButton", resourceCulture);
            }
        }

        public static string DuplicateColumnDialogMessage {
            get {
                return ResourceManager.GetString("DuplicateColumnDialogMessage", resourceCulture);
            }
        }

        public static string DuplicateConditionDialogMessage {
            get {
                return ResourceManager.GetString("DuplicateConditionDialogMessage", resourceCulture);
            }
        }

        public static string DuplicateConditionDialogTitle {
            get {
                return ResourceManager.GetString("DuplicateConditionDialogTitle", resourceCulture);
            }
        }

        public static string DuplicateJoinConditionDialogMessage {
            get {
                return ResourceManager.GetString("DuplicateJoinConditionDialogMessage", resourceCulture);
            }
        }

        public static string DuplicateJoinConditionDialogTitle {
            get {
                return ResourceManager.GetString("DuplicateJoinConditionDialogTitle", resourceCulture);
            }
        }

        public static string DuplicateSortOrderDialogMessage {
            get {
                return ResourceManager.GetString("DuplicateSortOrderDialogMessage", resourceCulture);
            }
        }

        public static string DuplicateSortOrderDialogTitle {
            get {
                return ResourceManager.GetString("DuplicateSortOrderDialogTitle", resourceCulture);
            }
        }

        public static string DuplicateTableDialogMessage {
            get {
                return ResourceManager.GetString("DuplicateTableDialogMessage", resourceCulture);
            }
        }
        
        public static string ErrorHeader {
            get {
                return ResourceManager.GetString("ErrorHeader", resourceCulture);
            }
        }
        
        public static string ExecutionResultHeader {
            get {
                return ResourceManager.GetString("ExecutionResultHeader", resourceCulture);
            }
        }
        
        public static string ExecutionTestButton {
            get {
                return ResourceManager.GetString("ExecutionTestButton", resourceCulture);
            }
        }
        
        public static string ExecutionTestOptionDescription {
            get {
                return ResourceManager.GetString("ExecutionTestOptionDescription", resourceCulture);
            }
        }
        
        public static string FinishButton {
            get {
                return ResourceManager.GetString("FinishButton", resourceCulture);
            }
        }
        
        public static string GeneratedSqlStatementAndExecutionTestDescription {
            get {
                return ResourceManager.GetString("GeneratedSqlStatementAndExecutionTestDescription", resourceCulture);
            }
        }
        
        public static string GeneratedSqlStatementAndExecutionTestTitle {
            get {
                return ResourceManager.GetString("GeneratedSqlStatementAndExecutionTestTitle", resourceCulture);
            }
        }
        
        public static string GenerateSqlButton {
            get {
                return ResourceManager.GetString("GenerateSqlButton", resourceCulture);
            }
        }
        
        public static string InsertRecordHeader {
            get {
                return ResourceManager.GetString("InsertRecordHeader", resourceCulture);
            }
        }
        
        public static string InvalidJoinConditionDialogMessage {
            get {
                return ResourceManager.GetString("InvalidJoinConditionDialogMessage", resourceCulture);
            }
        }

        public static string InvalidJoinConditionDialogTitle {
            get {
                return ResourceManager.GetString("InvalidJoinConditionDialogTitle", resourceCulture);
            }
        }

        public static string JoinConditionSettingsDescription {
            get {
                return ResourceManager.GetString("JoinConditionSettingsDescription", resourceCulture);
            }
        }

        public static string JoinConditionSettingsTitle {
            get {
                return ResourceManager.GetString("JoinConditionSettingsTitle", resourceCulture);
            }
        }

        public static string JoinConditionsHeader {
            get {
                return ResourceManager.GetString("JoinConditionsHeader", resourceCulture);
            }
        }

        public static string JoinRelationColumnHelp {
            get {
                return ResourceManager.GetString("JoinRelationColumnHelp", resourceCulture);
            }
        }

        public static string JoinRelationColumnLabel {
            get {
                return ResourceManager.GetString("JoinRelationColumnLabel", resourceCulture);
            }
        }

        public static string JoinRelationTableHelp {
            get {
                return ResourceManager.GetString("JoinRelationTableHelp", resourceCulture);
            }
        }

        public static string JoinRelationTableLabel {
            get {
                return ResourceManager.GetString("JoinRelationTableLabel", resourceCulture);
            }
        }

        public static string JoinTargetColumnHelp {
            get {
                return ResourceManager.GetString("JoinTargetColumnHelp", resourceCulture);
            }
        }

        public static string JoinTargetColumnLabel {
            get {
                return ResourceManager.GetString("JoinTargetColumnLabel", resourceCulture);
            }
        }

        public static string JoinTargetTableHelp {
            get {
                return ResourceManager.GetString("JoinTargetTableHelp", resourceCulture);
            }
        }

        public static string JoinTargetTableLabel {
            get {
                return ResourceManager.GetString("JoinTargetTableLabel", resourceCulture);
            }
        }

        public static string JoinTypeHeader {
            get {
                return ResourceManager.GetString("JoinTypeHeader", resourceCulture);
            }
        }

        public static string JoinTypeHelp {
            get {
                return ResourceManager.GetString("JoinTypeHelp", resourceCulture);
            }
        }

        public static string JoinTypeInnerJoin {
            get {
                return ResourceManager.GetString("JoinTypeInnerJoin", resourceCulture);
            }
        }

        public static string JoinTypeLabel {
            get {
                return ResourceManager.GetString("JoinTypeLabel", resourceCulture);
            }
        }

        public static string JoinTypeLeftOuterJoin {
            get {
                return ResourceManager.GetString("JoinTypeLeftOuterJoin", resourceCulture);
            }
        }

        public static string JoinTypeRightOuterInnerJoin {
            get {
                return ResourceManager.GetString("JoinTypeRightOuterInnerJoin", resourceCulture);
            }
        }

        public static string NextButton {
            get {
                return ResourceManager.GetString("NextButton", resourceCulture);
            }
        }

        public static string NotSpecifyTwoMoreTablesMessage {
            get {
                return ResourceManager.GetString("NotSpecifyTwoMoreTablesMessage", resourceCulture);
            }
        }
        
        public static string OrderHeader {
            get {
                return ResourceManager.GetString("OrderHeader", resourceCulture);
            }
        }
        
        public static string RelationColumnHeader {
            get {
                return ResourceManager.GetString("RelationColumnHeader", resourceCulture);
            }
        }
        
        public static string RelationTableHeader {
            get {
                return ResourceManager.GetString("RelationTableHeader", resourceCulture);
            }
        }
        
        public static string RemoveButton {
            get {
                return ResourceManager.GetString("RemoveButton", resourceCulture);
            }
        }

        public static string SelectColumnDialogTitle {
            get {
                return ResourceManager.GetString("SelectColumnDialogTitle", resourceCulture);
            }
        }

        public static string SelectColumnHeader {
            get {
                return ResourceManager.GetString("SelectColumnHeader", resourceCulture);
            }
        }

        public static string SetConditionDescription {
            get {
                return ResourceManager.GetString("SetConditionDescription", resourceCulture);
            }
        }

        public static string SetConditionTitle {
            get {
                return ResourceManager.GetString("SetConditionTitle", resourceCulture);
            }
        }

        public static string SortColumnHelp {
            get {
                return ResourceManager.GetString("SortColumnHelp", resourceCulture);
            }
        }

        public static string SortColumnLabel {
            get {
                return ResourceManager.GetString("SortColumnLabel", resourceCulture);
            }
        }

        public static string SortingColumnHeader {
            get {
                return ResourceManager.GetString("SortingColumnHeader", resourceCulture);
            }
        }

        public static string SortingLabel {
            get {
                return ResourceManager.GetString("SortingLabel", resourceCulture);
            }
        }

        public static string SortOrderAsc {
            get {
                return ResourceManager.GetString("SortOrderAsc", resourceCulture);
            }
        }

        public static string SortOrderDesc {
            get {
                return ResourceManager.GetString("SortOrderDesc", resourceCulture);
            }
        }

        public static string SortOrderHelp {
            get {
                return ResourceManager.GetString("SortOrderHelp", resourceCulture);
            }
        }

        public static string SortOrderLabel {
            get {
                return ResourceManager.GetString("SortOrderLabel", resourceCulture);
            }
        }

        public static string SortTableHelp {
            get {
                return ResourceManager.GetString("SortTableHelp", resourceCulture);
            }
        }

        public static string SortTableLabel {
            get {
                return ResourceManager.GetString("SortTableLabel", resourceCulture);
            }
        }

        public static string SqlModifiedDialogMessage {
            get {
                return ResourceManager.GetString("SqlModifiedDialogMessage", resourceCulture);
            }
        }

        public static string SqlModifiedDialogTitle {
            get {
                return ResourceManager.GetString("SqlModifiedDialogTitle", resourceCulture);
            }
        }
        
        public static string SqlStatementHeader {
            get {
                return ResourceManager.GetString("SqlStatementHeader", resourceCulture);
            }
        }
        
        public static string StatementTypeDelete {
            get {
                return ResourceManager.GetString("StatementTypeDelete", resourceCulture);
            }
        }
        
        public static string StatementTypeInsert {
            get {
                return ResourceManager.GetString("StatementTypeInsert", resourceCulture);
            }
        }
        
        public static string StatementTypeUpdate {
            get {
                return ResourceManager.GetString("StatementTypeUpdate", resourceCulture);
            }
        }
        
        public static string SubmitButton {
            get {
                return ResourceManager.GetString("SubmitButton", resourceCulture);
            }
        }
        
        public static string TableAliasHeader {
            get {
                return ResourceManager.GetString("TableAliasHeader", resourceCulture);
            }
        }
        
        public static string TableHeader {
            get {
                return ResourceManager.GetString("TableHeader", resourceCulture);
            }
        }
        
        public static string TitleLabel {
            get {
                return ResourceManager.GetString("TitleLabel", resourceCulture);
            }
        }
        
        public static string UpButton {
            get {
                return ResourceManager.GetString("UpButton", resourceCulture);
            }
        }
        
        public static string UpdateRecordHeader {
            get {
                return ResourceManager.GetString("UpdateRecordHeader", resourceCulture);
            }
        }
        
        public static string ValueHeader {
            get {
                return ResourceManager.GetString("ValueHeader", resourceCulture);
            }
        }
        
        public static string ValueToSetHeader {
            get {
                return ResourceManager.GetString("ValueToSetHeader", resourceCulture);
            }
        }
        
        public static string VariableNameHeader {
            get {
                return ResourceManager.GetString("VariableNameHeader", resourceCulture);
            }
        }
    }
}
