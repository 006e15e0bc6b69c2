/*
 * Immutable event data for the start of an execution, carrying the execution id, a timestamp, a
 * debug-mode flag and the script model being run, all set once in the constructor.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ExecutionStartEventArgs : EventArgs
	{
		public ExecutionStartEventArgs(string executionId, long timestamp, bool debugMode, ScriptModel script)
		{
			this.executionId = executionId;
			this.timestamp = timestamp;
			this.debugMode = debugMode;
			this.script = script;
		}

		public string ExecutionId
		{
			get { return executionId; }
		}

		public long Timestamp
		{
			get { return timestamp; }
		}

		public bool IsDebugMode
		{
			get { return debugMode; }
		}

		/// <summary>
		/// The property is named ScriptModel while its backing field is script; it returns the
		/// reference given to the constructor.
		/// </summary>
		public ScriptModel ScriptModel
		{
			get { return script; }
		}

		private readonly string executionId;
		private readonly long timestamp;
		private readonly bool debugMode;
		private readonly ScriptModel script;
	}
}
