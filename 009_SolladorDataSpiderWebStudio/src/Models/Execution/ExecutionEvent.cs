/*
 * String codes for execution events, grouped by range. 0 to 7 mark the start and end of execution,
 * script, transaction and component; 100 to 102 cover evaluation results and variable setting;
 * 1000 to 1008 are message levels; then come compile error, system message and breakpoint. Being
 * strings, they match by text, so "7" and "07" differ.
 */
namespace Sollador.DataSpider.WebStudio.Models.Execution {
	/// <summary>
	/// 実行時に発令されるイベントを表します。
	/// </summary>
	public class ExecutionEvent {
		public const string ExecutionStarted = "0";
		public const string ScriptStarted = "1";
		public const string TransactionStarted = "2";
		public const string ComponentStarted = "3";
		public const string ComponentEnded = "4";
		public const string TransactionEnded = "5";
		public const string ScriptEnded = "6";
		public const string ExecutionEnded = "7";
		
		public const string EvaluationSucceeded = "100";
		public const string EvaluationFailed = "101";
		
		public const string VariableSet = "102";
		
		public const string Error = "1000";
		public const string Notice = "1001";
		public const string Warn = "1002";
		public const string Info = "1003";
		public const string Fwarn = "1004";
		public const string Finfo = "1005";
		public const string Finest = "1006";
		public const string Debug = "1007";
		public const string Dev = "1008";
		
		public const string CompileError = "5000";
		
		public const string SystemMessage = "10000";
		
		public const string Breakpoint = "100000";
	}
}
