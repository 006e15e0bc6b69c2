/*
 * Script-level contract for opening, loading and saving scripts, building component property
 * configurators, handling conditions and relations, version and local history, resetting conflict
 * state, locking, execution XML, and editing script properties, variables, Psp data flow and
 * custom logic definitions. Most members report through an Action callback. OpenScriptSync,
 * LoadScript, SaveScript and the two configurator overloads that return a value do not.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Linq;

	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
	using Sollador.DataSpider.WebStudio.Designer.Models.Services;
	using Sollador.DataSpider.WebStudio.Models.Project;

	public interface IScriptService : IService
	{
		/// <summary>
		/// The Action&lt;Exception&gt; callback is optional. OpenScriptSync is the blocking
		/// counterpart and takes the same model.
		/// </summary>
		void OpenScriptAsync(ScriptModel scriptModel, Action<Exception> callback = null);
		void OpenScriptSync(ScriptModel scriptModel);

		ScriptModel LoadScript(string scriptName, ProjectModel project);

		/// <summary>
		/// changeStatus defaults to true, so a plain SaveScript(model) call requests the status
		/// change.
		/// </summary>
		void SaveScript(ScriptModel scriptModel, bool changeStatus = true);

		/// <summary>
		/// Four overloads. The two returning forms hand back the configurator directly. The two
		/// callback forms deliver a configurator and an Exception through one delegate.
		/// applyExistingValue can be set only in the longer form of each pair.
		/// </summary>
		OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel component);
		OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel component, bool applyExistingValue);
		void CreatePropertyConfigurator(ComponentModel component, Action<OperationPropertyConfigurator, Exception> createConstraintCallback);
		void CreatePropertyConfigurator(ComponentModel component, bool applyExistingValue, Action<OperationPropertyConfigurator, Exception> createConstraintCallback);

		/// <summary>
		/// The callback receives relation expressions grouped under string keys. The loop flag is
		/// part of the request.
		/// </summary>
		void GetSupportedRelations(bool loop, Action<Dictionary<string, List<RelationExpr>>> callback);
		void GetSubConditionDisplayStrings(Condition conditional, Action<string[]> callback);
		void CompileConditinal(Condition conditional, Action<string, string> callback);
		void SerializeConditinal(Condition conditional, Action<string> callback);
		void DeserializeCondition(ScriptContent script, string serialized, Action<Condition> callback);

		void GetVersionHistory(string repositoryPath, string scriptId, Action<VersionInfo[]> callback);
		void RestoreScript(ProjectModel project, string scriptId, string version, Action<Exception> callback);

		void GetLocalHistory(string repositoryPath, string scriptId, Action<DateTime[]> callback);
		void RestoreScriptFromLocalHistory(ProjectModel project, string scriptId, DateTime version, Action callback);
		
		/// <summary>
		/// global:: resolves the qualified name from the root namespace, so no name visible inside
		/// the current namespace can shadow it.
		/// </summary>
		void ResetScriptConflictState(ProjectModel project, string scriptId, Action<global::Sollador.DataSpider.WebStudio.Services.ScriptInfo> callback);

		/// <summary>
		/// Locking and the lock-info query report a LockStatus together with a LockInfo. Unlocking
		/// reports only the LockStatus.
		/// </summary>
		void LockScript(ScriptModel script, Action<LockStatus, LockInfo> callback);
		void UnlockScript(ScriptModel script, Action<LockStatus> callback);
		void GetScriptLockInfoAsync(ScriptModel script, Action<LockStatus, LockInfo> callback);

		void GetScriptExecutionXml(ScriptExecutionXmlArgs args, Action<XDocument> callback);

		/// <summary>
		/// newName and callback are both optional. Leaving newName null updates the properties
		/// without supplying a new name.
		/// </summary>
		void UpdateScriptPropertyAsync(ScriptModel scriptModel, string newName = null, Action callback = null);

		// 변수
		void CreateVariableAsync(ScriptModel scriptModel, VariableModel variableModel, Action callback = null);
		void UpdateVariableAsync(ScriptModel scriptModel, VariableModel variableModel, Action callback = null);
		void RemoveVariableAsync(ScriptModel scriptModel, VariableModel variableModel, Action callback = null);

		/// <summary>
		/// Three overloads set the Psp data flow flag on a single script, a folder or a whole
		/// project. The callback is optional in each.
		/// </summary>
		void UpdatePspDataFlowAsync(ScriptModel scriptModel, bool enabled, Action callback = null);
		void UpdatePspDataFlowAsync(FolderModel folderModel, bool enabled, Action callback = null);
		void UpdatePspDataFlowAsync(ProjectModel projectModel, bool enabled, Action callback = null);

		// 커스텀논리
		void AddCustomLogicDefinitionInputHandlerAsync(ProjectModel projectModel, string definitionId, Action callback = null);
		/// <summary>
		/// Unlike the other custom logic calls, removing an input handler takes an index as well as
		/// the definition id.
		/// </summary>
		void RemoveCustomLogicDefinitionInputHandlerAsync(ProjectModel projectModel, string definitionId, int index, Action callback = null);
		void UpdateCustomLogicDefinitionAsync(ProjectModel projectModel, string definitionId, Action callback = null);
		void RemoveCustomLogicDefinitionAsync(ProjectModel projectModel, string definitionId, Action callback = null);
	}
}
