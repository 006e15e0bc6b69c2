namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
	/// <summary>
	/// Discription : 글로벌 리소스를 업데이트하기 위해 필요한 값들을 모아놓은 객체
	/// </summary>
	public class ResourceUpdateArgs
	{
		public GlobalResourceConfig Config { get; set; }
		public string OriginalName { get; set; }

		/// <summary>
		/// True only when an original name is known and differs from the config's current name;
		/// Config must not be null once OriginalName is set.
		/// </summary>
		public bool IsRenameRequesting
		{
			get
			{
				return !string.IsNullOrEmpty(OriginalName) && Config.Name != OriginalName;
			}
		}
	}
}
