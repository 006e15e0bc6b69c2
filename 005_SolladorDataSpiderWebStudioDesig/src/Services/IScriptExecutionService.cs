/*
 * Run and build contract for scripts. A caller starts a run with ExecuteScript, optionally in
 * debug mode, and follows it through events: execution, script and component start and end,
 * messages split by level, variable assignments and breakpoint hits, with MessageReset for
 * clearing messages. IsExecuting and IsStoppingAtBreakpoint report the current state. Breakpoints
 * are added and removed by component id string.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;

	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Project;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Models.Communication;

	public interface IScriptExecutionService : IService
	{
		bool IsExecuting();

		bool IsStoppingAtBreakpoint { get; }

		event EventHandler<CompileFailEventArgs> CompileFailed;
		event EventHandler<ExecutionStartEventArgs> ExecutionStarted;
		event EventHandler<ExecutionEndEventArgs> ExecutionEnded;
		event EventHandler<ScriptStartEventArgs> ScriptStarted;
		event EventHandler<ScriptEndEventArgs> ScriptEnded;
		event EventHandler<ComponentStartEventArgs> ComponentStarted;
		event EventHandler<ComponentEndEventArgs> ComponentEnded;
		event EventHandler MessageReset;
		event EventHandler<MessageEventArgs> ErrorMessageReceived;
		event EventHandler<MessageEventArgs> WarnMessageReceived;
		event EventHandler<MessageEventArgs> FwarnMessageReceived;
		event EventHandler<MessageEventArgs> NoticeMessageReceived;
		event EventHandler<MessageEventArgs> InfoMessageReceived;
		event EventHandler<MessageEventArgs> FinfoMessageReceived;
		event EventHandler<MessageEventArgs> FinestMessageReceived;
		event EventHandler<MessageEventArgs> DebugMessageReceived;
		event EventHandler<MessageEventArgs> DevMessageReceived;
		event EventHandler<VariableSetEventArgs> VariableSet;
		event EventHandler Breakpoint;

		void ExecuteScript(ScriptModel scriptModel, bool debugMode);
		void StopScript();
		void ResetExecStatus();
		/// <summary>
		/// The callback defaults to null in both build methods, so a caller that does not need the
		/// Response may leave it out.
		/// </summary>
		void BuildScript(ScriptModel scriptModel, Action<Response> callback = null);
		void BuildProject(ProjectModel project, Action<Response> callback = null);
		void AddBreakpoint(string componentId);
		void RemoveBreakpoint(string componentId);
	}
}
