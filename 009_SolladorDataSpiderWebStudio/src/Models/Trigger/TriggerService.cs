/*
 * Talks to the server's triggerManager endpoint to load license flags, list and change trigger
 * tasks, test connections, fetch variables and run tasks. Most methods build one command, post it
 * asynchronously and, in the response handler, read Results[0] and pass a parsed value to the
 * caller's callback. The license table filled by LoadTriggerInfos is the only instance state, and
 * IsLicensed reads it. Running a task posts synchronously on a new thread and then polls an
 * execution-status resource once a second with a timer, keeping each timer's context in a static
 * list until the server reports the request finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Services;
using System.Reflection;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{
  public class TriggerService : BaseService, ITriggerService
  {
    /// <summary>
    /// Maps module name to license flag, and is replaced as a whole on each LoadTriggerInfos
    /// response.
    /// </summary>
    private readonly Dictionary<string, bool> triggerInfoTable = new Dictionary<string, bool>();
    
    public TriggerService(StudioContext context) : base(context)
    {
    }

    public void LoadTriggerInfos(Action callback)
    {
      Request request = Request.CreateCommand("getTriggerInfos").Request;
      CommandUtil.PostCommandAsync("triggerManager", request, response =>
      {
        // Clearing first drops modules the server no longer reports; a repeated moduleName keeps
        // its last value, and bool.Parse throws on any isLicensed text other than true or false.
        triggerInfoTable.Clear();
        Result result = response.Results[0];
        foreach (Param param in result.GetParams("triggerInfo"))
        {
          triggerInfoTable[param["moduleName"]] = bool.Parse(param["isLicensed"]);
        }
        if(callback != null) callback();
      });
    }

    public bool IsLicensed(string moduleName)
    {
      // Unknown modules, including every module before the first LoadTriggerInfos response has
      // arrived, count as unlicensed.
      return triggerInfoTable.ContainsKey(moduleName) && triggerInfoTable[moduleName];
    }

    public TriggerPropertyConfigurator GetPropertyConfigurator(string moduleName)
    {
      // Passes an empty Property array and a null taskId.
      return GetPropertyConfigurator(moduleName, new Property[0], null);
    }

    public TriggerPropertyConfigurator GetPropertyConfigurator(string moduleName, Property[] properties, string taskId)
    {
      TriggerPropertyConfigurator configurator = new TriggerPropertyConfigurator(StudioContext, moduleName, properties, taskId);
      // CreateConstraintsAsync is given a null callback, and the configurator is returned right
      // after this call.
      configurator.CreateConstraintsAsync(null);
      return configurator;
    }

    public void GetTasks(Action<Task[]> callback)
    {
      Request request = new Request();
      request.AddCommand(new Command("getTasks"));
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        if(callback == null) return;
        Result result = response.Results[0];
        List<Task> taskList = new List<Task>();
        // Each task element becomes one Task via ToTask, in the order the server sent them.
        foreach (Param taskParam in result.GetParams("task"))
        {
          taskList.Add(ToTask(taskParam));
        }
        callback(taskList.ToArray());
      });
    }

    public void GetProperties(Task task, Action callback)
    {
      Request request = Request.CreateCommand("getProperties").Param("properties").Attr("taskId", task.Id).Request;
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        if(callback == null) return;
        Result result = response.Results[0];
        // SetProperties replaces the task's property list in place, so the callback takes no
        // argument and callers read the updated task object.
        SetProperties(task, result.GetParams("property"));
        callback();
      });
    }

    public void RemoveTask(string taskId, Action callback)
    {
      Request request = Request.CreateCommand("removeTask").Param("taskId", taskId).Request;
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        if(callback == null) return;
        callback();
      });
    }

    public void RenameTask(Task task, string newName, Action<Task> callback)
    {
      // The server replies with the renamed task, which is parsed and passed on; the caller's Task
      // object is not changed here.
      Request request = Request.CreateCommand("renameTask").Param("rename").Attr("taskId", task.Id).Attr("newName", newName).Request;
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        Task returnTask = ToTask(result.GetParam("task"));
        if(callback != null) callback(returnTask);
      });
    }

    public void CopyTask(Task task, string newName, Action<Task> callback)
    {
      Request request = new Request();
      Command command = new Command("copyTask");
      command.AddParam(new Param("src").Attr("taskId", task.Id));
      command.AddParam(new Param("newName", newName));
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        // The task parsed from the result, not the source task, is what the callback receives.
        Task newTask = ToTask(result.GetParam("task"));
        if(callback != null) callback(newTask);
      });
    }

    public void EnableTask(Task task, bool enabled, Action callback)
    {
      Request request = new Request();
      Command command = new Command("enableTask");
      // bool.ToString yields "True" or "False", which is the text the enabled attribute carries.
      command.AddParam(new Param("enable").Attr("taskId", task.Id).Attr("enabled", enabled.ToString()));
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        if(callback != null) callback();
      });
    }

    public void SetXmlLog(Task task, string logLevel, Action callback)
    {
      Request request = new Request();
      Command command = new Command("setXmlLog");
      // A null logLevel turns XML logging off by sending enabled as "False"; any non-null level
      // sends "True" along with that level.
      command.AddParam(new Param("xmlLog").Attr("taskId", task.Id).Attr("enabled", (logLevel!=null).ToString()).Attr("logLevel", logLevel));
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        if(callback != null) callback();
      });
    }
    
    public void SuspendTask(Task task, Action callback)
    {
      Request request = new Request();
      Command command = new Command("suspendTask");
      command.AddParam(new Param("suspend").Attr("taskId", task.Id));
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        if(callback != null) callback();
      });
    }

    public void UpdateTask(UpdateTaskCommand updateTaskCommand, string moduleName, string taskId, Property[] properties, bool enabled, Action errorCallback, Action successCallback)
    {
      Request request = new Request();
      Command command = new Command(updateTaskCommand.ToCommandName());
      // Add and Update share one request shape; only the command name from ToCommandName differs.
      ConfigureTriggerOperationCommand(command, moduleName, taskId, properties, enabled);
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, (response) =>
      {
        // On a server error, the error callback runs first and then the exception is thrown from
        // the response handler, so successCallback never runs for a failed update.
        if (CommandUtil.HasServerError(response))
        {
          if(errorCallback != null) errorCallback();
          throw CommandUtil.CreateServerError(response);
        }
        if(successCallback != null) successCallback();
      }, true, false);
    }

    public void ConnectTest(string moduleName, Property[] properties, Action<DialogResponse> callback)
    {
      Request request = new Request();
      Command command = new Command("connectTest");
      // No task ID is sent and enabled is fixed to true, so the test uses only the given module
      // and properties.
      ConfigureTriggerOperationCommand(command, moduleName, null, properties, true);
      request.AddCommand(command);
      StudioContext.PostCommandAsync("triggerManager", request, response => 
      {
        Result result = response.Results[0];
        Param dialogParam = result.GetParam("dialog");
        // dialog stays null when the response has no dialog element, and the callback then
        // receives null.
        DialogResponse dialog = null;
        if (dialogParam != null)
        {
          dialog = new DialogResponse("result")
                     {
                       Title = dialogParam["title"],
                       Message = dialogParam.GetParam("message").Text
                     };
          string type = dialogParam["type"];
          // A type other than ok, warn or error leaves dialog.Type at whatever value
          // DialogResponse starts with.
          switch (type)
          {
            case "ok": dialog.Type = DialogResponse.DialogType.OK; break;
            case "warn": dialog.Type = DialogResponse.DialogType.Warn; break;
            case "error": dialog.Type = DialogResponse.DialogType.Error; break;
          }
          // Throwable details are optional, but once throwable is present, its message and
          // stackTrace are read without null checks.
          if (dialogParam.GetParam("throwable") != null)
          {
            Param throwableParam = dialogParam.GetParam("throwable");
            dialog.Throwable = new DialogResponse.ThrowableInfo()
                                 {
                                   ClassName = throwableParam["className"],
                                   Message = throwableParam.GetParam("message").Text,
                                   StackTrace = throwableParam.GetParam("stackTrace").Text
                                 };
          }
        }
        if(callback != null) callback(dialog);
      });
    }

    public void GetVariables(string moduleName, bool input, Action<TriggerVariableGroup[]> callback)
    {
      Request request = Request.CreateCommand("getVariables").Param("moduleName", moduleName).Param("input", input.ToString()).Request;
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        Result result = response.Results[0];
        List<TriggerVariableGroup> groupList = new List<TriggerVariableGroup>();
        // Each group keeps its variables in server order; TriggerVariableGroup and TriggerVariable
        // assert that their names and display names are non-blank.
        foreach (Param groupParam in result.GetParams("group"))
        {
          TriggerVariableGroup variableGroup = new TriggerVariableGroup(groupParam["displayName"]);
          foreach (Param varParam in groupParam.GetParams("variable"))
          {
            variableGroup.AddTriggerVariable(varParam["name"], varParam["displayName"]);
          }
          groupList.Add(variableGroup);
        }
        if(callback != null) callback(groupList.ToArray());
      });
    }

    public void GetNextExecutionInfo(Task task, Action<NextExecutionInfo> callback)
    {
      Request request = Request.CreateCommand("getNextExecutionInfo").Param("nextExecution").Attr("taskId", task.Id).Request;
      StudioContext.PostCommandAsync("triggerManager", request, response =>
      {
        if(callback == null) return;
        Result result = response.Results[0];
        Param nextExecutionInfo = result.GetParam("nextExecutionInfo");
        // The next, expired and disabled attributes are handed to the builder as raw strings.
        NextExecutionInfo info = NextExecutionInfo.Create()
          .Next(nextExecutionInfo["next"])
          .Expired(nextExecutionInfo["expired"])
          .Disabled(nextExecutionInfo["disabled"])
          .Info;
        callback(info);
      });
    }

    public void ExecuteTask(Task task, Action<ExecutionResult> callback)
    {
      // A separate thread keeps the blocking PostCommandSync off the calling thread, and polling
      // is then started from that thread.
      new Thread(() =>
      {
        // The "N" format gives 32 hex digits with no hyphens; this ID ties the execute command to
        // the status resource polled later.
        string requestId = Guid.NewGuid().ToString("N");
        Request request = Request.CreateCommand("executeTask").Param("execute").Attr("taskId", task.Id).Param("requestId", requestId).Request;
        try
        {
          // Blocking call, throws an exception if it fails.
          StudioContext.PostCommandSync("triggerManager", request, true, true);
        }
        catch (Exception e)
        {
          // The exception is rethrown through the dispatcher instead of on this worker thread, and
          // the method returns so that no polling starts.
          Deployment.Current.Dispatcher.BeginInvoke(() => { throw e; });
          return;
        }
        // The callback is not called here; it runs only when a poll sees the end event.
        StartPolling(requestId, callback);
      }).Start();
    }

    /// <summary>
    /// Contexts whose timers are still polling, held here so that the timers stay reachable.
    /// </summary>
    private static readonly List<ExecutionContext> activeContexts = new List<ExecutionContext>();

    private static void StartPolling(string requestId, Action<ExecutionResult> callback)
    {
      ExecutionContext context = new ExecutionContext() {RequestId = requestId, Callback = callback};
      // The first poll runs after one second, then once a second. The context, and so its timer,
      // stays in activeContexts until the task has finished.
      lock (activeContexts)
      {
        activeContexts.Add(context);
      }
      // Timer is assigned after the context is listed, and TimerCallback reads context.Timer only
      // once a poll response says the request is finished.
      context.Timer = new Timer(TimerCallback, context, 1000, 1000);
    }

    private static void TimerCallback(object state)
    {
      // Runs on a timer thread, which is why the result callback below is marshalled to the
      // dispatcher.
      ExecutionContext context = (ExecutionContext) state;
      CommandUtil.GetResourceAsync(string.Format("executeTaskCallback/ExecutionStatus?requestId={0}", context.RequestId), xml =>
                                                                                                                                {
                                                                                                                                  // HTMLBridge returns "" when HTMLBridge.call() has failed.
                                                                                                                                  if (string.IsNullOrEmpty(xml)) return;
                                                                                                                                  Response response = new Response();
                                                                                                                                  XmlSerializer.Deserialize(response, xml);
                                                                                                                                  Result result = response.Results[0];
                                                                                                                                  // Finished is the only way polling stops: the timer
                                                                                                                                  // is disposed and the context removed, dropping the
                                                                                                                                  // last reference that kept the timer alive.
                                                                                                                                  if (result.Status == "finished")
                                                                                                                                  {
                                                                                                                                    context.Timer.Dispose();
                                                                                                                                    lock (activeContexts)
                                                                                                                                    {
                                                                                                                                      activeContexts.Remove(context);
                                                                                                                                    }
                                                                                                                                    return;
                                                                                                                                  }
                                                                                                                                  Param eventParam = result.GetParam("event");
                                                                                                                                  // A poll with no event, or with a different event
                                                                                                                                  // type, does nothing and waits for the next tick.
                                                                                                                                  if (eventParam != null && eventParam["type"] == "7" && context.Callback != null) // 7 means execute task end.
                                                                                                                                    Deployment.Current.Dispatcher.BeginInvoke(() => context.Callback(ParseExecutionResult(eventParam)));
                                                                                                                                });
    }

    private static ExecutionResult ParseExecutionResult(Param eventParam)
    {
      // These six params are read without null checks, so each must be present; failure and
      // outputs below are optional.
      ExecutionResult.ExecutionResultBuilder resultBuilder = ExecutionResult.Create()
                                                                             .Succeeded(eventParam.GetParam("succeeded").Text)
                                                                             .TriggerName(eventParam.GetParam("triggerName").Text)
                                                                             .ExitStatus(eventParam.GetParam("exitStatus").Text)
                                                                             .Service(eventParam.GetParam("service").Text)
                                                                             .Script(eventParam.GetParam("script").Text)
                                                                             .ExecutionId(eventParam.GetParam("executionId").Text);
      Param failureParam = eventParam.GetParam("failure");
      if (failureParam != null)
        resultBuilder.Failure(failureParam.Text);
      Param outputsParam = eventParam.GetParam("outputs");
      if (outputsParam != null)
      {
        foreach (Param parameterParam in outputsParam.GetParams("output"))
        {
          // Each output adds its key attribute as the key and its text as the value.
          resultBuilder.Output(parameterParam["key"], parameterParam.Text);
        }
      }
      return resultBuilder.Result;
    }

    private static void ConfigureTriggerOperationCommand(Command command, string moduleName, string taskId, 
                                                          Property[] properties, bool enabled)
    {
      // enabled is sent as "True" or "False"; the id attribute is added only when a taskId is
      // given, so ConnectTest, which passes null, sends none.
      Param operationParam = new Param("TriggerOperation").Attr("moduleName", moduleName).Attr("enabled", enabled.ToString());
      if (taskId != null)
      {
        operationParam.Attr("id", taskId);
      }
      command.AddParam(operationParam);
      // Every field of every property becomes its own property param keyed by the field name; an
      // empty properties array adds none.
      foreach (Property property in properties)
      {
        foreach (PropertyField propField in property.GetFields())
        {
          command.AddParam(new Param("property", propField.TypedValue).Attr("key", propField.Name));
        }
      }
    }
    
    private static Task ToTask(Param taskParam)
    {
      // Copies each attribute into the Task builder as text, with id and name given to Task.Create
      // first.
      Task task = Task.Create(taskParam["id"], taskParam["name"])
                .ModuleDisplayName(taskParam["moduleDisplayName"])
                .Detail(taskParam["detail"])
                .Service(taskParam["service"])
                .Script(taskParam["script"])
                .Type(taskParam["type"])
                .Status(taskParam["status"])
                .StatusString(taskParam["statusString"])
                .LogLevel(taskParam["logLevel"])
                .LastExecutionTime(taskParam["lastExecutionTime"])
                .LastExecutionResult(taskParam["lastExecutionResult"])
                .ModuleName(taskParam["moduleName"])
                .Created(taskParam["created"])
                .Modified(taskParam["modified"])
                .Owner(taskParam["owner"])
                .ToTask();
      return task;
    }

    private static void SetProperties(Task task, Param[] propParams)
    {
      // Groups the flat param list back into properties, with the field's KeyName as the outer key
      // and its AttributeName as the inner key; two params with the same KeyName and AttributeName
      // make Dictionary.Add throw ArgumentException.
      Dictionary<string, Dictionary<string, PropertyField>> keyNameToAttrNameToField = new Dictionary<string, Dictionary<string, PropertyField>>();
      foreach (Param propParam in propParams)
      {
        PropertyField propertyField = new PropertyField(propParam["key"], propParam.Text);
        if (!keyNameToAttrNameToField.ContainsKey(propertyField.KeyName))
        {
          keyNameToAttrNameToField.Add(propertyField.KeyName, new Dictionary<string, PropertyField>());
        }
        keyNameToAttrNameToField[propertyField.KeyName].Add(propertyField.AttributeName, propertyField);
      }
      // The existing properties are cleared only after all params are parsed, so a throw above
      // leaves the task unchanged.
      task.ClearProperty();
      foreach (Dictionary<string, PropertyField> field in keyNameToAttrNameToField.Values)
      {
        // One Property is built for each distinct KeyName, from all of that key's fields.
        task.AddProperty(PropertyUtil.CreateProperty(field));
      }
    }

    /// <summary>
    /// Holds the state for one polled execution and is passed to the timer as its state object.
    /// </summary>
    private class ExecutionContext
    {
      public string RequestId { get; set; }
      public Timer Timer { get; set; }
      public Action<ExecutionResult> Callback { get; set; }
    }
  }
}
