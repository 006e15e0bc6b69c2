/*
 * Collects the result types of a result filter plus an optional exit status. Types returns a new
 * array on each call, so editing it leaves the list unchanged.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 結果の検索条件を表します。
	/// </summary>
	public class ResultCondition {
		private readonly List<ResultType> types = new List<ResultType>();
		
		public ResultCondition() {
		}
		
		public void AddType(ResultType type) {
			types.Add(type);
		}
		
		public ResultType[] Types { get { return types.ToArray(); } }
		public int? ExitStatus { get; set; }
	}
}
