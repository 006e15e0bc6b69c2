using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/// <summary>
	/// Entry point; each overload builds a fresh ContinuationDeserializer per call, so no parsing
	/// state is shared between calls.
	/// </summary>
	public class MappingDocumentDeserializer
	{
		/// <summary>
		/// MappingDocumentModel 객체를 지정된 xml로부터 로딩합니다.
		/// </summary>
		/// <param name="mappingDocumentModel">Loading 대상 Model</param>
		/// <param name="xml">Loading할 xml</param>
		public static void Deserialize(MappingDocumentModel mappingDocumentModel, string xml)
		{
			ContinuationDeserializer continuation = new ContinuationDeserializer(mappingDocumentModel, xml);
			continuation.Deserialize();
		}
		/// <summary>
		/// MappingDocumentModel 객체를 지정된 element로부터 로딩합니다.
		/// </summary>
		/// <param name="mappingDocumentModel">Loading 대상 Model</param>
		/// <param name="element">Loading할 xml element</param>
		public static void Deserialize(MappingDocumentModel mappingDocumentModel, XElement element)
		{
			ContinuationDeserializer continuation = new ContinuationDeserializer(mappingDocumentModel, element);
			continuation.Deserialize();
		}
		/// <summary>
		/// Holds the root element and target model for one load and runs both traversal passes in
		/// Deserialize.
		/// </summary>
		class ContinuationDeserializer
		{
			/// <summary>
			/// Root element named "mapping"; both constructors set it, and every traversal starts
			/// from it.
			/// </summary>
			private readonly XElement mapping;
			private MappingDocumentModel mappingDocumentModel;
			/// <summary>
			/// Forwards subscriptions to the OnFinished delegate, which Deserialize invokes as its
			/// last step.
			/// </summary>
			public event System.Action Finished//continue event
			{
				add { OnFinished += value; }
				remove { OnFinished -= value; }
			}
			/// <summary>
			/// Starts as an empty lambda, so OnFinished() can be invoked even when nobody
			/// subscribed, without a null check.
			/// </summary>
			private System.Action OnFinished = () => { };
			public ContinuationDeserializer(MappingDocumentModel mappingDocumentModel, string xml)
			{
				this.mappingDocumentModel = mappingDocumentModel;
				// Only a root element named "mapping" is taken; for any other root name Element
				// returns null and the mapping field stays null.
				XDocument xDocument = XDocument.Parse(xml);
				mapping = xDocument.Element("mapping");
			}

			public ContinuationDeserializer(MappingDocumentModel mappingDocumentModel, XElement mapping)
			{
				this.mappingDocumentModel = mappingDocumentModel;
				this.mapping = mapping;
			}

			public void Deserialize()
			{
				// Type is copied onto the model before MappingType is read below, presumably
				// because MappingType depends on it; attributes that are absent leave the model's
				// existing values untouched.
				XAttribute mappingTypeElement = mapping.Attribute("type");
				if (mappingTypeElement != null)
				{
					mappingDocumentModel.Type = mappingTypeElement.Value;
				}
				XAttribute versionElement = mapping.Attribute("version");
				if (versionElement != null)
				{
					if (versionElement.Value == "2.2")
					{
						mappingDocumentModel.Version = "2.3";
					}
					else
					{
						mappingDocumentModel.Version = versionElement.Value;
					}
				}
				// First pass: this visitor only records logic class names, so it must see the
				// whole tree before any configurators are requested.
				LogicConfigInitializer configuratorInitializer = new LogicConfigInitializer(mappingDocumentModel.MapperContext);
				if (mappingDocumentModel.Version == "2.0.2.3")
				{
					TraverseMapping2023(configuratorInitializer, mapping);
				}
				else
				{
					TraverseMapping(configuratorInitializer, mapping);
				}
				// Hands the collected class names and the mapping-type expression to the
				// configurator service before the second pass starts.
				configuratorInitializer.Initialize(MappingTypeUtil.Expression(mappingDocumentModel.MappingType));
				MappingDocumentVisitor visitor = null;

				// Document and CustomLogic share one visitor type, and Merge uses the 2023
				// visitor. Variable also casts the model to VariableMappingDocumentModel, so that
				// mapping type requires a model of that subclass.
				switch (mappingDocumentModel.MappingType)
				{
					case MappingType.Document:
						visitor = new MappingDocumentDeserializeVisitor(mappingDocumentModel);
						break;
					case MappingType.Variable:
						visitor = new VariableMappingDocumentDeserializeVisitor((VariableMappingDocumentModel)mappingDocumentModel);
						break;
					case MappingType.Merge:
						visitor = new MappingDocument2023DeserializeVisitor(mappingDocumentModel);
						break;
					case MappingType.CustomLogic:
						visitor = new MappingDocumentDeserializeVisitor(mappingDocumentModel);
						break;
				}

				// Second pass over the same element, using the same version test as the first
				// pass, so both visitors see the same order of calls.
				if (mappingDocumentModel.Version == "2.0.2.3")
				{
					TraverseMapping2023((MappingDocument2023Visitor)
visitor, mapping);
				}
				else
				{
					TraverseMapping(visitor, mapping);
				}

				// Raised only after the second traversal returns without throwing.
				OnFinished();
			}
		}
/// <summary>
/// Walks the non-2023 layout in a fixed section order: input, inputs, layers, output,
/// outputVariables, inputHandlers, outputHandler. Only the first "input" child is read, and any
/// section that is missing is skipped.
/// </summary>
static void TraverseMapping(MappingDocumentVisitor visitor, XElement mapping)
		{//mapping
			//input
			XElement input = mapping.Element("input");
			// The whole input subtree is visited between VisitInput and LeaveInput, so the visitor
			// can treat everything in between as belonging to the input side.
			if (input != null)
			{
				visitor.VisitInput(input);
				foreach (XElement inputElement in input.Elements("element"))
				{
					TraverseInputElement(visitor, inputElement);
				}
				visitor.LeaveInput(input);
			}
			//inputs
			XElement inputs = mapping.Element("inputs");
			if (inputs != null)
			{
				// Adapters are all visited before arguments, regardless of how they are
				// interleaved in the XML.
				foreach (XElement adapter in inputs.Elements("adapter"))
				{
					TraverseAdapter(visitor, adapter);
				}
				foreach (XElement argument in inputs.Elements("argument"))
				{
					TraverseArgument(visitor, argument);
				}
			}
			//layers
			XElement layers = mapping.Element("layers");
			if (layers != null)
			{
				foreach (XElement layer in layers.Elements("layer"))
				{
					TraverseLayer(visitor, layer);
				}
			}
			//output
			XElement output = mapping.Element("output");
			if (output != null)
			{
				foreach (XElement outputElement in output.Elements("element"))
				{
					TraverseOutputElement(visitor, outputElement);
				}
			}
			//outputVariable
			XElement outputVariables = mapping.Element("outputVariables");
			if (outputVariables != null)
			{
				foreach (XElement outputVariable in outputVariables.Elements("outputVariable"))
				{
					TraverseOutputVariable(visitor, outputVariable);
				}
			}
			//inputHandler
			XElement inputHandlers = mapping.Element("inputHandlers");
			if (inputHandlers != null)
			{
				foreach (XElement inputHandler in inputHandlers.Elements("inputHandler"))
				{
					TraverseInputHandler(visitor, inputHandler);
				}
			}
			//outputHandler
			XElement outputHandler = mapping.Element("outputHandler");
			if (outputHandler != null)
			{
				TraverseOutputHandler(visitor, outputHandler);
			}
		}
		static void TraverseMapping2023(MappingDocument2023Visitor visitor, XElement mapping)
		{//mapping
			// The 2023 order differs from TraverseMapping. Output comes first, then every "input"
			// child rather than only the first, then inputs, outputVariables, handlers, and layers
			// last. Everything runs inside VisitMapping/LeaveMapping.
			visitor.VisitMapping(mapping);
			//output
			XElement output = mapping.Element("output");
			if (output != null)
			{
				foreach (XElement outputElement in output.Elements("element"))
				{
					TraverseOutputElement(visitor, outputElement);
				}
			}
			//input
			foreach (XElement input in mapping.Elements("input"))
			{
				visitor.VisitInput(input);
				foreach (XElement inputElement in input.Elements("element"))
				{
					TraverseInputElement(visitor, inputElement);
				}
				visitor.LeaveInput(input);
			}
			//inputs
			XElement inputs = mapping.Element("inputs");
			if (inputs != null)
			{
				foreach (XElement adapter in inputs.Elements("adapter"))
				{
					TraverseAdapter(visitor, adapter);
				}
				foreach (XElement argument in inputs.Elements("argument"))
				{
					TraverseArgument(visitor, argument);
				}
			}
			//outputVariable
			XElement outputVariables = mapping.Element("outputVariables");
			if (outputVariables != null)
			{
				foreach (XElement outputVariable in outputVariables.Elements("outputVariable"))
				{
					TraverseOutputVariable(visitor, outputVariable);
				}
			}
			//inputHandler
			XElement inputHandlers = mapping.Element("inputHandlers");
			if (inputHandlers != null)
			{
				foreach (XElement inputHandler in inputHandlers.Elements("inputHandler"))
				{
					TraverseInputHandler(visitor, inputHandler);
				}
			}
			//outputHandler
			XElement outputHandler = mapping.Element("outputHandler");
			if (outputHandler != null)
			{
				TraverseOutputHandler(visitor, outputHandler);
			}
			//layers
			XElement layers = mapping.Element("layers");
			if (layers != null)
			{
				foreach (XElement layer in layers.Elements("layer"))
				{
					TraverseLayer(visitor, layer);
				}
			}
			visitor.LeaveMapping(mapping);
		}
		/// <summary>
		/// Among a layer's children, only "logic" elements are traversed; the others are ignored,
		/// but the "logic" elements keep their document order.
		/// </summary>
		static void TraverseLayer(MappingDocumentVisitor visitor, XElement layer)
		{//layer
			visitor.VisitLayer(layer);
			foreach (XElement element in layer.Elements())
			{
				string name = element.Name.LocalName;
				switch (name)
				{
					case "logic":
						TraverseLogic(visitor, element);
						break;
				}
			}
			visitor.LeaveLayer(layer);
		}
		/// <summary>
		/// Recursive. The order is namespace declarations, attributes, nested elements, then
		/// outputLinks, so a parent's LeaveInputElement comes after all of its descendants.
		/// </summary>
		static void TraverseInputElement(MappingDocumentVisitor visitor, XElement element)
		{//element
			visitor.VisitInputElement(element);
			// Namespace declarations have no children, so Visit is followed directly by Leave.
			foreach (XElement namespaceDeclaration in element.Elements("namespaceDeclaration"))
			{
				visitor.VisitInputNamespaceDeclaration(namespaceDeclaration);
				visitor.LeaveInputNamespaceDeclaration(namespaceDeclaration);
			}
			foreach (XElement attribute in element.Elements("attribute"))
			{
				TraverseInputAttribute(visitor, attribute);
			}
			foreach (XElement innerElement in element.Elements("element"))
			{
				TraverseInputElement(visitor, innerElement);
			}
			XElement outputLinks = element.Element("outputLinks");
			if (outputLinks != null)
			{
				TraverseOutputLinks(visitor, outputLinks);
			}
			visitor.LeaveInputElement(element);
		}
		/// <summary>
		/// Wrapped with Array.AsReadOnly, so callers get a read-only collection of the five names.
		/// </summary>
		public static readonly IEnumerable<string> LogicFieldNames = Array.AsReadOnly(new[] { "comment", "class", "type", "x", "y" });
		/// <summary>
		/// Only outputLinks under an input attribute are traversed; other child elements are not
		/// visited.
		/// </summary>
		static void TraverseInputAttribute(MappingDocumentVisitor visitor, XElement attribute)
		{//attribute
			visitor.VisitInputAttribute(attribute);
			XElement outputLinks = attribute.Element("outputLinks");
			if (outputLinks != null)
			{
				TraverseOutputLinks(visitor, outputLinks);
			}
			visitor.LeaveInputAttribute(attribute);
		}
		/// <summary>
		/// Recursive, and its order differs from input elements. It visits namespace declarations,
		/// links, nested elements, outputLinks, virtual elements, then attributes.
		/// </summary>
		static void TraverseOutputElement(MappingDocumentVisitor visitor, XElement element)
		{//element
			visitor.VisitOutputElement(element);
			foreach (XElement namespaceDeclaration in element.Elements("namespaceDeclaration"))
			{
				visitor.VisitOutputNamespaceDeclaration(namespaceDeclaration);
				visitor.LeaveOutputNamespaceDeclaration(namespaceDeclaration);
			}
			XElement links = element.Element("links");
			{
				if (links != null)
				{
					TraverseLinks(visitor, links);
				}
				foreach (XElement innerElement in element.Elements("element"))
				{
					TraverseOutputElement(visitor, innerElement);
				}
				XElement outputLinks = element.Element("outputLinks");
				if (outputLinks != null)
				{
					TraverseOutputLinks(visitor, outputLinks);
				}
				// Each virtual element's links are visited inside its own
				// VisitVirtual/LeaveVirtual pair.
				foreach (XElement virtualElement in element.Elements("virtual"))
				{
					visitor.VisitVirtual(virtualElement);
					XElement link = virtualElement.Element("links");
					if (link != null)
					{
						TraverseLinks(visitor, link);
					}
					visitor.LeaveVirtual(virtualElement);
				}
				foreach (XElement attribute in element.Elements("attribute"))
				{
					TraverseOutputAttribute(visitor, attribute);
				}
				visitor.LeaveOutputElement(element);
			}
		}
		/// <summary>
		/// Only a "links" child under an output attribute is traversed.
		/// </summary>
		static void TraverseOutputAttribute(MappingDocumentVisitor visitor, XElement attribute)
		{//attribute
			visitor.VisitOutputAttribute(attribute);
			XElement links = attribute.Element("links");
			if (links != null)
			{
				TraverseLinks(visitor, links);
			}
			visitor.LeaveOutputAttribute(attribute);
		}
		/// <summary>
		/// The index counts every child element, including "null" placeholders, so it matches the
		/// element's position. For example, children logic, null, property give TraverseLink calls
		/// with indexes 0 and 2.
		/// </summary>
		static void TraverseLinks(MappingDocumentVisitor visitor, XElement links)
		{//links
			int linkIndex = 0;
			foreach (XElement link in links.Elements())
			{
				if (link.Name.LocalName.Equals("null"))
				{
					linkIndex++;
					continue;
				}
				TraverseLink(visitor, link, linkIndex);
				linkIndex++;
			}
		}
		/// <summary>
		/// The direct cast throws InvalidCastException when the visitor does not implement
		/// VariableMappingDocumentVisitor; every visitor passed through the "inputs" section must
		/// implement it.
		/// </summary>
		static void TraverseAdapter(MappingDocumentVisitor visitor, XElement adapter)
		{//adapter
			VariableMappingDocumentVisitor variableVisitor = (VariableMappingDocumentVisitor)
		visitor;
			variableVisitor.VisitAdapter(adapter);
			foreach (XElement inputElement in adapter.Elements("element"))
			{
				TraverseInputElement(visitor, inputElement);
			}
			variableVisitor.LeaveAdapter(adapter);
		}
		/// <summary>
		/// Arguments follow the same pattern as adapters: each nested input element is traversed
		/// between VisitArgument and LeaveArgument.
		/// </summary>
		static void TraverseArgument(MappingDocumentVisitor visitor, XElement argument)
		{//argument
			VariableMappingDocumentVisitor variableVisitor = (VariableMappingDocumentVisitor)
		visitor;
			variableVisitor.VisitArgument(argument);
			foreach (XElement inputElement in argument.Elements("element"))
			{
				TraverseInputElement(visitor, inputElement);
			}
			variableVisitor.LeaveArgument(argument);
		}
		/// <summary>
		/// Uses the same link indexing as TraverseLinks: "null" children advance the index without
		/// being visited.
		/// </summary>
		static void TraverseOutputVariable(MappingDocumentVisitor visitor, XElement outputVariable)
		{//outputVariable
			visitor.VisitOutputVariable(outputVariable);
			XElement links = outputVariable.Element("links");
			if (links != null)
			{
				int linkIndex = 0;
				foreach (XElement link in links.Elements())
				{
					if (link.Name.LocalName.Equals("null"))
					{
						linkIndex++;
						continue;
					}
					TraverseLink(visitor, link, linkIndex);
					linkIndex++;
				}
			}
			visitor.LeaveOutputVariable(outputVariable);
		}
		/// <summary>
		/// An input handler has no traversed children, so only its Visit and Leave calls are made.
		/// </summary>
		static void TraverseInputHandler(MappingDocumentVisitor visitor, XElement element)
		{//inputHandler
			visitor.VisitInputHandler(element);
			visitor.LeaveInputHanelr(element);
		}
		/// <summary>
		/// Output handler links use the same positional indexing, with "null" placeholders counted
		/// but skipped.
		/// </summary>
		static void TraverseOutputHandler(MappingDocumentVisitor visitor, XElement element)
		{//outputHandler
			visitor.VisitOutputHandler(element);
			XElement links = element.Element("links");
			if (links != null)
			{
				int linkIndex = 0;
				foreach (XElement link in links.Elements())
				{
					if (link.Name.LocalName.Equals("null"))
					{
						linkIndex++;
						continue;
					}
					TraverseLink(visitor, link, linkIndex);
					linkIndex++;
				}
			}
			visitor.LeaveOutputHandler(element);
		}
		/// <summary>
		/// Every link gets VisitLink/LeaveLink with its positional index. Child elements named
		/// logic, property, variable or ref get extra calls, and any other name gets only the
		/// wrapper calls.
		/// </summary>
		static void TraverseLink(MappingDocumentVisitor visitor, XElement link, int index)
		{//link
			visitor.VisitLink(link, index);
			switch (link.Name.LocalName)
			{
				case "logic"://logic
					// A logic link recurses into TraverseLogic, so logic chains nest, and an inner
					// logic is fully visited before the outer LeaveLink.
					TraverseLogic(visitor, link);
					break;
				case "property"://property
					visitor.VisitProperty(link);
					visitor.LeaveProperty(link);
					break;
				case "variable"://variable
					visitor.VisitVariable(link);
					visitor.LeaveVariable(link);
					break;
				case "ref":
					visitor.VisitRef(link);
					visitor.LeaveRef(link);
					break;
			}
			visitor.LeaveLink(link, index);
		}
		/// <summary>
		/// OutputLinks are indexed only among "link" children, starting at 0, and no Leave call is
		/// made for them here.
		/// </summary>
		static void TraverseOutputLinks(MappingDocumentVisitor visitor, XElement outputLinks)
		{//OutputLinks
			// Any visitor reaching outputLinks must implement MappingDocument2023Visitor.
			// LogicConfigInitializer does, so the first pass passes this check for either layout.
			Assert.IsTrue(visitor is MappingDocument2023Visitor, "[outputLinks] mapping document version = 2.0.2.3");
			MappingDocument2023Visitor visitor2023 = (MappingDocument2023Visitor)
		visitor;
			int linkIndex = 0;
			foreach (XElement link in outputLinks.Elements("link"))
			{
				visitor2023.VisitOutputLink(link, linkIndex);
				linkIndex++;
			}
		}
		/// <summary>
		/// The order is VisitLogic, then fields, then ConfigureLogic, then links, then outputLinks,
		/// then LeaveLogic.
		/// </summary>
		static void TraverseLogic(MappingDocumentVisitor visitor, XElement logic)
		{//logic
			visitor.VisitLogic(logic);

			// The field layout is chosen by visitor type rather than by document version. 2023
			// visitors read fields wrapped in a "fields" element, and the others read direct
			// "field" children.
			if (visitor is MappingDocument2023Visitor)
			{
				XElement fields = logic.Element("fields");
				if (fields != null)
				{
					foreach (XElement field in fields.Elements("field"))
					{
						visitor.VisitField(field);
						visitor.LeaveField(field);
					}
				}
			}
			else
			{
				foreach (XElement field in logic.Elements("field"))
				{
					visitor.VisitField(field);
					visitor.LeaveField(field);
				}
			}
			visitor.ConfigureLogic();//Logic의 field만 값을 입력한 객체를 configure한다.
			// Links come after ConfigureLogic, so nested logic elements are reached only after
			// their parent logic has been configured from its fields.
			XElement links = logic.Element("links");
			{
				if (links != null)
				{
					int linkIndex = 0;
					foreach (XElement link in links.Elements())
					{
						if (link.Name.LocalName.Equals("null"))
						{
							linkIndex++;
							continue;
						}
						TraverseLink(visitor, link, linkIndex);
						linkIndex++;
					}
				}
			}
			// Reuses TraverseOutputLinks, which asserts that the visitor is a 2023 visitor.
			XElement outputLinks = logic.Element("outputLinks");
			if (outputLinks != null)
			{
				TraverseOutputLinks(visitor, outputLinks);//outputLinks
			}
			visitor.LeaveLogic(logic);//logic
		}
		/// <summary>
		/// First-pass visitor. It implements all three visitor interfaces, so every cast and
		/// assertion in the traversals succeeds. Every callback is empty except VisitLogic.
		/// </summary>
		class LogicConfigInitializer : MappingDocument2023Visitor, MappingDocumentVisitor, VariableMappingDocumentVisitor//configInitializer
		{
			/// <summary>
			/// Distinct logic class names in first-seen order, which is the order passed to the
			/// configurator service.
			/// </summary>
			readonly List<string> classNameSet = new List<string>();
			/// <summary>
			/// Resolved from the mapper context once, at construction.
			/// </summary>
			readonly ILogicConfiguratorService factory;
			public LogicConfigInitializer(MapperContext context)
			{
				this.factory = context.GetService<ILogicConfiguratorService>();
			}
			/// <summary>
			/// Passes a snapshot of the names gathered so far, so call it only after a full
			/// traversal.
			/// </summary>
			public LogicConfigurator[] Initialize(string mappingType)
			{
				return factory.GetLogicConfigurators(classNameSet.ToArray(), mappingType);
			}
			#region MappingDocument2023Visitor 멤버

			public void VisitInput(XElement input)
			{ }

			public void LeaveInput(XElement input)
			{ }

			public void VisitLayer(XElement layer)
			{ }

			public void LeaveLayer(XElement layer)
			{ }

			public void VisitInputElement(XElement element)
			{ }

			public void LeaveInputElement(XElement element)
			{ }

			public void VisitOutputElement(XElement element)
			{ }

			public void LeaveOutputElement(XElement element)
			{ }

			public void VisitInputNamespaceDeclaration(XElement namespaceDeclaration)
			{ }

			public void LeaveInputNamespaceDeclaration(XElement namespaceDeclaration)
			{ }

			public void VisitOutputNamespaceDeclaration(XElement namespaceDeclaration)
			{ }

			public void LeaveOutputNamespaceDeclaration(XElement namespaceDeclaration)
			{ }

			public void VisitInputHandler(XElement element)
			{ }

			public void LeaveInputHanelr(XElement element)
			{ }

			public void VisitOutputHandler(XElement element)
			{ }

			public void LeaveOutputHandler(XElement element)
			{ }

			public void VisitInputAttribute(XElement attribute)
			{ }

			public void LeaveInputAttribute(XElement attribute)
			{ }

			public void VisitOutputAttribute(XElement attribute)
			{ }

			public void LeaveOutputAttribute(XElement attribute)
			{ }

			public void VisitOutputVariable(XElement variable)
			{ }

			public void LeaveOutputVariable(XElement variable)
			{ }

			public void VisitLogic(XElement logic)
			{
				// A logic element without a "class" attribute throws NullReferenceException here.
				// Duplicates are dropped by the linear Contains check, so three logic elements of
				// classes A, B, A give the list [A, B].
				string className = logic.Attribute("class").Value;
				if (!classNameSet.Contains(className))
				{
					classNameSet.Add(className);
				}
			}

			public void ConfigureLogic()
			{ }

			public void LeaveLogic(XElement logic)
			{ }

			public void VisitField(XElement field)
			{ }

			public void LeaveField(XElement field)
			{ }

			public void VisitProperty(XElement property)
			{ }

			public void LeaveProperty(XElement property)
			{ }

			public void VisitVariable(XElement variable)
			{ }

			public void LeaveVariable(XElement variable)
			{ }

			public void VisitRef(XElement refElement)
			{ }

			public void LeaveRef(XElement refElement)
			{ }

			public void VisitLink(XElement link, int index)
			{ }

			public void LeaveLink(XElement link, int index)
			{ }

			public void VisitAdapter(XElement adapter)
			{ }

			public void LeaveAdapter(XElement adapter)
			{ }

			public void VisitMapping(XElement mapping)
			{ }

			public void LeaveMapping(XElement mapping)
			{ }

			public void VisitOutputLink(XElement outputLinks, int index)
			{ }

			public void LeaveOutputLink(XElement outputLinks, int index)
			{ }

			#endregion

			#region MappingDocumentVisitor 멤버

			/// <summary>
			/// Empty, as it needs nothing from virtual elements; it exists only to satisfy the
			/// interface used by TraverseOutputElement.
			/// </summary>
			public void VisitVirtual(XElement virtualElement)
			{ }

			public void LeaveVirtual(XElement virtualElement)
			{ }

			#endregion

			#region VariableMappingDocumentVisitor 멤버

			/// <summary>
			/// Argument callbacks are empty because only logic class names are collected in this
			/// pass.
			/// </summary>
			public void VisitArgument(XElement argumentElement)
			{ }

			public void LeaveArgument(XElement argumentElement)
			{ }

			#endregion

		}
	}
}
