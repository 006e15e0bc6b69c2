/*
 * Writes a mapping model as XML text: a mapping element holding the output schema tree, the linked
 * output variables, the input schema or inputs, and the layers. Every logic model is written in
 * full the first time a link reaches it and as a ref element carrying its ID every time after
 * that. A context object created for each call records which logics have been written, so section
 * order decides where each logic appears in full. The output tree and its virtual expressions come
 * first, and layers then list only the logics not yet written. Serialize returns the result as a
 * string, and SerializeCustomLogic writes a handler-based variant without schemas.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/// <summary>
	/// Holds no state of its own; all writing state lives in the context passed down through the
	/// private static methods.
	/// </summary>
	public class MappingDocumentSerializer
	{
		/// <summary>
		/// Created once per SerializeMapping or SerializeCustomLogic call, so logic registrations
		/// never carry over between documents.
		/// </summary>
		private class MappingDocumentSerializeContext
		{
			private readonly MappingDocumentModel mappingDocument;

			/// <summary>
			/// Keyed by logic ID, so two logic objects with the same ID count as one;
			/// Dictionary.Add throws ArgumentException when the same ID is registered twice.
			/// </summary>
			private readonly Dictionary<string, LogicModel> logicModelTable = new Dictionary<string, LogicModel>();

			public LogicModel[] UnlinkedLogics
			{
				get
				{
					// Recomputed on every read, so the result shrinks as SerializeLogicModel
					// registers more logics during writing.
					return ArrayUtil.Filter<LogicModel>(this.mappingDocument.Logics.Children, (LogicModel logic) => !this.IsExistLogicModel(logic));
				}
			}

			public MappingDocumentModel MappingDocument
			{
				get
				{
					return this.mappingDocument;
				}
			}

			public MappingDocumentSerializeContext(MappingDocumentModel mappingDocument)
			{
				this.mappingDocument = mappingDocument;
			}

			public void RegisterLogicModel(LogicModel logic)
			{
				this.logicModelTable.Add(logic.ID, logic);
			}

			public bool IsExistLogicModel(LogicModel logic)
			{
				return this.logicModelTable.ContainsKey(logic.ID);
			}
		}

		public static string Serialize(MappingDocumentModel mappingDocumentModel)
		{
			// The writer is disposed in the finally block so buffered text is flushed into the
			// stream before ToArray reads it; MemoryStream.ToArray still works after the stream is
			// closed.
			MemoryStream memoryStream = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Encoding = new UTF8Encoding(false),
				Indent = false
			};
			// Both the settings and the StreamWriter use UTF-8 without a byte-order mark, so the
			// bytes decoded below begin with the XML declaration and not with a BOM character.
			XmlWriter xmlWriter = XmlWriter.Create(new StreamWriter(memoryStream, new UTF8Encoding(false)), settings);
			try
			{
				xmlWriter.WriteStartDocument();
				MappingDocumentSerializer.SerializeMapping(mappingDocumentModel, xmlWriter);
				xmlWriter.WriteEndDocument();
			}
			finally
			{
				if (xmlWriter != null)
				{
					((IDisposable)xmlWriter).Dispose();
				}
			}
			byte[] bytes = memoryStream.ToArray();
			return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}

		public static void SerializeMapping(MappingDocumentModel mappingDocumentModel, XmlWriter writer)
		{
			// Fresh context, so no logic counts as written yet and the first link that reaches
			// each logic writes it in full.
			MappingDocumentSerializer.MappingDocumentSerializeContext context = new MappingDocumentSerializer.MappingDocumentSerializeContext(mappingDocumentModel);
			writer.WriteStartElement("mapping");
			// The version attribute is the fixed text "2.3" whatever the model holds.
			writer.WriteAttributeString("type", MappingTypeUtil.Expression(mappingDocumentModel.MappingType));
			writer.WriteAttributeString("version", "2.3");
			if (mappingDocumentModel.SupportOutput)
			{
				// Written before output variables and layers, so logics reached from output schema
				// links appear in full here and later sections only refer to them.
				MappingDocumentSerializer.SerializeOutput(mappingDocumentModel.OutputSchema.RootElement, writer, context);
			}
			MappingDocumentSerializer.SerializeOutputVariables(mappingDocumentModel.Mapping.OutputScriptVariables.Children, writer, context);
			// Document mappings write one input schema tree, variable mappings write one entry per
			// input component, and any other mapping type writes no input section.
			if (mappingDocumentModel.MappingType == MappingType.Document)
			{
				MappingDocumentSerializer.SerializeInput(((DocumentMappingDocumentModel)mappingDocumentModel).InputSchema.RootElement, writer, context);
			}
			if (mappingDocumentModel.MappingType == MappingType.Variable)
			{
				MappingDocumentSerializer.SerializeInputForVariable((VariableMappingDocumentModel)mappingDocumentModel, writer, context);
			}
			// Layers come last so they only pick up logics no earlier section has written.
			MappingDocumentSerializer.SerializeLayers(mappingDocumentModel.Layers, writer, context);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Unlike SerializeMapping, the mapping element gets no type or version attribute, and
		/// handlers take the place of the schemas.
		/// </summary>
		public static void SerializeCustomLogic(CustomLogicMappingDocumentModel mappingDocumentModel, XmlWriter writer)
		{
			MappingDocumentSerializer.MappingDocumentSerializeContext context = new MappingDocumentSerializer.MappingDocumentSerializeContext(mappingDocumentModel);
			writer.WriteStartElement("mapping");
			MappingDocumentSerializer.SerializeOutputHandler(mappingDocumentModel, writer, context);
			MappingDocumentSerializer.SerializeInputHandler(mappingDocumentModel, writer, context);
			MappingDocumentSerializer.SerializeLayers(mappingDocumentModel.Layers, writer, context);
			writer.WriteEndElement();
		}

		private static void SerializeInputHandler(CustomLogicMappingDocumentModel mappingDocumentModel, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// With no input handlers the inputHandlers element is left out entirely, not written
			// empty.
			if (mappingDocumentModel.InputHandlers.ChildCount == 0)
			{
				return;
			}
			writer.WriteStartElement("inputHandlers");
			foreach (CustomLogicHandlerModel handler in mappingDocumentModel.InputHandlers)
			{
				writer.WriteStartElement("inputHandler");
				writer.WriteAttributeString("comment", handler.Comment);
				writer.WriteAttributeString("id", handler.ID);
				writer.WriteAttributeString("name", handler.Name);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void SerializeOutputHandler(CustomLogicMappingDocumentModel mappingDocumentModel, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// Only the first input link of the output handler is written; with no link the
			// outputHandler element is left out.
			if (mappingDocumentModel.OutputHandler.InputLinkCount == 0)
			{
				return;
			}
			writer.WriteStartElement("outputHandler");
			writer.WriteStartElement("links");
			LinkModel link = mappingDocumentModel.OutputHandler.GetInputLink(0);
			// Dispatch on the link source: a logic already written becomes a ref, a new logic is
			// written in full, variables and properties get their own elements, and any other
			// source becomes a ref by its ID.
			if (link.InputSource is LogicModel)
			{
				if (context.IsExistLogicModel((LogicModel)link.InputSource))
				{
					MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
				}
				else
				{
					MappingDocumentSerializer.SerializeLogicModel((LogicModel)link.InputSource, writer, context);
				}
			}
			else
			{
				if (link.InputSource is MappingVariableModel)
				{
					MappingDocumentSerializer.SerializeVariable((MappingVariableModel)link.InputSource, link.LayerName, writer);
				}
				else
				{
					if (link.InputSource is MappingPropertyModel)
					{
						MappingDocumentSerializer.SerializeMappingProperty((MappingPropertyModel)link.InputSource, link.LayerName, writer);
					}
					else
					{
						MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
					}
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void SerializeOutput(MappingIOModel outputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// A missing output root writes nothing, not even an empty output element.
			if (outputElement == null)
			{
				return;
			}
			writer.WriteStartElement("output");
			MappingDocumentSerializer.SerializeOutputElement((SchemaElementModel)outputElement, writer, context);
			writer.WriteEndElement();
		}

		private static void SerializeOutputVariables(MappingVariableModel[] variables, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// Only variables with at least one input link are kept; for example three variables of
			// which one is linked produce a single outputVariable, and none linked omits the
			// outputVariables element.
			List<MappingVariableModel> list = new List<MappingVariableModel>();
			for (int i = 0; i < variables.Length; i++)
			{
				MappingVariableModel mappingVariableModel = variables[i];
				if (mappingVariableModel.InputLinkCount > 0)
				{
					list.Add(mappingVariableModel);
				}
			}
			if (list.Count > 0)
			{
				writer.WriteStartElement("outputVariables");
				foreach (MappingVariableModel variable in list)
				{
					MappingDocumentSerializer.SerializeOutputVariable(variable, writer, context);
				}
				writer.WriteEndElement();
			}
		}

		private static void SerializeInput(MappingIOModel inputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			if (inputElement == null)
			{
				return;
			}
			writer.WriteStartElement("input");
			// schemaSynchronized is always written as "true".
			writer.WriteAttributeString("schemaSynchronized", "true");
			MappingDocumentSerializer.SerializeInputElement((SchemaElementModel)inputElement, writer, context);
			writer.WriteEndElement();
		}

		private static void SerializeInputForVariable(VariableMappingDocumentModel variableMappingDocument, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// The inputs element is written even when no component qualifies, so it can be empty.
			writer.WriteStartElement("inputs");
			foreach (ComponentModel component in variableMappingDocument.InputComponents)
			{
				// Script origin components contribute one argument per script variable whose value
				// type is XML; every other component contributes one adapter built from its
				// default XML output key.
				if (component.ComponentName == "ScriptOriginComponent")
				{
					foreach (VariableModel variable in from v in component.Script.Variables.Children
					where v.ValueType == IoType.Xml
					select v)
					{
						InputSchemaModel inputSchema = variableMappingDocument.GetInputSchema(component.ID, variable.Name);
						// Input schemas are skipped when nothing in their tree has an outgoing
						// link, so unused inputs never reach the XML.
						if (inputSchema != null && MappingDocumentSerializer.HasComponentElementOutput(inputSchema.RootElement))
						{
							MappingDocumentSerializer.SerializeArgument(variable, inputSchema.RootElement, writer, context);
						}
					}
				}
				else
				{
					InputSchemaModel inputSchema = variableMappingDocument.GetInputSchema(component.ID, component.DefaultXmlOutput.Key);
					if (inputSchema != null && MappingDocumentSerializer.HasComponentElementOutput(inputSchema.RootElement))
					{
						MappingDocumentSerializer.SerializeAdapter(component, inputSchema.RootElement, writer, context);
					}
				}
			}
			writer.WriteEndElement();
		}

		private static void SerializeAdapter(ComponentModel component, MappingIOModel inputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("adapter");
			writer.WriteAttributeString("adapterName", component.Name);
			writer.WriteAttributeString("documentPropertyName", component.DefaultXmlOutput.Key);
			writer.WriteAttributeString("schemaSynchronized", "true");
			MappingDocumentSerializer.SerializeInputElement((SchemaElementModel)inputElement, writer, context);
			writer.WriteEndElement();
		}

		private static void SerializeArgument(VariableModel variable, MappingIOModel inputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("argument");
			writer.WriteAttributeString("argumentName", variable.Name);
			writer.WriteAttributeString("schemaSynchronized", "true");
			MappingDocumentSerializer.SerializeInputElement((SchemaElementModel)inputElement, writer, context);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Depth-first test: the element itself, then each descendant element through recursion,
		/// then this element's own attributes; descendant attributes are covered by the recursive
		/// calls.
		/// </summary>
		private static bool HasComponentElementOutput(SchemaElementModel element)
		{
			if (element == null)
			{
				return false;
			}
			if (element.OutputLinkCount > 0)
			{
				return true;
			}
			foreach (SchemaElementModel child in element.Elements)
			{
				if (MappingDocumentSerializer.HasComponentElementOutput(child))
				{
					return true;
				}
			}
			foreach (SchemaAttributeModel attribute in element.Attributes)
			{
				if (attribute.OutputLinkCount > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Input elements carry an id attribute, which a ref element elsewhere can name when a link
		/// source is a schema node; children follow namespaces and attributes.
		/// </summary>
		private static void SerializeInputElement(SchemaElementModel element, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("element");
			writer.WriteAttributeString("comment", element.Comment);
			writer.WriteAttributeString("expanded", element.Expanded ? "true" : "false");
			writer.WriteAttributeString("id", element.ID);
			writer.WriteAttributeString("predicate", element.Predicate);
			writer.WriteAttributeString("qName", element.QName);
			writer.WriteAttributeString("type", element.Type);
			foreach (SchemaNamespaceModel ns in element.Namespaces)
			{
				MappingDocumentSerializer.SerializeInputNamespace(ns, writer, context);
			}
			foreach (SchemaAttributeModel attribute in element.Attributes)
			{
				MappingDocumentSerializer.SerializeInputAttribute(attribute, writer);
			}
			foreach (SchemaElementModel child in element.Elements)
			{
				MappingDocumentSerializer.SerializeInputElement(child, writer, context);
			}
			writer.WriteEndElement();
		}

		private static void SerializeInputNamespace(SchemaNamespaceModel ns, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("namespaceDeclaration");
			writer.WriteAttributeString("URI", ns.Uri);
			// Namespace declarations always get an empty comment and the fixed type "String".
			writer.WriteAttributeString("comment", "");
			writer.WriteAttributeString("qName", ns.QName);
			writer.WriteAttributeString("type", "String");
			writer.WriteEndElement();
		}

		private static void SerializeInputAttribute(SchemaAttributeModel attribute, XmlWriter writer)
		{
			writer.WriteStartElement("attribute");
			writer.WriteAttributeString("comment", attribute.Comment);
			writer.WriteAttributeString("id", attribute.ID);
			writer.WriteAttributeString("qName", attribute.QName);
			writer.WriteAttributeString("type", attribute.Type);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Output elements carry no id and put their links block before namespaces, attributes and
		/// children.
		/// </summary>
		private static void SerializeOutputElement(SchemaElementModel element, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("element");
			writer.WriteAttributeString("comment", element.Comment);
			writer.WriteAttributeString("expanded", element.Expanded ? "true" : "false");
			writer.WriteAttributeString("predicate", element.Predicate);
			writer.WriteAttributeString("qName", element.QName);
			writer.WriteAttributeString("type", element.Type);
			// When either link exists, links holds two slots in fixed order, loop then data, and a
			// missing slot is written as an empty null element; for example a data link alone
			// yields a null element followed by the data source.
			if (element.InputLoopLink != null || element.InputDataLink != null)
			{
				writer.WriteStartElement("links");
				LinkModel inputLoopLink = element.InputLoopLink;
				if (inputLoopLink != null)
				{
					// The loop source is cast to LogicModel and always written in full here, with
					// no check for an earlier registration.
					MappingDocumentSerializer.SerializeLogicModel((LogicModel)inputLoopLink.InputSource, writer, context);
				}
				else
				{
					writer.WriteElementString("null", "");
				}
				// Same dispatch on the source type as in SerializeOutputHandler.
				LinkModel link = element.InputDataLink;
				if (link != null)
				{
					if (link.InputSource is LogicModel)
					{
						if (context.IsExistLogicModel((LogicModel)link.InputSource))
						{
							MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
						}
						else
						{
							MappingDocumentSerializer.SerializeLogicModel((LogicModel)link.InputSource, writer, context);
						}
					}
					else
					{
						if (link.InputSource is MappingVariableModel)
						{
							MappingDocumentSerializer.SerializeVariable((MappingVariableModel)link.InputSource, link.LayerName, writer);
						}
						else
						{
							if (link.InputSource is MappingPropertyModel)
							{
								MappingDocumentSerializer.SerializeMappingProperty((MappingPropertyModel)link.InputSource, link.LayerName, writer);
							}
							else
							{
								MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
							}
						}
					}
				}
				else
				{
					writer.WriteElementString("null", "");
				}
				writer.WriteEndElement();
			}
			foreach (SchemaNamespaceModel ns in element.Namespaces)
			{
				MappingDocumentSerializer.SerializeOutputNamespace(ns, writer, context);
			}
			foreach (SchemaAttributeModel attribute in element.Attributes)
			{
				MappingDocumentSerializer.SerializeOutputAttribute(attribute, writer, context);
			}
			foreach (SchemaElementModel child in element.Elements)
			{
				MappingDocumentSerializer.SerializeOutputElement(child, writer, context);
			}
			// Virtual expressions are appended after the element's own children, inside the same
			// element.
			MappingDocumentSerializer.SerializeVirtualElement(element, writer, context);
			writer.WriteEndElement();
		}

		private static void SerializeVirtualElement(SchemaElementModel element, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// At the root of a document mapping the whole input schema is scanned for collection
			// logics, so their virtual entries land under the output root.
			if (element.IsRootElement && context.MappingDocument.Mapping.Type == MappingType.Document && context.MappingDocument.InputSchema.RootElement != null)
			{
				MappingDocumentSerializer.SerializeSelfConnectedVirtualExpressions(context.MappingDocument.InputSchema.RootElement, writer, context);
				MappingDocumentSerializer.SerializeChildConnectedVirtualExpressions(context.MappingDocument.InputSchema.RootElement, writer, context);
			}
			LinkModel inputLoopLink = element.InputLoopLink;
			// When the element loops over a loop logic whose own loop input is a schema element,
			// that input element is scanned the same way.
			if (inputLoopLink != null && MappingDocumentSerializer.IsLoopIcon(inputLoopLink.InputSource))
			{
				LogicModel logicModel = (LogicModel)inputLoopLink.InputSource;
				LinkModel loopLogicInputLink = logicModel.InputLoopLink;
				if (loopLogicInputLink != null && loopLogicInputLink.InputSource is SchemaElementModel)
				{
					MappingDocumentSerializer.SerializeSelfConnectedVirtualExpressions((SchemaElementModel)loopLogicInputLink.InputSource, writer, context);
					MappingDocumentSerializer.SerializeChildConnectedVirtualExpressions((SchemaElementModel)loopLogicInputLink.InputSource, writer, context);
				}
			}
		}

		private static bool IsLoopIcon(InputSource inputSource)
		{
			return inputSource is LogicModel && ((LogicModel)inputSource).IsLoopLogic;
		}

		/// <summary>
		/// Follows each outgoing link: a collection logic yields a virtual element wrapping a ref
		/// or the full logic, while any other logic is followed onward through its own outputs; for
		/// example element to logic A to collection logic B writes one virtual entry for B.
		/// </summary>
		private static void SerializeSelfConnectedVirtualExpressions(InputSource inputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			foreach (LinkModel linkModel in inputElement.OutputLinks)
			{
				if (linkModel != null && linkModel.OutputTarget is LogicModel)
				{
					LogicModel logicModel = (LogicModel)linkModel.OutputTarget;
					if (logicModel.IsCollectionLogic)
					{
						writer.WriteStartElement("virtual");
						writer.WriteStartElement("links");
						if (context.IsExistLogicModel(logicModel))
						{
							MappingDocumentSerializer.SerializeInputSourceRef(logicModel, writer, logicModel.LayerName);
						}
						else
						{
							MappingDocumentSerializer.SerializeLogicModel(logicModel, writer, context);
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					else
					{
						MappingDocumentSerializer.SerializeSelfConnectedVirtualExpressions(logicModel, writer, context);
					}
				}
			}
		}

		private static void SerializeChildConnectedVirtualExpressions(SchemaElementModel inputElement, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			foreach (SchemaElementModel child in inputElement.Elements)
			{
				// Children with an outgoing loop link are skipped together with their subtree;
				// SerializeVirtualElement scans such elements when it reaches the output element
				// linked through the loop logic.
				if (!child.HasOutputLoopLink)
				{
					MappingDocumentSerializer.SerializeSelfConnectedVirtualExpressions(child, writer, context);
					MappingDocumentSerializer.SerializeChildConnectedVirtualExpressions(child, writer, context);
				}
			}
			foreach (SchemaAttributeModel attribute in inputElement.Attributes)
			{
				// Attributes have no children, so only their own outgoing links are followed.
				MappingDocumentSerializer.SerializeSelfConnectedVirtualExpressions(attribute, writer, context);
			}
		}

		private static void SerializeOutputNamespace(SchemaNamespaceModel ns, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("namespaceDeclaration");
			writer.WriteAttributeString("URI", ns.Uri);
			writer.WriteAttributeString("comment", "");
			writer.WriteAttributeString("qName", ns.QName);
			writer.WriteAttributeString("type", "String");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Output attributes carry no id; only the first input link is written, and the links
		/// element is left out when none exists.
		/// </summary>
		private static void SerializeOutputAttribute(SchemaAttributeModel attribute, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("attribute");
			writer.WriteAttributeString("comment", attribute.Comment);
			writer.WriteAttributeString("qName", attribute.QName);
			writer.WriteAttributeString("type", attribute.Type);
			if (attribute.InputLinkCount > 0)
			{
				writer.WriteStartElement("links");
				LinkModel link = attribute.GetInputLink(0);
				if (link.InputSource is LogicModel)
				{
					if (context.IsExistLogicModel((LogicModel)link.InputSource))
					{
						// Same dispatch on the source type as in SerializeOutputHandler; the layer
						// name comes from the first input link.
						MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, attribute.GetInputLink(0).LayerName);
					}
					else
					{
						MappingDocumentSerializer.SerializeLogicModel((LogicModel)link.InputSource, writer, context);
					}
				}
				else
				{
					if (link.InputSource is MappingVariableModel)
					{
						MappingDocumentSerializer.SerializeVariable((MappingVariableModel)link.InputSource, link.LayerName, writer);
					}
					else
					{
						if (link.InputSource is MappingPropertyModel)
						{
							MappingDocumentSerializer.SerializeMappingProperty((MappingPropertyModel)link.InputSource, link.LayerName, writer);
						}
						else
						{
							MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, attribute.GetInputLink(0).LayerName);
						}
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void SerializeOutputVariable(MappingVariableModel variable, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("outputVariable");
			writer.WriteAttributeString("name", variable.Name);
			writer.WriteAttributeString("type", variable.Type);
			writer.WriteStartElement("links");
			// SerializeOutputVariables only passes variables with at least one input link, so
			// index 0 exists here.
			LinkModel link = variable.GetInputLink(0);
			if (link.InputSource is LogicModel)
			{
				if (context.IsExistLogicModel((LogicModel)link.InputSource))
				{
					MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
				}
				else
				{
					MappingDocumentSerializer.SerializeLogicModel((LogicModel)link.InputSource, writer, context);
				}
			}
			else
			{
				if (link.InputSource is MappingVariableModel)
				{
					MappingDocumentSerializer.SerializeVariable((MappingVariableModel)link.InputSource, link.LayerName, writer);
				}
				else
				{
					if (link.InputSource is MappingPropertyModel)
					{
						MappingDocumentSerializer.SerializeMappingProperty((MappingPropertyModel)link.InputSource, link.LayerName, writer);
					}
					else
					{
						MappingDocumentSerializer.SerializeInputSourceRef(link.InputSource, writer, link.LayerName);
					}
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private static void SerializeVariable(MappingVariableModel variable, string layerName, XmlWriter writer)
		{
			writer.WriteStartElement("variable");
			writer.WriteAttributeString("id", variable.ID);
			writer.WriteAttributeString("name", variable.Name);
			writer.WriteAttributeString("type", variable.Type);
			// layerName is written only when it is non-empty, which matches
			// SerializeMappingProperty and SerializeInputSourceRef.
			if (!string.IsNullOrEmpty(layerName))
			{
				writer.WriteAttributeString("layerName", layerName);
			}
			writer.WriteEndElement();
		}

		private static void SerializeMappingProperty(MappingPropertyModel property, string layerName, XmlWriter writer)
		{
			writer.WriteStartElement("property");
			writer.WriteAttributeString("componentName", property.ComponentName);
			writer.WriteAttributeString("id", property.ID);
			writer.WriteAttributeString("propertyName", property.PropertyName);
			writer.WriteAttributeString("type", property.Type);
			if (!string.IsNullOrEmpty(layerName))
			{
				writer.WriteAttributeString("layerName", layerName);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the logic's attributes, then its simple properties, then its table properties,
		/// registers it, and finally writes its input links, recursing into logics not yet written.
		/// </summary>
		private static void SerializeLogicModel(LogicModel logicModel, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			writer.WriteStartElement("logic");
			writer.WriteAttributeString("class", logicModel.ClassName);
			writer.WriteAttributeString("comment", logicModel.Comment);
			writer.WriteAttributeString("id", logicModel.ID);
			writer.WriteAttributeString("type", logicModel.Type);
			// Coordinates are cast to int, which truncates toward zero, so an X of 12.7 is written
			// as "12".
			writer.WriteAttributeString("x", ((int)logicModel.X).ToString());
			writer.WriteAttributeString("y", ((int)logicModel.Y).ToString());
			if (!string.IsNullOrEmpty(logicModel.LayerName))
			{
				writer.WriteAttributeString("layerName", logicModel.LayerName);
			}
			// All simple properties come before all table properties, whatever their order in
			// Properties.
			Property[] simpleProperties = ArrayUtil.Filter<Property>(logicModel.Properties, (Property prop) => prop is SimpleProperty);
			for (int i = 0; i < simpleProperties.Length; i++)
			{
				SimpleProperty simpleProperty = (SimpleProperty)simpleProperties[i];
				writer.WriteStartElement("field");
				writer.WriteAttributeString("name", simpleProperty.Name);
				writer.WriteAttributeString("value", simpleProperty.Value);
				writer.WriteEndElement();
			}
			Property[] tableProperties = ArrayUtil.Filter<Property>(logicModel.Properties, (Property prop) => prop is TableProperty);
			for (int j = 0; j < tableProperties.Length; j++)
			{
				TableProperty tableProperty = (TableProperty)tableProperties[j];
				string[] columnNames = tableProperty.ColumnNames;
				// Each table yields one field per column with that column's cells joined by
				// commas, plus one field under the table name with all cells in row order; columns
				// a and b with rows [x,y] and [z,null] give a="x,z", b="y," and the table field
				// "x,y,z,".
				StringBuilder[] columnValues = new StringBuilder[columnNames.Length];
				StringBuilder stringBuilder = null;
				string[][] values = tableProperty.Values;
				for (int k = 0; k < values.Length; k++)
				{
					string[] row = values[k];
					for (int l = 0; l < columnNames.Length; l++)
					{
						// A null builder marks the first row, so commas go only between values; a
						// null cell still adds its comma and leaves an empty entry.
						if (columnValues[l] == null)
						{
							columnValues[l] = new StringBuilder();
						}
						else
						{
							columnValues[l].Append(",");
						}
						if (stringBuilder == null)
						{
							stringBuilder = new StringBuilder();
						}
						else
						{
							stringBuilder.Append(",");
						}
						if (row[l] != null)
						{
							// Cells are escaped so that commas inside a value cannot be confused
							// with the separators.
							string text = MappingDocumentSerializer.EscapeStringArrayFieldValue(row[l]);
							columnValues[l].Append(text);
							stringBuilder.Append(text);
						}
					}
				}
				for (int m = 0; m < columnNames.Length; m++)
				{
					writer.WriteStartElement("field");
					writer.WriteAttributeString("name", columnNames[m]);
					// A table with zero rows leaves every column builder null, so the column
					// fields get no value attribute while the table field gets an empty value.
					if (columnValues[m] != null)
					{
						writer.WriteAttributeString("value", columnValues[m].ToString());
					}
					writer.WriteEndElement();
				}
				writer.WriteStartElement("field");
				writer.WriteAttributeString("name", tableProperty.Name);
				writer.WriteAttributeString("value", (stringBuilder == null) ? "" : stringBuilder.ToString());
				writer.WriteEndElement();
			}
			// Registration happens before the links are written, so any path that leads back to
			// this logic emits a ref and the recursion stops.
			context.RegisterLogicModel(logicModel);
			// A logic whose input links are all null gets no links element at all.
			if (logicModel.InputLinkCount > 0 && MappingDocumentSerializer.LogicHasInputs(logicModel))
			{
				writer.WriteStartElement("links");
				for (int n = 0; n < logicModel.InputLinkCount; n++)
				{
					LinkModel inputLink = logicModel.GetInputLink(n);
					if (inputLink == null)
					{
						// Null placeholders keep each input at its position in the list.
						writer.WriteElementString("null", "");
					}
					else
					{
						InputSource inputSource = inputLink.InputSource;
						if (inputSource is LogicModel)
						{
							if (context.IsExistLogicModel((LogicModel)inputSource))
							{
								// Refs to logics inside a logic's links carry no layer name, while
								// variables and properties keep the link's layer name.
								MappingDocumentSerializer.SerializeInputSourceRef(inputSource, writer, null);
							}
							else
							{
								MappingDocumentSerializer.SerializeLogicModel((LogicModel)inputSource, writer, context);
							}
						}
						else
						{
							if (inputSource is MappingVariableModel)
							{
								MappingDocumentSerializer.SerializeVariable((MappingVariableModel)inputSource, inputLink.LayerName, writer);
							}
							else
							{
								if (inputSource is MappingPropertyModel)
								{
									MappingDocumentSerializer.SerializeMappingProperty((MappingPropertyModel)inputSource, inputLink.LayerName, writer);
								}
								else
								{
									MappingDocumentSerializer.SerializeInputSourceRef(inputSource, writer, null);
								}
							}
						}
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static string EscapeStringArrayFieldValue(string value)
		{
			// Backslashes are doubled before commas are escaped, so "a,b\c" becomes "a\,b\\c"; the
			// reverse order would double the backslash just added before each comma.
			string text = value.Replace("\\", "\\\\");
			return text.Replace(",", "\\,");
		}

		private static bool LogicHasInputs(LogicModel logicModel)
		{
			// True as soon as any input slot holds a link, false when there are no slots or every
			// slot is null.
			for (int i = 0; i < logicModel.InputLinkCount; i++)
			{
				if (logicModel.GetInputLink(i) != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes only the ID and, when non-empty, the layer name.
		/// </summary>
		private static void SerializeInputSourceRef(InputSource inputSource, XmlWriter writer, string layerName = null)
		{
			writer.WriteStartElement("ref");
			writer.WriteAttributeString("id", inputSource.ID);
			if (!string.IsNullOrEmpty(layerName))
			{
				writer.WriteAttributeString("layerName", layerName);
			}
			writer.WriteEndElement();
		}

		private static void SerializeLayers(ContainerModel<LayerModel> container, XmlWriter writer, MappingDocumentSerializer.MappingDocumentSerializeContext context)
		{
			// The default single layer is the first layer with IsDefaultNameSingleLayer set, and
			// every other layer counts as named.
			LayerModel defaultSingleLayer = container.Children.FirstOrDefault((LayerModel layer) => layer.IsDefaultNameSingleLayer);
			LayerModel[] namedLayers = ArrayUtil.Filter<LayerModel>(container.Children, (LayerModel layer) => !layer.IsDefaultNameSingleLayer);
			// Logics not yet written and having an empty layer name belong to the default layer;
			// this list is taken once, before any layer is written.
			LogicModel[] defaultLayerLogics = ArrayUtil.Filter<LogicModel>(context.UnlinkedLogics, (LogicModel logic) => logic.LayerName == "");
			// The layers element is left out when there are no named layers and no leftover
			// default-layer logics.
			if (namedLayers.Length > 0 || defaultLayerLogics.Length > 0)
			{
				writer.WriteStartElement("layers");
				if (defaultSingleLayer != null)
				{
					writer.WriteStartElement("layer");
					writer.WriteAttributeString("name", defaultSingleLayer.Name);
					for (int i = 0; i < defaultLayerLogics.Length; i++)
					{
						LogicModel logic = defaultLayerLogics[i];
						// Writing one logic in full can register others through its links, so
						// later entries of the list taken earlier may already exist and become
						// refs.
						if (context.IsExistLogicModel(logic))
						{
							MappingDocumentSerializer.SerializeInputSourceRef(logic, writer, null);
						}
						else
						{
							MappingDocumentSerializer.SerializeLogicModel(logic, writer, context);
						}
					}
					writer.WriteEndElement();
				}
				for (int j = 0; j < namedLayers.Length; j++)
				{
					LayerModel layer = namedLayers[j];
					writer.WriteStartElement("layer");
					writer.WriteAttributeString("name", layer.Name);
					// Read again for each layer, so logics written while earlier layers were
					// serialized drop out.
					LogicModel[] unlinkedLogics = context.UnlinkedLogics;
					// Logics are matched to a layer by exact layer name.
					LogicModel[] layerLogics = ArrayUtil.Filter<LogicModel>(unlinkedLogics, (LogicModel logic) => logic.LayerName == layer.Name);
					for (int k = 0; k < layerLogics.Length; k++)
					{
						LogicModel logic = layerLogics[k];
						if (context.IsExistLogicModel(logic))
						{
							MappingDocumentSerializer.SerializeInputSourceRef(logic, writer, null);
						}
						else
						{
							MappingDocumentSerializer.SerializeLogicModel(logic, writer, context);
						}
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
	}
}
