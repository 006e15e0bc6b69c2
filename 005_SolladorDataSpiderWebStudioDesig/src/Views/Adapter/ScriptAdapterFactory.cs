/*
 * Maps a ScriptModel to its editor: a request for IEditorViewModelFactory yields a
 * ScriptEditorViewModelFactory, a request for IEditorFactory yields a ScriptEditorFactory, and
 * each call builds a new instance.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	/// <summary>
	/// Scriptに対するAdapter(GetAdapterがIEditorFactoryもしくはIEditorViewModelFactoryが返る)
	/// </summary>
	internal class ScriptAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal ScriptAdapterFactory() :
			base(
			typeof(ScriptModel),
			typeof(IEditorViewModelFactory),
			typeof(IEditorFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a ScriptModel; anything else throws InvalidCastException.
			ScriptModel model = (ScriptModel)o;

			// Checked first, so GetAdapter<object>, which would match both checks, gets the
			// view-model factory.
			if (typeof(TType).IsAssignableFrom(typeof(IEditorViewModelFactory)))
			{
				return new ScriptEditorViewModelFactory() as TType;
			}
			if (typeof(TType).IsAssignableFrom(typeof(IEditorFactory)))
			{
				return new ScriptEditorFactory() as TType;
			}
			return null;
		}
	}
}
