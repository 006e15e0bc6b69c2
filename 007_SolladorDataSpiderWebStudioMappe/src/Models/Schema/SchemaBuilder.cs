/*
 * Serializes a schema element tree into an XSD string. Build opens an xsd:schema root that also
 * declares the ds prefix. BuildElement then writes each element recursively as xsd:element with
 * its name and XSD type, its optional ds:comment and ds:predicate, and its namespace declarations.
 * Only an element with child elements or attributes gets a complexType, holding its child elements
 * in a sequence followed by its attributes.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// スキーマを作成するクラスです。
    /// </summary>
    public class SchemaBuilder
    {
        /// <summary>
        /// XSD Schemaを構築します。
        /// </summary>
        /// <param name="elementRoot">親要素。</param>
        /// <returns>XSD Schema。</returns>
        public static string Build(SchemaElementModel elementRoot)
        {
            // The bytes are collected in memory and read back with ToArray after the writer's
            // using block ends.
            var o = new MemoryStream();
            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            // NOTE: MemoryStreamとXmlWriterの両方がDisposeされると、XmlWriterに引数で渡したMemoryStreamに影響してしまうためStreamWriterを使う。
            var sw = new StreamWriter(o, new UTF8Encoding(false));
            using (XmlWriter writer = XmlWriter.Create(sw, settings))
            {
                writer.WriteStartElement("xsd", "schema", "http://www.w3.org/2001/XMLSchema");
                writer.WriteAttributeString("xmlns", "ds", null, "http://www.sollador.com/DataSpider2.0/Adapter");
                BuildElement(elementRoot, writer);
                writer.WriteEndElement();
            }
            // The StreamWriter was created with UTF8Encoding(false), so no byte order mark was
            // written and the buffer decodes straight to the XML text.
            var data = o.ToArray();

            // XDocument.LoadがByte Order Markを解釈できない模様
            return Encoding.UTF8.GetString(data, 0, data.Length);
        }

        private static void BuildElement(SchemaElementModel element, XmlWriter writer)
        {
            writer.WriteStartElement("xsd", "element", "http://www.w3.org/2001/XMLSchema");
            // The element's qualified name becomes the name attribute, and its model type is
            // mapped to an XSD type string.
            writer.WriteAttributeString("name", element.QName);
            writer.WriteAttributeString("type", XmlSchemaDataTypeUtil.ToXsdTypeString(element.Type));
            // 属性がなくても定義できるようにする(enumのときなどは、なくていい)。
            if (element.Comment.Length > 0) writer.WriteAttributeString("ds", "comment", "http://www.sollador.com/DataSpider2.0/Adapter", element.Comment);
            if (element.Predicate.Length > 0) writer.WriteAttributeString("ds", "predicate", "http://www.sollador.com/DataSpider2.0/Adapter", element.Predicate);

            // 名前空間設定（ dsの接頭詞は venderで固定 ）
            foreach (var ns in element.Namespaces)
            {
                // A prefixed declaration is written as an xmlns-prefixed attribute carrying only
                // the prefix, so xmlns:ab becomes prefix ab. A declaration without a colon uses
                // its QName directly as the attribute name.
                if (ns.QName.Contains(":"))
                {
                    writer.WriteAttributeString("xmlns", CutOutLocalName(ns), null, ns.Uri);
                }
                else
                {
                    writer.WriteAttributeString(ns.QName, ns.Uri);
                }
            }

            // A leaf element with no children and no attributes is written as a single xsd:element
            // carrying only its type.
            if ((element.Elements.ChildCount > 0) || (element.Attributes.ChildCount > 0))
            {
                writer.WriteStartElement("xsd", "complexType", "http://www.w3.org/2001/XMLSchema");

                writer.WriteStartElement("xsd", "sequence", "http://www.w3.org/2001/XMLSchema");

                foreach (var child in element.Elements)
                {
                    BuildElement(child, writer);
                }
                writer.WriteEndElement();

                // Attributes are written after the sequence but inside complexType, which is the
                // order XSD requires.
                foreach (var attr in element.Attributes.Children)
                {
                    writer.WriteStartElement("xsd", "attribute", "http://www.w3.org/2001/XMLSchema");
                    writer.WriteAttributeString("name", attr.Name);
                    writer.WriteAttributeString("type", XmlSchemaDataTypeUtil.ToXsdTypeString(attr.Type));
                    if (attr.Comment.Length > 0) writer.WriteAttributeString("ds", "comment", "http://www.sollador.com/DataSpider2.0/Adapter", attr.Comment);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// QName must start with the xmlns: prefix; for example, xmlns:ab gives ab.
        /// </summary>
        private static string CutOutLocalName(SchemaNamespaceModel ns)
        {
            // "xmlns:"の長さは"6"
            return ns.QName.Substring(6);
        }
    }
}
