/*
 * Rebuilds a mapping document model from an XML mapping document. A walker calls each Visit/Leave
 * pair as it enters and leaves an element. Input and output schema trees are rebuilt on stacks of
 * open elements, so each child, attribute or namespace attaches to the element on top. A separate
 * stack of input sources holds what a nested output link starts from: an input element or
 * attribute, a logic, an output variable or the output handler. Output links are only recorded
 * during the walk and become links in LeaveMapping. Logic fields that name table columns are
 * buffered per logic and written out by ConfigureLogic.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Text;
using System.Linq;
using Sollador.DataSpider.Framework;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;
namespace Sollador.DataSpider.WebStudio.Mapper.Models {
	///<summary>
	///Document Version이 2.0.2.3인 문서를 읽어들인다.
	///</summary>
	public class MappingDocument2023DeserializeVisitor : MappingDocument2023Visitor, MappingDocumentVisitor {
		/// <summary>
		/// Model being filled; every visit writes its results into it.
		/// </summary>
		protected readonly MappingDocumentModel mappingDocumentModel;
		/// <summary>
		/// Open input schema elements; the top one receives nested elements, attributes and
		/// namespace declarations.
		/// </summary>
		protected readonly Stack<SchemaElementModel> currentInputElementModel = new Stack<SchemaElementModel>();
		/// <summary>
		/// Open output schema elements; the top one receives nested elements, attributes and
		/// namespace declarations.
		/// </summary>
		protected readonly Stack<SchemaElementModel> currentOutputElementModel = new Stack<SchemaElementModel>();
		/// <summary>
		/// Link requests gathered by VisitOutputLink and resolved in LeaveMapping, after the whole
		/// document has been read.
		/// </summary>
		private readonly List<OutputLinkInfo> outputLinks = new List<OutputLinkInfo>();
		/// <summary>
		/// Secondary layer being read. It stays null inside the first layer, whose name goes to
		/// BaseLayer, so logics there take no layer name from this field.
		/// </summary>
		protected LayerModel currentLayerModel;
		/// <summary>
		/// Sources for output links. The top is the innermost open input element or attribute,
		/// logic, output variable or output handler.
		/// </summary>
		protected readonly Stack<InputSource> currentInputSource = new Stack<InputSource>();
		/// <summary>
		/// Component of the current multi-input input; reset by LeaveInput.
		/// </summary>
		protected ComponentModel currentInputComponent;
		protected string currentInputDocumentName;
		/// <summary>
		/// Set by VisitInput when the input's component or schema cannot be found. All input schema
		/// visits and leaves then return early, so their pushes and pops still match. It changes
		/// only in multi-input documents.
		/// </summary>
		private bool inputSchemaNotExist = false;
		/// <summary>
		/// Table property name mapped to column name mapped to that column's values, from logic
		/// fields that match a column rather than a property; cleared for each logic.
		/// </summary>
		private Dictionary<string, Dictionary<string, string[]>> tableParameterMap = new Dictionary<string, Dictionary<string, string[]>>();
		/// <summary>
		/// The first layer element renames the base layer; each later one adds a new layer.
		/// </summary>
		private bool isFirstLayer = true;
		public MappingDocument2023DeserializeVisitor(MappingDocumentModel mappingDocument) {
			this.mappingDocumentModel = mappingDocument;
		}

		/// <summary>
		/// Resolves the component and document name for one input. It acts only on multi-input
		/// documents, so single-input documents keep inputSchemaNotExist false.
		/// </summary>
		public void VisitInput(XElement input) {
			Assert.NotNull(input, "input");
			if (this.mappingDocumentModel.SupportMultipleInput) {
				string inputName = input.Attribute("name").Value;
				this.currentInputDocumentName = input.Attribute("documentName").Value;

				// A non-empty documentName selects the component by the input's name. An empty one
				// makes the input name the document name and picks the component named
				// "ScriptOriginComponent".
				if (this.currentInputDocumentName != "") {
					this.currentInputComponent = this.mappingDocumentModel.Mapping.Script.LookupComponentByName(inputName);
				} else {
					this.currentInputDocumentName = inputName;
					this.currentInputComponent = ArrayUtil.Find(this.mappingDocumentModel.Mapping.Script.Components.Children, comp => comp.ComponentName == "ScriptOriginComponent");
				}

				// No component means no schema to fill, so the input's schema elements are
				// skipped.
				if (this.currentInputComponent == null) {
					this.inputSchemaNotExist = true;
					return;
				}

				// A component without a schema for this document name also disables input schema
				// reading.
				this.inputSchemaNotExist = this.mappingDocumentModel.GetInputSchema(this.currentInputComponent.ID, this.currentInputDocumentName) == null;

			}
		}

		/// <summary>
		/// Clears the input context. inputSchemaNotExist keeps its value until the next VisitInput.
		/// </summary>
		public void LeaveInput(XElement input) {
			this.currentInputComponent = null;
			this.currentInputDocumentName = "";
		}

		public void VisitLayer(XElement layer) {
			Assert.NotNull(layer, "layer");

			string name = layer.Attribute("name").Value;

			if (isFirstLayer) {
				this.mappingDocumentModel.BaseLayer.Name = name;
				this.mappingDocumentModel.BaseLayer.IsDefaultNameSingleLayer = true;
				isFirstLayer = false;
			} else {
				// Each later layer becomes current until LeaveLayer, so logics inside it inherit
				// its name.
				LayerModel secondaryLayerModel = new LayerModel(this.mappingDocumentModel);
				secondaryLayerModel.Name = name;
				this.mappingDocumentModel.Layers.Add(secondaryLayerModel);
				this.currentLayerModel = secondaryLayerModel;
			}
		}

		public void LeaveLayer(XElement layer) {
			this.currentLayerModel = null;
		}

		/// <summary>
		/// Every output element is built as a merge output element, with the document model cast to
		/// MergeMappingDocumentModel, so this path needs a merge document model.
		/// </summary>
		public void VisitOutputElement(XElement element) {
			XAttribute id = element.Attribute("id");
			XAttribute qName = element.Attribute("qName");
			Assert.NotNull(qName, "qName");

			SchemaElementModel outputElement = new MergeOutputSchemaElementModel(qName.Value, (MergeMappingDocumentModel)this.mappingDocumentModel, id.Value);

			// Copies each known mapping attribute that is present into the field's expression;
			// absent ones keep their defaults.
			foreach (string name in SchemaElementModel.AttributeNames) {
				XAttribute mapping = element.Attribute(name);
				if (mapping != null) {
					outputElement.Fields[name].Expression = mapping.Value;
				}
			}


			// A nested element joins its open parent; with no open parent it becomes the output
			// schema root.
			if (this.currentOutputElementModel.Count > 0) {
				this.currentOutputElementModel.Peek().Elements.Add(outputElement);
			} else {
				this.mappingDocumentModel.OutputSchema.SetInitialRootElement(outputElement);
			}

			// Pushed so that children attach to it; LeaveOutputElement pops it. Output elements
			// are not link sources, so currentInputSource is untouched.
			this.currentOutputElementModel.Push(outputElement);
		}

		public void LeaveOutputElement(XElement element) {
			this.currentOutputElementModel.Pop();
		}

		public void VisitInputElement(XElement element) {
			// Skipped when the input schema is missing; LeaveInputElement skips its pops the same
			// way.
			if (this.inputSchemaNotExist) {
				return;
			}

			SchemaElementModel inputElement;
			XAttribute id = element.Attribute("id");
			XAttribute qName = element.Attribute("qName");
			Assert.NotNull(qName, "qName");

			inputElement = new SchemaElementModel(qName.Value, MappingIOModel.InputOutput.Input, id.Value);

			foreach (string name in SchemaElementModel.AttributeNames) {
				XAttribute mapping = element.Attribute(name);
				if (mapping != null) {
					inputElement.Fields[name].Expression = mapping.Value;
				}
			}

			// A nested element joins its parent; a root element goes to AddInputSchema.
			if (this.currentInputElementModel.Count > 0) {
				this.currentInputElementModel.Peek().Elements.Add(inputElement);
			} else {
				AddInputSchema(inputElement, element);
			}

			// Pushed on both stacks, as the parent of nested nodes and as the source of output
			// links nested inside it.
			this.currentInputElementModel.Push(inputElement);
			this.currentInputSource.Push(inputElement);
		}

		/// <summary>
		/// Multi-input documents store the root in the schema matched by component ID and document
		/// name, if one exists. Single-input documents store it only for a
		/// DocumentMappingDocumentModel; otherwise the tree is built but stored nowhere.
		/// </summary>
		protected virtual void AddInputSchema(SchemaElementModel schema, XElement element) {
			if (this.mappingDocumentModel.SupportMultipleInput) {
				InputSchemaModel inputSchema = this.mappingDocumentModel.GetInputSchema(this.currentInputComponent.ID, this.currentInputDocumentName);
				if (inputSchema != null) {
					inputSchema.SetInitialRootElement(schema);
				}
			} else if (mappingDocumentModel is DocumentMappingDocumentModel) {
				this.mappingDocumentModel.InputSchema.SetInitialRootElement(schema);
			}
		}

		public void LeaveInputElement(XElement element) {
			if (this.inputSchemaNotExist) {
				return;
			}
			this.currentInputElementModel.Pop();
			this.currentInputSource.Pop();
		}

		public void VisitInputNamespaceDeclaration(XElement namespaceDeclaration) {
			if (this.inputSchemaNotExist) {
				return;
			}

			XAttribute uri = namespaceDeclaration.Attribute("URI");
			XAttribute qName = namespaceDeclaration.Attribute("qName");

			SchemaNamespaceModel newElement = new SchemaNamespaceModel(uri.Value, qName.Value);
			// Attaches to the innermost open input element. Stack.Peek throws
			// InvalidOperationException when no input element is open.
			this.currentInputElementModel.Peek().Namespaces.Add(newElement);
		}

		public void LeaveInputNamespaceDeclaration(XElement namespaceDeclaration) {
		}

		public void VisitOutputNamespaceDeclaration(XElement namespaceDeclaration) {
			XAttribute uri = namespaceDeclaration.Attribute("URI");
			XAttribute qName = namespaceDeclaration.Attribute("qName");

			SchemaNamespaceModel newElement = new SchemaNamespaceModel(uri.Value, qName.Value);
			// Attaches to the innermost open output element, which must exist.
			this.currentOutputElementModel.Peek().Namespaces.Add(newElement);
		}

		public void LeaveOutputNamespaceDeclaration(XElement namespaceDeclaration) {
		}

		/// <summary>
		/// The handler id is optional; without it the constructor that takes no id is used. The
		/// handler is added to a CustomLogicMappingDocumentModel and is not pushed as a link
		/// source.
		/// </summary>
		public void VisitInputHandler(XElement element) {
			XAttribute id = element.Attribute("id");
			CustomLogicHandlerModel handler = null;

			if (id == null) {
				handler = new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input);
			} else {
				handler = new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input, id.Value);
			}

			foreach (string name in CustomLogicHandlerModel.AttributeNames) {
				XAttribute mapping = element.Attribute(name);
				if (mapping != null) {
					handler.Fields[name].Expression = mapping.Value;
				}
			}

			((CustomLogicMappingDocumentModel)mappingDocumentModel).AddInputHandler(handler);
		}

		public void VisitOutputVariable(XElement outputVariable) {
			Assert.NotNull(outputVariable, "outputVariable");

			string name = outputVariable.Attribute("name").Value;
			// Found by name among the mapping's output script variables and pushed, so that output
			// links nested inside it start from this variable.
			MappingVariableModel mappingVariableModel = ArrayUtil.Find(this.mappingDocumentModel.Mapping.OutputScriptVariables.Children, variable => variable.Name == name);
			this.currentInputSource.Push(mappingVariableModel);
		}

		public void LeaveOutputVariable(XElement outputVariable) {
			this.currentInputSource.Pop();
		}

		public void LeaveInputHanelr(XElement element) {

		}

		public void VisitOutputHandler(XElement element) {
			// Links nested inside the output handler element start from the document's output
			// handler.
			this.currentInputSource.Push(((CustomLogicMappingDocumentModel)mappingDocumentModel).OutputHandler);
		}

		public void LeaveOutputHandler(XElement element) {
			this.currentInputSource.Pop();
		}

		public void VisitInputAttribute(XElement attribute) {
			if (this.inputSchemaNotExist) {
				return;
			}

			// A missing id becomes the empty string.
			string id = attribute.Attribute("id") == null ? "" : attribute.Attribute("id").Value;
			XAttribute qName = attribute.Attribute("qName");
			Assert.NotNull(qName, "qName");

			SchemaAttributeModel schemaAttibute = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Input, id);

			foreach (string name in SchemaAttributeModel.AttributeNames) {
				XAttribute mapping = attribute.Attribute(name);
				if (mapping != null) {
					schemaAttibute.Fields[name].Expression = mapping.Value;
				}
			}

			// Attaches to the innermost open input element and is pushed only as a link source,
			// because attributes have no children.
			this.currentInputElementModel.Peek().Attributes.Add(schemaAttibute);

			this.currentInputSource.Push(schemaAttibute);
		}

		public void LeaveInputAttribute(XElement attribute) {
			if (this.inputSchemaNotExist) {
				return;
			}
			this.currentInputSource.Pop();
		}

		public void VisitOutputAttribute(XElement attribute) {

			string id = attribute.Attribute("id") == null ? "" : attribute.Attribute("id").Value;
			XAttribute qName = attribute.Attribute("qName");
			Assert.NotNull(qName, "qName");

			SchemaAttributeModel schemaAttibute = null;

			// Merge mappings use the merge attribute model, which is tied to the merge document;
			// other mapping types use a plain output attribute.
			if (mappingDocumentModel.MappingType == MappingType.Merge) {
				schemaAttibute = new MergeOutputSchemaAttributetModel(qName.Value, (MergeMappingDocumentModel)mappingDocumentModel, id);
			} else {
				schemaAttibute = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Output, id);
			}

			foreach (string name in SchemaAttributeModel.AttributeNames) {
				XAttribute mapping = attribute.Attribute(name);
				if (mapping != null) {
					schemaAttibute.Fields[name].Expression = mapping.Value;
				}
			}

			this.currentOutputElementModel.Peek().Attributes.Add(schemaAttibute);
		}

		public void LeaveOutputAttribute(XElement attribute) {

		}

		/// <summary>
		/// Virtual elements cannot occur in this document version.
		/// </summary>
		public void VisitVirtual(XElement virtualElement) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}
		public void LeaveVirtual(XElement virtualElement) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}

		public void VisitLogic(XElement logic) {

			// Cleared first so that buffered column values from the previous logic cannot reach
			// this one.
			InitializeTableParameterInfo();

			string @class = logic.Attribute("class").Value;

			ILogicConfiguratorService service = this.mappingDocumentModel.MapperContext.GetService<ILogicConfiguratorService>();
			// The configurator is chosen by the logic's class attribute and the mapping type's
			// expression, and it creates the logic model.
			LogicConfigurator configurator = service.GetLogicConfigrator(@class, MappingTypeUtil.Expression(this.mappingDocumentModel.MappingType));

			XAttribute id = logic.Attribute("id");
			LogicModel logicModel = configurator.CreateLogicModel(this.mappingDocumentModel, id == null ? null : id.Value);

			// An explicit layerName attribute wins; otherwise the logic takes the current
			// secondary layer's name. In the first layer neither applies.
			XAttribute layerName = logic.Attribute("layerName");
			if (layerName != null) {
				logicModel.LayerName = layerName.Value;
			} else if (this.currentLayerModel != null) {
				logicModel.LayerName = this.currentLayerModel.Name;
			}
			logicModel.ImageUri = configurator.ImageUri;
			this.mappingDocumentModel.Logics.Add(logicModel);

			foreach (string name in MappingDocumentDeserializer.LogicFieldNames) {
				XAttribute mapping = logic.Attribute(name);
				if (mapping != null) {
					logicModel.Fields[name].Expression = mapping.Value;
				}
			}

			// Stays on top while its fields, ConfigureLogic and nested output links are processed;
			// LeaveLogic pops it.
			this.currentInputSource.Push(logicModel);
		}

		/// <summary>
		/// Must run while the logic is on top of the stack and after its fields have been visited.
		/// It writes the buffered table columns, builds constraints, and replaces InputTypes only
		/// when the configurator supplies them.
		/// </summary>
		public void ConfigureLogic() {
            LogicModel logicModel = (LogicModel)(this.currentInputSource.Peek());
			Assert.NotNull(logicModel, "logicModel");

			SaveTableParameterInfo(logicModel);

			LogicPropertyConfigurator configurator = new LogicPropertyConfigurator(this.mappingDocumentModel.MapperContext.StudioContext, logicModel);
			configurator.CreateConstraints();

			if (configurator.InputHandlerTypes != null) {
				logicModel.InputTypes = configurator.InputHandlerTypes;
			}
		}

		public void LeaveLogic(XElement logic) {
			this.currentInputSource.Pop();
		}

		public void VisitField(XElement field) {

			string name = field.Attribute("name").Value;
			// A field without a value attribute changes nothing.
			if (field.Attribute("value") == null) {
				return;
			}
			string value = field.Attribute("value").Value;
            LogicModel logicModel = (LogicModel)(this.currentInputSource.Peek());
			Assert.NotNull(logicModel, "LogicModel");
			// The field name can match a simple property, a whole table property, or a single
			// column of a table property.
			Property property = logicModel.GetProperty(name);
			if (property == null) {
				// No property has this name, so it is taken as a column name. Each table property
				// with that column buffers the split values. Example: field "c2" = "a,b" with
				// table T of columns [c1,c2] buffers T→c2→["a","b"].
				foreach (Property prop in logicModel.Properties) {
					if (prop is TableProperty) {
						TableProperty tableProp = (TableProperty)prop;
						string[] columnNames = tableProp.ColumnNames;
						int found = GetColumnIndexOf(columnNames, name);
						if (found != -1) {
							string[] columnValues = SplitStringArrayFieldValue(value);
							ConfigureTableParameterInfo(tableProp.Name, columnNames[found], columnValues);
						}
					}
				}
			} else if (property is SimpleProperty) {
				((SimpleProperty)property).Value = value;
			} else if (property is TableProperty) {
				// A whole-table value is flat in row order and is cut into rows of ColumnCount.
				// Example: 2 columns and "a,b,c,d,e" give 5 values, 5/2 = 2 rows [a,b],[c,d], and
				// "e" is dropped.
				string[] values = SplitStringArrayFieldValue(value);

				TableProperty tableProperty = (TableProperty)property;

				List<string[]> tableValues = new List<string[]>();
				for (int row = 0; row < values.Length / tableProperty.ColumnCount; row++) {
					tableValues.Add(ArrayUtil.SubArray(values, row * tableProperty.ColumnCount, tableProperty.ColumnCount));
				}

				tableProperty.Values = tableValues.ToArray();

			} else {
				throw new InvalidOperationException(MapperStrings.LogicInvalidPropertyError);
			}
		}

		///<summary>
		/// ',' 로 구분된 문자열을 분할한다. '\' 로 이스케이프된 ',' 와 '\' 는 문자 그대로 취급한다.
		///</summary>
		private static string[] SplitStringArrayFieldValue(string value) {
			// Example: a\,b,c\\ gives ["a,b", "c\"]. Any other character after a backslash throws
			// InvalidOperationException.
			char[] chars = value.ToCharArray();
			List<string> ret = new List<string>();
			StringBuilder builder = new StringBuilder();

			for (int i = 0, length = chars.Length; i < length; i++) {
				if (chars[i] == '\\') {
					if (chars[i + 1] == '\\') {
						builder.Append('\\');
						i++;
					} else if (chars[i + 1] == ',') {
						builder.Append(',');
						i++;
					} else {
						throw new InvalidOperationException();
					}
				} else if (chars[i] == ',') {
					// Each unescaped comma ends a value, so "a,,b" gives an empty middle value.
					ret.Add(builder.ToString());
					builder = new StringBuilder();
				} else {
					builder.Append(chars[i]);
				}
			}
			// The last value is always added, so n unescaped commas give n+1 values, and "" gives
			// one empty value.
			ret.Add(builder.ToString());
			return ret.ToArray();
		}

		/// <summary>
		/// Returns the first exact, case-sensitive match, or -1 when no column has that name.
		/// </summary>
		private static int GetColumnIndexOf(string[] columnNames, string name) {
			for (int i = 0, length = columnNames.Length; i < length; i++) {
				if (columnNames[i].Equals(name)) {
					return i;
				}
			}
			return -1;
		}

		private void InitializeTableParameterInfo() {
			tableParameterMap.Clear();
		}

		/// <summary>
		/// A later field for the same table and column replaces the earlier values.
		/// </summary>
		private void ConfigureTableParameterInfo(string tableParameterKey, string columnName, string[] columnValues) {
			Dictionary<string, string[]> columns;
			if (!tableParameterMap.ContainsKey(tableParameterKey)) {
				columns = new Dictionary<string, string[]>();
				tableParameterMap.Add(tableParameterKey, columns);
			}
			columns = tableParameterMap[tableParameterKey];
			if (!columns.ContainsKey(columnName)) {
				columns.Add(columnName, columnValues);
			} else {
				columns[columnName] = columnValues;
			}

			tableParameterMap[tableParameterKey] = columns;
		}

		/// <summary>
		/// For each buffered table name that is a table property on this logic, the table is
		/// rebuilt from its columns, replacing any Values set directly by a whole-table field.
		/// </summary>
		private void SaveTableParameterInfo(LogicModel logic) {
			foreach (string tableParameterKey in tableParameterMap.Keys) {
				Property property = logic.GetProperty(tableParameterKey);
				if (property is TableProperty) {
					TableProperty tableProperty = ((TableProperty)property);
					Dictionary<string, string[]> tableParameterValues = tableParameterMap[tableParameterKey];
					// The row count is the longest column. Shorter columns leave null cells, and
					// buffered columns missing from ColumnNames are dropped. Example:
					// c1=["a","b"], c2=["x"] give rows [a,x],[b,null].
					int rowCount = GetRowCount(tableParameterValues);
					List<string[]> values = new List<string[]>(rowCount);
					string[] columnNames = tableProperty.ColumnNames;
					for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
						string[] rowArray = new string[columnNames.Length];
						foreach (string columName in tableParameterValues.Keys) {
							string[] rowValues = tableParameterValues[columName];
							if (rowIndex < rowValues.Length) {
								int columnIndex = GetColumnIndexOf(columnNames, columName);
								if (columnIndex != -1) {
									rowArray[columnIndex] = rowValues[rowIndex];
								}
							}
						}
						values.Add(rowArray);
					}
					tableProperty.Values = values.ToArray();
				}
			}
		}

		/// <summary>
		/// Largest column length, or 0 when nothing was buffered, which yields an empty table.
		/// </summary>
		private static int GetRowCount(Dictionary<string, string[]> tableParameterValues) {
			int rowCount = 0;
			foreach (string columName in tableParameterValues.Keys) {
				string[] rowValues = tableParameterValues[columName];
				if (rowValues.Length > rowCount) {
					rowCount = rowValues.Length;
				}
			}
			return rowCount;
		}

		public void LeaveField(XElement field) {

		}

		public void VisitProperty(XElement property) {
			XAttribute id = property.Attribute("id");
			// The id attribute is required. The property is registered before its field
			// expressions are copied in.
			MappingIOModel mappingIO = new MappingPropertyModel(MappingIOModel.InputOutput.Input, id.Value);

			XAttribute type = property.Attribute("type");
			if (type != null) {
				mappingIO.Type = type.Value;
			}


			this.mappingDocumentModel.RegisterMappingIO(mappingIO);

			foreach (string name in MappingPropertyModel.ATTRIBUTE_NAMES) {
				XAttribute mapping = property.Attribute(name);
				if (mapping != null) {
					mappingIO.Fields[name].Expression = mapping.Value;
				}
			}
		}

		public void LeaveProperty(XElement property) {
		}

		public void VisitVariable(XElement variable) {
			XAttribute id = variable.Attribute("id");
			XAttribute name = variable.Attribute("name");
			// Matched to a script variable by name. FirstOrDefault gives null when none matches,
			// and the mapping variable is still created and registered.
			VariableModel variableModel = this.mappingDocumentModel.Mapping.Script.Variables.Children.FirstOrDefault(v => v.Name == name.Value);
			MappingIOModel mappingIO = new MappingVariableModel(MappingIOModel.InputOutput.Input, variableModel, id.Value);
			this.mappingDocumentModel.RegisterMappingIO(mappingIO);
		}

		public void LeaveVariable(XElement variable) {
		}

		/// <summary>
		/// Ref and link elements cannot occur in this document version.
		/// </summary>
		public void VisitRef(XElement refElement) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}

		public virtual void LeaveRef(XElement refElement) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}

		public void VisitLink(XElement link, int index) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}
		public void LeaveLink(XElement link, int index) {
			throw new NotSupportedException("document version = 2.0.2.3");
		}

		/// <summary>
		/// Records a link from the current input source to the target id; the link is built later
		/// in LeaveMapping.
		/// </summary>
		public void VisitOutputLink(XElement outputLink, int index) {
			Assert.NotNull(outputLink, "outputLink");
			string outputTarget = outputLink.Attribute("id").Value;
			string layer = outputLink.Attribute("layer").Value;
			int findOutputIndex = 0;

			// The index attribute is optional; when it is missing or not an integer, TryParse
			// leaves 0.
			if (outputLink.Attribute("index") != null) {
				int.TryParse(outputLink.Attribute("index").Value, out findOutputIndex);
			}

			// With no open input source the link has no start, so it is dropped.
			if (currentInputSource.Count > 0) {
				InputSource inputSource = this.currentInputSource.Peek();
				outputLinks.Add(new OutputLinkInfo(inputSource, outputTarget, findOutputIndex, layer));
			}
		}

		public void LeaveOutputLink(XElement outputLinks, int index) {
		}

		public void VisitMapping(XElement mapping) {
		}

		public void LeaveMapping(XElement mapping) {
			// Pending links are applied in ascending recorded index. OrderBy is stable, so equal
			// indexes keep document order.
			foreach (OutputLinkInfo outputLink in this.outputLinks.OrderBy(link => link.OutputIndex)) {
				int findOutputIndex = outputLink.OutputIndex;
				OutputTarget target = this.mappingDocumentModel.LookupOutputTarget(outputLink.OutputTargetId);

				try {
					// Merge output elements, merge output attributes and merge logics ignore the
					// recorded index and take the next slot they can connect to this source.
					if (target is MergeOutputSchemaElementModel) {
						findOutputIndex = ((MergeOutputSchemaElementModel)target).NextConnectableIndex(outputLink.InputSource);
					} else if (target is MergeOutputSchemaAttributetModel) {
						findOutputIndex = ((MergeOutputSchemaAttributetModel)target).NextConnectableIndex(outputLink.InputSource);
					}
					if (target is LogicModel && ((LogicModel)target).IsMergeLogic) {
						findOutputIndex = ((LogicModel)target).NextConnectableIndex(outputLink.InputSource);
					}
				} catch (MappingException) {
					// NodeSet등에 설정할 수 없으므로 무시하고 넘어간다.
					continue;
				}

				// A link is created only when the index is below the target's InputLinkCount. Its
				// layer is looked up by name among the document's layers, and the name is also set
				// on the link.
				if (target.InputLinkCount > findOutputIndex) {
					LinkModel link = this.mappingDocumentModel.AddLink(outputLink.InputSource, target, findOutputIndex, ArrayUtil.Find(this.mappingDocumentModel.Layers.Children, layer => layer.Name == outputLink.LayerName));
					link.LayerName = outputLink.LayerName;
				}

			}
		}

		/// <summary>
		/// Immutable record of one pending output link: source, target id, recorded input index and
		/// layer name.
		/// </summary>
		private class OutputLinkInfo {
			private readonly InputSource inputSource;
			private readonly string outputTargeId;
			private readonly int outputIndex;
			private readonly string layerName;

			public OutputLinkInfo(InputSource inputSource, string outputTargetId, int outputIndex, string layerName) {
				this.inputSource = inputSource;
				this.outputTargeId = outputTargetId;
				this.outputIndex = outputIndex;
				this.layerName = layerName;
			}

			public InputSource InputSource {
				get {
					return inputSource;
				}
			}

			public string OutputTargetId {
				get {
					return outputTargeId;
				}
			}

			public int OutputIndex {
				get {
					return outputIndex;
				}
			}

			public string LayerName {
				get {
					return layerName;
				}
			}
		}
	}
}
