/*
 * Tests the mapper's document model: saving and reading back document and merge mappings, the
 * input slots of a merge mapping's output elements, which links survive a schema change, and the
 * rules that refuse a link. Each test sets schemas from small XML samples and adds links with
 * AddLink between schema nodes and logic icons. It then checks the links, the connector indexes of
 * the slots and the input types. A saved mapping is XML made of "entry" elements keyed by name,
 * which Entry reads. MapperFixture.Read builds a new model from that text so it can be compared
 * with the one that was saved.
 */
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Mapper
{
    /// <summary>
    /// Shares the "StudioServer" collection, so xUnit never runs these tests at the same time as
    /// the others in it.
    /// </summary>
    [Collection("StudioServer")]
    public class MappingDocumentTests
    {
        /// <summary>
        /// Sample schemas. An empty attribute value only declares that the element has that
        /// attribute.
        /// </summary>
        private const string Orders = "<order id=''><item/><note/></order>";
        private const string Result = "<result code=''><line/><total/></result>";
        private const string Rows = "<rows><row key=''/></rows>";

        /// <summary>
        /// Finds a child element by its qualified name. Single fails the test if there is no match
        /// or more than one.
        /// </summary>
        private static SchemaElementModel Element(SchemaElementModel parent, string qName)
        {
            return parent.Elements.Children.Single(e => e.QName == qName);
        }

        private static string Entry(string saved, string key)
        {
            // Returns the text of the single root-level "entry" whose key attribute matches, and
            // fails otherwise.
            return XDocument.Parse(saved).Root.Elements("entry").Single(e => (string)e.Attribute("key") == key).Value;
        }

        /// <summary>
        /// The logic is a custom logic icon: reading back any other logic asks the server for its
        /// settings through a blocking call, which cannot run here.
        /// </summary>
        [Fact]
        public void ADocumentMappingIsSavedAndReadBackWithItsLinksAndLogic()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            var definitions = (CustomLogicDefinitions)script.ScriptModel.Project.CustomLogicDefinitions;
            // The icon's two String input slots come from this definition's two handlers.
            CustomLogicDefinition pair = definitions.CreateDefinition("pair", "joins", "", "d2");
            pair.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = "left" });
            pair.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = "right" });
            MappingModel mapping = MapperFixture.NewMapping(script, MappingType.Document);
            MappingDocumentModel doc = mapping.MappingDocument;
            doc.InputSchema.SetSchema(Orders);
            doc.OutputSchema.SetSchema(Result);
            SchemaElementModel order = doc.InputSchema.RootElement, result = doc.OutputSchema.RootElement;
            LogicModel icon = new CustomLogicConfigurator().CreateLogicModel(doc, null);
            // A non-default X, so the read-back check shows the position survives.
            icon.X = 40;
            doc.Logics.Add(icon);
            CustomLogicConfigurator.SetDefinitionId(icon, "d2");
            // Links are added to slot 1 before slot 0. After reading back they are still found by
            // slot, item at 0 and note at 1.
            doc.AddLink(Element(order, "note"), icon, 1);
            doc.AddLink(Element(order, "item"), icon, 0);
            doc.AddLink(icon, Element(result, "line"));
            // The fourth link joins the two root attributes directly.
            doc.AddLink(order.Attributes[0], result.Attributes[0]);

            string saved = mapping.Serialize();
            // A document mapping is saved as type "dataMapper". Its inner mapping XML sits in the
            // MAPPING_DOCUMENT_2 entry, with version "2.3".
            Assert.Equal("dataMapper", Entry(saved, "TYPE"));
            Assert.Equal("2.3", (string)XDocument.Parse(Entry(saved, "MAPPING_DOCUMENT_2")).Root.Attribute("version"));
            MappingDocumentModel read = MapperFixture.Read(script, MappingType.Document, saved).MappingDocument;

            // Four links: two into the icon, one from the icon to "line", and the attribute link.
            Assert.Equal(4, read.Links.ChildCount);
            LogicModel logic = read.Logics.Children.Single();
            Assert.Equal(icon.ID, logic.ID);
            Assert.Equal(40, logic.X);
            Assert.Equal("d2", CustomLogicConfigurator.GetDefinitionId(logic));
            // The read icon finds d2 again in the same project, so it is not in error.
            Assert.False(logic.HasError);
            Assert.Equal(new[] { "item", "note" },
                         Enumerable.Range(0, 2).Select(i => ((SchemaElementModel)logic.GetInputLink(i).InputSource).QName));
            Assert.Same(Element(read.InputSchema.RootElement, "item"), logic.GetInputLink(0).InputSource);
            Assert.Same(logic, Element(read.OutputSchema.RootElement, "line").InputDataLink.InputSource);
            Assert.Same(read.InputSchema.RootElement.Attributes[0], read.OutputSchema.RootElement.Attributes[0].GetInputLink(0).InputSource);
            // "total" was never linked, and it stays unlinked after the read.
            Assert.Null(Element(read.OutputSchema.RootElement, "total").InputDataLink);
        }

        [Fact]
        public void AMergeMappingIsSavedAndReadBackWithItsInputsAndLinks()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            // The merge inputs are added by these XML argument names.
            MapperFixture.AddXmlArgument(script, "va");
            MapperFixture.AddXmlArgument(script, "vb");
            MappingModel merge = MapperFixture.NewMapping(script, MappingType.Merge);
            MapperFixture.AddInput(merge, "va");
            MapperFixture.AddInput(merge, "vb");
            MappingDocumentModel doc = merge.MappingDocument;
            // Both inputs are given the same Rows schema. The links below tell them apart by slot.
            doc.InputSchemata[0].SetSchema(Rows);
            doc.InputSchemata[1].SetSchema(Rows);
            doc.OutputSchema.SetSchema("<all><row key=''/></all>");
            SchemaElementModel rowA = doc.InputSchemata[0].RootElement.Elements[0], rowB = doc.InputSchemata[1].RootElement.Elements[0];
            SchemaElementModel row = doc.OutputSchema.RootElement.Elements[0];
            // From the first input, so the link takes slot 0. The attribute link from the second
            // input takes slot 1.
            doc.AddLink(rowA, row);
            doc.AddLink(rowB.Attributes[0], row.Attributes[0]);

            string saved = merge.Serialize();
            Assert.Equal("mergeMapper", Entry(saved, "TYPE"));
            Assert.Equal("va,vb", Entry(saved, "INPUT_ADAPTER_NAMES"));
            Assert.Equal("2.0.2.3", (string)XDocument.Parse(Entry(saved, "MAPPING_DOCUMENT")).Root.Attribute("version"));
            MappingDocumentModel read = MapperFixture.Read(script, MappingType.Merge, saved, "va", "vb").MappingDocument;

            Assert.Equal(new[] { "va", "vb" }, read.InputSchemata.Select(s => s.Name));
            Assert.Equal(2, read.Links.ChildCount);
            SchemaElementModel readRow = read.OutputSchema.RootElement.Elements[0];
            // An element of a merge mapping's output schema reads back as a
            // MergeOutputSchemaElementModel.
            Assert.IsType<MergeOutputSchemaElementModel>(readRow);
            // each link keeps the slot of the input schema it comes from
            Assert.Same(read.InputSchemata[0].RootElement.Elements[0], readRow.GetInputLink(0).InputSource);
            Assert.Same(read.InputSchemata[1].RootElement.Elements[0].Attributes[0], readRow.Attributes[0].GetInputLink(1).InputSource);
            // The attribute's slot 0 stays empty because its only link came from the second input.
            Assert.Null(readRow.Attributes[0].GetInputLink(0));
        }

        [Fact]
        public void AMergeMappingsOutputSchemaHasASlotForEachInputAndOneForTheMerge()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            // Three arguments exist, but only two become inputs before the output schema is set.
            foreach (string name in new[] { "va", "vb", "vc" })
            {
                MapperFixture.AddXmlArgument(script, name);
            }
            MappingModel merge = MapperFixture.NewMapping(script, MappingType.Merge);
            MapperFixture.AddInput(merge, "va");
            MapperFixture.AddInput(merge, "vb");
            MappingDocumentModel doc = merge.MappingDocument;
            // Only the second input gets a schema, so it is the only source for the link below.
            doc.InputSchemata[1].SetSchema(Rows);

            doc.OutputSchema.SetSchema("<all><row key=''/></all>");
            var row = (MergeOutputSchemaElementModel)doc.OutputSchema.RootElement.Elements[0];
            Assert.IsType<MergeOutputSchemaAttributetModel>(row.Attributes[0]);
            // With two inputs there is one All slot for each input, followed by the Loop slot:
            // All, All, Loop.
            Assert.Equal(new[] { HandlerType.All, HandlerType.All, HandlerType.Loop }, row.InputTypes);
            // The link from the second input's row lands in slot 1, which matches that input's
            // position.
            LinkModel fromB = doc.AddLink(doc.InputSchemata[1].RootElement.Elements[0], row);
            Assert.Equal(1, fromB.ConnectorIndex);
            // a node of no input schema has no slot here
            Assert.Throws<MappingException>(() => doc.AddLink(doc.OutputSchema.RootElement, row));

            // a third input adds a slot before the merge slot; the link stays with its schema
            MapperFixture.AddInput(merge, "vc");
            // Adding "vc" makes four slots. The link from "vb" stays in slot 1.
            Assert.Equal(new[] { HandlerType.All, HandlerType.All, HandlerType.All, HandlerType.Loop }, row.InputTypes);
            Assert.Same(fromB, row.GetInputLink(1));
            // removing the first input moves it down a slot
            merge.RemoveInput(merge.Inputs[0]);
            // Once the first input is removed, the link from "vb" moves down to slot 0.
            Assert.Equal(0, fromB.ConnectorIndex);
            Assert.Same(fromB, row.GetInputLink(0));
            // the step hands the built schema on as XSD
            SchemaElementModel handedOn = SchemaParser.Parse(SchemaBuilder.Build(doc.OutputSchema.RootElement), new SchemaNodeModelFactory(MappingIOModel.InputOutput.Input));
            Assert.Equal("all", handedOn.QName);
            Assert.Equal("key", handedOn.Elements[0].Attributes[0].QName);
        }

        [Fact]
        public void LinksToWhatAnUpdatedSchemaStillHoldsAreKept()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            MappingDocumentModel doc = MapperFixture.NewMapping(script, MappingType.Document).MappingDocument;
            doc.InputSchema.SetSchema(Orders);
            doc.OutputSchema.SetSchema(Result);
            SchemaElementModel order = doc.InputSchema.RootElement, result = doc.OutputSchema.RootElement;
            // Kept so the test can check that the same element object, and its link, survive the
            // update.
            SchemaElementModel item = Element(order, "item");
            LinkModel kept = doc.AddLink(item, Element(result, "line"));
            doc.AddLink(Element(order, "note"), Element(result, "total"));

            // same root: merged in place, the dropped element takes its link with it
            doc.InputSchema.SetSchema("<order id=''><extra/><item/></order>");
            // The root is still "order", so the new schema is merged into the existing tree. The
            // root object stays, "extra" is added, and "note" is dropped.
            Assert.Same(order, doc.InputSchema.RootElement);
            Assert.Equal(new[] { "extra", "item" }, order.Elements.Children.Select(e => e.QName));
            // The note-to-total link went with "note". The item-to-line link, and the item object
            // it starts from, are kept.
            Assert.Same(kept, doc.Links.Children.Single());
            Assert.Same(item, kept.InputSource);
            Assert.Null(Element(result, "total").InputDataLink);

            // another root replaces the tree, and no link from the old one is left
            doc.InputSchema.SetSchema("<invoice><item/></invoice>");
            // The root is now "invoice", so the whole tree is replaced. No link is left, even
            // though the new schema also has an "item".
            Assert.Equal(0, doc.Links.ChildCount);
            Assert.Null(Element(result, "line").InputDataLink);
            // The old item object also lost its outgoing link.
            Assert.Equal(0, item.OutputLinkCount);
        }

        [Fact]
        public void ALinkIsRefusedWhereTheMappingRulesForbidIt()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            MappingDocumentModel doc = MapperFixture.NewMapping(script, MappingType.Document).MappingDocument;
            doc.InputSchema.SetSchema(Orders);
            doc.OutputSchema.SetSchema(Result);
            SchemaElementModel order = doc.InputSchema.RootElement, result = doc.OutputSchema.RootElement;
            // A concat logic and a loop logic, made by the fixture.
            LogicModel concat = MapperFixture.AddLogic(doc, MapperFixture.Concat);
            LogicModel loop = MapperFixture.AddLogic(doc, MapperFixture.Loop);

            // Refused: a root element straight to the other root, and a logic icon feeding itself.
            Assert.Throws<MappingException>(() => doc.AddLink(order, result));
            Assert.Throws<MappingException>(() => doc.AddLink(concat, concat, 0));
            // a loop slot takes only an input schema element, and a loop feeds no other logic
            Assert.Throws<MappingException>(() => doc.AddLink(order.Attributes[0], loop));
            // An input schema element into the loop is accepted, unlike the attribute tried above.
            doc.AddLink(Element(order, "item"), loop);
            Assert.Throws<MappingException>(() => doc.AddLink(loop, concat));
            // Of all the attempts so far, only item-to-loop was kept.
            Assert.Equal(1, doc.Links.ChildCount);

            // a slot holds one link: a second one into the same slot replaces the first
            SchemaElementModel line = Element(result, "line");
            // Both links go into the data slot of "line".
            LinkModel first = doc.AddLink(Element(order, "item"), line);
            LinkModel second = doc.AddLink(Element(order, "note"), line);
            Assert.Same(second, line.InputDataLink);
            Assert.DoesNotContain(first, doc.Links.Children);
            // "item" keeps only its loop link, because the second link into "line" removed its
            // first one.
            Assert.Equal(1, Element(order, "item").OutputLinkCount);
            // the loop goes into the element's loop slot beside the data link
            doc.AddLink(loop, line);
            // The loop link fills "line"'s loop slot, and the data link from "note" stays where it
            // was.
            Assert.Same(loop, line.InputLoopLink.InputSource);
            Assert.Same(second, line.InputDataLink);
        }

        [Fact]
        public void AHandlerTypeNameFromTheServerGivesItsType()
        {
            // The lower-case name "none" maps to HandlerType.None.
            Assert.Equal(HandlerType.None, HandlerTypes.GetHandlerType("none"));
        }
    }
}
