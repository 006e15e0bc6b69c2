/*
 * A time filter whose type is fixed at construction; Number and Unit serve Period, while
 * FromDateTime and ToDateTime serve the other type.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 時間の検索条件を表します。
	/// </summary>
	public class TimeCondition {
		private readonly TimeConditionType type;
		public TimeCondition(TimeConditionType type) {
			this.type = type;
		}
		public TimeConditionType Type { get { return type; } }
		
		public int Number { get; set; }
		public TimeUnit Unit { get; set; }
		public DateTime FromDateTime { get; set; }
		public DateTime ToDateTime { get; set; }
	}
}
