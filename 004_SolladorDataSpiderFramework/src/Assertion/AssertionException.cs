using System;

namespace Sollador.DataSpider.Framework.Assertion {
	/// <summary>
	/// チェック用の例外。
	/// </summary>
	public class AssertionException : Exception {
		/// <param name="message">メッセージ</param> 
		public AssertionException(string message) : base(message) {
		}
	}
}
