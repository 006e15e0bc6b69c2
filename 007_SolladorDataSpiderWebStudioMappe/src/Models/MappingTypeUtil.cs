using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/// <summary>
	/// <see cref="MappingType"/> に対する拡張メソッド提供クラス。
	/// </summary>
	public static class MappingTypeUtil
	{
		/// <summary>
		/// <see cref="MappingType"/> を式に変換する。
		/// </summary>
		/// <param name="type">変換する <see cref="MappingType"/>。</param>
		/// <returns>変換した式。</returns>
		public static string Expression(this MappingType type)
		{
			// Maps each MappingType to its lowercase expression keyword; any value not listed here
			// throws InvalidOperationException instead of yielding an empty expression.
			switch (type)
			{
				case MappingType.Document:
					return "document";
				case MappingType.Variable:
					return "variable";
				case MappingType.Merge:
					return "merge";
				case MappingType.CustomLogic:
					return "logic";
				default:
					throw new InvalidOperationException();
			}
		}
	}
}
