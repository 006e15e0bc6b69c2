using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using ZalleNor.SalesforceWebAssistant;
using Xunit;

namespace WebStudio.Tests.Salesforce
{
    public class FactoryCompositionTests
    {
        /// <summary>
        /// The property editor's module resolver imports the factory that the assistant exports.
        /// (The whole module can't be catalogued here: its dialogs are WPF windows.)
        /// </summary>
        [Fact]
        public void ModuleResolverImportsTheExportedFactory()
        {
            var resolver = new ModuledFieldConstraintFactoryResolver("salesforce", "ZalleNor.SalesforceWebAssistant.xap",
                new Dictionary<string, FieldConstraintEditorFactory>());
            new CompositionContainer(new TypeCatalog(typeof(SalesforceConstraintEditorFactory))).ComposeParts(resolver);
            Assert.IsType<SalesforceConstraintEditorFactory>(Assert.Single(resolver.moduledFactories));
        }
    }
}
