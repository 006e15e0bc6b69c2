/*
 * Project-level workspace contract. It refreshes, updates and saves projects, creates and copies
 * scripts and folders, manages the server cache, commits, restores, resets conflicts, queries
 * script locks, generates documents and handles backups. Several operations come as Async and Sync
 * pairs with the same arguments: the Async form reports through a delegate, and the Sync form
 * returns the model or nothing. Callbacks carry the produced model, an Exception, a server
 * Response or a status object, depending on the operation.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;

	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
	using Sollador.DataSpider.WebStudio.Models.Communication;

	public interface IWorkspaceService : IService
	{
		void RefreshProjectAsync(ProjectModel project, Action<Exception> callback = null);
		/// <summary>
		/// This overload adds forceUpdate; the shorter form has no such flag.
		/// </summary>
		void RefreshProjectAsync(ProjectModel project, bool forceUpdate, Action<Exception> callback = null);
		void UpdateProjectAsync(ProjectModel project, Action<UpdateResult> callback);
		void RefreshProjectConflictStateAsync(ProjectModel project, Action<UpdateResult> callback);
		/// <summary>
		/// The caller passes teamDevelopmentEnabled explicitly. The local save variants below take
		/// no such flag.
		/// </summary>
		void SaveProjectAsync(ProjectModel project, bool teamDevelopmentEnabled, Action<Exception> finished = null);
		void SaveProjectLocalAsync(ProjectModel project, Action<Exception> finished = null);
		void SaveProjectLocalSync(ProjectModel project);
		void CreateNewScriptAsync(ProjectModel project, string scriptName, bool usePSP, Action<ScriptModel> created);
		ScriptModel CreateNewScriptSync(ProjectModel project, string scriptName, bool usePSP);
		void SaveScriptInfoAsync(ProjectModel project);
		void UpdateServerCacheAsync(ProjectModel project, Action finished = null);
		void UpdateServerCacheSync(ProjectModel project);
		void RenameOpenedProjectAsync(ProjectModel project, string newName, Action<ProjectModel> callback);
		void ClearServerCacheAsync(ProjectModel project, Action<Response> finished);
		/// <summary>
		/// A folder can be created in two ways: under a parent FolderModel with a new name, or from
		/// a full path string in the second overload.
		/// </summary>
		void CreateNewFolderAsync(ProjectModel project, FolderModel parentFolder, string newFolderName, Action<FolderModel> callback);
		void CreateNewFolderAsync(ProjectModel project, string newFolderPath, Action<FolderModel> callback);		
		/// <summary>
		/// The callback receives a ScriptModel and an Exception together, so one delegate handles
		/// both outcomes. The Sync form returns the ScriptModel instead.
		/// </summary>
		void CopyScriptAsync(ProjectModel sourceProject, ProjectModel targetProject, string originalScriptId, string newScriptName, int index, Action<ScriptModel, Exception> callback);
		ScriptModel CopyScriptSync(ProjectModel sourceProject, ProjectModel targetProject, string originalScriptId, string newScriptName, int index);
		void CopyFolderAsync(ProjectModel sourceProject, ProjectModel targetProject, FolderModel srcFolder, FolderModel targetFolder, string newFolderName, Action<FolderModel, Exception> finished);
		FolderModel CopyFolderSync(ProjectModel sourceProject, ProjectModel targetProject, FolderModel srcFolder, FolderModel targetFolder, string newFolderName);
		void CommitProjectAsync(ProjectModel project, string comment, string label, Action<ProjectModel> callback);
		void RestoreProjectAsync(ProjectModel project, string version, Action<ProjectModel> callback);
		void ResetProjectConflictStateAsync(ProjectModel project, Action<ProjectModel> callback);		
		void GetRemovedLocalScriptNamesAsync(string repositoryPath, Action<string[]> callback);
		/// <summary>
		/// This lock query also passes the server Response, while the ByOthers variant passes only
		/// the LockInfo array.
		/// </summary>
		void GetScriptLockInfos(ProjectModel project, Action<Response, LockInfo[]> callback);
		void GetScriptLockInfosByOthers(ProjectModel project, Action<LockInfo[]> callback);
		/// <summary>
		/// Its two bool flags match by type the two bools handed to the document-dialog actions in
		/// IDesignerUiService. The result arrives as a string plus an Exception.
		/// </summary>
		void GenerateProjectDocument(ProjectModel projectModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, Action<string, Exception> callback);
		void GenerateScriptDocument(ScriptModel scriptModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, Action<string, Exception> callback);
		/// <summary>
		/// Runs a whole restore through separate delegates for each stage: version history loaded,
		/// restore confirmed, script locked (with its LockInfo), error, and restore finished.
		/// </summary>
		void RestoreScript(ScriptModel script, RestoreDialogueModel restoreDialogueModel, Action getVersionHistoryFinished, Action restoreConfirmed, Action<LockInfo> scriptLocked, Action<Exception> errorOccured, Action restoreFinished);
		/// <summary>
		/// Takes separate conflicted and commitCompleted delegates. CommitProjectAsync instead
		/// takes the comment and label up front and has a single callback.
		/// </summary>
		void Commit(ProjectModel project, Action<ProjectConflictInfo> conflicted, Action<ProjectModel> commitCompleted);
		/// <summary>
		/// Backup lifecycle: create (async or sync), restore from the backup, query its
		/// BackupStatus and clear it.
		/// </summary>
		void CreateProjectBackupAsync(ProjectModel project, Action<Exception> callback);
		void CreateProjectBackupSync(ProjectModel project);
		void RestoreProjectFromBackupAsync(ProjectModel project, Action<ProjectModel> callback);
		void GetProjectBackupStatusAsync(ProjectModel project, Action<BackupStatus> callback);
		void ClearProjectBackupAsync(ProjectModel project, Action callback);
	}
}
