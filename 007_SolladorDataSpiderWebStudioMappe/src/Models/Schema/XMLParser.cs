/*
 * Builds a SchemaElementModel tree from a plain XML sample, mirroring its elements and attribute
 * names. Each name is rebuilt as prefix:local from the prefix in scope. DS-namespace attributes
 * supply predicate, type and comment instead of becoming attributes. Other namespace declarations
 * become SchemaNamespaceModel entries, and children are parsed recursively in document order.
 */
using System.Xml.Linq;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public static class XMLParser
	{
		public static SchemaElementModel Parse(string schema, SchemaNodeModelFactory factory)
		{
			var document = XDocument.Parse(schema);
			return Parse(document, factory);
		}

		public static SchemaElementModel Parse(XDocument document, SchemaNodeModelFactory factory)
		{
			SchemaElementModel elementRoot = ParseElement(document.Root, factory);

			return elementRoot;
		}

		private static SchemaElementModel ParseElement(XElement element, SchemaNodeModelFactory factory)
		{
			string qname = element.Name.LocalName;

			// When no prefix is found for the element's namespace, the bare local name is used.
			string prefix = element.GetPrefixOfNamespace(element.Name.Namespace);
			if (!string.IsNullOrEmpty(prefix))
			{
				qname = prefix + ":" + qname;
			}
			SchemaElementModel child = factory.CreateSchemaElementModel(qname);

			// type extension
			XAttribute predicate = element.Attribute(XName.Get("predicate", Constant.DSNamespaceURI));
			if (predicate != null)
				child.Predicate = predicate.Value;

			// The type is taken verbatim here, whereas SchemaParser converts XSD type names.
			XAttribute type = element.Attribute(XName.Get("type", Constant.DSNamespaceURI));
			if (type != null)
				child.Type = type.Value;

			XAttribute comment = element.Attribute(XName.Get("comment", Constant.DSNamespaceURI));
			if (comment != null)
				child.Comment = comment.Value;

			foreach (XAttribute attr in element.Attributes())
			{
				// DS-namespace attributes were read above, so they are not copied as attributes.
				if (attr.Name.NamespaceName == Constant.DSNamespaceURI)
					continue;

				// namespace declaration
				if (attr.IsNamespaceDeclaration)
				{
					// The DS prefix declaration is recognised by its prefix name, not by its URI
					// as in SchemaParser.
					if (attr.Name.LocalName == (Constant.DSNamePrefix))
						continue;

					var ns = new SchemaNamespaceModel(attr.Value, attr.Name.LocalName);
					child.Namespaces.Add(ns);
				}
				else	// attribute
				{
					child.Attributes.Add(ParseAttribute(attr, factory));
				}
			}

			foreach (XElement e in element.Elements())
			{
				child.Elements.Add(ParseElement(e, factory));
			}

			return child;
		}

		private static SchemaAttributeModel ParseAttribute(XAttribute attribute, SchemaNodeModelFactory factory)
		{
			string qname = attribute.Name.LocalName;

			// The prefix is resolved on the parent element. Unprefixed attributes have no
			// namespace and keep only their local name. Attribute values are not kept.
			string prefix = attribute.Parent.GetPrefixOfNamespace(attribute.Name.Namespace);
			if (!string.IsNullOrEmpty(prefix))
			{
				qname = prefix + ":" + qname;
			}
			return factory.CreateSchemaAttributeModel(qname);
		}
	}
}
