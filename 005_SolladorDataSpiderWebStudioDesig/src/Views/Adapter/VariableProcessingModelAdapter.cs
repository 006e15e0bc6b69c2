/*
 * Gives a VariableProcessingComponentModel the mapping editor and its view-model factory. Both
 * factory types live in another assembly and are found by full name once, in static fields. On
 * each request the matching type's public parameterless constructor is looked up and invoked to
 * build a new instance.
 */
using System;
using System.Reflection;
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class VariableProcessingModelAdapter : AdapterFactory
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal VariableProcessingModelAdapter() :
			base(
			typeof(VariableProcessingComponentModel),
			typeof(IEditorViewModelFactory),
			typeof(IEditorFactory)
			) { }

		public override TType GetAdapter<TType>(Object o)
		{
			// The cast requires o to be a VariableProcessingComponentModel; anything else throws
			// InvalidCastException.
			VariableProcessingComponentModel model = (VariableProcessingComponentModel)o;

			// VariableProcessingが対応しているのは、Script.Mapping.MappingのEditorViewModelFactoryとEditorFactoryのみ
			// .Mapping.MappingのEditorViewModelFactoryとかに
			// 直接アクセスしてはいけない
			if (typeof(TType).IsAssignableFrom(typeof(IEditorViewModelFactory)))
			{
				// An empty Type array asks for the public parameterless constructor; Invoke with
				// no arguments then builds a new factory on every call.
				ConstructorInfo constructor = MappingEditorViewModelFactoryType.GetConstructor(new Type[] { });
				return (IEditorViewModelFactory)constructor.Invoke(new object[] { }) as TType;
			}
			else if (typeof(TType).IsAssignableFrom(typeof(IEditorFactory)))
			{
				ConstructorInfo constructor = MappingEditorFactoryType.GetConstructor(new Type[] { });
				return (IEditorFactory)constructor.Invoke(new object[] { }) as TType;
			}
			return null;
		}

		/// <summary>
		/// Looked up once, when the class is first used, so every GetAdapter call reuses the same
		/// Type objects.
		/// </summary>
		private static readonly Type MappingEditorViewModelFactoryType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Views.MappingEditorViewModelFactory");
		private static readonly Type MappingEditorFactoryType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Views.MappingEditorFactory");
	}
}
