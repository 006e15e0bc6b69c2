/*
 * Maps a ForeachLoopComponentModel to its configuration dialog, building a new
 * ForeachLoopConfigDialogFactory on each request for ICustomConfigDialogFactory and returning null
 * otherwise.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent;
using Sollador.DataSpider.WebStudio.Resources.Designer;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class ForeachLoopModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal ForeachLoopModelAdapterFactory() :
			base(
			typeof(ForeachLoopComponentModel),
			typeof(ICustomConfigDialogFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a ForeachLoopComponentModel; anything else throws
			// InvalidCastException.
			ForeachLoopComponentModel model = (ForeachLoopComponentModel)o;

			// Also true when TType is object or a base interface of ICustomConfigDialogFactory.
			if (typeof(TType).IsAssignableFrom(typeof(ICustomConfigDialogFactory)))
			{
				return new ForeachLoopConfigDialogFactory() as TType;
			}
			return null;
		}
	}
}
