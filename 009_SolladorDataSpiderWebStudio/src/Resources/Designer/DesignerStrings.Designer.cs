namespace Sollador.DataSpider.WebStudio.Resources.Designer {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class DesignerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DesignerStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.DesignerStrings", typeof(DesignerStrings).Assembly);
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
        
        public static string AdjustHorizontal {
            get {
                return ResourceManager.GetString("AdjustHorizontal", resourceCulture);
            }
        }
        
        public static string AdjustVertical {
            get {
                return ResourceManager.GetString("AdjustVertical", resourceCulture);
            }
        }
        
        public static string Align {
            get {
                return ResourceManager.GetString("Align", resourceCulture);
            }
        }
        
        public static string AlignBottom {
            get {
                return ResourceManager.GetString("AlignBottom", resourceCulture);
            }
        }
        
        public static string AlignLeft {
            get {
                return ResourceManager.GetString("AlignLeft", resourceCulture);
            }
        }
        
        public static string AlignRight {
            get {
                return ResourceManager.GetString("AlignRight", resourceCulture);
            }
        }
        
        public static string AlignTop {
            get {
                return ResourceManager.GetString("AlignTop", resourceCulture);
            }
        }
        
        public static string Build {
            get {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        
        public static string CloseAllEditor {
            get {
                return ResourceManager.GetString("CloseAllEditor", resourceCulture);
            }
        }
        
        public static string CloseDesigner {
            get {
                return ResourceManager.GetString("CloseDesigner", resourceCulture);
            }
        }
        
        public static string CloseEditor {
            get {
                return ResourceManager.GetString("CloseEditor", resourceCulture);
            }
        }
        
        public static string CloseProject {
            get {
                return ResourceManager.GetString("CloseProject", resourceCulture);
            }
        }
        
        public static string CommitProject {
            get {
                return ResourceManager.GetString("CommitProject", resourceCulture);
            }
        }
        
        public static string CreateFolderTitle {
            get {
                return ResourceManager.GetString("CreateFolderTitle", resourceCulture);
            }
        }
        
        public static string CreateNew {
            get {
                return ResourceManager.GetString("CreateNew", resourceCulture);
            }
        }
        
        public static string CreateScriptTitle {
            get {
                return ResourceManager.GetString("CreateScriptTitle", resourceCulture);
            }
        }
        
        public static string DebugInfo {
            get {
                return ResourceManager.GetString("DebugInfo", resourceCulture);
            }
        }
        
        public static string DebugRun {
            get {
                return ResourceManager.GetString("DebugRun", resourceCulture);
            }
        }
        
        public static string DeleteAllBreakpoints {
            get {
                return ResourceManager.GetString("DeleteAllBreakpoints", resourceCulture);
            }
        }
        
        public static string DeployProject {
            get {
                return ResourceManager.GetString("DeployProject", resourceCulture);
            }
        }
        
        public static string DeployProjectScriptCompileErrorMessage {
            get {
                return ResourceManager.GetString("DeployProjectScriptCompileErrorMessage", resourceCulture);
            }
        }
        
        public static string DeployProjectSuccessMessage {
            get {
                return ResourceManager.GetString("DeployProjectSuccessMessage", resourceCulture);
            }
        }
        
        public static string DeployProjectTitle {
            get {
                return ResourceManager.GetString("DeployProjectTitle", resourceCulture);
            }
        }
        
        public static string DesignerPanelDebugInfo {
            get {
                return ResourceManager.GetString("DesignerPanelDebugInfo", resourceCulture);
            }
        }
        
        public static string DesignerPanelExecutionErrorDetail {
            get {
                return ResourceManager.GetString("DesignerPanelExecutionErrorDetail", resourceCulture);
            }
        }
        
        public static string DesignerPanelExecutionHistory {
            get {
                return ResourceManager.GetString("DesignerPanelExecutionHistory", resourceCulture);
            }
        }
        
        public static string DesignerPanelExecutionLog {
            get {
                return ResourceManager.GetString("DesignerPanelExecutionLog", resourceCulture);
            }
        }
        
        public static string DesignerPanelExplorer {
            get {
                return ResourceManager.GetString("DesignerPanelExplorer", resourceCulture);
            }
        }
        
        public static string DesignerPanelPropertyInspector {
            get {
                return ResourceManager.GetString("DesignerPanelPropertyInspector", resourceCulture);
            }
        }
        
        public static string DesignerPanelToolPalette {
            get {
                return ResourceManager.GetString("DesignerPanelToolPalette", resourceCulture);
            }
        }
        
        public static string DesignerTitle {
            get {
                return ResourceManager.GetString("DesignerTitle", resourceCulture);
            }
        }
        
        public static string DisablePspDataFlow {
            get {
                return ResourceManager.GetString("DisablePspDataFlow", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlow {
            get {
                return ResourceManager.GetString("EnablePspDataFlow", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowDialogSuccessMessage {
            get {
                return ResourceManager.GetString("EnablePspDataFlowDialogSuccessMessage", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowDialogTitle {
            get {
                return ResourceManager.GetString("EnablePspDataFlowDialogTitle", resourceCulture);
            }
        }
        
        public static string ErrorLog {
            get {
                return ResourceManager.GetString("ErrorLog", resourceCulture);
            }
        }
        
        public static string ExecuteHistory {
            get {
                return ResourceManager.GetString("ExecuteHistory", resourceCulture);
            }
        }
        
        public static string ExecuteLog {
            get {
                return ResourceManager.GetString("ExecuteLog", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExportScriptExecutionXML {
            get {
                return ResourceManager.GetString("ExportScriptExecutionXML", resourceCulture);
            }
        }
        
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        public static string GenerateProjectDocument {
            get {
                return ResourceManager.GetString("GenerateProjectDocument", resourceCulture);
            }
        }
        
        public static string GenerateProjectDocumentSaveProjectMessage {
            get {
                return ResourceManager.GetString("GenerateProjectDocumentSaveProjectMessage", resourceCulture);
            }
        }
        
        public static string GenerateScriptDocument {
            get {
                return ResourceManager.GetString("GenerateScriptDocument", resourceCulture);
            }
        }
        
        public static string GenerateScriptDocumentSaveScriptMessage {
            get {
                return ResourceManager.GetString("GenerateScriptDocumentSaveScriptMessage", resourceCulture);
            }
        }
        
        public static string GlobalSchemaRegisterTitle {
            get {
                return ResourceManager.GetString("GlobalSchemaRegisterTitle", resourceCulture);
            }
        }
        
        public static string HideGridCommand {
            get {
                return ResourceManager.GetString("HideGridCommand", resourceCulture);
            }
        }
        
        public static string InitializeLayout {
            get {
                return ResourceManager.GetString("InitializeLayout", resourceCulture);
            }
        }
        
        public static string LoadModuleErrorMessage {
            get {
                return ResourceManager.GetString("LoadModuleErrorMessage", resourceCulture);
            }
        }
        
        public static string LoadModuleErrorTitle {
            get {
                return ResourceManager.GetString("LoadModuleErrorTitle", resourceCulture);
            }
        }
        
        public static string LockInfoMessage {
            get {
                return ResourceManager.GetString("LockInfoMessage", resourceCulture);
            }
        }
        
        public static string LockScript {
            get {
                return ResourceManager.GetString("LockScript", resourceCulture);
            }
        }
        
        public static string MarkAsMerged {
            get {
                return ResourceManager.GetString("MarkAsMerged", resourceCulture);
            }
        }
        
        public static string MaximizeCurrentViewOrEditor {
            get {
                return ResourceManager.GetString("MaximizeCurrentViewOrEditor", resourceCulture);
            }
        }
        
        public static string NewFolder {
            get {
                return ResourceManager.GetString("NewFolder", resourceCulture);
            }
        }
        
        public static string NewProject {
            get {
                return ResourceManager.GetString("NewProject", resourceCulture);
            }
        }
        
        public static string NewProjectTitle {
            get {
                return ResourceManager.GetString("NewProjectTitle", resourceCulture);
            }
        }
        
        public static string NewScript {
            get {
                return ResourceManager.GetString("NewScript", resourceCulture);
            }
        }
        
        public static string NewVariable {
            get {
                return ResourceManager.GetString("NewVariable", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenProject {
            get {
                return ResourceManager.GetString("OpenProject", resourceCulture);
            }
        }
        
        public static string OpenScript {
            get {
                return ResourceManager.GetString("OpenScript", resourceCulture);
            }
        }
        
        public static string OptionHeader {
            get {
                return ResourceManager.GetString("OptionHeader", resourceCulture);
            }
        }
        
        public static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        public static string ProjectConflictSolution {
            get {
                return ResourceManager.GetString("ProjectConflictSolution", resourceCulture);
            }
        }
        
        public static string ProjectExplorer {
            get {
                return ResourceManager.GetString("ProjectExplorer", resourceCulture);
            }
        }
        
        public static string PropertyInspector {
            get {
                return ResourceManager.GetString("PropertyInspector", resourceCulture);
            }
        }
        
        public static string RenameProject {
            get {
                return ResourceManager.GetString("RenameProject", resourceCulture);
            }
        }
        
        public static string ReplaceProjectWithLatestVersion {
            get {
                return ResourceManager.GetString("ReplaceProjectWithLatestVersion", resourceCulture);
            }
        }
        
        public static string ReplaceScriptWithLatestVersion {
            get {
                return ResourceManager.GetString("ReplaceScriptWithLatestVersion", resourceCulture);
            }
        }
        
        public static string ResetProjectConflictState {
            get {
                return ResourceManager.GetString("ResetProjectConflictState", resourceCulture);
            }
        }
        
        public static string ResetScriptConflictState {
            get {
                return ResourceManager.GetString("ResetScriptConflictState", resourceCulture);
            }
        }
        
        public static string RestoreFromAutoBackupMessage {
            get {
                return ResourceManager.GetString("RestoreFromAutoBackupMessage", resourceCulture);
            }
        }
        
        public static string RestoreFromAutoBackupTitle {
            get {
                return ResourceManager.GetString("RestoreFromAutoBackupTitle", resourceCulture);
            }
        }
        
        public static string RestoreProject {
            get {
                return ResourceManager.GetString("RestoreProject", resourceCulture);
            }
        }
        
        public static string RestoreProjectConfirmMessage {
            get {
                return ResourceManager.GetString("RestoreProjectConfirmMessage", resourceCulture);
            }
        }
        
        public static string RestoreProjectDescription {
            get {
                return ResourceManager.GetString("RestoreProjectDescription", resourceCulture);
            }
        }
        
        public static string RestoreProjectErrorTitle {
            get {
                return ResourceManager.GetString("RestoreProjectErrorTitle", resourceCulture);
            }
        }
        
        public static string RestoreProjectProjectIsLockedMessage {
            get {
                return ResourceManager.GetString("RestoreProjectProjectIsLockedMessage", resourceCulture);
            }
        }
        
        public static string RestoreProjectTitle {
            get {
                return ResourceManager.GetString("RestoreProjectTitle", resourceCulture);
            }
        }
        
        public static string RestoreScript {
            get {
                return ResourceManager.GetString("RestoreScript", resourceCulture);
            }
        }
        
        public static string RestoreScriptConfirmMessage {
            get {
                return ResourceManager.GetString("RestoreScriptConfirmMessage", resourceCulture);
            }
        }
        
        public static string RestoreScriptDescription {
            get {
                return ResourceManager.GetString("RestoreScriptDescription", resourceCulture);
            }
        }
        
        public static string RestoreScriptFromLocalHistory {
            get {
                return ResourceManager.GetString("RestoreScriptFromLocalHistory", resourceCulture);
            }
        }
        
        public static string RestoreScriptTitle {
            get {
                return ResourceManager.GetString("RestoreScriptTitle", resourceCulture);
            }
        }
        
        public static string Run {
            get {
                return ResourceManager.GetString("Run", resourceCulture);
            }
        }
        
        public static string RunHeader {
            get {
                return ResourceManager.GetString("RunHeader", resourceCulture);
            }
        }
        
        public static string SaveOtherProjectsBeforeGlobalSchemaRegisterMessage {
            get {
                return ResourceManager.GetString("SaveOtherProjectsBeforeGlobalSchemaRegisterMessage", resourceCulture);
            }
        }
        
        public static string SaveProject {
            get {
                return ResourceManager.GetString("SaveProject", resourceCulture);
            }
        }
        
        public static string SaveProject2 {
            get {
                return ResourceManager.GetString("SaveProject2", resourceCulture);
            }
        }
        
        public static string SaveProjectBeforeGlobalSchemaRegisterMessage {
            get {
                return ResourceManager.GetString("SaveProjectBeforeGlobalSchemaRegisterMessage", resourceCulture);
            }
        }
        
        public static string SaveProjectErrorMessage {
            get {
                return ResourceManager.GetString("SaveProjectErrorMessage", resourceCulture);
            }
        }
        
        public static string SaveProjectErrorMessageWithName {
            get {
                return ResourceManager.GetString("SaveProjectErrorMessageWithName", resourceCulture);
            }
        }
        
        public static string SaveProjectErrorTitle {
            get {
                return ResourceManager.GetString("SaveProjectErrorTitle", resourceCulture);
            }
        }
        
        public static string SaveScript {
            get {
                return ResourceManager.GetString("SaveScript", resourceCulture);
            }
        }
        
        public static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        public static string ScriptConflictMessage1 {
            get {
                return ResourceManager.GetString("ScriptConflictMessage1", resourceCulture);
            }
        }
        
        public static string ScriptConflictMessage2 {
            get {
                return ResourceManager.GetString("ScriptConflictMessage2", resourceCulture);
            }
        }
        
        public static string ScriptConflictMessage3 {
            get {
                return ResourceManager.GetString("ScriptConflictMessage3", resourceCulture);
            }
        }
        
        public static string ScriptConflictSolution {
            get {
                return ResourceManager.GetString("ScriptConflictSolution", resourceCulture);
            }
        }
        
        public static string ScriptConflictTitle {
            get {
                return ResourceManager.GetString("ScriptConflictTitle", resourceCulture);
            }
        }
        
        public static string Show16x16GridCommand {
            get {
                return ResourceManager.GetString("Show16x16GridCommand", resourceCulture);
            }
        }
        
        public static string Show32x32GridCommand {
            get {
                return ResourceManager.GetString("Show32x32GridCommand", resourceCulture);
            }
        }
        
        public static string Show8x8GridCommand {
            get {
                return ResourceManager.GetString("Show8x8GridCommand", resourceCulture);
            }
        }
        
        public static string ShowDebugInfo {
            get {
                return ResourceManager.GetString("ShowDebugInfo", resourceCulture);
            }
        }
        
        public static string ShowErrorLog {
            get {
                return ResourceManager.GetString("ShowErrorLog", resourceCulture);
            }
        }
        
        public static string ShowExecuteHistory {
            get {
                return ResourceManager.GetString("ShowExecuteHistory", resourceCulture);
            }
        }
        
        public static string ShowExecuteLog {
            get {
                return ResourceManager.GetString("ShowExecuteLog", resourceCulture);
            }
        }
        
        public static string ShowProjectConflictState {
            get {
                return ResourceManager.GetString("ShowProjectConflictState", resourceCulture);
            }
        }
        
        public static string ShowProjectExplorer {
            get {
                return ResourceManager.GetString("ShowProjectExplorer", resourceCulture);
            }
        }
        
        public static string ShowPropertyInspector {
            get {
                return ResourceManager.GetString("ShowPropertyInspector", resourceCulture);
            }
        }
        
        public static string ShowPspDataFlow {
            get {
                return ResourceManager.GetString("ShowPspDataFlow", resourceCulture);
            }
        }
        
        public static string ShowScriptConflictState {
            get {
                return ResourceManager.GetString("ShowScriptConflictState", resourceCulture);
            }
        }
        
        public static string ShowTestDataView {
            get {
                return ResourceManager.GetString("ShowTestDataView", resourceCulture);
            }
        }
        
        public static string ShowTestResultView {
            get {
                return ResourceManager.GetString("ShowTestResultView", resourceCulture);
            }
        }
        
        public static string ShowToolPalette {
            get {
                return ResourceManager.GetString("ShowToolPalette", resourceCulture);
            }
        }
        
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        public static string SwitchEditor {
            get {
                return ResourceManager.GetString("SwitchEditor", resourceCulture);
            }
        }
        
        public static string SwitchView {
            get {
                return ResourceManager.GetString("SwitchView", resourceCulture);
            }
        }
        
        public static string TeamDevelopment {
            get {
                return ResourceManager.GetString("TeamDevelopment", resourceCulture);
            }
        }
        
        public static string TestDataView {
            get {
                return ResourceManager.GetString("TestDataView", resourceCulture);
            }
        }
        
        public static string TestResultView {
            get {
                return ResourceManager.GetString("TestResultView", resourceCulture);
            }
        }
        
        public static string ToggleBreakpoint {
            get {
                return ResourceManager.GetString("ToggleBreakpoint", resourceCulture);
            }
        }
        
        public static string ToolHeader {
            get {
                return ResourceManager.GetString("ToolHeader", resourceCulture);
            }
        }
        
        public static string ToolPalette {
            get {
                return ResourceManager.GetString("ToolPalette", resourceCulture);
            }
        }
        
        public static string TooltipAdjustHorizontal {
            get {
                return ResourceManager.GetString("TooltipAdjustHorizontal", resourceCulture);
            }
        }
        
        public static string TooltipAdjustVertical {
            get {
                return ResourceManager.GetString("TooltipAdjustVertical", resourceCulture);
            }
        }
        
        public static string TooltipAlignBottom {
            get {
                return ResourceManager.GetString("TooltipAlignBottom", resourceCulture);
            }
        }
        
        public static string TooltipAlignLeft {
            get {
                return ResourceManager.GetString("TooltipAlignLeft", resourceCulture);
            }
        }
        
        public static string TooltipAlignRight {
            get {
                return ResourceManager.GetString("TooltipAlignRight", resourceCulture);
            }
        }
        
        public static string TooltipAlignTop {
            get {
                return ResourceManager.GetString("TooltipAlignTop", resourceCulture);
            }
        }
        
        public static string TooltipBuild {
            get {
                return ResourceManager.GetString("TooltipBuild", resourceCulture);
            }
        }
        
        public static string TooltipDebugRun {
            get {
                return ResourceManager.GetString("TooltipDebugRun", resourceCulture);
            }
        }
        
        public static string TooltipRun {
            get {
                return ResourceManager.GetString("TooltipRun", resourceCulture);
            }
        }
        
        public static string TooltipSaveProject {
            get {
                return ResourceManager.GetString("TooltipSaveProject", resourceCulture);
            }
        }
        
        public static string TooltipStop {
            get {
                return ResourceManager.GetString("TooltipStop", resourceCulture);
            }
        }
        
        public static string UnlockScript {
            get {
                return ResourceManager.GetString("UnlockScript", resourceCulture);
            }
        }
        
        public static string UpdateProject {
            get {
                return ResourceManager.GetString("UpdateProject", resourceCulture);
            }
        }
        
        public static string UpdatePspDataFlow {
            get {
                return ResourceManager.GetString("UpdatePspDataFlow", resourceCulture);
            }
        }
        
        public static string Variable {
            get {
                return ResourceManager.GetString("Variable", resourceCulture);
            }
        }
        
        public static string VersionInformationHeader {
            get {
                return ResourceManager.GetString("VersionInformationHeader", resourceCulture);
            }
        }
    }
}
