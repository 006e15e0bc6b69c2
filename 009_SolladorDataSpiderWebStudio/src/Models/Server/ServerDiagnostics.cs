/*
 * Groups a snapshot of server state: memory figures, the executions listed, a thread count and the
 * sessions. The constructor checks the three reference arguments with Assert.NotNull but takes the
 * thread count unchecked. The file also defines ExecutionInfo, a per-execution record that can
 * only be filled through its nested fluent builder. A private constructor blocks any other way to
 * create one.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Models.Server
{
    public class ServerDiagnostics
    {
        private readonly MemoryInfo memoryInfo;
        private readonly ExecutionInfo[] executionInfos;
        private readonly SessionInfo[] sessionInfos;
        private readonly int threadCount;

        /// <summary>
        /// Empty arrays are accepted; threadCount can be any int, including zero or a negative
        /// value.
        /// </summary>
        public ServerDiagnostics(MemoryInfo memoryInfo, ExecutionInfo[] executionInfos, int threadCount, SessionInfo[] sessionInfos)
        {
            Assert.NotNull(memoryInfo, "MemoryInfo");
            Assert.NotNull(executionInfos, "ExecutionInfo[]");
            Assert.NotNull(sessionInfos, "SessionInfo[]");

            // The arrays are stored as given, not copied, so later changes a caller makes to them
            // show through the getters.
            this.memoryInfo = memoryInfo;
            this.executionInfos = executionInfos;
            this.threadCount = threadCount;
            this.sessionInfos = sessionInfos;
        }

        public MemoryInfo MemoryInfo
        {
            get { return memoryInfo; }
        }

        public ExecutionInfo[] ExecutionInfos
        {
            get { return executionInfos; }
        }

        public Int32 ThreadCount
        {
            get { return threadCount; }
        }

        public SessionInfo[] SessionInfos
        {
            get { return sessionInfos; }
        }
    }

    /// <summary>
    /// Any field the builder leaves unset keeps its default: null for strings, DateTime.MinValue
    /// for StartTime and 0 for QueueOrder.
    /// </summary>
    public class ExecutionInfo
    {
        private String id;
        private String script;
        private String owner;
        private DateTime startTime;
        private String description;
        private Int32 queueOrder;

        private ExecutionInfo() { }

        public static ExecutionInfoBuilder Builder()
        {
            return new ExecutionInfoBuilder();
        }

        public String Id
        {
            get { return id; }
        }

        public String Script
        {
            get { return script; }
        }

        public String Owner
        {
            get { return owner; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public String Description
        {
            get { return description; }
        }

        public Int32 QueueOrder
        {
            get { return queueOrder; }
        }

        /// <summary>
        /// Each setter writes into the single wrapped instance and returns the builder, for example
        /// Builder().Id("x").QueueOrder(2).Info. Setting the same field twice keeps the last value.
        /// </summary>
        public class ExecutionInfoBuilder
        {
            private readonly ExecutionInfo info;

            public ExecutionInfoBuilder()
            {
                info = new ExecutionInfo();
            }

            public ExecutionInfoBuilder Id(String id)
            {
                info.id = id;
                return this;
            }

            public ExecutionInfoBuilder Script(String script)
            {
                info.script = script;
                return this;
            }

            public ExecutionInfoBuilder Owner(String owner)
            {
                info.owner = owner;
                return this;
            }

            public ExecutionInfoBuilder StartTime(DateTime startTime)
            {
                info.startTime = startTime;
                return this;
            }

            public ExecutionInfoBuilder Description(String description)
            {
                info.description = description;
                return this;
            }

            public ExecutionInfoBuilder QueueOrder(Int32 queueOrder)
            {
                info.queueOrder = queueOrder;
                return this;
            }

            public ExecutionInfo Info
            {
                get { return info; }
            }
        }
    }
}
