/*
 * Maps a ComponentModel to a property-settings view-model factory that is bound to that same model
 * instance.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class ComponentModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal ComponentModelAdapterFactory() :
			base(
			typeof(ComponentModel),
			typeof(IPropertyConfigViewModelFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a ComponentModel; anything else throws
			// InvalidCastException before the type check.
			ComponentModel model = (ComponentModel)o;
			// IPropertyConfigViewModelFactoryの場合
			if (typeof(TType).IsAssignableFrom(typeof(IPropertyConfigViewModelFactory)))
			{
				// A new factory per request, each holding the model it was asked for.
				return new ComponentPropertyConfigViewModelFactory(model) as TType;
			}
			return null;
		}
	}
}
