/*
 * Turns a MappingDocumentModel into the XML text of a mapping document, written through an
 * XmlWriter into an in-memory UTF-8 buffer that is then decoded to a string. Serialize writes the
 * root mapping element and its children in a fixed order: input schemas (only when the model
 * supports multiple input), then the output schema, then layers holding their logic nodes. Input
 * and output schema trees are walked depth-first by parallel recursive methods. Input elements,
 * input attributes and logic nodes also write an outputLinks block describing their links, while
 * output nodes do not. Logic properties are flattened into field elements, and table properties
 * become comma-joined, escaped strings.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// Serializer for .mf file compatible with server and WS up to 20.2.3.
    /// </summary>
    public class MappingDocument2023Serializer
    {
        /// <summary>
        /// The only state shared among the methods; SerializeLayers also reads its Logics to place
        /// each logic node under a layer.
        /// </summary>
        private readonly MappingDocumentModel mappingDocumentModel;

        /// <summary>
        /// No null check here, so a null model fails only later, when Serialize dereferences it.
        /// </summary>
        public MappingDocument2023Serializer(MappingDocumentModel mappingDocumentModel)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }

        /// <summary>
        /// Each call builds a fresh buffer and writer, so repeated calls on the same model each
        /// produce a complete document.
        /// </summary>
        public string Serialize()
        {
            // Holds the encoded bytes; it is read only after the writer is disposed, because
            // disposal is what flushes the pending output into it.
            var output = new MemoryStream();
            // UTF8Encoding(false) writes no byte order mark, so the returned string does not begin
            // with a U+FEFF character; Indent gives one element per line.
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
            };
            using (var writer = XmlWriter.Create(new StreamWriter(output, new UTF8Encoding(false)), settings))
            {
                // Writes the XML declaration before the root element.
                writer.WriteStartDocument();
                writer.WriteStartElement("mapping");
                // The type attribute text comes from MappingTypeUtil.Expression applied to the
                // model's mapping type.
                writer.WriteAttributeString("type", MappingTypeUtil.Expression(mappingDocumentModel.Mapping.Type));

                writer.WriteAttributeString("version", "2.0.2.3");  // Force version "2.0.2.3" for compatibility with DataSpider Server or WS before 20.3.1

                // When multiple input is not supported, no input elements are written at all, even
                // if InputSchemata has entries.
                if (mappingDocumentModel.SupportMultipleInput)
                {
                    foreach (InputSchemaModel inputSchema in mappingDocumentModel.InputSchemata)
                    {
                        SerializeInput(inputSchema, writer);
                    }
                }

                SerializeOutput(mappingDocumentModel.OutputSchema, writer);

                SerializeLayers(mappingDocumentModel.Layers, writer);

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            // Decoding the whole buffer as UTF-8 gives back exactly the written text, since no
            // byte order mark was emitted.
            byte[] content = output.ToArray();
            return Encoding.UTF8.GetString(content, 0, content.Length);
        }

        private void SerializeOutput(OutputSchemaModel outputSchema, XmlWriter writer)
        {
            writer.WriteStartElement("output");
            string value;
            // The name depends on how many output relations exist: zero gives the temporary-schema
            // resource string, one gives the target model's name, and two or more give the
            // multiple-targets resource string. For example, with two relations neither target's
            // name is written.
            if (outputSchema.OutputRelations.Length == 0)
            {
                value = MapperStrings.SeriallizerTemporarySchema;
            }
            else if (outputSchema.OutputRelations.Length == 1)
            {
                value = outputSchema.OutputRelations[0].ToModel.Name;
            }
            else
            {
                value = MapperStrings.SerializerMultipleOutputTargets;
            }
            writer.WriteAttributeString("name", value);

            // With no root element the output element carries only its name attribute.
            if (outputSchema.RootElement != null)
            {
                SerializeOutputElement(outputSchema.RootElement, writer);
            }
            writer.WriteEndElement();
        }

        private void SerializeInput(InputSchemaModel inputSchema, XmlWriter writer)
        {
            writer.WriteStartElement("input");
            writer.WriteAttributeString("documentName", inputSchema.DocumentName);
            writer.WriteAttributeString("name", inputSchema.Name);

            if (inputSchema.RootElement != null)
            {
                SerializeInputElement(inputSchema.RootElement, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Recurses depth-first. Inside each element the children appear in a set order:
        /// outputLinks, then namespace declarations, then attributes, then child elements. The id
        /// is read through the DataModel cast.
        /// </summary>
        private void SerializeInputElement(SchemaElementModel element, XmlWriter writer)
        {
            writer.WriteStartElement("element");
            writer.WriteAttributeString("comment", element.Comment);
            writer.WriteAttributeString("expanded", element.Expanded ? "true" : "false");
            writer.WriteAttributeString("id", ((DataModel) element).ID);
            writer.WriteAttributeString("predicate", element.Predicate);
            writer.WriteAttributeString("qName", element.QName);
            writer.WriteAttributeString("type", element.Type);

            SerializeOutputLinks(element, writer);

            foreach (SchemaNamespaceModel ns in element.Namespaces)
            {
                SerializeInputNamespace(ns, writer);
            }

            foreach (SchemaAttributeModel attribute in element.Attributes)
            {
                SerializeInputAttribute(attribute, writer);
            }

            foreach (SchemaElementModel child in element.Elements)
            {
                SerializeInputElement(child, writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the same shape as SerializeOutputNamespace: an empty comment and a fixed type of
        /// String.
        /// </summary>
        private static void SerializeInputNamespace(SchemaNamespaceModel ns, XmlWriter writer)
        {
            writer.WriteStartElement("namespaceDeclaration");
            writer.WriteAttributeString("URI", ns.Uri);
            writer.WriteAttributeString("comment", "");
            writer.WriteAttributeString("qName", ns.QName);
            writer.WriteAttributeString("type", "String");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Shared by input elements, input attributes and logic nodes, all passed as InputSource. A
        /// source with no links writes nothing, so no empty outputLinks element appears.
        /// </summary>
        private void SerializeOutputLinks(InputSource inputSource, XmlWriter writer)
        {
            if (inputSource.OutputLinkCount == 0)
            {
                return;
            }

            writer.WriteStartElement("outputLinks");
            foreach (LinkModel link in inputSource.OutputLinks)
            {
                writer.WriteStartElement("link");
                writer.WriteAttributeString("id", link.OutputTarget.ID);
                // The index attribute is written only when the target has more than one incoming
                // link, for example ConnectorIndex for a target fed by two sources; a target with
                // a single incoming link gets no index.
                if (link.OutputTarget.InputLinkCount > 1)
                {
                    writer.WriteAttributeString("index", link.ConnectorIndex.ToString());
                }
                writer.WriteAttributeString("layer", link.LayerName);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// An input attribute may carry its own outputLinks child, unlike an output attribute.
        /// </summary>
        private void SerializeInputAttribute(SchemaAttributeModel attribute, XmlWriter writer)
        {
            writer.WriteStartElement("attribute");
            writer.WriteAttributeString("comment", attribute.Comment);
            writer.WriteAttributeString("id", ((DataModel) attribute).ID);
            writer.WriteAttributeString("qName", attribute.QName);
            writer.WriteAttributeString("type", attribute.Type);

            SerializeOutputLinks(attribute, writer);
            writer.WriteEndElement();
        }


        /// <summary>
        /// Mirrors SerializeInputElement, but puts id first among the attributes and writes no
        /// outputLinks, since output nodes are only link targets here.
        /// </summary>
        private void SerializeOutputElement(SchemaElementModel element, XmlWriter writer)
        {
            writer.WriteStartElement("element");
            writer.WriteAttributeString("id", ((DataModel) element).ID);
            writer.WriteAttributeString("comment", element.Comment);
            writer.WriteAttributeString("expanded", element.Expanded ? "true" : "false");
            writer.WriteAttributeString("predicate", element.Predicate);
            writer.WriteAttributeString("qName", element.QName);
            writer.WriteAttributeString("type", element.Type);

            foreach (SchemaNamespaceModel ns in element.Namespaces)
            {
                SerializeOutputNamespace(ns, writer);
            }

            foreach (SchemaAttributeModel attribute in element.Attributes)
            {
                SerializeOutputAttribute(attribute, writer);
            }

            foreach (SchemaElementModel child in element.Elements)
            {
                SerializeOutputElement(child, writer);
            }

            writer.WriteEndElement();
        }

        private static void SerializeOutputNamespace(SchemaNamespaceModel ns, XmlWriter writer)
        {
            writer.WriteStartElement("namespaceDeclaration");
            writer.WriteAttributeString("URI", ns.Uri);
            writer.WriteAttributeString("comment", "");
            writer.WriteAttributeString("qName", ns.QName);
            writer.WriteAttributeString("type", "String");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a leaf element with no children.
        /// </summary>
        private void SerializeOutputAttribute(SchemaAttributeModel attribute, XmlWriter writer)
        {
            writer.WriteStartElement("attribute");
            writer.WriteAttributeString("id", ((DataModel) attribute).ID);
            writer.WriteAttributeString("comment", attribute.Comment);
            writer.WriteAttributeString("qName", attribute.QName);
            writer.WriteAttributeString("type", attribute.Type);
            writer.WriteEndElement();
        }

        /// <summary>
        /// X and Y are cast to int, which truncates toward zero: 12.7 becomes 12 and -3.5 becomes
        /// -3. The same truncated values are written both as attributes and as the x and y fields.
        /// layerName is omitted when it is null or empty.
        /// </summary>
        private void SerializeLogicModel(LogicModel logicModel, XmlWriter writer)
        {
            writer.WriteStartElement("logic");
            writer.WriteAttributeString("class", logicModel.ClassName);
            writer.WriteAttributeString("comment", logicModel.Comment);
            writer.WriteAttributeString("id", logicModel.ID);
            writer.WriteAttributeString("type", logicModel.Type);
            writer.WriteAttributeString("x", ((int) logicModel.X).ToString());
            writer.WriteAttributeString("y", ((int) logicModel.Y).ToString());

            if (!string.IsNullOrEmpty(logicModel.LayerName))
            {
                writer.WriteAttributeString("layerName", logicModel.LayerName);
            }

            // The fields block always starts with the four fixed fields type, comment, x and y.
            // These are followed by the simple properties and then the table properties, each
            // group in the order Properties yields them.
            writer.WriteStartElement("fields");
            writer.WriteStartElement("field");
            writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.IntField");
            writer.WriteAttributeString("name", "type");
            writer.WriteAttributeString("value", "9");
            writer.WriteEndElement();

            writer.WriteStartElement("field");
            writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.StringField");
            writer.WriteAttributeString("name", "comment");
            writer.WriteAttributeString("value", logicModel.Comment);
            writer.WriteEndElement();

            writer.WriteStartElement("field");
            writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.IntField");
            writer.WriteAttributeString("name", "x");
            writer.WriteAttributeString("value", ((int) logicModel.X).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("field");
            writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.IntField");
            writer.WriteAttributeString("name", "y");
            writer.WriteAttributeString("value", ((int) logicModel.Y).ToString());
            writer.WriteEndElement();

            // Each simple property's field class is looked up in FieldClassNames by the property
            // name.
            foreach (Property property in ArrayUtil.Filter(logicModel.Properties,
                delegate(Property prop) { return prop is SimpleProperty; }))
            {
                var simpleProperty = (SimpleProperty) property;
                writer.WriteStartElement("field");
                writer.WriteAttributeString("name", simpleProperty.Name);
                writer.WriteAttributeString("value", simpleProperty.Value);
                writer.WriteAttributeString("class", logicModel.FieldClassNames[simpleProperty.Name]);
                writer.WriteEndElement();
            }

            foreach (Property property in ArrayUtil.Filter(logicModel.Properties,
                delegate(Property prop) { return prop is TableProperty; }))
            {
                // For each column, the cells of every row are joined into one comma-separated
                // string, and all cells are also joined row by row into one combined string. With
                // columns A and B and rows [x, y] and [z, null], A becomes "x,z", B becomes "y,"
                // and the combined value becomes "x,y,z,".
                var table = (TableProperty) property;
                string[] columnNames = table.ColumnNames;
                var columnBuffers = new StringBuilder[columnNames.Length];
                StringBuilder joinedBuffer = null;
                foreach (string[] values in table.Values)
                {
                    // Each row must have at least as many entries as there are column names, since
                    // values[i] is indexed by column position.
                    for (int i = 0; i < columnNames.Length; i++)
                    {
                        if (columnBuffers[i] == null)
                        {
                            columnBuffers[i] = new StringBuilder();
                        }
                        else
                        {
                            columnBuffers[i].Append(",");
                        }
                        if (joinedBuffer == null)
                        {
                            joinedBuffer = new StringBuilder();
                        }
                        else
                        {
                            joinedBuffer.Append(",");
                        }

                        // A null cell still received its separator above, which keeps later cells
                        // at their correct positions; only the value text is skipped.
                        if (values[i] != null)
                        {
                            string escapedValue = EscapeStringArrayFieldValue(values[i]);
                            columnBuffers[i].Append(escapedValue);
                            joinedBuffer.Append(escapedValue);
                        }
                    }
                }
                // A column's buffer stays null when the table has no rows, and its field is then
                // written without a value attribute.
                for (int colIndex = 0; colIndex < columnNames.Length; colIndex++)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.StringArrayField");
                    writer.WriteAttributeString("name", columnNames[colIndex]);
                    if (columnBuffers[colIndex] != null)
                    {
                        writer.WriteAttributeString("value", columnBuffers[colIndex].ToString());
                    }
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("field");
                writer.WriteAttributeString("class", "com.sollador.ds.client.common.model.field.StringField");
                writer.WriteAttributeString("name", table.Name);
                // The combined field takes the table's own name and is written as an empty string
                // when no cell was visited.
                writer.WriteAttributeString("value", (joinedBuffer == null) ? "" : joinedBuffer.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Links are written after the fields block, as the last child of the logic element.
            SerializeOutputLinks(logicModel, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Backslashes are doubled before commas are escaped, so the backslash added for each comma
        /// is not doubled again. For example, a,b\c becomes a\,b\\c.
        /// </summary>
        private static string EscapeStringArrayFieldValue(string value)
        {
            string text = value.Replace("\\", "\\\\");
            return text.Replace(",", "\\,");
        }

        private void SerializeLayers(ContainerModel<LayerModel> container, XmlWriter writer)
        {
            // With no layers, no layers element is written, and so no logic nodes are written
            // either.
            if (container.ChildCount > 0)
            {
                writer.WriteStartElement("layers");

                foreach (LayerModel layer in container)
                {
                    writer.WriteStartElement("layer");
                    writer.WriteAttributeString("name", layer.Name);
                    // Because && binds tighter than ||, a logic belongs to this layer when its
                    // LayerName equals the layer's name, or when the layer is a default-named
                    // single layer and the logic's LayerName is empty. A logic whose layer name
                    // matches no layer is never written.
                    foreach (LogicModel logic in ArrayUtil.Filter(mappingDocumentModel.Logics.Children,
                        logic => layer.IsDefaultNameSingleLayer && logic.LayerName == "" || logic.LayerName == layer.Name))
                    {
                        SerializeLogicModel(logic, writer);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }
    }
}
