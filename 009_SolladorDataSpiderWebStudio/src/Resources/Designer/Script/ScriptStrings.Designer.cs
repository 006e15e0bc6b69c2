namespace Sollador.DataSpider.WebStudio.Resources.Designer.Script {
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
    public class ScriptStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScriptStrings() {
        }
        /// <summary>
        ///    このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Script.ScriptStrin" +
                            "gs", typeof(ScriptStrings).Assembly);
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
        
        public static string AddButton {
            get {
                return ResourceManager.GetString("AddButton", resourceCulture);
            }
        }
        
        public static string AddFlowSelectionKeyPair {
            get {
                return ResourceManager.GetString("AddFlowSelectionKeyPair", resourceCulture);
            }
        }
        
        public static string AddMappingCheckBox {
            get {
                return ResourceManager.GetString("AddMappingCheckBox", resourceCulture);
            }
        }
        
        public static string BasicSettingGroup {
            get {
                return ResourceManager.GetString("BasicSettingGroup", resourceCulture);
            }
        }
        
        public static string BetweenValueLabel {
            get {
                return ResourceManager.GetString("BetweenValueLabel", resourceCulture);
            }
        }
        
        public static string BracketTooltipEnd {
            get {
                return ResourceManager.GetString("BracketTooltipEnd", resourceCulture);
            }
        }
        
        public static string BranchDescription {
            get {
                return ResourceManager.GetString("BranchDescription", resourceCulture);
            }
        }
        
        public static string BranchHeaderNew {
            get {
                return ResourceManager.GetString("BranchHeaderNew", resourceCulture);
            }
        }
        
        public static string BranchTitle {
            get {
                return ResourceManager.GetString("BranchTitle", resourceCulture);
            }
        }
        
        public static string BranchTooltip {
            get {
                return ResourceManager.GetString("BranchTooltip", resourceCulture);
            }
        }
        
        public static string CatchCheckTarget {
            get {
                return ResourceManager.GetString("CatchCheckTarget", resourceCulture);
            }
        }
        
        public static string CatchCheckTargetHelpDescription {
            get {
                return ResourceManager.GetString("CatchCheckTargetHelpDescription", resourceCulture);
            }
        }
        
        public static string CatchCheckTargetHelpTitle {
            get {
                return ResourceManager.GetString("CatchCheckTargetHelpTitle", resourceCulture);
            }
        }
        
        public static string CatchDescription {
            get {
                return ResourceManager.GetString("CatchDescription", resourceCulture);
            }
        }
        
        public static string CatchHeader {
            get {
                return ResourceManager.GetString("CatchHeader", resourceCulture);
            }
        }
        
        public static string CatchHeaderNew {
            get {
                return ResourceManager.GetString("CatchHeaderNew", resourceCulture);
            }
        }
        
        public static string CatchTitle {
            get {
                return ResourceManager.GetString("CatchTitle", resourceCulture);
            }
        }
        
        public static string CatchTooltip {
            get {
                return ResourceManager.GetString("CatchTooltip", resourceCulture);
            }
        }
        
        public static string ClickEditLabel {
            get {
                return ResourceManager.GetString("ClickEditLabel", resourceCulture);
            }
        }
        
        public static string CommentGroup {
            get {
                return ResourceManager.GetString("CommentGroup", resourceCulture);
            }
        }
        
        public static string CommentHeader {
            get {
                return ResourceManager.GetString("CommentHeader", resourceCulture);
            }
        }
        
        public static string ComponentComment {
            get {
                return ResourceManager.GetString("ComponentComment", resourceCulture);
            }
        }
        
        public static string ComponentDescription {
            get {
                return ResourceManager.GetString("ComponentDescription", resourceCulture);
            }
        }
        
        public static string ComponentDescriptionNew {
            get {
                return ResourceManager.GetString("ComponentDescriptionNew", resourceCulture);
            }
        }
        
        public static string ComponentHeader {
            get {
                return ResourceManager.GetString("ComponentHeader", resourceCulture);
            }
        }
        
        public static string ComponentHeaderNew {
            get {
                return ResourceManager.GetString("ComponentHeaderNew", resourceCulture);
            }
        }
        
        public static string ComponentInputData {
            get {
                return ResourceManager.GetString("ComponentInputData", resourceCulture);
            }
        }
        
        public static string ComponentName {
            get {
                return ResourceManager.GetString("ComponentName", resourceCulture);
            }
        }
        
        public static string ComponentNameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("ComponentNameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string ComponentNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ComponentNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ComponentNoInputData {
            get {
                return ResourceManager.GetString("ComponentNoInputData", resourceCulture);
            }
        }
        
        public static string ConditionalLoopDescription {
            get {
                return ResourceManager.GetString("ConditionalLoopDescription", resourceCulture);
            }
        }
        
        public static string ConditionalLoopHeader {
            get {
                return ResourceManager.GetString("ConditionalLoopHeader", resourceCulture);
            }
        }
        
        public static string ConditionalLoopHeaderNew {
            get {
                return ResourceManager.GetString("ConditionalLoopHeaderNew", resourceCulture);
            }
        }
        
        public static string ConditionalLoopTitle {
            get {
                return ResourceManager.GetString("ConditionalLoopTitle", resourceCulture);
            }
        }
        
        public static string ConditionalLoopTooltip {
            get {
                return ResourceManager.GetString("ConditionalLoopTooltip", resourceCulture);
            }
        }
        
        public static string ConditionDescription {
            get {
                return ResourceManager.GetString("ConditionDescription", resourceCulture);
            }
        }
        
        public static string ConditionExpressionLabel {
            get {
                return ResourceManager.GetString("ConditionExpressionLabel", resourceCulture);
            }
        }
        
        public static string ConditionHeader {
            get {
                return ResourceManager.GetString("ConditionHeader", resourceCulture);
            }
        }
        
        public static string ConditionHeaderNew {
            get {
                return ResourceManager.GetString("ConditionHeaderNew", resourceCulture);
            }
        }
        
        public static string ConditionListLabel {
            get {
                return ResourceManager.GetString("ConditionListLabel", resourceCulture);
            }
        }
        
        public static string ConditionTextHeader {
            get {
                return ResourceManager.GetString("ConditionTextHeader", resourceCulture);
            }
        }
        
        public static string ConditionTitle {
            get {
                return ResourceManager.GetString("ConditionTitle", resourceCulture);
            }
        }
        
        public static string ConditionTooltip {
            get {
                return ResourceManager.GetString("ConditionTooltip", resourceCulture);
            }
        }
        
        public static string ConfigUtilNotDefinedErrorMessage {
            get {
                return ResourceManager.GetString("ConfigUtilNotDefinedErrorMessage", resourceCulture);
            }
        }
        
        public static string ConfigUtilNotNatualNumberErrorMessage {
            get {
                return ResourceManager.GetString("ConfigUtilNotNatualNumberErrorMessage", resourceCulture);
            }
        }
        
        public static string ConfigUtilNotNumericErrorMessage {
            get {
                return ResourceManager.GetString("ConfigUtilNotNumericErrorMessage", resourceCulture);
            }
        }
        
        public static string CreateDataFlowErrorDialogTitle {
            get {
                return ResourceManager.GetString("CreateDataFlowErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string CreateDataFlowErrorMessage {
            get {
                return ResourceManager.GetString("CreateDataFlowErrorMessage", resourceCulture);
            }
        }
        
        public static string DeleteButton {
            get {
                return ResourceManager.GetString("DeleteButton", resourceCulture);
            }
        }
        
        public static string DeleteDataFlowRadioButton {
            get {
                return ResourceManager.GetString("DeleteDataFlowRadioButton", resourceCulture);
            }
        }
        
        public static string DeleteFlowConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteFlowConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteFlowDialogTitle {
            get {
                return ResourceManager.GetString("DeleteFlowDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteIconConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteIconConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteIconDialogTitle {
            get {
                return ResourceManager.GetString("DeleteIconDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteProcessFlowAndDataFlowRadioButton {
            get {
                return ResourceManager.GetString("DeleteProcessFlowAndDataFlowRadioButton", resourceCulture);
            }
        }
        
        public static string DeleteProcessFlowRadioButton {
            get {
                return ResourceManager.GetString("DeleteProcessFlowRadioButton", resourceCulture);
            }
        }
        
        public static string DeserializerFailedLoadComponentErrorMessage {
            get {
                return ResourceManager.GetString("DeserializerFailedLoadComponentErrorMessage", resourceCulture);
            }
        }
        
        public static string DeserializerFailedLoadRelationErrorMessage {
            get {
                return ResourceManager.GetString("DeserializerFailedLoadRelationErrorMessage", resourceCulture);
            }
        }
        
        public static string DownButton {
            get {
                return ResourceManager.GetString("DownButton", resourceCulture);
            }
        }
        
        public static string DrawDataFlowRadioButton {
            get {
                return ResourceManager.GetString("DrawDataFlowRadioButton", resourceCulture);
            }
        }
        
        public static string DrawFlowHeader {
            get {
                return ResourceManager.GetString("DrawFlowHeader", resourceCulture);
            }
        }
        
        public static string DrawProcessFlowAndDataFlowRadioButton {
            get {
                return ResourceManager.GetString("DrawProcessFlowAndDataFlowRadioButton", resourceCulture);
            }
        }
        
        public static string DrawProcessFlowRadioButton {
            get {
                return ResourceManager.GetString("DrawProcessFlowRadioButton", resourceCulture);
            }
        }
        
        public static string EditListManuallyCheckBox {
            get {
                return ResourceManager.GetString("EditListManuallyCheckBox", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowCommandMenu {
            get {
                return ResourceManager.GetString("EnablePspDataFlowCommandMenu", resourceCulture);
            }
        }
        
        public static string ForeachLoopDescription {
            get {
                return ResourceManager.GetString("ForeachLoopDescription", resourceCulture);
            }
        }
        
        public static string ForeachLoopHeader {
            get {
                return ResourceManager.GetString("ForeachLoopHeader", resourceCulture);
            }
        }
        
        public static string ForeachLoopHeaderNew {
            get {
                return ResourceManager.GetString("ForeachLoopHeaderNew", resourceCulture);
            }
        }
        
        public static string ForeachLoopNumberOfProcessLabel {
            get {
                return ResourceManager.GetString("ForeachLoopNumberOfProcessLabel", resourceCulture);
            }
        }
        
        public static string ForeachLoopSeparatePath {
            get {
                return ResourceManager.GetString("ForeachLoopSeparatePath", resourceCulture);
            }
        }
        
        public static string ForeachLoopSeparatePathHelpDescription {
            get {
                return ResourceManager.GetString("ForeachLoopSeparatePathHelpDescription", resourceCulture);
            }
        }
        
        public static string ForeachLoopSeparatePathHelpTitle {
            get {
                return ResourceManager.GetString("ForeachLoopSeparatePathHelpTitle", resourceCulture);
            }
        }
        
        public static string ForeachLoopTitle {
            get {
                return ResourceManager.GetString("ForeachLoopTitle", resourceCulture);
            }
        }
        
        public static string ForeachLoopTooltip {
            get {
                return ResourceManager.GetString("ForeachLoopTooltip", resourceCulture);
            }
        }
        
        public static string ForeachLoopXmlDataProcessGroup {
            get {
                return ResourceManager.GetString("ForeachLoopXmlDataProcessGroup", resourceCulture);
            }
        }
        
        public static string GCComponentTooltip {
            get {
                return ResourceManager.GetString("GCComponentTooltip", resourceCulture);
            }
        }
        
        public static string IconMenuAddCatch {
            get {
                return ResourceManager.GetString("IconMenuAddCatch", resourceCulture);
            }
        }
        
        public static string IconMenuAddCondition {
            get {
                return ResourceManager.GetString("IconMenuAddCondition", resourceCulture);
            }
        }
        
        public static string IconMenuGlobalSchema {
            get {
                return ResourceManager.GetString("IconMenuGlobalSchema", resourceCulture);
            }
        }
        
        public static string IconMenuMoveDownCondition {
            get {
                return ResourceManager.GetString("IconMenuMoveDownCondition", resourceCulture);
            }
        }
        
        public static string IconMenuMoveUpCondition {
            get {
                return ResourceManager.GetString("IconMenuMoveUpCondition", resourceCulture);
            }
        }
        
        public static string IconMenuOpenScript {
            get {
                return ResourceManager.GetString("IconMenuOpenScript", resourceCulture);
            }
        }
        
        public static string IconMenuRegisterInputSchema {
            get {
                return ResourceManager.GetString("IconMenuRegisterInputSchema", resourceCulture);
            }
        }
        
        public static string IconMenuRegisterOutputSchema {
            get {
                return ResourceManager.GetString("IconMenuRegisterOutputSchema", resourceCulture);
            }
        }
        
        public static string IconMenuToggleBreakpoint {
            get {
                return ResourceManager.GetString("IconMenuToggleBreakpoint", resourceCulture);
            }
        }
        
        public static string InputVariableLabel {
            get {
                return ResourceManager.GetString("InputVariableLabel", resourceCulture);
            }
        }
        
        public static string LoopLogConfigCheckBoxChangeLogSettings {
            get {
                return ResourceManager.GetString("LoopLogConfigCheckBoxChangeLogSettings", resourceCulture);
            }
        }
        
        public static string LoopLogConfigCheckBoxLogEnabled {
            get {
                return ResourceManager.GetString("LoopLogConfigCheckBoxLogEnabled", resourceCulture);
            }
        }
        
        public static string LoopLogConfigHeader {
            get {
                return ResourceManager.GetString("LoopLogConfigHeader", resourceCulture);
            }
        }
        
        public static string NameLabel {
            get {
                return ResourceManager.GetString("NameLabel", resourceCulture);
            }
        }
        
        public static string OpenScriptButton {
            get {
                return ResourceManager.GetString("OpenScriptButton", resourceCulture);
            }
        }
        
        public static string Operation {
            get {
                return ResourceManager.GetString("Operation", resourceCulture);
            }
        }
        
        public static string OutputVariableLabel {
            get {
                return ResourceManager.GetString("OutputVariableLabel", resourceCulture);
            }
        }
        
        public static string ReloadButton {
            get {
                return ResourceManager.GetString("ReloadButton", resourceCulture);
            }
        }
        
        public static string RequiredSettingHeader {
            get {
                return ResourceManager.GetString("RequiredSettingHeader", resourceCulture);
            }
        }
        
        public static string ScriptCallComponentNotSpecifyScriptErrorMessage {
            get {
                return ResourceManager.GetString("ScriptCallComponentNotSpecifyScriptErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptCallComponentNotSpecifyServiceErrorMessage {
            get {
                return ResourceManager.GetString("ScriptCallComponentNotSpecifyServiceErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptCallDescription {
            get {
                return ResourceManager.GetString("ScriptCallDescription", resourceCulture);
            }
        }
        
        public static string ScriptCallHeader {
            get {
                return ResourceManager.GetString("ScriptCallHeader", resourceCulture);
            }
        }
        
        public static string ScriptCallHeaderNew {
            get {
                return ResourceManager.GetString("ScriptCallHeaderNew", resourceCulture);
            }
        }
        
        public static string ScriptCallIOGroup {
            get {
                return ResourceManager.GetString("ScriptCallIOGroup", resourceCulture);
            }
        }
        
        public static string ScriptCallOpenError_ProjectNotFound {
            get {
                return ResourceManager.GetString("ScriptCallOpenError_ProjectNotFound", resourceCulture);
            }
        }
        
        public static string ScriptCallOpenError_ScriptNotFound {
            get {
                return ResourceManager.GetString("ScriptCallOpenError_ScriptNotFound", resourceCulture);
            }
        }
        
        public static string ScriptCallOpenError_ServiceNotFound {
            get {
                return ResourceManager.GetString("ScriptCallOpenError_ServiceNotFound", resourceCulture);
            }
        }
        
        public static string ScriptCallOpenErrorDialogTitle {
            get {
                return ResourceManager.GetString("ScriptCallOpenErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ScriptCallScriptRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ScriptCallScriptRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptCallServiceRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ScriptCallServiceRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptCallTitle {
            get {
                return ResourceManager.GetString("ScriptCallTitle", resourceCulture);
            }
        }
        
        public static string ScriptLockedAndCannotSaveMessage {
            get {
                return ResourceManager.GetString("ScriptLockedAndCannotSaveMessage", resourceCulture);
            }
        }
        
        public static string ScriptLockedDialogTitle {
            get {
                return ResourceManager.GetString("ScriptLockedDialogTitle", resourceCulture);
            }
        }
        
        public static string ScriptOfNameProjectRadioButton {
            get {
                return ResourceManager.GetString("ScriptOfNameProjectRadioButton", resourceCulture);
            }
        }
        
        public static string ScriptOfServiceRegisteredInServerRadioButton {
            get {
                return ResourceManager.GetString("ScriptOfServiceRegisteredInServerRadioButton", resourceCulture);
            }
        }
        
        public static string ScriptOpenErrorDialogTitle {
            get {
                return ResourceManager.GetString("ScriptOpenErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ScriptOpenErrorMessage {
            get {
                return ResourceManager.GetString("ScriptOpenErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptSemicolonLabel {
            get {
                return ResourceManager.GetString("ScriptSemicolonLabel", resourceCulture);
            }
        }
        
        public static string SeriallizerTemporarySchema {
            get {
                return ResourceManager.GetString("SeriallizerTemporarySchema", resourceCulture);
            }
        }
        
        public static string ServiceSemicolonLabel {
            get {
                return ResourceManager.GetString("ServiceSemicolonLabel", resourceCulture);
            }
        }
        
        public static string SimpleGroupTooltip {
            get {
                return ResourceManager.GetString("SimpleGroupTooltip", resourceCulture);
            }
        }
        
        public static string SimpleLoopDescription {
            get {
                return ResourceManager.GetString("SimpleLoopDescription", resourceCulture);
            }
        }
        
        public static string SimpleLoopHeader {
            get {
                return ResourceManager.GetString("SimpleLoopHeader", resourceCulture);
            }
        }
        
        public static string SimpleLoopHeaderNew {
            get {
                return ResourceManager.GetString("SimpleLoopHeaderNew", resourceCulture);
            }
        }
        
        public static string SimpleLoopLoopCount {
            get {
                return ResourceManager.GetString("SimpleLoopLoopCount", resourceCulture);
            }
        }
        
        public static string SimpleLoopTitle {
            get {
                return ResourceManager.GetString("SimpleLoopTitle", resourceCulture);
            }
        }
        
        public static string SimpleLoopTooltip {
            get {
                return ResourceManager.GetString("SimpleLoopTooltip", resourceCulture);
            }
        }
        
        public static string SubConditionAnd {
            get {
                return ResourceManager.GetString("SubConditionAnd", resourceCulture);
            }
        }
        
        public static string SubConditionCompareWithConstant {
            get {
                return ResourceManager.GetString("SubConditionCompareWithConstant", resourceCulture);
            }
        }
        
        public static string SubConditionCompareWithVariable {
            get {
                return ResourceManager.GetString("SubConditionCompareWithVariable", resourceCulture);
            }
        }
        
        public static string SubConditionNone {
            get {
                return ResourceManager.GetString("SubConditionNone", resourceCulture);
            }
        }
        
        public static string SubConditionNotSpecifiedCondition {
            get {
                return ResourceManager.GetString("SubConditionNotSpecifiedCondition", resourceCulture);
            }
        }
        
        public static string SubConditionOr {
            get {
                return ResourceManager.GetString("SubConditionOr", resourceCulture);
            }
        }
        
        public static string ThreadComponentTooltip {
            get {
                return ResourceManager.GetString("ThreadComponentTooltip", resourceCulture);
            }
        }
        
        public static string TransactionalGroupTooltip {
            get {
                return ResourceManager.GetString("TransactionalGroupTooltip", resourceCulture);
            }
        }
        
        public static string TryCatchComponentTooltip {
            get {
                return ResourceManager.GetString("TryCatchComponentTooltip", resourceCulture);
            }
        }
        
        public static string TypeHeader {
            get {
                return ResourceManager.GetString("TypeHeader", resourceCulture);
            }
        }
        
        public static string TypeOfConditionLabel {
            get {
                return ResourceManager.GetString("TypeOfConditionLabel", resourceCulture);
            }
        }
        
        public static string UpButton {
            get {
                return ResourceManager.GetString("UpButton", resourceCulture);
            }
        }
        
        public static string ValueHeader {
            get {
                return ResourceManager.GetString("ValueHeader", resourceCulture);
            }
        }
        
        public static string VariableLabel {
            get {
                return ResourceManager.GetString("VariableLabel", resourceCulture);
            }
        }
        
        public static string VariableProcessingTooltipMapping {
            get {
                return ResourceManager.GetString("VariableProcessingTooltipMapping", resourceCulture);
            }
        }
        
        public static string VariableProcessingTooltipMerge {
            get {
                return ResourceManager.GetString("VariableProcessingTooltipMerge", resourceCulture);
            }
        }
        
        public static string VariableProcessingTooltipVariableSubstitution {
            get {
                return ResourceManager.GetString("VariableProcessingTooltipVariableSubstitution", resourceCulture);
            }
        }
        
        public static string VariableVameLabel {
            get {
                return ResourceManager.GetString("VariableVameLabel", resourceCulture);
            }
        }
    }
}
