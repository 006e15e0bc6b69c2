namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// ID 조건 정보를 갖는 클래스입니다.
	/// </summary>
	public class ExecIDCondition {
		private readonly string id;

		/// <summary>
		/// Stores the ID exactly as given, with no checks.
		/// </summary>
		public ExecIDCondition(string id) {
			this.id = id;
		}

		/// <summary>
		/// 조건의 ID를 반환합니다.
		/// </summary>
		public string ID {
			get{ return id; }
		}
	}
}
