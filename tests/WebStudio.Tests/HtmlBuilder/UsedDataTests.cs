/*
 * Drives the HTML builder's internal used-data bindings through reflection and checks the tables
 * they write into a data processing step's configurator. NewConfigurator gives the configurator
 * one TableProperty for each entry in UsedDataItemDefinition.Definitions, named by that entry's
 * Key, with its ColumnKeys as columns. NewBindings makes one UsedDataPropertyBinding for each
 * entry over that same configurator. It returns an action that passes a template text to every
 * binding's UpdateVelocityTemplate in turn, as an edit in the editor would. Tests call that action
 * with successive templates and read each table back by its name.
 */
using System;
using System.Linq;
using System.Reflection;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.HtmlBuilder
{
    /// <summary>
    /// The data a template uses, which the editor keeps in the step's tables on every edit (its
    /// bindings are internal to the HTML builder, so they are reached as the editor makes them).
    /// </summary>
    [Collection("StudioServer")]
    public class UsedDataTests
    {
        /// <summary>
        /// The assembly is found through HtmlTemplateCodeSnippet, a type the test can name
        /// directly. The internal types are then looked up in it by full name.
        /// </summary>
        private static readonly Assembly HtmlBuilder = typeof(HtmlTemplateCodeSnippet).Assembly;
        private static readonly Type Definition = HtmlBuilder.GetType("Sollador.DataSpider.WebStudio.HtmlBuilder.Models.UsedDataItemDefinition");
        private static readonly Type Binding = HtmlBuilder.GetType("Sollador.DataSpider.WebStudio.HtmlBuilder.Models.UsedDataPropertyBinding");
        /// <summary>
        /// Key, ColumnKeys, the binding constructor and UpdateVelocityTemplate are all non-public
        /// instance members.
        /// </summary>
        private const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The step's configurator with one table per kind of used data, as the step's operation defines them.</summary>
        private static DataProcessingOperationPropertyConfigurator NewConfigurator(StudioServer server)
        {
            var configurator = new DataProcessingOperationPropertyConfigurator(server.Login(), "html_adapter", "html", false);
            // Definitions is a static field, so GetValue takes null. Each entry becomes a table
            // named by its Key, with its ColumnKeys as columns.
            configurator.SetProperties(((object[])Definition.GetField("Definitions").GetValue(null))
                .Select(definition => (Property)new TableProperty(
                    (string)Definition.GetProperty("Key", Internal).GetValue(definition),
                    (string[])Definition.GetProperty("ColumnKeys", Internal).GetValue(definition)))
                .ToArray());
            return configurator;
        }

        /// <summary>The editor's bindings: one per kind of used data, each told of every edit.</summary>
        private static Action<string> NewBindings(DataProcessingOperationPropertyConfigurator configurator)
        {
            // The bindings are made in the order of Definitions, and each is given its definition
            // and the shared configurator.
            object[] bindings = ((object[])Definition.GetField("Definitions").GetValue(null))
                .Select(definition => Activator.CreateInstance(Binding, Internal, null, new[] { definition, configurator }, null))
                .ToArray();
            MethodInfo update = Binding.GetMethod("UpdateVelocityTemplate", Internal);
            // Each call runs the template through every binding, so all of the tables are updated
            // from the same text.
            return template => Array.ForEach(bindings, binding => update.Invoke(binding, new object[] { template }));
        }

        private static TableProperty Table(DataProcessingOperationPropertyConfigurator configurator, string name)
        {
            // Single fails the test if no table, or more than one, has that name.
            return (TableProperty)configurator.GetProperties().Single(property => property.Name == name);
        }

        [Fact]
        public void TheDataATemplateUsesFillsTheStepsTables()
        {
            using (var server = new StudioServer())
            {
                var configurator = NewConfigurator(server);

                Action<string> edit = NewBindings(configurator);
                // The first edit's results are overwritten by the second edit. That edit drops
                // "${script.x}" and turns "$script.count}" into "$script.count".
                edit("<p>$component.in1.rows</p><p>${script.x} $script.count}</p>" +
                    "<p>$property.comp1.timeout, $component.in2.getText()「$component.in1」</p>");
                edit("<p>$component.in1.rows</p><p>$script.count</p>" +
                    "<p>$property.comp1.timeout, $component.in2.getText()「$component.in1」</p>");

                // The tables show only the last template. In the components table, in1 appears
                // twice, in the order found, and the row index is appended to each compiled name
                // (0, 1, 2).
                Assert.Equal(new[]
                {
                    new[] { "in1", "compiled_compName0" },
                    new[] { "in2", "compiled_compName1" },
                    new[] { "in1", "compiled_compName2" },
                }, Table(configurator, "KEY_USED_DATA_COMPONENT").Values);
                // "x" from the first edit is gone. The single script variable gives "count", the
                // compiled name with row 0, and "${count}".
                Assert.Equal(new[] { new[] { "count", "compiled_scriptName0", "${count}" } }, Table(configurator, "USED_SCRIPT_VARIABLE").Values);
                // The component and property names are joined with "." for the name column and
                // with ":" inside "${...}".
                Assert.Equal(new[] { new[] { "comp1.timeout", "compiled_propertyName0", "${comp1:timeout}" } }, Table(configurator, "USED_COMPONENT_PROPERTY").Values);
            }
        }

        [Fact]
        public void ATableIsRewrittenOnlyWhenTheDataItUsesChange()
        {
            using (var server = new StudioServer())
            {
                var configurator = NewConfigurator(server);
                Action<string> edit = NewBindings(configurator);
                TableProperty components = Table(configurator, "KEY_USED_DATA_COMPONENT");
                // Counts change events on the components table, so the test can see whether an
                // edit rewrote it.
                int rewritten = 0;
                components.PropertyValueChanged += (s, e) => rewritten++;

                edit("<p>$component.in1.rows</p>");
                // The second edit adds only markup and uses the same components, so the table is
                // not rewritten and the count stays 1.
                edit("<h1>Orders</h1><p>$component.in1.rows</p>");
                Assert.Equal(1, rewritten);
                edit("<p>$component.in2.rows</p>");
                Assert.Equal(2, rewritten);
                // The rewrite replaced in1 with in2 in the first row.
                Assert.Equal("in2", components.GetRow(0)[0]);
            }
        }
    }
}
