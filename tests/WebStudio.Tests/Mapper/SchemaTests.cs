/*
 * Tests that the schema model reads an XSD or a sample XML document into a tree of elements,
 * attributes and namespaces, and that the builder and serializer write that tree out so the parser
 * reads the same tree again. Every parse goes through SchemaParser.Parse with a node factory fixed
 * to the input or output side. That side is what each node reports as its kind, and it decides
 * whether repeated elements get numbered predicates. XSD types come back under the mapper's own
 * type names, and input that cannot be read is refused.
 */
using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Xunit;

namespace WebStudio.Tests.Mapper
{
    public class SchemaTests
    {
        /// <summary>
        /// The schema the tests share has a root with a comment annotation and two elements of the
        /// same name with different types. A third element carries a predicate annotation and an
        /// attribute with its own comment, and the root has one attribute. The duplicated name is
        /// what the predicate-numbering test relies on.
        /// </summary>
        private const string Xsd =
            "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:ds='http://www.sollador.com/DataSpider2.0/Adapter'>" +
            "<xsd:element name='order' ds:comment='an order'><xsd:complexType><xsd:sequence>" +
            "<xsd:element name='item' type='xsd:int'/>" +
            "<xsd:element name='item' type='xsd:decimal'/>" +
            "<xsd:element name='note' ds:predicate='7'><xsd:complexType><xsd:sequence/>" +
            "<xsd:attribute name='lang' type='xsd:string' ds:comment='language'/></xsd:complexType></xsd:element>" +
            "</xsd:sequence><xsd:attribute name='id' type='xsd:long'/></xsd:complexType></xsd:element></xsd:schema>";

        /// <summary>
        /// Every parse in this class goes through this factory, so the side chosen here is the
        /// InputOutputKind each parsed node reports.
        /// </summary>
        private static SchemaNodeModelFactory Factory(MappingIOModel.InputOutput side)
        {
            return new SchemaNodeModelFactory(side);
        }

        [Fact]
        public void AnXsdIsReadIntoElementsAndAttributes()
        {
            SchemaElementModel order = SchemaParser.Parse(Xsd, Factory(MappingIOModel.InputOutput.Input));

            Assert.Equal("order", order.QName);
            Assert.Equal("an order", order.Comment);
            Assert.Equal(new[] { "item", "item", "note" }, order.Elements.Children.Select(e => e.QName));
            // XSD types are turned into the mapper's type names, so xsd:decimal comes back as
            // BigDecimal and not under its XSD name.
            Assert.Equal(new[] { "int", "BigDecimal" }, order.Elements.Children.Take(2).Select(e => e.Type));
            // Index 2 is the note element, whose predicate comes straight from its annotation.
            Assert.Equal("7", order.Elements[2].Predicate);
            Assert.Equal("id", order.Attributes[0].QName);
            Assert.Equal("long", order.Attributes[0].Type);
            SchemaAttributeModel lang = order.Elements[2].Attributes.Children.Single();
            Assert.Equal("language", lang.Comment);
            // The attribute sits two levels down, under note, yet GetRootElement walks back to the
            // very instance the parser returned.
            Assert.Same(order, lang.GetRootElement());
            // a copy keeps its attributes' types
            Assert.Equal("long", new SchemaElementModel(order, MappingIOModel.InputOutput.Output).Attributes[0].Type);
            Assert.True(order.IsRootElement);
            Assert.All(order.Elements.Children, e => Assert.Equal(MappingIOModel.InputOutput.Input, e.InputOutputKind));
        }

        [Fact]
        public void OnlyAnOutputSchemaNumbersRepeatedElements()
        {
            SchemaElementModel input = SchemaParser.Parse(Xsd, Factory(MappingIOModel.InputOutput.Input));
            SchemaElementModel output = SchemaParser.Parse(Xsd, Factory(MappingIOModel.InputOutput.Output));

            // On the input side only an explicit annotation gives a predicate, so the two item
            // elements report an empty string.
            Assert.Equal(new[] { "", "", "7" }, input.Elements.Children.Select(e => e.Predicate));
            // each occurrence of a repeated output element gets its own number to be addressed by
            Assert.Equal(new[] { "1", "2", "7" }, output.Elements.Children.Select(e => e.Predicate));
            Assert.All(output.Elements.Children, e => Assert.Equal(MappingIOModel.InputOutput.Output, e.InputOutputKind));
        }

        [Fact]
        public void ASampleDocumentIsReadAsItsOwnSchema()
        {
            // The sample prefixes its root and note with a namespace, declares the annotation
            // namespace, and gives one child its type and predicate through annotations.
            const string sample =
                "<p:order xmlns:p='urn:shop' xmlns:ds='http://www.sollador.com/DataSpider2.0/Adapter' id='1' ds:comment='an order'>" +
                "<item ds:type='int' ds:predicate='2'/><p:note p:lang='en'/></p:order>";

            // A sample is not recognised as an XSD, yet Parse still reads it, taking the document
            // as its own schema.
            Assert.False(SchemaParser.CanParseInput(sample));
            SchemaElementModel order = SchemaParser.Parse(sample, Factory(MappingIOModel.InputOutput.Input));

            Assert.Equal("p:order", order.QName);
            Assert.Equal("an order", order.Comment);
            // the adapter annotations are read, not taken for attributes or namespaces
            Assert.Equal(new[] { "id" }, order.Attributes.Children.Select(a => a.QName));
            // Only the document's own namespace is listed; the annotation namespace is not.
            Assert.Equal(new[] { "urn:shop" }, order.Namespaces.Children.Select(n => n.Uri));
            Assert.Equal("int", order.Elements[0].Type);
            Assert.Equal("2", order.Elements[0].Predicate);
            // A prefixed attribute keeps its prefix in its QName.
            Assert.Equal("p:lang", order.Elements[1].Attributes[0].QName);
            // a prefix declared on an ancestor is kept when the sample is written back
            Assert.Equal("p:note", SchemaParser.Parse(SchemaSerializer.Serialize(order), Factory(MappingIOModel.InputOutput.Input)).Elements[1].QName);
        }

        [Fact]
        public void WhatTheSerializersWriteIsReadBackTheSame()
        {
            SchemaElementModel order = SchemaParser.Parse(Xsd, Factory(MappingIOModel.InputOutput.Input));

            // Build writes the tree as an XSD, which CanParseInput then recognises; Serialize
            // writes it as a sample document, so both routes are checked against the original.
            string xsd = SchemaBuilder.Build(order);
            Assert.True(SchemaParser.CanParseInput(xsd));
            SchemaElementModel fromXsd = SchemaParser.Parse(xsd, Factory(MappingIOModel.InputOutput.Input));
            SchemaElementModel fromSample = SchemaParser.Parse(SchemaSerializer.Serialize(order), Factory(MappingIOModel.InputOutput.Input));

            foreach (SchemaElementModel copy in new[] { fromXsd, fromSample })
            {
                Assert.Equal("an order", copy.Comment);
                // Name, type and predicate are joined per element, so one comparison checks all
                // three in order, BigDecimal and predicate 7 included.
                Assert.Equal(order.Elements.Children.Select(e => e.QName + "/" + e.Type + "/" + e.Predicate),
                             copy.Elements.Children.Select(e => e.QName + "/" + e.Type + "/" + e.Predicate));
                Assert.Equal("lang", copy.Elements[2].Attributes[0].QName);
            }
            // a sample document has nowhere to keep an attribute's comment; the XSD keeps it
            Assert.Equal("language", fromXsd.Elements[2].Attributes[0].Comment);
        }

        [Fact]
        public void WhatCannotBeReadIsRefused()
        {
            // Unclosed markup is not taken as parseable input.
            Assert.False(SchemaParser.CanParseInput("<order"));
            // Empty input gives null, not an exception.
            Assert.Null(SchemaParser.Parse("", Factory(MappingIOModel.InputOutput.Input)));
            // a type outside the XML Schema types the mapper knows
            Assert.Throws<ArgumentException>(() => SchemaParser.Parse(Xsd.Replace("xsd:long", "xsd:duration"), Factory(MappingIOModel.InputOutput.Input)));
            // an unknown type name falls back to String when written as XSD
            Assert.Equal("xsd:string", XmlSchemaDataTypeUtil.ToXsdTypeString("Money"));
            // The array type name has its own mapping, base64Binary, rather than the String
            // fallback.
            Assert.Equal("xsd:base64Binary", XmlSchemaDataTypeUtil.ToXsdTypeString("byte[]"));
        }
    }
}
