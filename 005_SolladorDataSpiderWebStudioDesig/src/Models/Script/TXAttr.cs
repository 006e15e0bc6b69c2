namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
	/// <summary>
	/// Enterprise Java Bean의 Transaction attribute를 구분하기 위한 사용된다.
	/// </summary>
	public class TXAttr
	{
		/// <summary>
		/// Never
		/// </summary>
		public const int TxNever = 0;
		/// <summary>
		/// NotSupported
		/// </summary>
		public const int TxNotSupported = 1;
		/// <summary>
		/// Supports
		/// </summary>
		public const int TxSupports = 2;
		/// <summary>
		/// Requred
		/// </summary>
		public const int TxRequired = 3;
		/// <summary>
		/// RequiresNew
		/// </summary>
		public const int TxRequiresNew = 4;
		/// <summary>
		/// Mandatory
		/// </summary>
		public const int TxMandatory = 5;
	}
}
