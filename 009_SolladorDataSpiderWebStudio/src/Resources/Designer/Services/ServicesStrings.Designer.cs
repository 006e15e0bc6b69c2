namespace Sollador.DataSpider.WebStudio.Resources.Designer.Services {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ServicesStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ServicesStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Services.ServicesStrings", typeof(ServicesStrings).Assembly);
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

        public static string BuildScriptDialogTitle {
            get {
                return ResourceManager.GetString("BuildScriptDialogTitle", resourceCulture);
            }
        }
        
        public static string BuildScriptSuccessMessage {
            get {
                return ResourceManager.GetString("BuildScriptSuccessMessage", resourceCulture);
            }
        }
        
        public static string CommitProjectErrorDialogTitle {
            get {
                return ResourceManager.GetString("CommitProjectErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string CommitProjectErrorPermissionNotEnoughMessage {
            get {
                return ResourceManager.GetString("CommitProjectErrorPermissionNotEnoughMessage", resourceCulture);
            }
        }
        
        public static string CompileErrorCauseMessage {
            get {
                return ResourceManager.GetString("CompileErrorCauseMessage", resourceCulture);
            }
        }
        
        public static string CompileErrorDialogTitle {
            get {
                return ResourceManager.GetString("CompileErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string CompileErrorMessage {
            get {
                return ResourceManager.GetString("CompileErrorMessage", resourceCulture);
            }
        }
        
        public static string ContinueLocalProjectEditingConfirmMessage {
            get {
                return ResourceManager.GetString("ContinueLocalProjectEditingConfirmMessage", resourceCulture);
            }
        }
        
        public static string ContinueLocalProjectEditingDialogTitle {
            get {
                return ResourceManager.GetString("ContinueLocalProjectEditingDialogTitle", resourceCulture);
            }
        }
        
        public static string ContinueLocalScriptEditingConfirmMessage {
            get {
                return ResourceManager.GetString("ContinueLocalScriptEditingConfirmMessage", resourceCulture);
            }
        }
        
        public static string ContinueLocalScriptEditingDialogTitle {
            get {
                return ResourceManager.GetString("ContinueLocalScriptEditingDialogTitle", resourceCulture);
            }
        }
        
        public static string DeployProjectErrorDialogTitle {
            get {
                return ResourceManager.GetString("DeployProjectErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string DeployProjectErrorPermissionNotEnoughMessage {
            get {
                return ResourceManager.GetString("DeployProjectErrorPermissionNotEnoughMessage", resourceCulture);
            }
        }
        
        public static string DeployServiceDialogTitle {
            get {
                return ResourceManager.GetString("DeployServiceDialogTitle", resourceCulture);
            }
        }
        
        public static string DeployServiceSuccessMessage {
            get {
                return ResourceManager.GetString("DeployServiceSuccessMessage", resourceCulture);
            }
        }
        
        public static string DisablePspDataFlowConfirmMessage {
            get {
                return ResourceManager.GetString("DisablePspDataFlowConfirmMessage", resourceCulture);
            }
        }
        
        public static string DonotShowDialogFutureLabel {
            get {
                return ResourceManager.GetString("DonotShowDialogFutureLabel", resourceCulture);
            }
        }
        
        public static string EnablePspDataFlowConfirmMessage {
            get {
                return ResourceManager.GetString("EnablePspDataFlowConfirmMessage", resourceCulture);
            }
        }
        
        public static string EndExecuteScriptExecutionLog {
            get {
                return ResourceManager.GetString("EndExecuteScriptExecutionLog", resourceCulture);
            }
        }
        
        public static string ErrorInfoPrefixMessage {
            get {
                return ResourceManager.GetString("ErrorInfoPrefixMessage", resourceCulture);
            }
        }
        
        public static string ExecuteScriptConfirmMessage {
            get {
                return ResourceManager.GetString("ExecuteScriptConfirmMessage", resourceCulture);
            }
        }
        
        public static string ExecuteScriptDialogTitle {
            get {
                return ResourceManager.GetString("ExecuteScriptDialogTitle", resourceCulture);
            }
        }
        
        public static string GenerateProjectSpecificationDialogTitle {
            get {
                return ResourceManager.GetString("GenerateProjectSpecificationDialogTitle", resourceCulture);
            }
        }
        
        public static string GenerateProjectSpecificationSuccessMessage {
            get {
                return ResourceManager.GetString("GenerateProjectSpecificationSuccessMessage", resourceCulture);
            }
        }
        
        public static string GenerateScriptSpecificationDialogTitle {
            get {
                return ResourceManager.GetString("GenerateScriptSpecificationDialogTitle", resourceCulture);
            }
        }
        
        public static string GenerateScriptSpecificationSuccessMessage {
            get {
                return ResourceManager.GetString("GenerateScriptSpecificationSuccessMessage", resourceCulture);
            }
        }
        
        public static string LockErrorDialogTitle {
            get {
                return ResourceManager.GetString("LockErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string LockErrorPermissionNotEnoughMessage {
            get {
                return ResourceManager.GetString("LockErrorPermissionNotEnoughMessage", resourceCulture);
            }
        }
        
        public static string OrverwriteServiceConfirmMessage {
            get {
                return ResourceManager.GetString("OrverwriteServiceConfirmMessage", resourceCulture);
            }
        }
        
        public static string OrverwriteServiceDialogTitle {
            get {
                return ResourceManager.GetString("OrverwriteServiceDialogTitle", resourceCulture);
            }
        }
        
        public static string PspDataFlowDialogTitle {
            get {
                return ResourceManager.GetString("PspDataFlowDialogTitle", resourceCulture);
            }
        }
        
        public static string ReplaceProjectWithLatestVersionConfirmMessage {
            get {
                return ResourceManager.GetString("ReplaceProjectWithLatestVersionConfirmMessage", resourceCulture);
            }
        }
        
        public static string ReplaceProjectWithLatestVersionDialogTitle {
            get {
                return ResourceManager.GetString("ReplaceProjectWithLatestVersionDialogTitle", resourceCulture);
            }
        }
        
        public static string ReplaceScriptWithLatestVersionConfirmMessage {
            get {
                return ResourceManager.GetString("ReplaceScriptWithLatestVersionConfirmMessage", resourceCulture);
            }
        }
        
        public static string ReplaceScriptWithLatestVersionDialogTitle {
            get {
                return ResourceManager.GetString("ReplaceScriptWithLatestVersionDialogTitle", resourceCulture);
            }
        }
        
        public static string SaveProjectConfirmMessage {
            get {
                return ResourceManager.GetString("SaveProjectConfirmMessage", resourceCulture);
            }
        }
        
        public static string SaveProjectDialogTitle {
            get {
                return ResourceManager.GetString("SaveProjectDialogTitle", resourceCulture);
            }
        }
        
        public static string SaveProjectToServerDialogTitle {
            get {
                return ResourceManager.GetString("SaveProjectToServerDialogTitle", resourceCulture);
            }
        }
        
        public static string SaveProjectToServerForDeployConfirmMessage {
            get {
                return ResourceManager.GetString("SaveProjectToServerForDeployConfirmMessage", resourceCulture);
            }
        }
        
        public static string ScriptLockedAndCannotRestoreMessage {
            get {
                return ResourceManager.GetString("ScriptLockedAndCannotRestoreMessage", resourceCulture);
            }
        }
        
        public static string ScriptRestoreErrorDialogTitle {
            get {
                return ResourceManager.GetString("ScriptRestoreErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogConnectionError {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogConnectionError", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogFailedToExecuteComponent {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogFailedToExecuteComponent", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogFailedToLoadScript {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogFailedToLoadScript", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogInvalidInputParameter {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogInvalidInputParameter", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogReadTimeOut {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogReadTimeOut", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogScriptIsInterrupted {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogScriptIsInterrupted", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogScriptRolledBack {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogScriptRolledBack", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogThreadError {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogThreadError", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogTransactionFailed {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogTransactionFailed", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogUnKnownError {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogUnKnownError", resourceCulture);
            }
        }
        
        public static string ScriptRunResultDialogUserError {
            get {
                return ResourceManager.GetString("ScriptRunResultDialogUserError", resourceCulture);
            }
        }
        
        public static string StartComponentProcessExecutionLog {
            get {
                return ResourceManager.GetString("StartComponentProcessExecutionLog", resourceCulture);
            }
        }
        
        public static string StartExecuteScriptExecutionLog {
            get {
                return ResourceManager.GetString("StartExecuteScriptExecutionLog", resourceCulture);
            }
        }
        
        public static string UnlockConfirmDialogTitle {
            get {
                return ResourceManager.GetString("UnlockConfirmDialogTitle", resourceCulture);
            }
        }
        
        public static string UnlockConfirmMessage {
            get {
                return ResourceManager.GetString("UnlockConfirmMessage", resourceCulture);
            }
        }
        
        public static string UnlockErrorDialogTitle {
            get {
                return ResourceManager.GetString("UnlockErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string UnlockErrorPermissionNotEnoughMessage {
            get {
                return ResourceManager.GetString("UnlockErrorPermissionNotEnoughMessage", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceErrorDialogTitle {
            get {
                return ResourceManager.GetString("WorkspaceServiceErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceFailedRenameMessage {
            get {
                return ResourceManager.GetString("WorkspaceServiceFailedRenameMessage", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceScriptConflictDialogTitle {
            get {
                return ResourceManager.GetString("WorkspaceServiceScriptConflictDialogTitle", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceScriptConflictMessage1 {
            get {
                return ResourceManager.GetString("WorkspaceServiceScriptConflictMessage1", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceScriptConflictMessage2 {
            get {
                return ResourceManager.GetString("WorkspaceServiceScriptConflictMessage2", resourceCulture);
            }
        }
        
        public static string WorkspaceServiceScriptConflictMessage3 {
            get {
                return ResourceManager.GetString("WorkspaceServiceScriptConflictMessage3", resourceCulture);
            }
        }
    }
}
