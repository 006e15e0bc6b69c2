/*
 * Maps a SortConverterModel to its settings dialog, building a new
 * SortConverterConfigDialogFactory on each request for ICustomConfigDialogFactory.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class SortConverterModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal SortConverterModelAdapterFactory() :
			base(
			typeof(SortConverterModel),
			typeof(ICustomConfigDialogFactory)
			) { }

		/// <summary>
		/// No cast is made, so any object passed in gets the dialog factory when TType matches;
		/// GetAdapter&lt;object&gt; matches too, and other types get null.
		/// </summary>
		public override TType GetAdapter<TType>(Object o)
		{
			// これはIEditorViewModelでもIEditorでもなくICustomConfigDialogFactoryアクセス用
			if (typeof(TType).IsAssignableFrom(typeof(ICustomConfigDialogFactory)))
			{
				return new SortConverterConfigDialogFactory() as TType;
			}
			return null;
		}
	}
}
