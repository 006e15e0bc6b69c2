/*
 * Chooses adapters for a data-processing call component. Property settings come through
 * ComponentPropertyConfigViewModelFactory except for Salesforce adapters, which get none. HTML
 * adapters open their editor and editor view model in an HTML builder whose factory types are
 * resolved by name from another assembly.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class DataProcessingCallModelAdapterFactory : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal DataProcessingCallModelAdapterFactory() :
			base(
			typeof(DataProcessingCallComponentModel),
			typeof(IPropertyConfigViewModelFactory),
			typeof(IEditorViewModelFactory),
			typeof(IEditorFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a DataProcessingCallComponentModel; anything else throws
			// InvalidCastException.
			DataProcessingCallComponentModel model = (DataProcessingCallComponentModel)o;
			// IPropertyConfigViewModelFactoryの場合
			// しかしSalesforceComponentの場合は返さない。
			if (typeof(TType).IsAssignableFrom(typeof(IPropertyConfigViewModelFactory)))
			{
				// This branch is checked first, so GetAdapter<object> always ends here: a
				// Salesforce model yields null and any other model yields the property factory,
				// even when the model is an HTML adapter.
				if (ComponentModelUtil.IsSalesforceAdapter(model))
				{
					return null;
				}
				return new ComponentPropertyConfigViewModelFactory(model) as TType;
			}
			// An HTML adapter opens in the HTML builder.
			if (ComponentModelUtil.IsHtmlAdapter(model))
			{
				// A model that is not an HTML adapter falls through both checks and gets null for
				// editor requests.
				if (typeof(TType).IsAssignableFrom(typeof(IEditorViewModelFactory)))
					return Activator.CreateInstance(HtmlBuilderEditorViewModelFactoryType) as TType;
				if (typeof(TType).IsAssignableFrom(typeof(IEditorFactory)))
					return Activator.CreateInstance(HtmlBuilderEditorFactoryType) as TType;
			}


			return null;
		}

		/// <summary>
		/// Resolved once, when the class is first used, so each lookup skips the name search;
		/// Activator then builds a new instance per request.
		/// </summary>
		private static readonly Type HtmlBuilderEditorViewModelFactoryType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.HtmlBuilder.Views.HtmlBuilderEditorViewModelFactory");
		private static readonly Type HtmlBuilderEditorFactoryType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.HtmlBuilder.Views.HtmlBuilderEditorFactory");
	}
}
