/*
 * Holds the user names of an executor filter; the array is stored and returned as passed.
 */
namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 執行者の検索条件を表します。
	/// </summary>
	public class ExecutorCondition {
		private readonly string[] users;
		
		public ExecutorCondition(string[] users) {
			this.users = users;
		}
		
		public string[] Users { get { return users; } }
	}
}
