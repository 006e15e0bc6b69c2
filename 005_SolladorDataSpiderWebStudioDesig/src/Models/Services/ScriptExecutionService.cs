using System;
using System.Threading;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.Execution;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    /// <summary>
    /// Runs, debugs and builds scripts on the server. The server runs what its cache holds, so the
    /// project is saved into that cache first. A run is then started with executeScript under a
    /// request id of the client's own, and its events (the ExecutionEvent codes) are fetched with
    /// getExecutionEvents under that id until the execution ends or the script fails to compile.
    /// Each event is raised as the matching event of this service on the main thread.
    /// </summary>
    public class ScriptExecutionService : DesignerBaseService, IScriptExecutionService
    {
        /// <summary>
        /// Milliseconds between the end of one event fetch and the start of the next.
        /// </summary>
        public static readonly int PollInterval = 500;

        private readonly IWorkspaceService workspaceService;
        private readonly IContextService contextService;

        /// <summary>
        /// Set from the start of a run until it ends; null while nothing runs.
        /// </summary>
        private string requestId;
        private ScriptModel executingScript;
        private bool debugMode;
        private bool stoppingAtBreakpoint;
        private Timer pollTimer;

        public event EventHandler<CompileFailEventArgs> CompileFailed = delegate { };
        public event EventHandler<ExecutionStartEventArgs> ExecutionStarted = delegate { };
        public event EventHandler<ExecutionEndEventArgs> ExecutionEnded = delegate { };
        public event EventHandler<ScriptStartEventArgs> ScriptStarted = delegate { };
        public event EventHandler<ScriptEndEventArgs> ScriptEnded = delegate { };
        public event EventHandler<ComponentStartEventArgs> ComponentStarted = delegate { };
        public event EventHandler<ComponentEndEventArgs> ComponentEnded = delegate { };
        public event EventHandler MessageReset = delegate { };
        public event EventHandler<MessageEventArgs> ErrorMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> WarnMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> FwarnMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> NoticeMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> InfoMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> FinfoMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> FinestMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> DebugMessageReceived = delegate { };
        public event EventHandler<MessageEventArgs> DevMessageReceived = delegate { };
        public event EventHandler<VariableSetEventArgs> VariableSet = delegate { };
        public event EventHandler Breakpoint = delegate { };

        public ScriptExecutionService(DesignerContext context, IWorkspaceService workspaceService, IContextService contextService)
            : base(context)
        {
            Assert.NotNull(workspaceService, "WorkspaceService");
            Assert.NotNull(contextService, "ContextService");

            this.workspaceService = workspaceService;
            this.contextService = contextService;
        }

        public bool IsExecuting()
        {
            return requestId != null;
        }

        public bool IsStoppingAtBreakpoint
        {
            get { return stoppingAtBreakpoint; }
        }

        /// <summary>
        /// While a debug run waits at a breakpoint, a debug start lets it go on; any other start
        /// during a run is ignored.
        /// </summary>
        public void ExecuteScript(ScriptModel scriptModel, bool debugMode)
        {
            Assert.NotNull(scriptModel, "ScriptModel");

            if (IsExecuting())
            {
                if (debugMode && stoppingAtBreakpoint)
                {
                    stoppingAtBreakpoint = false;
                    Post("resumeScript", requestId);
                }
                return;
            }

            string id = Guid.NewGuid().ToString("N");
            requestId = id;
            executingScript = scriptModel;
            this.debugMode = debugMode;
            contextService.DebuggingScript = debugMode ? scriptModel.ScriptContent : null;
            MessageReset(this, EventArgs.Empty);

            Request request = new Request().Command(CreateExecuteCommand(scriptModel, debugMode, id));
            workspaceService.UpdateServerCacheAsync(scriptModel.Project, () =>
                StudioContext.PostCommandAsync(CommandController.DesignerService, request,
                    response => ThreadUtil.InvokeInMainThread(() =>
                    {
                        if (id == requestId && !EndOnError(response))
                        {
                            Poll(id);
                        }
                    }), false, false));
        }

        /// <summary>
        /// The run ends on the server; its end arrives as an ExecutionEnded event.
        /// </summary>
        public void StopScript()
        {
            if (!IsExecuting())
            {
                return;
            }
            Post("stopScript", requestId);
        }

        /// <summary>
        /// Forgets the run without waiting for its end; later events of that run are dropped.
        /// </summary>
        public void ResetExecStatus()
        {
            End();
        }

        public void BuildScript(ScriptModel scriptModel, Action<Response> callback = null)
        {
            Assert.NotNull(scriptModel, "ScriptModel");

            // A failed build comes back as an error result, which the callback reads.
            Request request = Request.CreateCommand("buildScript").Param("script")
                .Attr("repositoryPath", scriptModel.Project.RepositoryPath)
                .Attr("id", scriptModel.ID).Request;
            workspaceService.UpdateServerCacheAsync(scriptModel.Project, () =>
                StudioContext.PostCommandAsync(CommandController.DesignerService, request, response =>
                {
                    if (callback != null)
                    {
                        callback(response);
                    }
                }, true, false));
        }

        /// <summary>
        /// The result lists the scripts that failed to build as failedScript params.
        /// </summary>
        public void BuildProject(ProjectModel project, Action<Response> callback = null)
        {
            Assert.NotNull(project, "Project");

            Request request = Request.CreateCommand("buildProject").Param("project")
                .Attr("repositoryPath", project.RepositoryPath).Request;
            workspaceService.UpdateServerCacheAsync(project, () =>
                StudioContext.PostCommandAsync(CommandController.DesignerService, request, response =>
                {
                    if (callback != null)
                    {
                        callback(response);
                    }
                }));
        }

        /// <summary>
        /// Breakpoints set before a run go with its start command; these two pass on the ones set
        /// while it runs.
        /// </summary>
        public void AddBreakpoint(string componentId)
        {
            if (IsExecuting())
            {
                Post("addBreakpoint", requestId, componentId);
            }
        }

        public void RemoveBreakpoint(string componentId)
        {
            if (IsExecuting())
            {
                Post("removeBreakpoint", requestId, componentId);
            }
        }

        /// <summary>
        /// The run options come from the designer's configuration. Breakpoints are sent for a debug
        /// run only, from every open script of the project, since a called script may stop too.
        /// </summary>
        private static Command CreateExecuteCommand(ScriptModel scriptModel, bool debugMode, string id)
        {
            DesignerConfigModel config = DesignerConfigManager.Instance.ConfigModel;
            Command command = new Command("executeScript")
                .Param("script")
                .Attr("repositoryPath", scriptModel.Project.RepositoryPath)
                .Attr("id", scriptModel.ID)
                .Attr("name", scriptModel.Name)
                .Param("requestId", id)
                .Param("debugMode", debugMode.ToString())
                .Param("executionType", config.GetExecutionType())
                .Param("typeSwitchEnabled", config.IsTypeSwitchChecked.ToString())
                .Param("xmlLogEnabled", config.IsXmlLogChecked.ToString())
                .Param("logLevel", config.GetLogLevelString());
            if (debugMode)
            {
                foreach (ScriptModel script in scriptModel.Project.Scripts)
                {
                    if (script.ScriptContent == null)
                    {
                        continue;
                    }
                    foreach (ComponentModel component in script.ScriptContent.Components)
                    {
                        if (component.Breakpoint)
                        {
                            command.Param("breakpoint").Attr("componentId", component.ID);
                        }
                    }
                }
            }
            return command;
        }

        private void Post(string commandName, string id, string componentId = null)
        {
            Command command = new Command(commandName).Param("requestId", id);
            if (componentId != null)
            {
                command.Param("componentId", componentId);
            }
            StudioContext.PostCommandAsync(CommandController.DesignerService, new Request().Command(command), response => { });
        }

        private void Poll(string id)
        {
            Request request = Request.CreateCommand("getExecutionEvents").Param("requestId", id).Request;
            StudioContext.PostCommandParallel(CommandController.DesignerService, request,
                response => ThreadUtil.InvokeInMainThread(() => OnEventsReceived(id, response)), false, false);
        }

        /// <summary>
        /// Events come in the order the server recorded them. An answer for a run that has ended or
        /// been reset meanwhile is dropped.
        /// </summary>
        private void OnEventsReceived(string id, Response response)
        {
            if (id != requestId || EndOnError(response))
            {
                return;
            }
            foreach (Param executionEvent in response.Results[0].GetParams("event"))
            {
                Raise(executionEvent);
                if (id != requestId)
                {
                    return;
                }
            }
            if (pollTimer != null)
            {
                pollTimer.Dispose();
            }
            pollTimer = new Timer(state => Poll(id), null, PollInterval, Timeout.Infinite);
        }

        private void Raise(Param executionEvent)
        {
            switch (executionEvent["type"])
            {
                case ExecutionEvent.ExecutionStarted:
                    ExecutionStarted(this, new ExecutionStartEventArgs(Text(executionEvent, "executionId"),
                        Timestamp(executionEvent), debugMode, executingScript));
                    break;
                case ExecutionEvent.ScriptStarted:
                    ScriptStarted(this, new ScriptStartEventArgs(Text(executionEvent, "scriptId")));
                    break;
                case ExecutionEvent.ComponentStarted:
                    ComponentStarted(this, new ComponentStartEventArgs(Text(executionEvent, "componentId"), Timestamp(executionEvent)));
                    break;
                case ExecutionEvent.ComponentEnded:
                    ComponentEnded(this, new ComponentEndEventArgs(Text(executionEvent, "componentId"),
                        Timestamp(executionEvent), ToFailureInfo(executionEvent)));
                    break;
                case ExecutionEvent.ScriptEnded:
                    ScriptEnded(this, new ScriptEndEventArgs(int.Parse(Text(executionEvent, "returnValue"))));
                    break;
                case ExecutionEvent.ExecutionEnded:
                    // The run is over before the handlers run, so they see the commands as free.
                    End();
                    ExecutionEnded(this, new ExecutionEndEventArgs(Timestamp(executionEvent),
                        new ScriptRunResult(int.Parse(Text(executionEvent, "exitStatus")), ToFailureInfo(executionEvent))));
                    break;
                case ExecutionEvent.VariableSet:
                    VariableSet(this, new VariableSetEventArgs(Text(executionEvent, "variableId"), Text(executionEvent, "value")));
                    break;
                case ExecutionEvent.Error:
                    ErrorMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Notice:
                    NoticeMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Warn:
                    WarnMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Info:
                case ExecutionEvent.SystemMessage:
                    InfoMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Fwarn:
                    FwarnMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Finfo:
                    FinfoMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Finest:
                    FinestMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Debug:
                    DebugMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.Dev:
                    DevMessageReceived(this, ToMessage(executionEvent));
                    break;
                case ExecutionEvent.CompileError:
                    End();
                    CompileFailed(this, new CompileFailEventArgs(Text(executionEvent, "message"), Text(executionEvent, "detail")));
                    break;
                case ExecutionEvent.Breakpoint:
                    // The stop may be in a script that the run called; resuming debugs that one.
                    stoppingAtBreakpoint = true;
                    ScriptModel stoppedScript = FindScript(Text(executionEvent, "scriptId")) ?? executingScript;
                    contextService.DebuggingScript = stoppedScript.ScriptContent;
                    Breakpoint(this, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// A start or fetch that failed ends the run: a lost connection as a connection error, a
        /// server fault as an unexpected error, each with what the failure said.
        /// </summary>
        private bool EndOnError(Response response)
        {
            WebStudioException error;
            int exitStatus;
            string detail;
            if (CommandUtil.HasCommunicationError(response))
            {
                error = (WebStudioException)CommandUtil.CreateCommunicationError(response);
                exitStatus = ScriptRunResult.StatusConnectionError;
                detail = error.CommunicationErrorStackTrace;
            }
            else if (CommandUtil.HasServerError(response))
            {
                error = (WebStudioException)CommandUtil.CreateServerError(response);
                exitStatus = ScriptRunResult.StatusUnexpectedError;
                detail = error.ServerStackTrace;
            }
            else
            {
                return false;
            }
            End();
            ExecutionEnded(this, new ExecutionEndEventArgs(DateTimeUtil.ToJavaTime(DateTime.Now),
                new ScriptRunResult(exitStatus, new FailureInfo(null, error.Message, detail))));
            return true;
        }

        private void End()
        {
            requestId = null;
            stoppingAtBreakpoint = false;
            contextService.DebuggingScript = null;
            if (pollTimer != null)
            {
                pollTimer.Dispose();
                pollTimer = null;
            }
        }

        private ScriptModel FindScript(string scriptId)
        {
            if (scriptId == null)
            {
                return null;
            }
            foreach (ProjectModel project in contextService.Workspace.Projects)
            {
                foreach (ScriptModel script in project.Scripts)
                {
                    if (script.ID == scriptId && script.ScriptContent != null)
                    {
                        return script;
                    }
                }
            }
            return null;
        }

        private static string Text(Param executionEvent, string name)
        {
            Param param = executionEvent.GetParam(name);
            return param == null ? null : param.Text;
        }

        private static long Timestamp(Param executionEvent)
        {
            return long.Parse(Text(executionEvent, "timestamp"));
        }

        private static MessageEventArgs ToMessage(Param executionEvent)
        {
            return new MessageEventArgs(Text(executionEvent, "message"));
        }

        /// <summary>
        /// A failure param carries the message code and message as attributes and the detail as
        /// its text; without one the component or run succeeded.
        /// </summary>
        private static FailureInfo ToFailureInfo(Param executionEvent)
        {
            Param failure = executionEvent.GetParam("failure");
            if (failure == null)
            {
                return null;
            }
            return new FailureInfo(failure["messageCode"], failure["message"], failure.Text);
        }
    }
}
