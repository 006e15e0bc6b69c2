/*
 * Maps the upper-case status strings from the server to ExecutionStatus values. Matching is
 * case-sensitive, and any other string, null included, raises ArgumentException.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 実行状態のためのユーティリティです。
	/// </summary>
	public static class ExecutionStatusUtil {
		public static ExecutionStatus ToExecutionStatus(string statusString) {
			switch (statusString) {
				case "SUCCEEDED": return ExecutionStatus.Succeeded;
				case "FAILED": return ExecutionStatus.Failed;
				case "RUNNING": return ExecutionStatus.Running;
				case "INTERRUPTED": return ExecutionStatus.Interrupted;
			}
			throw new ArgumentException(string.Format("Unknown statusString: [{0}]", statusString));
		}
	}
}
