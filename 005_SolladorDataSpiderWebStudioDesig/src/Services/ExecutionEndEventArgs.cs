/*
 * Immutable event data for the end of an execution, carrying a timestamp and the script run
 * result, both fixed at construction and exposed read-only.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ExecutionEndEventArgs : EventArgs
	{
		public ExecutionEndEventArgs(long timestamp, ScriptRunResult result)
		{
			this.timestamp = timestamp;
			this.result = result;
		}

		public long Timestamp
		{
			get { return timestamp; }
		}

		public ScriptRunResult Result
		{
			get { return result; }
		}

		private readonly long timestamp;
		private readonly ScriptRunResult result;
	}
}
