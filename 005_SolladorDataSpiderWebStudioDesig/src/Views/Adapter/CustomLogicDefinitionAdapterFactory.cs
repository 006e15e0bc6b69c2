/*
 * Supplies editor factories for custom logic definitions without referencing their assembly at
 * compile time. The adapted type and both factory types are looked up by full name through
 * CrossAssemblyTypeResolver, and GetAdapter creates a new factory instance through its
 * parameterless constructor.
 */
using System;
using Sollador.DataSpider.Framework.ExtensionObject;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
    class CustomLogicDefinitionAdapterFactory : AdapterFactory
    {
        /// <summary>
        /// The static type fields are assigned before any instance constructor runs, so
        /// CustomLogicDefinitionType is already resolved when it is passed to the base constructor
        /// here.
        /// </summary>
        internal CustomLogicDefinitionAdapterFactory()
            : base(CustomLogicDefinitionType, typeof (IEditorViewModelFactory), typeof (IEditorFactory))
        {
        }

        public override TType GetAdapter<TType>(object o)
        {
            // The checks run in this order, so a request for a type that both interfaces can be
            // assigned to, such as object, gets the view model factory. Each successful call
            // creates a new instance through reflection.
            if (typeof (TType).IsAssignableFrom(typeof (IEditorViewModelFactory)))
            {
                var constructor = CustomLogicMappingEditorViewModelFactoryType.GetConstructor(new Type[0]);
                return (IEditorViewModelFactory) constructor.Invoke(new object[0]) as TType;
            }
            if (typeof (TType).IsAssignableFrom(typeof (IEditorFactory)))
            {
                var constructor = MappingEditorFactoryType.GetConstructor(new Type[0]);
                return (IEditorFactory) constructor.Invoke(new object[0]) as TType;
            }
            return default(TType);
        }

        /// <summary>
        /// Resolved once, when the class is first used, from the full type name.
        /// </summary>
        static readonly Type CustomLogicDefinitionType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic.CustomLogicDefinition");

        static readonly Type CustomLogicMappingEditorViewModelFactoryType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic.CustomLogicMappingEditorViewModelFactory");

        static readonly Type MappingEditorFactoryType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Views.MappingEditorFactory");
    }
}
