/*
 * Base for factories that state one object type and the adapter types they can produce; subclasses
 * implement GetAdapter for a requested adapter type. The constructor checks both arguments with
 * Assert.NotNull; with no adapter types passed, params gives an empty array.
 */
using System;

using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.Framework.ExtensionObject
{
    public abstract class AdapterFactory
    {
        protected AdapterFactory(Type supportedObjectType, params Type[] supportedAdapterTypes)
        {
            Assert.NotNull(supportedObjectType, "SupportedObjectType");
            Assert.NotNull(supportedAdapterTypes, "SupportedAdapterTypes");

            this.supportedObjectType = supportedObjectType;
            this.supportedAdapterTypes = supportedAdapterTypes;
        }

        internal Type GetSupportedObjectType()
        {
            return this.supportedObjectType;
        }

        internal Type[] GetSupportedAdapterTypes()
        {
            return this.supportedAdapterTypes;
        }

        public abstract TType GetAdapter<TType>(object o) where TType : class;

        readonly System.Type supportedObjectType;
        readonly System.Type[] supportedAdapterTypes;
    }
}
