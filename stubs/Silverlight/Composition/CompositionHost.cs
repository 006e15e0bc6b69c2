// Stands in for the Silverlight runtime: System.ComponentModel.Composition.Hosting.CompositionHost, as
// the parts call it: the application-wide MEF container that CompositionInitializer composes from.
namespace System.ComponentModel.Composition.Hosting
{
    public static class CompositionHost
    {
        internal static CompositionContainer Container { get; private set; }

        /// <summary>Makes a container over the catalogs the application-wide one (each call replaces the last).</summary>
        public static void Initialize(params System.ComponentModel.Composition.Primitives.ComposablePartCatalog[] catalogs)
        {
            Container = new CompositionContainer(new AggregateCatalog(catalogs));
        }
    }
}
