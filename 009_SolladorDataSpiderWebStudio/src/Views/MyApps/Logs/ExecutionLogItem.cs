/*
 * Wraps an ExecutionLog record as a row for the execution-log file list and exposes its fields as
 * display values. The three nested helper classes are built once in the constructor and hold the
 * text for the service, profile type and exit status, so these properties never recompute.
 * ExecutionLogItemList keeps every added item in a full list and a second, observable collection
 * of what is shown. It can show the full list again or only a chosen subset of IDs, and it sets
 * each item's unread flag along the way.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
    /// <summary>
    /// The view model of Logs.
    /// </summary>
    public class ExecutionLogItem : IComparable<ExecutionLogItem>, IFileListItem
    {
        /// <summary>
        /// Null when the parameterless constructor is used; only Status and IsRunByDesigner guard
        /// against that, and the other data properties would throw.
        /// </summary>
        private readonly ExecutionLog log;
        private readonly ServiceNameObject serviceNameObject;
        private readonly TypeObject typeObject;
        private readonly ExitStatusObject exitStatusObject;
        private bool isUnread;

        public ExecutionLogItem()
        {
        }

        /// <summary>
        /// Construct an instance of LogInfo.
        /// </summary>
        /// <param name="log">ExecutionLog object</param>
        public ExecutionLogItem(ExecutionLog log)
        {
            Assert.NotNull(log, "ExecutionLog");
            this.log = log;
            // Must come after log is assigned, because ServiceNameObject reads IsRunByDesigner and
            // the wrapped log's Service through this instance.
            serviceNameObject = new ServiceNameObject(this);
            typeObject = new TypeObject(log.Type);
            // Throws ArgumentException for an execution status that the helper does not handle, so
            // such a log cannot be wrapped.
            exitStatusObject = new ExitStatusObject(log);

        }

        /// <summary>
        /// The icon URI of the file list item.
        /// </summary>
        public static string ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/Log_small.png"; }
        }

        /// <summary>
        /// Service name.
        /// </summary>
        public string Service
        {
            get { return serviceNameObject.Text; }
        }

        /// <summary>
        /// Script name.
        /// </summary>
        public string Script
        {
            get { return log.Script; }
        }

        /// <summary>
        /// Script execution ID.
        /// </summary>
        public string ExecID
        {
            get { return log.Id; }
        }

        /// <summary>
        /// The user name who started the script.
        /// </summary>
        public string User
        {
            get { return log.User; }
        }

        /// <summary>
        /// Profile type.
        /// </summary>
        public string Type
        {
            get { return typeObject.Text; }
        }

        /// <summary>
        /// Started time.
        /// </summary>
        public DateTime? Start
        {
            get
            {
                // A missing start or end time stays null; otherwise the stored value is converted
                // with DateTimeUtil.FromJavaTime.
                if (log.Start == null) return null;
                return DateTimeUtil.FromJavaTime(log.Start.Value);
            }
        }

        /// <summary>
        /// Finished time.
        /// </summary>
        public DateTime? End
        {
            get
            {
                if (log.End == null) return null;
                return DateTimeUtil.FromJavaTime(log.End.Value);
            }
        }

        /// <summary>
        /// The processing time.
        /// </summary>
        public long Total
        {
            get { return log.Total; }
        }

        /// <summary>
        /// The exit status.
        /// </summary>
        public string ExitStatus
        {
            get { return exitStatusObject.Text; }
        }

        /// <summary>
        /// The length of the log.
        /// </summary>
        public long Size
        {
            get { return log.Size; }
        }

        /// <summary>
        /// Is unread? If unread then font bold.
        /// </summary>
        public bool IsUnread
        {
            get { return isUnread; }
            // Plain flag with no change notification; ExecutionLogItemList sets it when it
            // rebuilds the shown list.
            set { isUnread = value; }
        }

        /// <summary>
        /// Is run by desinger?
        /// </summary>
        public bool IsRunByDesigner
        {
            get
            {
                if (log == null) return false;
                // A run counts as a designer run when it has started and carries no service name,
                // whether that name is null or empty.
                return log.HasStarted && string.IsNullOrEmpty(log.Service);
            }
        }

        /// <summary>
        /// A status of log.
        /// </summary>
        public ExecutionStatus Status
        {
            get
            {
                if (log == null)
                {
                    // Without a wrapped log the item reports Succeeded instead of throwing.
                    return ExecutionStatus.Succeeded;
                }

                return log.ExecutionStatus;
            }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public ExecutionLogItem Clone()
        {
            // Shallow copy that shares the same log and helper objects but has its own isUnread
            // flag, copied at this moment.
            return (ExecutionLogItem) MemberwiseClone();
        }

        public int CompareTo(ExecutionLogItem other)
        {
            // Ordering comes entirely from ExecutionLog.CompareTo; a null other throws.
            return log.CompareTo(other.log);
        }

        /// <summary>
        /// Name, Modified and SystemDescription return fixed values for IFileListItem and are not
        /// taken from the log.
        /// </summary>
        public string Name
        {
            get { return string.Empty; }
        }

        public DateTime? Modified
        {
            get { return default(DateTime?); }
        }

        public string SystemDescription
        {
            get { return "Execution Log"; }
        }

        #region Classes display service name
        /// <summary>
        /// Service name's helper.
        /// </summary>
        public class ServiceNameObject
        {
            /// <summary>
            /// Read once when the class is first used, so every designer-run row shows the same
            /// label after that.
            /// </summary>
            private static readonly string RunByDesigner = MyLogsStrings.RunByDesignerLabel;
            private readonly string text;

            public ServiceNameObject(ExecutionLogItem log)
            {
                if (log.IsRunByDesigner)
                {
                    text = RunByDesigner;
                }
                else
                {
                    text = log.log.Service;
                }
            }

            public string Text
            {
                get { return text; }
            }
        }
        #endregion

        #region Classes display type
        /// <summary>
        /// Type's helper.
        /// </summary>
        public class TypeObject
        {
            private readonly string text;

            public TypeObject(string type)
            {
                // The four known profile names map to their labels; any other value, null
                // included, is shown unchanged.
                switch (type)
                {
                    case "default":
                        text = MyLogsStrings.TypeDefaultLabel;
                        break;
                    case "development":
                        text = MyLogsStrings.TypeDevelopmentLabel;
                        break;
                    case "test":
                        text = MyLogsStrings.TypeTestLabel;
                        break;
                    case "production":
                        text = MyLogsStrings.TypeProductionLabel;
                        break;
                    default:
                        text = type;
                        break;
                }
            }

            public string Text
            {
                get { return text; }
            }
        }
        #endregion

        #region Classes to display exitstatus
        /// <summary>
        /// Exit status's helper.
        /// </summary>
        public class ExitStatusObject
        {
            private readonly string text;

            public ExitStatusObject(ExecutionLog log)
            {
                ExecutionStatus executionStatus = log.ExecutionStatus;
                switch (executionStatus)
                {
                    case ExecutionStatus.Succeeded:
                        // Succeeded and Failed put the exit status into the label's format string;
                        // Running and Interrupted show a fixed label with no code.
                        text = string.Format(MyLogsStrings.ExitStatusSucceededLabel, log.ExitStatus);
                        break;
                    case ExecutionStatus.Failed:
                        text = string.Format(MyLogsStrings.ExitStatusFailedLabel, log.ExitStatus);
                        break;
                    case ExecutionStatus.Running:
                        text = MyLogsStrings.ExitStatusRunningLabel;
                        break;
                    case ExecutionStatus.Interrupted:
                        text = MyLogsStrings.ExitStatusInterruptedLabel;
                        break;
                    default:
                        throw new ArgumentException("Unknown ExecutionStatus: " + executionStatus);
                }
            }

            /// <summary>
            /// Strings to display property ExitStatus.
            /// </summary>
            public string Text
            {
                get { return text; }
            }
        }
        #endregion

    }

    #region ExecutionLogItemList
    /// <summary>
    /// List of ExecutionLogItem.
    /// </summary>
    public class ExecutionLogItemList
    {
        /// <summary>
        /// The list holds every added item; the observable collection holds only the items
        /// currently shown and is the one exposed through Logs.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<ExecutionLogItem> logsOnDisplay = new System.Collections.ObjectModel.ObservableCollection<ExecutionLogItem>();
        private readonly System.Collections.Generic.List<ExecutionLogItem> logs = new System.Collections.Generic.List<ExecutionLogItem>();

        public System.Collections.ObjectModel.ObservableCollection<ExecutionLogItem> Logs
        {
            get { return logsOnDisplay; }
        }

        public void Clear()
        {
            logs.Clear();
            logsOnDisplay.Clear();
        }

        /// <summary>
        /// New items go into both collections, so they are shown at once until the next filter.
        /// </summary>
        public void Add(ExecutionLogItem log)
        {
            logs.Add(log);
            logsOnDisplay.Add(log);
        }

        public void ShowAllLogs()
        {
            // Rebuilds the shown collection in insertion order with the original items and marks
            // every item as read.
            logsOnDisplay.Clear();
            foreach (ExecutionLogItem logOnDisplay in logs)
            {
                logOnDisplay.IsUnread = false;
                logsOnDisplay.Add(logOnDisplay);
            }
        }

        /// <summary>
        /// Display the logs if they are matched.
        /// </summary>
        public void ShowMatchedLogs(string[] matched, string[] read)
        {
            logsOnDisplay.Clear();

            var matchedLogs = new System.Collections.Generic.List<ExecutionLogItem>();
            foreach (string id in matched)
            {
                // Only the first item with a matching ID is used; IDs with no item are skipped,
                // and an ID repeated in matched adds that item more than once.
                ExecutionLogItem matchedLog = logs.FirstOrDefault(log => log.ExecID == id);
                if (matchedLog != null)
                {
                    // Sets the flag on the stored item itself: e.g. matched {"a","b"} with read
                    // {"b"} leaves a unread and b read.
                    int index = Array.IndexOf(read, id);
                    matchedLog.IsUnread = (index == -1);
                    matchedLogs.Add(matchedLog);
                }
            }

            // Sorts by ExecutionLogItem.CompareTo, so the display order does not follow the order
            // of the matched IDs.
            matchedLogs.Sort();

            foreach (ExecutionLogItem log in matchedLogs)
            {
                // Clones are shown here, unlike ShowAllLogs, so changing IsUnread on a shown row
                // does not touch the stored item.
                logsOnDisplay.Add(log.Clone());
            }
        }
    }
    #endregion

}
