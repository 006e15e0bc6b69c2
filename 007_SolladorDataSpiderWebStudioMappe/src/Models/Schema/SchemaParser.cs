/*
 * Builds a SchemaElementModel tree from schema text. Parse uses CanParse to decide whether the
 * text is an XSD document; any other XML is handed to XMLParser as a plain sample. For XSD input,
 * the root's first xsd:element becomes the root node. ParseElement and ParseSequence then recurse
 * through inline complexType, sequence and element declarations, and ParseAttribute adds
 * attributes. CreateElementModel copies the name, type, comment, predicate and extra namespace
 * declarations onto each new node through the factory.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Schema;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public static class SchemaParser
	{
		/// <summary>
		/// Malformed text, or any other exception from parsing or checking, yields false instead of
		/// propagating.
		/// </summary>
		public static bool CanParseInput(string schema)
		{
			try
			{
				var document = XDocument.Parse(schema);
				return CanParse(document);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The root must both declare the prefix "xsd" bound to the XML Schema URI and itself be in
		/// that namespace. A schema that uses "xs:" as its prefix returns false.
		/// </summary>
		public static bool CanParse(XDocument schema)
		{
			XNamespace ns = schema.Root.GetNamespaceOfPrefix("xsd");
			return ns != null
				&& "http://www.w3.org/2001/XMLSchema" == ns.NamespaceName
				&& schema.Root.Name.NamespaceName == ns.NamespaceName;
		}

		public static SchemaElementModel Parse(string schema, SchemaNodeModelFactory factory)
		{
			// Null or empty text yields null. Malformed text throws from XDocument.Parse.
			if (string.IsNullOrEmpty(schema))
				return null;

			var document = XDocument.Parse(schema);
			if (!CanParse(document))
			{
				return XMLParser.Parse(document, factory);
			}

			// Only the first top-level element declaration is used. If there is none, schemaTag is
			// null and the next call fails.
			XElement schemaTag = document.Root.Element(XName.Get("element", "http://www.w3.org/2001/XMLSchema"));
			SchemaElementModel elementRoot = CreateElementModel(schemaTag, factory);

			ParseElement(schemaTag, elementRoot, factory);

			return elementRoot;
		}

		/// <summary>
		/// An element with no inline complexType is treated as a leaf. Only direct sequence
		/// children and direct attribute declarations are read.
		/// </summary>
		private static void ParseElement(XElement element, SchemaElementModel node, SchemaNodeModelFactory factory)
		{
			// extract child nodes (element, attribute)
			XElement complexType = element.Element(XName.Get("complexType", "http://www.w3.org/2001/XMLSchema"));
			if (complexType == null)
				return;
			XElement sequence = complexType.Element(XName.Get("sequence", "http://www.w3.org/2001/XMLSchema"));
			if (sequence != null)
				ParseSequence(sequence, node, factory);

			foreach (XElement attribute in complexType.Elements(XName.Get("attribute", "http://www.w3.org/2001/XMLSchema")))
			{
				ParseAttribute(attribute, node, factory);
			}

		}

		private static void ParseSequence(XElement sequence, SchemaElementModel node, SchemaNodeModelFactory factory)
		{
			// For output schemas, maps each qualified name to the most recent sibling seen with
			// that name, so repeated siblings can be numbered.
			var elementSet = new Dictionary<string, SchemaElementModel>();

			foreach (XElement element in sequence.Elements(XName.Get("element", "http://www.w3.org/2001/XMLSchema")))
			{
				SchemaElementModel child = CreateElementModel(element, factory);

				bool isOutputSchema = factory.InputOutput == MappingIOModel.InputOutput.Output;

				// ** A Declared element model's name is existed.
				if (isOutputSchema)
				{
					// Three unpredicated sibling "item" elements: the first is stored; at the
					// second, the first's predicate becomes "1" and the second gets "2" and
					// replaces it; the third gets "3". A non-numeric stored predicate is reported
					// as InvalidOperationException.
					if (elementSet.ContainsKey(child.QName))
					{
						try
						{
							if (string.IsNullOrEmpty(elementSet[child.QName].Predicate))
								elementSet[child.QName].Predicate = "1";

							int nMatch = int.Parse(elementSet[child.QName].Predicate);
							child.Predicate = (++nMatch).ToString();
							elementSet[child.QName] = child;
						}
						catch (FormatException)
						{
							throw new InvalidOperationException();
						}
					}
					else
					{
						// A first occurrence that already carries a predicate is not tracked, so
						// numbering starts at the next unpredicated sibling with that name.
						if (string.IsNullOrEmpty(child.Predicate))
							elementSet.Add(child.QName, child);
					}
				}

				node.Elements.Add(child);
				// Each child is added before its own children are parsed, so node order follows
				// document order.
				ParseElement(element, child, factory);
			}
		}

		private static void ParseAttribute(XElement attribute, SchemaElementModel node, SchemaNodeModelFactory factory)
		{
			XAttribute name = attribute.Attribute("name");
			Assert.NotNull(name, "name attribute");
			SchemaAttributeModel attModel = factory.CreateSchemaAttributeModel(name.Value);

			XAttribute type = attribute.Attribute("type");
			// An XSD type such as "xsd:int" becomes "int". A type missing from the
			// XmlSchemaDataTypeUtil table throws ArgumentException.
			if (type != null)
				attModel.Type = XmlSchemaDataTypeUtil.ToDsTypeString(XmlSchemaDataTypeUtil.Parse(type.Value));

			XAttribute comment = attribute.Attribute(XName.Get("comment", Constant.DSNamespaceURI));
			if (comment != null)
				attModel.Comment = comment.Value;

			node.Attributes.Add(attModel);
		}

		private static SchemaElementModel CreateElementModel(XElement element, SchemaNodeModelFactory factory)
		{
			SchemaElementModel child = null;

			XAttribute name = element.Attribute("name");
			Assert.NotNull(name, "name attribute");
			child = factory.CreateSchemaElementModel(name.Value);

			XAttribute comment = element.Attribute(XName.Get("comment", Constant.DSNamespaceURI));
			if (comment != null)
				child.Comment = comment.Value;
			
			XAttribute type = element.Attribute("type");
			if (type != null)
				child.Type = XmlSchemaDataTypeUtil.ToDsTypeString(XmlSchemaDataTypeUtil.Parse(type.Value));

			XAttribute predicate = element.Attribute(XName.Get("predicate", Constant.DSNamespaceURI));
			if (predicate != null)
				child.Predicate = predicate.Value;

			// The declaration's local name is passed as the prefix: "xmlns:a" gives "a", which
			// SchemaNamespaceModel turns back into "xmlns:a". XSD and DS declarations are skipped.
			foreach (XAttribute attr in element.Attributes())
			{
				// namespace declaration
				if (attr.IsNamespaceDeclaration && (attr.Value != Constant.XSDNamespaceURI && attr.Value != Constant.DSNamespaceURI))
				{
					child.Namespaces.Add(new SchemaNamespaceModel(attr.Value, attr.Name.LocalName));
				}
			}

			return child;
		}
	}
}
