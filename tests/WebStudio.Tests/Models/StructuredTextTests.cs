/*
 * Round-trips a tree-shaped structured text definition through export and import against the test
 * server, and checks the enum words sent. The export answer keeps the property elements it was
 * sent and the import answer returns them, so an import can only match if the export wrote the
 * whole tree. StudioServer.Dispose clears StudioContext.Current again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Xunit;

namespace WebStudio.Tests.Models
{
    [Collection("StudioServer")]
    public class StructuredTextTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void DefinitionsAreExportedAndImportedAsTheirTree()
        {
            // The definition manager posts through the session now open.
            StudioContext.Current = server.Login();
            // A two-level tree: orders has header, which has id and name, and detail.
            var definition = new TreeProperty("layout");
            definition.RootNode.Name = "orders";
            definition.RootNode.AddChild("header", "1");
            definition.RootNode.Children[0].AddChild("id", "0:10");
            definition.RootNode.Children[0].AddChild("name", "10:30");
            definition.RootNode.AddChild("detail", "*");
            List<XElement> kept = null;
            // Captures every property element of the export command and answers with an empty
            // result.
            server.Answer("structuredTextDefinitionManager/export", c => { kept = c.Elements("property").ToList(); return ""; });
            server.Answer("structuredTextDefinitionManager/import", c => string.Concat(kept.Select(p => p.ToString())));

            StudioServer.Await(done => StructuredTextDefinitionManager.Instance.Export(
                StructuredTextType.FixedLength, OperationMode.Write, "/defs/orders.xml", definition, done));
            XElement export = server.Commands("structuredTextDefinitionManager/export").Single();
            // The enums go out as the words fixedLength and write, beside the path.
            Assert.Equal(new[] { "fixedLength", "write", "/defs/orders.xml" }, new[] { "type", "operation", "path" }.Select(n => export.Element(n).Value));
            Assert.Equal("layout::type", (string)kept[0].Attribute("key"));
            Assert.Equal("tree", kept[0].Value);

            // Import asks for VariableLength and Read, yet gets the same properties back, so only
            // the words sent differ from the export.
            TreeProperty imported = StudioServer.Await<TreeProperty>(done => StructuredTextDefinitionManager.Instance.Import(
                StructuredTextType.VariableLength, OperationMode.Read, "/defs/orders.xml", done));
            // The tree and its name come back equal to what was exported.
            Assert.Equal(definition, imported);
            Assert.Equal("layout", imported.Name);
            XElement import = server.Commands("structuredTextDefinitionManager/import").Single();
            Assert.Equal(new[] { "variableLength", "read" }, new[] { "type", "operation" }.Select(n => import.Element(n).Value));

            // A kind or mode the server has no word for is refused before anything is sent.
            Assert.Throws<ArgumentException>(() => StructuredTextDefinitionManager.Instance.Import((StructuredTextType)2, OperationMode.Read, "/x", null));
            Assert.Throws<ArgumentException>(() => StructuredTextDefinitionManager.Instance.Import(StructuredTextType.FixedLength, (OperationMode)2, "/x", null));
            Assert.Single(server.Commands("structuredTextDefinitionManager/import"));
        }
    }
}
