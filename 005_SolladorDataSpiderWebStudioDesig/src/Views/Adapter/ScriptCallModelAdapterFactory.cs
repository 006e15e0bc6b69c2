/*
 * Maps a ScriptCallComponentModel to its configuration dialog, creating a
 * ScriptCallConfigDialogFactory per request for ICustomConfigDialogFactory and returning null for
 * any other interface.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	/// <summary>
	/// ScriptCallに対するAdapter(GetAdapterがICustomConfigDialogFactoryを返す)
	/// </summary>
	internal class ScriptCallModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal ScriptCallModelAdapterFactory() :
			base(
			typeof(ScriptCallComponentModel),
			typeof(ICustomConfigDialogFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a ScriptCallComponentModel; anything else throws
			// InvalidCastException before TType is tested.
			ScriptCallComponentModel model = (ScriptCallComponentModel)o;

			// これはIEditorViewModelでもIEditorでもなくICustomConfigDialogFactoryアクセス用
			if (typeof(TType).IsAssignableFrom(typeof(ICustomConfigDialogFactory)))
			{
				return new ScriptCallConfigDialogFactory() as TType;
			}
			return null;
		}
	}
}
