/*
 * Holds one execution-history entry as read-only properties filled through the nested builder.
 * Create starts a builder that owns a new log. Each setter writes one field and returns the
 * builder, and ToExecutionLog hands over that same instance. CompareTo orders logs by latest start
 * first, with logs that have no start time after all others.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 実行ログを表します。
	/// </summary>
	public class ExecutionLog: IComparable<ExecutionLog> {
		/// <summary>
		/// Private, so instances come only from Create and its builder.
		/// </summary>
		private ExecutionLog(){}

		private string service;
		private string script;
		private string id;
		private string user;
		private string type;
		/// <summary>
		/// start and end are null unless the server reported hasStarted or hasEnded, as
		/// ExecLogManagerUtil reads them.
		/// </summary>
		private long? start;
		private long? end;
		private long total;
		private int exitStatus;
		private bool hasStarted;
		private bool hasEnded;
		private ExecutionStatus executionStatus;
		private long size;
		
		/// <summary>
		/// インスタンスを作成します。
		/// </summary>
		/// <param name="service">サービス名</param>
		/// <returns>インスタンス</returns>
		public static ExecutionLogBuilder Create(string service) {
			return new ExecutionLogBuilder(service);
		}
		
		/// <summary>
		/// 実行ログのBuilderです。
		/// </summary>
		public class ExecutionLogBuilder {
			/// <summary>
			/// The builder writes straight into this one log, so a setter called after
			/// ToExecutionLog changes the log already returned.
			/// </summary>
			private readonly ExecutionLog log;
			public ExecutionLogBuilder(string service) {
				log = new ExecutionLog();
				log.service = service;
			}
			public ExecutionLogBuilder Script(string script) {
				log.script = script;
				return this;
			}
			public ExecutionLogBuilder Id(string id) {
				log.id = id;
				return this;
			}
			public ExecutionLogBuilder User(string user) {
				log.user = user;
				return this;
			}
			public ExecutionLogBuilder Type(string type) {
				log.type = type;
				return this;
			}
			public ExecutionLogBuilder Start(long? start) {
				log.start = start;
				return this;
			}
			public ExecutionLogBuilder End(long? end) {
				log.end = end;
				return this;
			}
			public ExecutionLogBuilder Total(long total) {
				log.total = total;
				return this;
			}
			public ExecutionLogBuilder ExitStatus(int exitStatus) {
				log.exitStatus = exitStatus;
				return this;
			}
			public ExecutionLogBuilder HasStarted(bool hasStarted) {
				log.hasStarted = hasStarted;
				return this;
			}
			public ExecutionLogBuilder HasEnded(bool hasEnded) {
				log.hasEnded = hasEnded;
				return this;
			}
			public ExecutionLogBuilder ExecutionStatus(ExecutionStatus executionStatus) {
				log.executionStatus = executionStatus;
				return this;
			}
			public ExecutionLogBuilder Size(long size) {
				log.size = size;
				return this;
			}
			public ExecutionLog ToExecutionLog() {
				return log;
			}
		}

		public string Service { get { return service; } }
		public string Script { get { return script; } }
		public string Id { get { return id; } }
		public string User { get { return user; } }
		public string Type { get { return type; } }
		public long? Start { get { return start; } }
		public long? End { get { return end; } }
		public long Total { get { return total; } }
		public int ExitStatus { get { return exitStatus; } }
		public bool HasStarted { get { return hasStarted; } }
		public bool HasEnded { get { return hasEnded; } }
		public ExecutionStatus ExecutionStatus { get { return executionStatus; } }
		public long Size { get { return size; } }
		
		/// <summary>
		/// Two missing starts compare equal, and a started log ranks before an unstarted one. The
		/// result is negated for descending order: starts 200 and 100 compare as 1, which becomes
		/// -1, so 200 comes first.
		/// </summary>
		public int CompareTo(ExecutionLog other) {
			int result = 0;
			long? a = this.Start;
			long? b = other.Start;
			if (!a.HasValue && !b.HasValue) {
				result = 0;
			} else if (a.HasValue && !b.HasValue) {
				result = 1;
			} else if (!a.HasValue && b.HasValue) {
				result = -1;
			} else {
				result = a.Value.CompareTo(b.Value);
			}
			return -result;
		}
	}
}
