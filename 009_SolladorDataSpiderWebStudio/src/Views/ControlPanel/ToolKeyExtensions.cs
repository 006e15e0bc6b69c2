/*
 * Reports whether a control panel tool may be used under the current license. Ten keys are always
 * allowed. ScriptRunnerSQS and FTPServer are checked on every call by resolving a service from the
 * static Studio.StudioContext, and an unhandled key throws ArgumentException.
 */
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel
{
    public static class ToolKeyExtensions
    {
        public static bool IsLicensed(this ToolKey key)
        {
            switch (key)
            {
                case ToolKey.DSServer:
                case ToolKey.Mount:
                case ToolKey.UserAccount:
                case ToolKey.GlobalResource:
                case ToolKey.RepositoryDB:
                case ToolKey.Environment:
                case ToolKey.Logger:
                case ToolKey.Calendar:
                case ToolKey.TaskManager:
                case ToolKey.GlobalSchema:
                    return true;

                case ToolKey.ScriptRunnerSQS:
                    IScriptRunnerSQSService scriptRunnerSQSService = Studio.StudioContext.GetService<IScriptRunnerSQSService>();
                    return scriptRunnerSQSService.IsLicensed;

                case ToolKey.FTPServer:
                    ITriggerService triggerService = Studio.StudioContext.GetService<ITriggerService>();
                    // FTPServer has no license flag of its own; it is allowed when the trigger
                    // service reports "ftp_trigger" as licensed.
                    return triggerService.IsLicensed("ftp_trigger");

                default:
                    throw new System.ArgumentException(string.Format("Unknown ToolKey: {0}", key));
            }
        }
    }
}
