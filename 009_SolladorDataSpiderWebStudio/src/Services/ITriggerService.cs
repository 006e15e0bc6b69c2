/*
 * Trigger task management: it loads trigger infos, checks licensing per module, builds property
 * configurators, and lists, edits, enables, suspends, tests and runs tasks through callbacks.
 * Depending on the call, a task is passed as a Task object or as a taskId string.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface ITriggerService : IService
    {
        void LoadTriggerInfos(Action callback);
        bool IsLicensed(string moduleName);

        TriggerPropertyConfigurator GetPropertyConfigurator(string moduleName);
        /// <summary>
        /// The longer overload also takes existing properties and a task id.
        /// </summary>
        TriggerPropertyConfigurator GetPropertyConfigurator(string moduleName, Property[] properties, string taskId);

        void GetTasks(Action<Task[]> callback);
        void GetProperties(Task task, Action callback);

        void RemoveTask(string taskId, Action callback);
        void RenameTask(Task task, string newName, Action<Task> callback);
        void CopyTask(Task task, string newName, Action<Task> callback);
        void EnableTask(Task task, bool enabled, Action callback);
        void SetXmlLog(Task task, string logLevel, Action callback);
        void SuspendTask(Task task, Action callback);
        /// <summary>
        /// The only member with separate error and success callbacks; updateTaskCommand picks
        /// between adding and updating.
        /// </summary>
        void UpdateTask(UpdateTaskCommand updateTaskCommand, string moduleName, string taskId, Property[] properties, bool enabled, Action errorCallback, Action successCallback);

        void ConnectTest(string moduleName, Property[] properties, Action<DialogResponse> callback);

        /// <summary>
        /// The input flag selects which variable groups to fetch for the module.
        /// </summary>
        void GetVariables(string moduleName, bool input, Action<TriggerVariableGroup[]> callback);

        void GetNextExecutionInfo(Task task, Action<NextExecutionInfo> callback);
        void ExecuteTask(Task task, Action<ExecutionResult> callback);
    }
}
