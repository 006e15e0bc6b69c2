/*
 * Result models for trigger calls, each filled in through a nested fluent builder that writes
 * straight into a privately constructed instance. The caller gets a builder from the static Create
 * method, chains setters that mostly take raw strings, and reads the finished object from Result,
 * Info or ToTask. Numeric and boolean fields are parsed inside the setter, so bad text throws
 * there and not later. Each builder hands back the same instance it keeps writing to, so setters
 * called after the object is read still change it.
 */
using System.Collections.Generic;
namespace Sollador.DataSpider.WebStudio.Models.Trigger
{

    public class ExecutionResult
    {

        /// <summary>
        /// Stays false unless the builder's Succeeded setter is called; the private constructor
        /// sets no defaults, so unset numeric fields read 0 and unset strings read null.
        /// </summary>
        private bool succeeded;

        private string triggerName;
        private int exitStatus;
        private string service;
        private string script;
        private string executionId;
        private string failure;

        /// <summary>
        /// The reference is readonly, but the list grows through the builder's Output calls;
        /// entries keep insertion order and duplicate keys are allowed.
        /// </summary>
        private readonly List<ScriptOutput> outputList = new List<ScriptOutput>();

        /// <summary>
        /// Private, so instances come only from ExecutionResultBuilder, which can write the private
        /// fields because it is nested in this class.
        /// </summary>
        private ExecutionResult()
        {
        }

        public bool IsSucceeded
        {
            get { return succeeded; }
        }

        public string TriggerName
        {
            get { return triggerName; }
        }

        public int ExitStatus
        {
            get { return exitStatus; }
        }

        public string Service
        {
            get { return service; }
        }

        public string Script
        {
            get { return script; }
        }

        public string ExecutionId
        {
            get { return executionId; }
        }

        public string Failure
        {
            get { return failure; }
        }

        /// <summary>
        /// Copies the list into a new array on every read, so callers cannot add or remove outputs
        /// through it; the ScriptOutput objects themselves are shared.
        /// </summary>
        public ScriptOutput[] Outputs
        {
            get { return outputList.ToArray(); }
        }

        public static ExecutionResultBuilder Create()
        {
            return new ExecutionResultBuilder();
        }

        public class ExecutionResultBuilder
        {

            /// <summary>
            /// Created once in the constructor; every setter writes into this same object and
            /// Result returns it, so one builder yields exactly one instance.
            /// </summary>
            private readonly ExecutionResult result;

            public ExecutionResultBuilder()
            {
                result = new ExecutionResult();
            }

            /// <summary>
            /// bool.Parse accepts "true" or "false" in any letter case, throws FormatException for
            /// other text and ArgumentNullException for null.
            /// </summary>
            public ExecutionResultBuilder Succeeded(string succeeded)
            {
                result.succeeded = bool.Parse(succeeded);
                return this;
            }

            public ExecutionResultBuilder TriggerName(string triggerName)
            {
                result.triggerName = triggerName;
                return this;
            }

            /// <summary>
            /// int.Parse throws FormatException for non-numeric text and OverflowException outside
            /// the Int32 range, e.g. for "3000000000".
            /// </summary>
            public ExecutionResultBuilder ExitStatus(string exitStatus)
            {
                result.exitStatus = int.Parse(exitStatus);
                return this;
            }

            public ExecutionResultBuilder Service(string service)
            {
                result.service = service;
                return this;
            }

            public ExecutionResultBuilder Script(string script)
            {
                result.script = script;
                return this;
            }

            public ExecutionResultBuilder ExecutionId(string executionId)
            {
                result.executionId = executionId;
                return this;
            }

            public ExecutionResultBuilder Failure(string failure)
            {
                result.failure = failure;
                return this;
            }

            /// <summary>
            /// Appends rather than replaces, so calling Output twice with the same key keeps both
            /// pairs in call order.
            /// </summary>
            public ExecutionResultBuilder Output(string key, string value)
            {
                result.outputList.Add(new ScriptOutput(key, value));
                return this;
            }

            /// <summary>
            /// Returns the live instance, not a copy; later setter calls on this builder change the
            /// result already handed out.
            /// </summary>
            public ExecutionResult Result
            {
                get { return result; }
            }
        }
    }

    /// <summary>
    /// A key/value pair fixed at construction; both fields are readonly and the constructor does
    /// not check them for null.
    /// </summary>
    public class ScriptOutput
    {

        private readonly string key;
        private readonly string value;

        public ScriptOutput(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string Key
        {
            get { return key; }
        }

        public string Value
        {
            get { return value; }
        }
    }

    /// <summary>
    /// Holds a long and two flags, each set only through NextExecutionInfoBuilder; any setter left
    /// uncalled leaves its field at 0 or false.
    /// </summary>
    public class NextExecutionInfo
    {

        private long next;

        private bool expired;

        private bool disabled;

        private NextExecutionInfo()
        {
        }

        public long Next
        {
            get { return next; }
        }

        public bool IsExpired
        {
            get { return expired; }
        }

        public bool IsDisabled
        { get { return disabled; } }

        public static NextExecutionInfoBuilder Create()
        {
            return new NextExecutionInfoBuilder();
        }

        public class NextExecutionInfoBuilder
        {

            private readonly NextExecutionInfo info;

            public NextExecutionInfoBuilder()
            {
                info = new NextExecutionInfo();
            }

            public NextExecutionInfoBuilder Next(string next)
            {
                // long.Parse throws FormatException on non-numeric text; the parsed value is
                // stored as given, with no unit conversion.
                info.next = long.Parse(next);
                return this;
            }

            public NextExecutionInfoBuilder Expired(string expired)
            {
                info.expired = bool.Parse(expired);
                return this;
            }

            public NextExecutionInfoBuilder Disabled(string disabled)
            {
                info.disabled = bool.Parse(disabled);
                return this;
            }

            public NextExecutionInfo Info
            {
                get { return info; }
            }
        }
    }

    /// <summary>
    /// Id and name are fixed at construction; all other fields are set through TaskBuilder, and the
    /// property table stays changeable afterwards through AddProperty, RemoveProperty and
    /// ClearProperty.
    /// </summary>
    public class Task : System.IComparable<Task>, Sollador.DataSpider.WebStudio.Models.Properties.PropertyHolder
    {
        public string Id { get { return id; } }
        public string Name { get { return name; } }
        public string ModuleDisplayName { get { return moduleDisplayName; } }
        public string Detail { get { return detail; } }
        public string Service { get { return service; } }
        public string Script { get { return script; } }
        public string Type { get { return type; } }
        public string Status { get { return status; } }
        public string StatusString { get { return statusString; } }
        public string LogLevel { get { return logLevel; } }
        public long LastExecutionTime { get { return lastExecutionTime; } }
        public string LastExecutionResult { get { return lastExecutionResult; } }
        public string ModuleName { get { return moduleName; } }
        public long Created { get { return created; } }
        public long Modified { get { return modified; } }
        public string Owner { get { return owner; } }

        private readonly string id;
        private readonly string name;
        private string moduleDisplayName;
        private string detail;
        private string service;
        private string script;
        private string type;
        private string status;
        private string statusString;
        private string logLevel;
        private long lastExecutionTime;
        private string lastExecutionResult;

        private string moduleName;

        private long created;

        private long modified;

        private string owner;

        public Sollador.DataSpider.WebStudio.Models.Properties.Property[] Properties
        {
            // Builds a fresh array from the dictionary values on every read, so callers get a
            // snapshot whose order follows dictionary enumeration, not property names.
            get
            {
                System.Collections.Generic.List<Sollador.DataSpider.WebStudio.Models.Properties.Property> list = new System.Collections.Generic.List<Sollador.DataSpider.WebStudio.Models.Properties.Property>();

                foreach (var item in propertyTable.Values)
                {
                    list.Add(item);
                }
                return list.ToArray();
            }
            // Adds to the existing table without clearing it first, so assigning twice merges both
            // sets, and a name already present makes AddProperty throw.
            set
            {

                foreach (Sollador.DataSpider.WebStudio.Models.Properties.Property p in value)
                {
                    AddProperty(p);
                }
            }
        }

        /// <summary>
        /// Keyed by Property.Name, so it holds at most one property per name; the Properties
        /// accessor and the Add, Remove and Clear methods all share it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, Sollador.DataSpider.WebStudio.Models.Properties.Property> propertyTable = new System.Collections.Generic.Dictionary<string, Sollador.DataSpider.WebStudio.Models.Properties.Property>();

        private Task(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public static TaskBuilder Create(string id, string name)
        {
            return new TaskBuilder(id, name);
        }
        /// <summary>
        /// Orders tasks by Name with culture-sensitive string.CompareTo; other and this task's Name
        /// must not be null for the call to succeed.
        /// </summary>
        public int CompareTo(Task other)
        {
            return Name.CompareTo(other.Name);
        }

        public void AddProperty(Sollador.DataSpider.WebStudio.Models.Properties.Property property)
        {
            // Dictionary.Add throws ArgumentException when a property with the same Name is
            // already present, so remove it first to replace it.
            this.propertyTable.Add(property.Name, property);
        }

        public void RemoveProperty(string name)
        {
            // Removing a name that is not present does nothing.
            this.propertyTable.Remove(name);
        }

        public void ClearProperty()
        {
            propertyTable.Clear();
        }

        public class TaskBuilder
        {

            private readonly Task task;

            public TaskBuilder(string id, string name)
            {
                // The builder holds the only reference until ToTask is called.
                task = new Task(id, name);
            }

            public TaskBuilder ModuleDisplayName(string moduleDisplayName)
            {
                task.moduleDisplayName = moduleDisplayName;
                return this;
            }

            public TaskBuilder ModuleName(string moduleName)
            {
                task.moduleName = moduleName;
                return this;
            }

            public TaskBuilder Detail(string detail)
            {
                task.detail = detail;
                return this;
            }

            public TaskBuilder Service(string service)
            {
                task.service = service;
                return this;
            }

            public TaskBuilder Script(string script)
            {
                task.script = script;
                return this;
            }

            public TaskBuilder Type(string type)
            {
                task.type = type;
                return this;
            }

            public TaskBuilder Status(string status)
            {
                task.status = status;
                return this;
            }

            public TaskBuilder StatusString(string statusString)
            {
                task.statusString = statusString;
                return this;
            }

            public TaskBuilder LogLevel(string logLevel)
            {
                task.logLevel = logLevel;
                return this;
            }

            /// <summary>
            /// The timestamp setters (last execution, created, modified) use long.Parse, so empty
            /// or non-numeric text throws FormatException at this call.
            /// </summary>
            public TaskBuilder LastExecutionTime(string lastExecutionTime)
            {
                task.lastExecutionTime = long.Parse(lastExecutionTime);
                return this;
            }
            public TaskBuilder LastExecutionResult(string lastExecutionResult)
            {
                task.lastExecutionResult = lastExecutionResult;
                return this;
            }
            public TaskBuilder Created(string created)
            {
                task.created = long.Parse(created);
                return this;
            }
            public TaskBuilder Modified(string modified)
            {
                task.modified = long.Parse(modified);
                return this;
            }
            public TaskBuilder Owner(string owner)
            {
                task.owner = owner;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance; further setter calls keep changing it.
            /// </summary>
            public Task ToTask() { return task; }
        }
    }
}
