namespace Sollador.DataSpider.WebStudio.Models.Database {
	/// <summary>
	/// 서버에서 지원하는 데이터베이스 종류 및 표시 문자열 정보를 다루는 클래스입니다.
	/// </summary>
	public class DbmsType {
		private readonly string name;
		private readonly string label;

		/// <summary>
		/// The name comes from the server's "name" attribute and the label from its "displayString"
		/// attribute.
		/// </summary>
		public DbmsType(string name, string label) {
			this.name = name;
			this.label = label;
		}

		public string Name {
			get { return name; }
		}

		public string Label {
			get { return label; }
		} 
	}
}
