/*
 * Maps a SimpleLoopComponentModel to its configuration dialog, building a new
 * SimpleLoopConfigDialogFactory on each request for ICustomConfigDialogFactory and returning null
 * otherwise.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class SimpleLoopModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal SimpleLoopModelAdapterFactory() :
			base(
			typeof(SimpleLoopComponentModel),
			typeof(ICustomConfigDialogFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a SimpleLoopComponentModel; anything else throws
			// InvalidCastException.
			SimpleLoopComponentModel model = (SimpleLoopComponentModel)o;

			// これはIEditorViewModelでもIEditorでもなくICustomConfigDialogFactoryアクセス用
			if (typeof(TType).IsAssignableFrom(typeof(ICustomConfigDialogFactory)))
			{
				return new SimpleLoopConfigDialogFactory() as TType;
			}

			return null;
		}
	}
}
