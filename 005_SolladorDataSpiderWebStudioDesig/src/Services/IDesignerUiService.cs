/*
 * Declares the designer's UI contract: dialogs, wizards and choosers for projects, folders,
 * scripts, variables, components, history and deployment, plus closing the designer tab and
 * locking the designer. Every method returns void. A caller that needs an outcome passes a
 * delegate and continues inside it, such as the created folder or script, the chosen version, a
 * commit confirmation or a deploy result. IDesignerUiService extends IUiService, so it is obtained
 * and used like the other UI services.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;

	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
	using Sollador.DataSpider.WebStudio.Models.Project;
	using Sollador.DataSpider.WebStudio.Models.Util;
	using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

	public interface IDesignerUiService : IUiService
	{
		void CloseDesignerTab();
		void ShowCreateNewProjectDialog();
		void ShowCreateNewFolderDialog(ProjectModel projectModel, FolderModel parentFolder, Action<FolderModel> created);
		void ShowCreateNewScriptDialog(ProjectModel project, FolderModel parentFolder, Action<ScriptModel> created);
		void ShowNewVariableDialog(ScriptContent scriptContent, VariableModel variableModel, string name);
		void ShowOpenProjectChooser();
		void ShowSaveProjectErrorDialog(Exception exception, Action dialogClosed);
		void ShowProjectRenameDialog(ProjectModel project);
		/// <summary>
		/// The callback receives the wizard's event arguments together with a string, so the deploy
		/// outcome comes back as one call.
		/// </summary>
		void ShowDeployWizard(ProjectModel project, Action<WizardDialogEventArgs, string> callback);
		void ShowDeployProjectFailedDialog(string serviceName, string detail);
		/// <summary>
		/// The action gets a nullable bool, the usual true, false or null result of a save dialog,
		/// and the stream provider that the export is written to.
		/// </summary>
		void ShowExportScriptSaveDialog(Action<bool?, IOutputStreamProvider> action);
		void ShowScriptRestoreDialog(VersionInfo[] versionInfos, Action<string> versionSelected);
		void ShowProjectRestoreDialog(ProjectModel project);
		void ShowTeamDevProjectRestoreDialog(ProjectModel project);
		void ShowGenerateProjectDocumentDialog(ProjectModel projectModel, Action<ProjectModel, bool, bool, IOutputStreamProvider> generateAction);
		void ShowGenerateScriptDocumentDialog(ScriptModel scriptModel, Action<ScriptModel, bool, bool, IOutputStreamProvider> doGenerateScriptDocument);
		void ShowProjectConflictDialog(UpdateResult updateResult, ScriptModel[] projectConflictScripts);
		void ShowScriptConflictDialog(ScriptModel[] scriptConflictScripts);
		void ShowConfirmCommitDialog(ProjectModel project, string[] removedScripts, Action<CommitInfo> confirmed);
		void ShowScriptRestoreFromLocalHistoryDialog(ScriptModel script);
		void ShowComponentConfigDialog(ScriptContent script, ComponentModel model, bool newItem, Action finished, Action cancelled);
		void ShowGlobalSchemaRegisterDialog(ComponentModel component, bool input);
		void ShowOptionDialog();
		/// <summary>
		/// A single entry point for both directions: true locks the designer and false unlocks it.
		/// </summary>
		void LockDesigner(bool toLock);
	}
}
