/*
 * Maps an AggregateConverterModel to its settings dialog: the base constructor names the model
 * type and the one adapter interface offered, and GetAdapter builds a new
 * AggregateConverterConfigDialogFactory on each match.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class AggregateConverterModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal AggregateConverterModelAdapterFactory() :
			base(
			typeof(AggregateConverterModel),
			typeof(ICustomConfigDialogFactory)
			) { }

		/// <summary>
		/// The check passes when TType is ICustomConfigDialogFactory, one of its base interfaces,
		/// or object, so GetAdapter&lt;object&gt; also gets the dialog factory; any other TType
		/// gets null.
		/// </summary>
		public override TType GetAdapter<TType>(Object o)
		{
			// これはIEditorViewModelでもIEditorでもなくICustomConfigDialogFactoryアクセス用
			if (typeof(TType).IsAssignableFrom(typeof(ICustomConfigDialogFactory)))
			{
				return new AggregateConverterConfigDialogFactory() as TType;
			}
			return null;
		}
	}
}
