namespace Sollador.DataSpider.WebStudio.Models.Database {
	/// <summary>
	/// 테스트연결 결과 정보를 갖는 클래스입니다.
	/// </summary>
	public class TestConnectResult {
		private enum Status {
			Success,
			Error
		}

		/// <summary>
		/// This is one shared instance for every success, with empty details. Error results are
		/// created per call.
		/// </summary>
		public static readonly TestConnectResult Success = new TestConnectResult(Status.Success, string.Empty);
		
		private readonly Status status;
		private readonly string details;

		/// <summary>
		/// 테스트연결 결과를 나타내는 TestConnectResult 인스턴스를 생성합니다.
		/// </summary>
		/// <param name="details">테스트연결 실패에 관한 세부정보</param>
		/// <returns>새로운 TestConnectResult 인스턴스</returns>
		public static TestConnectResult CreateError(string details) {
			// Details holds the text given here. In TestConnect that is the server's stack trace.
			return new TestConnectResult(Status.Error, details);
		}

		private TestConnectResult(Status status, string details) {
			this.status  = status;
			this.details = details;
		}

		/// <summary>
		/// 테스트연결 실패에 대한 세부정보를 가져옵니다.
		/// </summary>
		public string Details {
			get { return details; }
		}
	}
}
