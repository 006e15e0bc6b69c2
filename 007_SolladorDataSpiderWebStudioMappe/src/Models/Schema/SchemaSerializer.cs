/*
 * Writes a SchemaElementModel tree back out as indented UTF-8 XML text. SerializeElement recurses
 * depth-first over a shared namespace list. It adds an element's namespace declarations before
 * writing the element and its descendants, and removes them afterwards. The list therefore holds
 * only the declarations of the current element and its ancestors. Element and attribute prefixes
 * are resolved against that list. Every element also gets DS-namespace predicate and type
 * attributes, plus comment when one is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public static class SchemaSerializer
	{
		public static string Serialize(SchemaElementModel elementRoot)
		{
			var ms = new MemoryStream();
			var settings = new XmlWriterSettings
			               	{
			               		Encoding = Encoding.UTF8,
			               		Indent = true
			               	};
			// UTF8Encoding(false) writes no byte-order mark, so the decoded string starts directly
			// with the XML. ms is read only after the writer is disposed, which flushes its
			// output.
			using (var writer = XmlWriter.Create(new StreamWriter(ms, new UTF8Encoding(false)), settings))
			{
				SerializeElement(elementRoot, writer, new List<SchemaNamespaceModel>());
			}

			var encodedString = ms.ToArray();
			return Encoding.UTF8.GetString(encodedString, 0, encodedString.Length);
		}

		public static void SerializeElement(SchemaElementModel element, XmlWriter writer, List<SchemaNamespaceModel> namespaceModels)
		{
			foreach (SchemaNamespaceModel ns in element.Namespaces)
			{
				namespaceModels.Add(ns);
			}

			string prefix = "";
			string localName = element.QName;
			// "a:item" gives prefix "a" and local name "item". Because the check is index > 0, a
			// name with a leading colon is kept whole.
			int index = element.QName.IndexOf(':');
			if (index > 0)
			{
				prefix = element.QName.Substring(0, index);
				localName = element.QName.Substring(index + 1);
			}
			// The element's own prefix is looked up among all declarations in scope, the
			// innermost declaration winning. An unresolved prefix falls back to the bare local name.
			SchemaNamespaceModel nsModel = namespaceModels.LastOrDefault(ns => ns.Prefix == prefix);
			
			if (nsModel == null)
				writer.WriteStartElement(localName);
			else
				writer.WriteStartElement(prefix, localName, nsModel.Uri);

			// Only prefixed declarations are written as attributes here. A default declaration
			// takes effect only when an unprefixed element resolves to it above.
			foreach (var ns in element.Namespaces)
			{
				if (ns.Prefix != "")
					writer.WriteAttributeString(Constant.XmlnsAttribute, ns.Prefix, null, ns.Uri);
			}
			foreach (SchemaAttributeModel attr in element.Attributes)
			{
				SerializeAttribute(attr, writer, namespaceModels);
			}
			if (!string.IsNullOrEmpty(element.Comment))
				writer.WriteAttributeString(Constant.DSNamePrefix, "comment", Constant.DSNamespaceURI, element.Comment);
			// Predicate and type are written on every element, whether or not they are set.
			writer.WriteAttributeString(Constant.DSNamePrefix, "predicate", Constant.DSNamespaceURI, element.Predicate);
			writer.WriteAttributeString(Constant.DSNamePrefix, "type", Constant.DSNamespaceURI, element.Type);
			foreach (SchemaElementModel e in element.Elements)
			{
				SerializeElement(e, writer, namespaceModels);
			}

			writer.WriteEndElement();

			// Removing the declarations after the end tag keeps them out of scope for later
			// siblings.
			foreach (SchemaNamespaceModel ns in element.Namespaces)
			{
				namespaceModels.Remove(ns);
			}
		}

		/// <summary>
		/// Attributes carry only names, so their values are written empty. Unlike elements, lookup
		/// takes the outermost matching declaration. Unprefixed or unresolved names are written by
		/// their local name alone.
		/// </summary>
		public static void SerializeAttribute(SchemaAttributeModel attr, XmlWriter writer, List<SchemaNamespaceModel> namespaceModels)
		{
			string prefix = "";
			string localName = attr.QName;
			int index = attr.QName.IndexOf(':');
			if (index > 0)
			{
				prefix = attr.QName.Substring(0, index);
				localName = attr.QName.Substring(index + 1);
			}

			SchemaNamespaceModel ns = namespaceModels.FirstOrDefault(ns1 => ns1.Prefix == prefix);
			if (ns == null || prefix == "")
				writer.WriteAttributeString(localName, "");
			else
				writer.WriteAttributeString(prefix, localName, ns.Uri, "");
		}
	}
}
