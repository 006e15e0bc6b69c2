// Stands in for the Silverlight runtime: System.ComponentModel.Composition.CompositionInitializer, as
// the parts call it.
using System.ComponentModel.Composition.Hosting;

namespace System.ComponentModel.Composition
{
    public static class CompositionInitializer
    {
        /// <summary>
        /// Fills the part's imports from the application-wide container (CompositionHost); imports that
        /// allow recomposition are filled again when its catalogs change.
        /// </summary>
        public static void SatisfyImports(object attributedPart)
        {
            CompositionContainer container = CompositionHost.Container;
            if (container == null)
                throw new InvalidOperationException("CompositionHost.Initialize has not been called.");
            container.ComposeParts(attributedPart);
        }
    }
}
