/*
 * Converts a GlobalResourceConfig to and from an XML memento. Serialize writes module and resource
 * names, one property element per PropertyField of each stored property, then the five pool
 * settings as their own elements, all as CDATA text. Deserialize reads the names and any pool
 * elements present, then groups property elements by key and rebuilds simple, table or tree
 * properties from each group according to its type field. The constant tag, attribute and value
 * names serve both directions, so changing one changes the format on both sides.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource {
    public class GlobalResourceConfigSerializer {
        #region tag
        private const string TagNameMemento = "memento";
        private const string TagNameModuleName = "moduleName";
        private const string TagNameResourceName = "resourceName";
        private const string TagNameResourceProperties = "resourceProperties";
        private const string TagNameProperty = "property";
        private const string TagNamePoolDisabled = "poolDisabled";
        private const string TagNameInitialCapacity = "initialCapacity";
        private const string TagNameMaxCapacity = "maxCapacity";
        private const string TagNameLifetime = "lifetime";
        private const string TagNameTimeout = "timeout";
        #endregion
        #region attribute
        private const string AttributeNameChildren = "children";
        private const string AttributeNameType = "type";
        private const string AttributeNameKey = "key";
        #endregion
        #region attribute value
        /// <summary>
        /// Used both as the children attribute value and as the element name of each property
        /// entry, so the two stay equal.
        /// </summary>
        private const string ChildrenValueProperty = "property";
        private const string TypeValueAttributes = "attributes";
        private const string PropertyTypeSimple = "simple";
        private const string PropertyTypeTable = "table";
        private const string PropertyTypeTree = "tree";
        private const string PropertyKeyType = "type";
        private const string PropertyKeyValue = "value";
        #endregion

        /// <summary>
        /// Pool settings come from the typed fields rather than GetProperties, so the reserved pool
        /// names never appear among the property elements.
        /// </summary>
        public static string Serialize(GlobalResourceConfig config) {
            var stream = new MemoryStream();
            var settings = new XmlWriterSettings() {
                Encoding = Encoding.UTF8,
                Indent = true,
            };
            // The using block must close before the stream is read, because disposing the writer
            // flushes the buffered XML into the MemoryStream.
            using (var writer = XmlWriter.Create(
                new StreamWriter(stream, Encoding.UTF8), settings)) {

                writer.WriteStartDocument();
                writer.WriteStartElement(TagNameMemento);

                writer.WriteStartElement(TagNameModuleName);
                writer.WriteCData(config.ModuleName);
                writer.WriteEndElement();

                writer.WriteStartElement(TagNameResourceName);
                writer.WriteCData(config.ResourceName);
                writer.WriteEndElement();

                #region ResourceProperties
                writer.WriteStartElement(TagNameResourceProperties);
                writer.WriteAttributeString(AttributeNameChildren, ChildrenValueProperty);
                writer.WriteAttributeString(AttributeNameType, TypeValueAttributes);
                // Each field is written flat under its own key; Deserialize recovers the grouping
                // into properties from the field keys.
                foreach (var property in config.Properties) {
                    foreach (PropertyField field in property.GetFields()) {
                        writer.WriteStartElement(ChildrenValueProperty);
                        writer.WriteAttributeString(AttributeNameKey, field.Name);
                        writer.WriteCData(field.TypedValue);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                #endregion

                writer.WriteStartElement(TagNamePoolDisabled);
                // bool.ToString writes "True" or "False", which bool.Parse reads back in
                // Deserialize.
                writer.WriteCData(config.PoolDisabled.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement(TagNameInitialCapacity);
                writer.WriteCData(config.InitialCapacity.ToString());
                writer.WriteEndElement();
                
                writer.WriteStartElement(TagNameMaxCapacity);
                writer.WriteCData(config.MaxCapacity.ToString());
                writer.WriteEndElement();
                
                writer.WriteStartElement(TagNameLifetime);
                writer.WriteCData(config.Lifetime.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement(TagNameTimeout);
                writer.WriteCData(config.Timeout.ToString());
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            var buffer = stream.ToArray();
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Fills an existing config rather than creating one. moduleName and resourceName must
        /// exist, or reading Value on the missing element throws NullReferenceException; the pool
        /// elements are optional and a missing one keeps the config's current value. Properties are
        /// added without clearing, so one whose name is already stored makes AddProperty throw.
        /// </summary>
        public static void Deserialize(GlobalResourceConfig config, string xml) {
            using (var textReader = new StringReader(xml)) {
                var document = XDocument.Load(textReader);
                var root = document.Root;

                config.ModuleName = root.Element(TagNameModuleName).Value;
                config.ResourceName = root.Element(TagNameResourceName).Value;
                if (root.Element(TagNamePoolDisabled) != null) config.PoolDisabled = bool.Parse(root.Element(TagNamePoolDisabled).Value);
                if (root.Element(TagNameInitialCapacity) != null) config.InitialCapacity = int.Parse(root.Element(TagNameInitialCapacity).Value);
                if (root.Element(TagNameMaxCapacity) != null) config.MaxCapacity = int.Parse(root.Element(TagNameMaxCapacity).Value);
                if (root.Element(TagNameLifetime) != null) config.Lifetime = long.Parse(root.Element(TagNameLifetime).Value);
                if (root.Element(TagNameTimeout) != null) config.Timeout = long.Parse(root.Element(TagNameTimeout).Value);

                var resourceProperties = root.Element(TagNameResourceProperties);
                if (resourceProperties != null) {
                    // Maps each property key to its fields by attribute name; two elements with
                    // the same key and attribute make the inner Add throw ArgumentException.
                    var table = new Dictionary<string, Dictionary<string, PropertyField>>();
                    foreach (var element in resourceProperties.Elements(ChildrenValueProperty)) {
                        var field = new PropertyField(element.Attribute(AttributeNameKey).Value, element.Value);
                        if (!table.ContainsKey(field.KeyName)) table.Add(field.KeyName, new Dictionary<string, PropertyField>());
                        table[field.KeyName].Add(field.AttributeName, field);
                    }

                    // Every group must contain a "type" field or the lookup throws
                    // KeyNotFoundException; its value chooses how the property is rebuilt.
                    foreach (string key in table.Keys) {
                        var fieldSet = table[key];
                        switch (fieldSet[PropertyKeyType].TypedValue) {
                            case PropertyTypeSimple:
                                // A simple property is built from only the type and value fields,
                                // so any other field in the group is dropped.
                                config.AddProperty(new SimpleProperty(fieldSet[PropertyKeyType], fieldSet[PropertyKeyValue]));
                                break;
                            case PropertyTypeTable:
                                config.AddProperty(PropertyUtil.CreateProperty(fieldSet));
                                break;
                            case PropertyTypeTree:
                                // A tree receives every field of the group, the type field
                                // included, to build its nodes.
                                config.AddProperty(new TreeProperty(fieldSet[PropertyKeyType],
                                    TreeProperty.CreateNodesFromPropertyFields(fieldSet.Values.ToArray())));
                                break;
                            default:
                                // Any other type stops deserialization, with properties from
                                // earlier groups already added to the config.
                                throw new NotImplementedException(string.Format("property type={0}",
                                    fieldSet[PropertyKeyType].TypedValue));
                        }
                    }
                }
            }
        }
    }
}
