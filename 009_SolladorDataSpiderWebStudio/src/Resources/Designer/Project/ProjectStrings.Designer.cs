namespace Sollador.DataSpider.WebStudio.Resources.Designer.Project {
    /// <summary>
    ///   厳密に型付けされたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動的に生成されました
    // クラスのメンバーを変更または削除する必要がある場合は、.ResX ファイルを編集して、
    // 再び ResGen を実行しなおすか、または VS プロジェクトをビルドし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ProjectStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ProjectStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollador.DataSpider.WebStudio.Resources.Designer.Project.ProjectStrings", typeof(ProjectStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        public static string AuthorInformationHeader {
            get {
                return ResourceManager.GetString("AuthorInformationHeader", resourceCulture);
            }
        }
        
        public static string BasicInformationHeader {
            get {
                return ResourceManager.GetString("BasicInformationHeader", resourceCulture);
            }
        }
        
        public static string BrowseDotLabel {
            get {
                return ResourceManager.GetString("BrowseDotLabel", resourceCulture);
            }
        }
        
        public static string ChangeProjectNameDescription {
            get {
                return ResourceManager.GetString("ChangeProjectNameDescription", resourceCulture);
            }
        }
        
        public static string CommentHeader {
            get {
                return ResourceManager.GetString("CommentHeader", resourceCulture);
            }
        }
        
        public static string CommentLabel {
            get {
                return ResourceManager.GetString("CommentLabel", resourceCulture);
            }
        }
        
        public static string CommentSemicolonLabel {
            get {
                return ResourceManager.GetString("CommentSemicolonLabel", resourceCulture);
            }
        }
        
        public static string CommitInformationHeader {
            get {
                return ResourceManager.GetString("CommitInformationHeader", resourceCulture);
            }
        }
        
        public static string CommitLabel {
            get {
                return ResourceManager.GetString("CommitLabel", resourceCulture);
            }
        }
        
        public static string CommitProjectHeader {
            get {
                return ResourceManager.GetString("CommitProjectHeader", resourceCulture);
            }
        }
        
        public static string CommitTheProjectToServerDescription {
            get {
                return ResourceManager.GetString("CommitTheProjectToServerDescription", resourceCulture);
            }
        }
        
        public static string CompareProjectWithServiceDescription {
            get {
                return ResourceManager.GetString("CompareProjectWithServiceDescription", resourceCulture);
            }
        }
        
        public static string CompareProjectWithServiceHeader {
            get {
                return ResourceManager.GetString("CompareProjectWithServiceHeader", resourceCulture);
            }
        }
        
        public static string CompareProjectWithServiceTitle {
            get {
                return ResourceManager.GetString("CompareProjectWithServiceTitle", resourceCulture);
            }
        }
        
        public static string ConflictsBetweenLocalProjectServerProjectDescription {
            get {
                return ResourceManager.GetString("ConflictsBetweenLocalProjectServerProjectDescription", resourceCulture);
            }
        }
        
        public static string ConflictsOfProjectsHeader {
            get {
                return ResourceManager.GetString("ConflictsOfProjectsHeader", resourceCulture);
            }
        }
        
        public static string ConflictsOfProjectsLabel {
            get {
                return ResourceManager.GetString("ConflictsOfProjectsLabel", resourceCulture);
            }
        }

        public static string CreateProjectDescription {
            get {
                return ResourceManager.GetString("CreateProjectDescription", resourceCulture);
            }
        }
        
        public static string CreateProjectTitle {
            get {
                return ResourceManager.GetString("CreateProjectTitle", resourceCulture);
            }
        }

        public static string CreateScriptDescription {
            get {
                return ResourceManager.GetString("CreateScriptDescription", resourceCulture);
            }
        }
        
        public static string CreateScriptTitle {
            get {
                return ResourceManager.GetString("CreateScriptTitle", resourceCulture);
            }
        }
        
        public static string CreateScriptTogetherLabel {
            get {
                return ResourceManager.GetString("CreateScriptTogetherLabel", resourceCulture);
            }
        }
        
        public static string DefaultFolderName {
            get {
                return ResourceManager.GetString("DefaultFolderName", resourceCulture);
            }
        }
        
        public static string DefaultProjectName {
            get {
                return ResourceManager.GetString("DefaultProjectName", resourceCulture);
            }
        }
        
        public static string DefaultScriptName {
            get {
                return ResourceManager.GetString("DefaultScriptName", resourceCulture);
            }
        }
        
        public static string DetailsLabel {
            get {
                return ResourceManager.GetString("DetailsLabel", resourceCulture);
            }
        }
        
        public static string EnableParallelStreamingProcessingLabel {
            get {
                return ResourceManager.GetString("EnableParallelStreamingProcessingLabel", resourceCulture);
            }
        }
        
        public static string FolderNameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("FolderNameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string FolderNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("FolderNameInvalidErrorMessage", resourceCulture);
            }
        }
        
        public static string FolderNameLabel {
            get {
                return ResourceManager.GetString("FolderNameLabel", resourceCulture);
            }
        }
        
        public static string FolderNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("FolderNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string FolderTitle {
            get {
                return ResourceManager.GetString("FolderTitle", resourceCulture);
            }
        }
        
        public static string GenerateDocumentAuthorNameLabel {
            get {
                return ResourceManager.GetString("GenerateDocumentAuthorNameLabel", resourceCulture);
            }
        }
        
        public static string GenerateDocumentCompanyNameLabel {
            get {
                return ResourceManager.GetString("GenerateDocumentCompanyNameLabel", resourceCulture);
            }
        }
        
        public static string GenerateDocumentPanelCheckBoxWithExpandNodes {
            get {
                return ResourceManager.GetString("GenerateDocumentPanelCheckBoxWithExpandNodes", resourceCulture);
            }
        }
        
        public static string GenerateDocumentPanelCheckBoxWithPspDataFlow {
            get {
                return ResourceManager.GetString("GenerateDocumentPanelCheckBoxWithPspDataFlow", resourceCulture);
            }
        }
        
        public static string GenerateDocumentProjectDialogDescription {
            get {
                return ResourceManager.GetString("GenerateDocumentProjectDialogDescription", resourceCulture);
            }
        }
        
        public static string GenerateDocumentProjectDialogHeader {
            get {
                return ResourceManager.GetString("GenerateDocumentProjectDialogHeader", resourceCulture);
            }
        }
        
        public static string GenerateDocumentProjectDialogTitle {
            get {
                return ResourceManager.GetString("GenerateDocumentProjectDialogTitle", resourceCulture);
            }
        }
        
        public static string GenerateDocumentProjectNameLabel {
            get {
                return ResourceManager.GetString("GenerateDocumentProjectNameLabel", resourceCulture);
            }
        }
        
        public static string GenerateDocumentSaveAuthorInfoDescription {
            get {
                return ResourceManager.GetString("GenerateDocumentSaveAuthorInfoDescription", resourceCulture);
            }
        }
        
        public static string GenerateDocumentSaveAuthorInfoTitle {
            get {
                return ResourceManager.GetString("GenerateDocumentSaveAuthorInfoTitle", resourceCulture);
            }
        }
        
        public static string GenerateDocumentSaveFileLabel {
            get {
                return ResourceManager.GetString("GenerateDocumentSaveFileLabel", resourceCulture);
            }
        }
        
        public static string GenerateDocumentScriptDialogDescription {
            get {
                return ResourceManager.GetString("GenerateDocumentScriptDialogDescription", resourceCulture);
            }
        }
        
        public static string GenerateDocumentScriptDialogHeader {
            get {
                return ResourceManager.GetString("GenerateDocumentScriptDialogHeader", resourceCulture);
            }
        }
        
        public static string GenerateDocumentScriptDialogTitle {
            get {
                return ResourceManager.GetString("GenerateDocumentScriptDialogTitle", resourceCulture);
            }
        }
        
        public static string LastModifiedOnLocalLabel {
            get {
                return ResourceManager.GetString("LastModifiedOnLocalLabel", resourceCulture);
            }
        }
        
        public static string LastModifiedOnServerLabel {
            get {
                return ResourceManager.GetString("LastModifiedOnServerLabel", resourceCulture);
            }
        }
        
        public static string LastModifiedUserOnServerLabel {
            get {
                return ResourceManager.GetString("LastModifiedUserOnServerLabel", resourceCulture);
            }
        }
        
        public static string ListOfScriptsToCommittedLabel {
            get {
                return ResourceManager.GetString("ListOfScriptsToCommittedLabel", resourceCulture);
            }
        }
        
        public static string LocalProjectLabel {
            get {
                return ResourceManager.GetString("LocalProjectLabel", resourceCulture);
            }
        }
        
        public static string LocalProjectToCommittedServerProjectConflictDescription {
            get {
                return ResourceManager.GetString("LocalProjectToCommittedServerProjectConflictDescription", resourceCulture);
            }
        }
        
        public static string ModifiedLabel {
            get {
                return ResourceManager.GetString("ModifiedLabel", resourceCulture);
            }
        }
        
        public static string NameLabel {
            get {
                return ResourceManager.GetString("NameLabel", resourceCulture);
            }
        }
        
        public static string NewFolderDescription {
            get {
                return ResourceManager.GetString("NewFolderDescription", resourceCulture);
            }
        }
        
        public static string NewProjectNameLabel {
            get {
                return ResourceManager.GetString("NewProjectNameLabel", resourceCulture);
            }
        }
        
        public static string NextPageProjectServiceCompareDescription {
            get {
                return ResourceManager.GetString("NextPageProjectServiceCompareDescription", resourceCulture);
            }
        }
        
        public static string OperationLabel {
            get {
                return ResourceManager.GetString("OperationLabel", resourceCulture);
            }
        }
        
        public static string ProjectCommitDialogScriptOperationDeleted {
            get {
                return ResourceManager.GetString("ProjectCommitDialogScriptOperationDeleted", resourceCulture);
            }
        }
        
        public static string ProjectCommitDialogScriptOperationNew {
            get {
                return ResourceManager.GetString("ProjectCommitDialogScriptOperationNew", resourceCulture);
            }
        }
        
        public static string ProjectCommitDialogScriptOperationUpdated {
            get {
                return ResourceManager.GetString("ProjectCommitDialogScriptOperationUpdated", resourceCulture);
            }
        }
        
        public static string ProjectNameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("ProjectNameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string ProjectNameDuplicateNonSharedProjectErrorMessage {
            get {
                return ResourceManager.GetString("ProjectNameDuplicateNonSharedProjectErrorMessage", resourceCulture);
            }
        }
        
        public static string ProjectNameDuplicateSharedProjectErrorMessage {
            get {
                return ResourceManager.GetString("ProjectNameDuplicateSharedProjectErrorMessage", resourceCulture);
            }
        }
        
        public static string ProjectNameLabel {
            get {
                return ResourceManager.GetString("ProjectNameLabel", resourceCulture);
            }
        }
        
        public static string ProjectNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ProjectNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ProjectToBeRegisteredLabel {
            get {
                return ResourceManager.GetString("ProjectToBeRegisteredLabel", resourceCulture);
            }
        }
        
        public static string RegisterServiceDescription {
            get {
                return ResourceManager.GetString("RegisterServiceDescription", resourceCulture);
            }
        }
        
        public static string RegisterServiceTitle {
            get {
                return ResourceManager.GetString("RegisterServiceTitle", resourceCulture);
            }
        }
        
        public static string RenameProjectHeader {
            get {
                return ResourceManager.GetString("RenameProjectHeader", resourceCulture);
            }
        }
        
        public static string RenameProjectLabel {
            get {
                return ResourceManager.GetString("RenameProjectLabel", resourceCulture);
            }
        }
        
        public static string RequiredSettingHeader {
            get {
                return ResourceManager.GetString("RequiredSettingHeader", resourceCulture);
            }
        }
        
        public static string RestoreFromBackupFileDescription {
            get {
                return ResourceManager.GetString("RestoreFromBackupFileDescription", resourceCulture);
            }
        }
        
        public static string RestoreFromLocalHistoryHeader {
            get {
                return ResourceManager.GetString("RestoreFromLocalHistoryHeader", resourceCulture);
            }
        }
        
        public static string RestoreFromLocalHistoryLabel {
            get {
                return ResourceManager.GetString("RestoreFromLocalHistoryLabel", resourceCulture);
            }
        }
        
        public static string RestoreProjectFromBackupFileDescription {
            get {
                return ResourceManager.GetString("RestoreProjectFromBackupFileDescription", resourceCulture);
            }
        }
        
        public static string RestoreProjectHeader {
            get {
                return ResourceManager.GetString("RestoreProjectHeader", resourceCulture);
            }
        }
        
        public static string RestoreProjectLabel {
            get {
                return ResourceManager.GetString("RestoreProjectLabel", resourceCulture);
            }
        }
        
        public static string RestoreScriptConfirmMessage {
            get {
                return ResourceManager.GetString("RestoreScriptConfirmMessage", resourceCulture);
            }
        }
        
        public static string RestoreScriptTitle {
            get {
                return ResourceManager.GetString("RestoreScriptTitle", resourceCulture);
            }
        }
        
        public static string SaveFileRequiredErrorMessage {
            get {
                return ResourceManager.GetString("SaveFileRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptLabel {
            get {
                return ResourceManager.GetString("ScriptLabel", resourceCulture);
            }
        }
        
        public static string ScriptLockedAndCannotRestoreMessage {
            get {
                return ResourceManager.GetString("ScriptLockedAndCannotRestoreMessage", resourceCulture);
            }
        }
        
        public static string ScriptNameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("ScriptNameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("ScriptNameInvalidErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptNameLabel {
            get {
                return ResourceManager.GetString("ScriptNameLabel", resourceCulture);
            }
        }
        
        public static string ScriptNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ScriptNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ScriptPropertyBasicInfoGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyBasicInfoGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyCommentGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyCommentGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyCommentLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyCommentLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyConflictCommentLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyConflictCommentLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyConflictInfoLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyConflictInfoLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyConflictLastModifiedOnLocalLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyConflictLastModifiedOnLocalLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyConflictLastModifiedOnServerLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyConflictLastModifiedOnServerLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyConflictMessage {
            get {
                return ResourceManager.GetString("ScriptPropertyConflictMessage", resourceCulture);
            }
        }
        
        public static string ScriptPropertyDescription {
            get {
                return ResourceManager.GetString("ScriptPropertyDescription", resourceCulture);
            }
        }
        
        public static string ScriptPropertyHeader {
            get {
                return ResourceManager.GetString("ScriptPropertyHeader", resourceCulture);
            }
        }
        
        public static string ScriptPropertyInputTableLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyInputTableLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyIOGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyIOGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataConfigGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataConfigGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataEnableLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataEnableLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataHelpDescription {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataHelpDescription", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataHelpTitle {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataHelpTitle", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataIconHelpDescription {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataIconHelpDescription", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLargeDataIconHelpTitle {
            get {
                return ResourceManager.GetString("ScriptPropertyLargeDataIconHelpTitle", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockDateLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLockDateLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockHostLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLockHostLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockInfoLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLockInfoLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockOwnerLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLockOwnerLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockStatusIsLocked {
            get {
                return ResourceManager.GetString("ScriptPropertyLockStatusIsLocked", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockStatusLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyLockStatusLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyLockStatusUnLocked {
            get {
                return ResourceManager.GetString("ScriptPropertyLockStatusUnLocked", resourceCulture);
            }
        }
        
        public static string ScriptPropertyOutputTableLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyOutputTableLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTestExecEnableLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyTestExecEnableLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTestExecGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyTestExecGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTestExecTableLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyTestExecTableLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTitle {
            get {
                return ResourceManager.GetString("ScriptPropertyTitle", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTransactionGroup {
            get {
                return ResourceManager.GetString("ScriptPropertyTransactionGroup", resourceCulture);
            }
        }
        
        public static string ScriptPropertyTransactionLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyTransactionLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyVarInitialValueLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyVarInitialValueLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyVarNameLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyVarNameLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyVarTestValueLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyVarTestValueLabel", resourceCulture);
            }
        }
        
        public static string ScriptPropertyVarTypeLabel {
            get {
                return ResourceManager.GetString("ScriptPropertyVarTypeLabel", resourceCulture);
            }
        }
        
        public static string ScriptRestoreErrorDialogTitle {
            get {
                return ResourceManager.GetString("ScriptRestoreErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ServerProjectLabel {
            get {
                return ResourceManager.GetString("ServerProjectLabel", resourceCulture);
            }
        }
        
        public static string ServiceNameLabel {
            get {
                return ResourceManager.GetString("ServiceNameLabel", resourceCulture);
            }
        }
        
        public static string ServiceNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("ServiceNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string ServiceToBeUpdatedLabel {
            get {
                return ResourceManager.GetString("ServiceToBeUpdatedLabel", resourceCulture);
            }
        }
        
        public static string ShareProjectDescription {
            get {
                return ResourceManager.GetString("ShareProjectDescription", resourceCulture);
            }
        }
        
        public static string ShareProjectLabel {
            get {
                return ResourceManager.GetString("ShareProjectLabel", resourceCulture);
            }
        }
        
        public static string ShareProjectTitle {
            get {
                return ResourceManager.GetString("ShareProjectTitle", resourceCulture);
            }
        }
        
        public static string TagLabel {
            get {
                return ResourceManager.GetString("TagLabel", resourceCulture);
            }
        }
        
        public static string UpdateUserLabel {
            get {
                return ResourceManager.GetString("UpdateUserLabel", resourceCulture);
            }
        }
        
        public static string VariableNameDuplicateErrorMessage {
            get {
                return ResourceManager.GetString("VariableNameDuplicateErrorMessage", resourceCulture);
            }
        }
        
        public static string VariableNameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("VariableNameInvalidErrorMessage", resourceCulture);
            }
        }
        
        public static string VariableNameRequiredErrorMessage {
            get {
                return ResourceManager.GetString("VariableNameRequiredErrorMessage", resourceCulture);
            }
        }
        
        public static string VariablePropertyCommentLabel {
            get {
                return ResourceManager.GetString("VariablePropertyCommentLabel", resourceCulture);
            }
        }
        
        public static string VariablePropertyCreateHeader {
            get {
                return ResourceManager.GetString("VariablePropertyCreateHeader", resourceCulture);
            }
        }
        
        public static string VariablePropertyDescription {
            get {
                return ResourceManager.GetString("VariablePropertyDescription", resourceCulture);
            }
        }
        
        public static string VariablePropertyEditHeader {
            get {
                return ResourceManager.GetString("VariablePropertyEditHeader", resourceCulture);
            }
        }
        
        public static string VariablePropertyInitialValueLabel {
            get {
                return ResourceManager.GetString("VariablePropertyInitialValueLabel", resourceCulture);
            }
        }
        
        public static string VariablePropertyInputParamLabel {
            get {
                return ResourceManager.GetString("VariablePropertyInputParamLabel", resourceCulture);
            }
        }
        
        public static string VariablePropertyOutputParamLabel {
            get {
                return ResourceManager.GetString("VariablePropertyOutputParamLabel", resourceCulture);
            }
        }
        
        public static string VariablePropertyTitle {
            get {
                return ResourceManager.GetString("VariablePropertyTitle", resourceCulture);
            }
        }
        
        public static string VariablePropertyTypeLabel {
            get {
                return ResourceManager.GetString("VariablePropertyTypeLabel", resourceCulture);
            }
        }
        
        public static string VersionLabel {
            get {
                return ResourceManager.GetString("VersionLabel", resourceCulture);
            }
        }
        
        public static string VersionListLabel {
            get {
                return ResourceManager.GetString("VersionListLabel", resourceCulture);
            }
        }
        
        public static string VersionNameLabel {
            get {
                return ResourceManager.GetString("VersionNameLabel", resourceCulture);
            }
        }
        
        public static string WhatIsProjectDescription {
            get {
                return ResourceManager.GetString("WhatIsProjectDescription", resourceCulture);
            }
        }
        
        public static string WhatIsProjectHeader {
            get {
                return ResourceManager.GetString("WhatIsProjectHeader", resourceCulture);
            }
        }
        
        public static string WhatIsScriptDescription {
            get {
                return ResourceManager.GetString("WhatIsScriptDescription", resourceCulture);
            }
        }
        
        public static string WhatIsScriptHeader {
            get {
                return ResourceManager.GetString("WhatIsScriptHeader", resourceCulture);
            }
        }
        
        public static string WhatParallelStreamingProcessingDescription {
            get {
                return ResourceManager.GetString("WhatParallelStreamingProcessingDescription", resourceCulture);
            }
        }
        
        public static string WhatParallelStreamingProcessingHeader {
            get {
                return ResourceManager.GetString("WhatParallelStreamingProcessingHeader", resourceCulture);
            }
        }
    }
}
