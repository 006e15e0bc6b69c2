/*
 * Rebuilds a MappingDocumentModel from mapping XML as a walker calls paired Visit and Leave
 * methods for nested nodes: input and output schema trees, layers, logics with their fields and
 * table properties, links, and the properties, variables or references that feed each link. The
 * class keeps parallel stacks for the open input element, output element, output target and link.
 * Each Visit pushes onto one of them and the matching Leave pops it, so calls must be properly
 * nested for the tops to line up. A link takes its target from the top output target when it is
 * visited. The input node nested inside the link then becomes the link's source. For each logic,
 * VisitLogic must come first, then its fields, then ConfigureLogic while the logic is still the
 * top target, then LeaveLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// Each Visit method creates or looks up a model object and usually pushes it onto a stack; its
    /// Leave counterpart pops it. Handlers for nodes that need no cleanup have empty Leave bodies.
    /// </summary>
    public class MappingDocumentDeserializeVisitor : MappingDocumentVisitor
    {
        /// <summary>
        /// Receives every schema element, layer, logic, link and registered input source built
        /// here; set once in the constructor.
        /// </summary>
        protected readonly MappingDocumentModel mappingDocumentModel;
        /// <summary>
        /// Open input schema elements, innermost on top; new elements, attributes and namespaces
        /// attach to the top, and when the stack empties on leave the finished root is handed to
        /// AddInputSchema.
        /// </summary>
        protected readonly Stack<SchemaElementModel> currentInputElementModel = new Stack<SchemaElementModel>();
        /// <summary>
        /// Open output schema elements; unlike input, the root is registered on the output schema
        /// as soon as it is visited, and the stack only supplies parents for children.
        /// </summary>
        protected readonly Stack<SchemaElementModel> currentOutputElementModel = new Stack<SchemaElementModel>();
        /// <summary>
        /// Open links, innermost on top; a null entry is pushed when the link had no target, so
        /// every reader checks Peek() != null before using it.
        /// </summary>
        protected readonly Stack<LinkModel> currentLinkModel = new Stack<LinkModel>();
        /// <summary>
        /// What a newly visited link connects into: an output element, output attribute, output
        /// variable, output handler, logic, or null inside a virtual node.
        /// </summary>
        protected readonly Stack<OutputTarget> currentOutputTarget = new Stack<OutputTarget>();

        /// <summary>
        /// Layer applied to logics that carry no layerName; set by VisitLayer, cleared by
        /// LeaveLayer, and switched temporarily by VisitLogic when a logic names an existing layer.
        /// </summary>
        protected LayerModel currentLayerModel;
        /// <summary>
        /// The logic XML element whose layerName switched currentLayerModel; LeaveLogic compares by
        /// reference so only leaving that same element resets the layer.
        /// </summary>
        protected XElement firstVisitedLogicInCurrentLayer;

        /// <summary>
        /// Component and document name of the input being read; only filled when the document
        /// supports multiple inputs, and consumed by AddInputSchema to pick the right input schema.
        /// </summary>
        protected ComponentModel currentInputComponent;
        protected string currentInputDocumentName;

        /// <summary>
        /// The first layer reuses the BaseLayer the document already owns instead of adding a new
        /// one.
        /// </summary>
        private bool isFirstLayer = true;

        /// <summary>
        /// Per-logic staging of table values keyed first by table property name, then by column
        /// name, each holding that column's values row by row; cleared in VisitLogic and applied in
        /// ConfigureLogic.
        /// </summary>
        private Dictionary<string, Dictionary<string, string[]>> tableParameterMap =
            new Dictionary<string, Dictionary<string, string[]>>();

        public MappingDocumentDeserializeVisitor(MappingDocumentModel mappingDocumentModel)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }
        
        public void VisitInput(XElement input)
        {
            // For single-input documents the component stays null, which AddInputSchema never
            // reads in that case.
            if (mappingDocumentModel.SupportMultipleInput)
            {
                XAttribute nameAttr = input.Attribute("name");
                // A missing name or documentName attribute makes .Value throw a
                // NullReferenceException.
                currentInputComponent = mappingDocumentModel.Mapping.Script.LookupComponentByName(nameAttr.Value);
                currentInputDocumentName = input.Attribute("documentName").Value;
            }
        }
        
        public void LeaveInput(XElement input)
        {
            currentInputComponent = null;
            // Resets to an empty string rather than null.
            currentInputDocumentName = "";
        }

        public void VisitLayer(XElement layer)
        {
            // The name attribute is required; a missing one throws when .Value is read.
            string layerName = layer.Attribute("name").Value;

            // 最初の場合は作成済みの標準レイヤを利用する
            if(isFirstLayer)
            {
                mappingDocumentModel.BaseLayer.Name = layerName;
                // Renaming the base layer to anything other than the standard basic name marks the
                // document as using multiple layers.
                if (layerName != MapperStrings.LayerBasic)
                {
                    mappingDocumentModel.BaseLayer.IsDefaultNameSingleLayer = false;    
                }
                currentLayerModel = mappingDocumentModel.BaseLayer;
                isFirstLayer = false;
                return;
            }

            // Every later layer is appended, becomes current, and switches the base layer out of
            // default-single-layer mode.
            LayerModel newLayer = new LayerModel(mappingDocumentModel);
            newLayer.Name = layerName;
            mappingDocumentModel.Layers.Add(newLayer);
            currentLayerModel = newLayer;
            mappingDocumentModel.BaseLayer.IsDefaultNameSingleLayer = false;
        }

        public void LeaveLayer(XElement layer)
        {
            // Logics visited outside any layer fall into the no-current-layer branch of
            // VisitLogic.
            currentLayerModel = null;
        }
        
        public void VisitInputElement(XElement element)
        {
            // id is optional; when absent the constructor without an id is used, otherwise the
            // saved id is kept so references can find the element.
            XAttribute id = element.Attribute("id");
            XAttribute qName = element.Attribute("qName");
            Assert.NotNull(qName, "qName");

            SchemaElementModel newElement = null;
            if (id == null)
            {
                newElement = new SchemaElementModel(qName.Value, MappingIOModel.InputOutput.Input);
            }
            else
            {
                newElement = new SchemaElementModel(qName.Value, MappingIOModel.InputOutput.Input, id.Value);
            }

            // Only attribute names listed in SchemaElementModel.AttributeNames are copied into
            // fields; any other XML attribute is ignored.
            foreach (string attrValue in SchemaElementModel.AttributeNames)
            {
                XAttribute attr = element.Attribute(attrValue);
                if (attr != null)
                {
                    newElement.Fields[attrValue].Expression = attr.Value;
                }
            }

            // A child is attached to its parent before it is pushed; a root has no parent here and
            // is handed over in LeaveInputElement instead.
            if (currentInputElementModel.Count > 0)
            {
                currentInputElementModel.Peek().Elements.Add(newElement);
            }

            currentInputElementModel.Push(newElement);
        }

        /// <summary>
        /// Attaches a completed input root to the right schema. Multi-input documents use the
        /// component ID and document name captured by VisitInput. DocumentMappingDocumentModel uses
        /// its single input schema. Any other model type ignores the root. Overridable by
        /// subclasses.
        /// </summary>
        protected virtual void AddInputSchema(SchemaElementModel schema, XElement element)
        {
            if (mappingDocumentModel.SupportMultipleInput)
            {
                mappingDocumentModel.GetInputSchema(currentInputComponent.ID, currentInputDocumentName)
                    .SetInitialRootElement(schema);
            }
            else if (mappingDocumentModel is DocumentMappingDocumentModel)
            {
                mappingDocumentModel.InputSchema.SetInitialRootElement(schema);
            }
        }

        public void LeaveInputElement(XElement element)
        {
            // Only popping the outermost element empties the stack, so AddInputSchema runs once
            // per root.
            SchemaElementModel elementModel = currentInputElementModel.Pop();
            if (currentInputElementModel.Count == 0)
            {
                AddInputSchema(elementModel, element);
            }
        }
        
        public void VisitOutputElement(XElement element)
        {
            XAttribute id = element.Attribute("id");
            XAttribute qName = element.Attribute("qName");
            Assert.NotNull(qName, "qName");
            
            SchemaElementModel newElement;
            if (id == null)
            {
                newElement = new SchemaElementModel(qName.Value, MappingIOModel.InputOutput.Output);
            }
            else
            {
                newElement = new SchemaElementModel(qName.Value, MappingIOModel.InputOutput.Output, id.Value);
            }

            foreach (string attrValue in SchemaElementModel.AttributeNames)
            {
                XAttribute attr = element.Attribute(attrValue);
                if (attr != null)
                {
                    newElement.Fields[attrValue].Expression = attr.Value;
                }
            }
            // The first output element visited becomes the root; all later ones are nested under
            // the current top.
            if (currentOutputElementModel.Count > 0)
            {
                currentOutputElementModel.Peek().Elements.Add(newElement);
            }
            else
            {
                mappingDocumentModel.OutputSchema.SetInitialRootElement(newElement);
            }

            currentOutputElementModel.Push(newElement);
            // The element is also pushed as output target so links nested inside it connect into
            // it; both stacks are popped together in LeaveOutputElement.
            currentOutputTarget.Push(newElement);
        }

        public void LeaveOutputElement(XElement element)
        {
            currentOutputElementModel.Pop();
            currentOutputTarget.Pop();
        }

        public void VisitInputNamespaceDeclaration(XElement namespaceDeclaration)
        {
            // Both URI and qName attributes are required; a missing one throws on .Value.
            XAttribute uri = namespaceDeclaration.Attribute("URI");
            XAttribute qName = namespaceDeclaration.Attribute("qName");

            SchemaNamespaceModel newNamespace = new SchemaNamespaceModel(uri.Value, qName.Value);
            // The namespace belongs to the innermost open input element; with no element open,
            // Peek throws InvalidOperationException.
            currentInputElementModel.Peek().Namespaces.Add(newNamespace);
        }
        public void LeaveInputNamespaceDeclaration(XElement namespaceDeclaration)
        {
        }

        public void VisitOutputNamespaceDeclaration(XElement namespaceDeclaration)
        {
            XAttribute uri = namespaceDeclaration.Attribute("URI");
            XAttribute qName = namespaceDeclaration.Attribute("qName");

            SchemaNamespaceModel newNamespace = new SchemaNamespaceModel(uri.Value, qName.Value);
            // Same rule as the input case, applied to the innermost open output element.
            currentOutputElementModel.Peek().Namespaces.Add(newNamespace);
        }

        public void LeaveOutputNamespaceDeclaration(XElement namespaceDeclaration)
        {
        }

        /// <summary>
        /// Input handlers are registered but never pushed, because nothing nested in them needs a
        /// parent or target.
        /// </summary>
        public void VisitInputHandler(XElement element)
        {
            XAttribute id = element.Attribute("id");
            CustomLogicHandlerModel newInput = null;
            if (id == null)
            {
                newInput = new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input);
            }
            else
            {
                newInput = new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input, id.Value);
            }

            foreach (string attrValue in CustomLogicHandlerModel.AttributeNames)
            {
                XAttribute attr = element.Attribute(attrValue);
                if (attr != null)
                {
                    newInput.Fields[attrValue].Expression = attr.Value;
                }
            }
            ((CustomLogicMappingDocumentModel) mappingDocumentModel).AddInputHandler(newInput);
        }

        public void VisitOutputVariable(XElement outputVariable)
        {
            string name = outputVariable.Attribute("name").Value;
            // The output script variable is matched by name against the mapping's existing
            // variables, and the result is pushed as the target for links nested inside this node.
            MappingVariableModel variable = ArrayUtil.Find(mappingDocumentModel.Mapping.OutputScriptVariables.Children,
                variable1 => variable1.Name == name);
            currentOutputTarget.Push(variable);
        }

        public void LeaveOutputVariable(XElement outputVariable)
        {
            currentOutputTarget.Pop();
        }

        public void LeaveInputHanelr(XElement element)
        {
        }

        public void VisitOutputHandler(XElement element)
        {
            // The document's single output handler becomes the target for nested links; the cast
            // requires a CustomLogicMappingDocumentModel.
            currentOutputTarget.Push(((CustomLogicMappingDocumentModel) mappingDocumentModel).OutputHandler);
        }

        public void LeaveOutputHandler(XElement element)
        {
            currentOutputTarget.Pop();
        }

        /// <summary>
        /// Input attributes are attached but not pushed, since links never target input nodes.
        /// </summary>
        public void VisitInputAttribute(XElement attribute)
        {
            XAttribute id = attribute.Attribute("id");
            XAttribute qName = attribute.Attribute("qName");
            Assert.NotNull(qName, "qName");

            SchemaAttributeModel newModel = null;
            if (id == null)
            {
                newModel = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Input);
            }
            else
            {
                newModel = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Input, id.Value);
            }

            foreach (string attrValue in SchemaAttributeModel.AttributeNames)
            {
                XAttribute attr = attribute.Attribute(attrValue);
                if (attr != null)
                {
                    newModel.Fields[attrValue].Expression = attr.Value;
                }
            }

            // Attaches to the innermost open input element, which must exist.
            currentInputElementModel.Peek().Attributes.Add(newModel);
        }

        public void LeaveInputAttribute(XElement attribute)
        {
        }

        public void VisitOutputAttribute(XElement attribute)
        {
            XAttribute id = attribute.Attribute("id");
            XAttribute qName = attribute.Attribute("qName");
            Assert.NotNull(qName, "qName");

            SchemaAttributeModel newModel;
            if (id == null)
            {
                newModel = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Output);
            }
            else
            {
                newModel = new SchemaAttributeModel(qName.Value, MappingIOModel.InputOutput.Output, id.Value);
            }

            foreach (string attrValue in SchemaAttributeModel.AttributeNames)
            {
                XAttribute attr = attribute.Attribute(attrValue);
                if (attr != null)
                {
                    newModel.Fields[attrValue].Expression = attr.Value;
                }
            }

            // Output attributes attach to the innermost output element and also become the link
            // target until LeaveOutputAttribute.
            currentOutputElementModel.Peek().Attributes.Add(newModel);
            currentOutputTarget.Push(newModel);
        }

        public void LeaveOutputAttribute(XElement attribute)
        {
            currentOutputTarget.Pop();
        }

        public void VisitVirtual(XElement virtualElement)
        {
            // A null target makes VisitLink create no LinkModel for links inside a virtual node;
            // it pushes a null link instead.
            currentOutputTarget.Push(null);
        }

        public void LeaveVirtual(XElement virtualElement)
        {
            currentOutputTarget.Pop();
        }

        /// <summary>
        /// 一つのロジックの設定開始時に呼ばれる。<br/>
        /// このメソッドが呼ばれるのは必ずVisitProperty()とVisitField()の前である。<br/>
        /// </summary>
        /// <param name="logic"></param>
        public void VisitLogic(XElement logic)
        {
            // Table values staged for the previous logic are dropped so they cannot leak into this
            // one.
            InitializeTableParameterInfo();

            string className = logic.Attribute("class").Value;
            ILogicConfiguratorService service = mappingDocumentModel.MapperContext.GetService<ILogicConfiguratorService>();
            // The configurator is chosen from the class attribute together with the document's
            // mapping type, and it builds the empty logic model and supplies its image.
            LogicConfigurator configurator = service.GetLogicConfigrator(className,
                                                                         MappingTypeUtil.Expression(
                                                                             mappingDocumentModel.MappingType));
            XAttribute id = logic.Attribute("id");
            // A missing id attribute passes null to CreateLogicModel.
            LogicModel newLogic = configurator.CreateLogicModel(mappingDocumentModel, id != null ? id.Value : null);
            
            XAttribute layerNameAttribute = logic.Attribute("layerName");
            if (layerNameAttribute == null)
            {
                // A logic without a layerName, read outside any layer or inside the base layer,
                // gets the base layer's name when multiple layers are in use. For example, with
                // the base renamed to "Main", it behaves as if layerName="Main".
                if (currentLayerModel == null || (currentLayerModel == mappingDocumentModel.BaseLayer))
                {
                    if (!mappingDocumentModel.BaseLayer.IsDefaultNameSingleLayer)
                    {
                        // 複数レイヤ機能が有効で、ロジックの所属が明確でない場合はデフォルトレイヤに所属させる。
                        layerNameAttribute = new XAttribute("layerName", mappingDocumentModel.BaseLayer.Name);
                    }
                }
            }
            if(layerNameAttribute != null)
            {
                newLogic.LayerName = layerNameAttribute.Value;
                LayerModel layer = mappingDocumentModel.Layers.Children.FirstOrDefault(
                    layer1 => layer1.Name == layerNameAttribute.Value);
                if(layer != null)
                {
                    // Only the first layer-switching logic is remembered, so a nested logic naming
                    // another layer does not move currentLayerModel; the switch lasts until that
                    // first logic is left.
                    if(firstVisitedLogicInCurrentLayer == null)
                    {
                        currentLayerModel = layer;
                        firstVisitedLogicInCurrentLayer = logic;
                    }
                }
            }
            else if(currentLayerModel != null && !currentLayerModel.IsDefaultNameSingleLayer)
            {
                newLogic.LayerName = currentLayerModel.Name;
            }

            newLogic.ImageUri = configurator.ImageUri;

            mappingDocumentModel.Logics.Add(newLogic);


            // リンクの入力元がロジックなので、先にこのロジックのリンクを記録している
            if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
            {
                currentLinkModel.Peek().InputSource = newLogic;
                newLogic.AddOutputLink(currentLinkModel.Peek());
                // The link takes the layer only when the logic has an explicit or inferred
                // layerName; otherwise it keeps the layer VisitLink gave it.
                if(layerNameAttribute != null)
                {
                    currentLinkModel.Peek().LayerName = layerNameAttribute.Value;
                }
            }

            // Logic-level settings stored as XML attributes are copied into fields for every name
            // in LogicFieldNames that is present.
            foreach (string fieldName in MappingDocumentDeserializer.LogicFieldNames)
            {
                XAttribute attribute = logic.Attribute(fieldName);
                if (attribute != null)
                {
                    newLogic.Fields[fieldName].Expression = attribute.Value;
                }
            }

            // Pushed so VisitField, ConfigureLogic and nested links find this logic on top; popped
            // in LeaveLogic.
            currentOutputTarget.Push(newLogic);
        }


        /// <summary>
        /// 一つロジックの全ての情報（プロパティなど）を解析し終えた時に呼ばれる<br/>
        /// </summary>
        public void ConfigureLogic()
        {
            // The cast assumes the logic pushed by VisitLogic is still on top, so this must run
            // after the logic's fields and before LeaveLogic.
            LogicModel logic = (LogicModel)currentOutputTarget.Peek();

            // Table values are applied before the custom-logic check, so custom logics receive
            // them too.
            SaveTableParameterInfo(logic);

            // CustomLogicは設定ファイルに頼らないので特殊処理
            if (CustomLogicConfigurator.IsCustomLogic(logic))
            {
                return;
            }

            // Non-custom logics get property constraints and their accepted input handler types
            // from the logic configuration.
            LogicPropertyConfigurator propertyConfigurator = new LogicPropertyConfigurator(mappingDocumentModel.MapperContext.StudioContext, logic, false);
            propertyConfigurator.CreateConstraints();
            logic.InputTypes = propertyConfigurator.InputHandlerTypes;
        }

        public void LeaveLogic(XElement logic)
        {
            // Reference comparison: only leaving the element that switched the layer resets it, so
            // later logics fall back to the normal layer rules.
            if(firstVisitedLogicInCurrentLayer == logic)
            {
                currentLayerModel = null;
                firstVisitedLogicInCurrentLayer = null;
            }
            currentOutputTarget.Pop();
        }

        private void InitializeTableParameterInfo()
        {
            tableParameterMap.Clear();
        }

        /// <summary>
        /// Upserts one column's values under a table property; a later field for the same column
        /// replaces the earlier array.
        /// </summary>
        private void ConfigureTableParameterInfo(string tableParameterKey, string columnName, string[] columnValues)
        {
            Dictionary<string, string[]> columnMap;
            if (!tableParameterMap.ContainsKey(tableParameterKey))
            {
                columnMap = new Dictionary<string, string[]>();
                tableParameterMap.Add(tableParameterKey, columnMap);
            }

            columnMap = tableParameterMap[tableParameterKey];
            if (!columnMap.ContainsKey(columnName))
            {
                columnMap.Add(columnName, columnValues);
            }
            else
            {
                columnMap[columnName] = columnValues;
            }

            tableParameterMap[tableParameterKey] = columnMap;
            
        }

        /// <summary>
        /// Turns the staged columns into rows ordered by the table's ColumnNames. For example, with
        /// columns [a,b,c] and staged {a:[1,2], c:[x]}, rowCount is 2 and the rows become
        /// [1,null,x] and [2,null,null]. Columns never staged stay null, and a shorter column
        /// leaves its later cells null.
        /// </summary>
        private void SaveTableParameterInfo(LogicModel logic)
        {
            foreach (string propertyName in tableParameterMap.Keys)
            {
                // Staged keys that do not name a TableProperty on this logic are ignored.
                Property property = logic.GetProperty(propertyName);
                if(property is TableProperty)
                {
                    TableProperty tableProperty = (TableProperty)property;

                    Dictionary<string, string[]> columnValueMap = tableParameterMap[propertyName];

                    int rowCount = GetRowCount(columnValueMap);
                    List<string[]> values = new List<string[]>(rowCount);

                    string[] columnNames = tableProperty.ColumnNames;
                    for(int i = 0; i < rowCount; i++ )
                    {
                        string[] columnValues = new string[columnNames.Length];
                        foreach (string columnName in columnValueMap.Keys)
                        {
                            string[] columnValueArray = columnValueMap[columnName];
                            if (i >= columnValueArray.Length)
                            {
                                continue;
                            }

                            // Staged column names not found in ColumnNames are dropped.
                            int columnIndex = GetColumnIndexOf(columnNames, columnName);
                            if(columnIndex != -1)
                            {
                                columnValues[columnIndex] = columnValueArray[i];
                            }
                        }
                        values.Add(columnValues);
                    }
                    tableProperty.Values = values.ToArray();
                }
            }
        }

        /// <summary>
        /// Row count is the longest staged column; an empty map gives 0, which yields an empty
        /// Values array.
        /// </summary>
        private static int GetRowCount(Dictionary<string, string[]> tableParameterValues)
        {
            int result = 0;
            foreach (string columnName in tableParameterValues.Keys)
            {
                string[] columnValues = tableParameterValues[columnName];
                if (columnValues.Length > result)
                {
                    result = columnValues.Length;
                }
            }
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match by Equals; returns -1 when absent, and a null entry in
        /// columnNames would throw.
        /// </summary>
        private static int GetColumnIndexOf(string[] columnNames, string name)
        {
            int columnNameLength = columnNames.Length;
            for (int i = 0, end = columnNameLength; i < end; i++)
            {
                if (columnNames[i].Equals(name))
                {
                    return i;
                }
            }

            return -1;
        }

        public void VisitField(XElement field)
        {
            string name = field.Attribute("name").Value;

            // A field without a value attribute leaves the property as the configurator created
            // it.
            if (field.Attribute("value") == null)
            {
                return;
            }

            string value = field.Attribute("value").Value;

            LogicModel logicModel = (LogicModel) currentOutputTarget.Peek();
            Property property = logicModel.GetProperty(name);

            // An unknown name is treated as a column name. Every table property with a column of
            // that name gets the split values staged for it, and the rows are built later in
            // SaveTableParameterInfo.
            if (property == null)
            {
                foreach (Property prop in logicModel.Properties)
                {
                    if (prop is TableProperty)
                    {
                        TableProperty tableProperty = (TableProperty)prop;
                        string[] columnNames = tableProperty.ColumnNames;
                        int columnIndex = GetColumnIndexOf(columnNames, name);

                        if(columnIndex != -1)
                        {
                            string[] columnValues = SplitStringArrayFieldValue(value);
                            ConfigureTableParameterInfo(tableProperty.Name, columnNames[columnIndex], columnValues);
                        }
                    }
                }

                return;

            }
            // Simple properties take the raw attribute value with no splitting or unescaping.
            if (property is SimpleProperty)
            {
                ((SimpleProperty) property).Value = value;
                return;
            }
            if (property is TableProperty)
            {
                string[] values = SplitStringArrayFieldValue(value);
                TableProperty tableProperty = (TableProperty) property;
                List<string[]> components = new List<string[]>();

                // The value is a flat row-major list cut into rows of ColumnCount. For example,
                // with 2 columns, "a,b,c,d,e" gives [a,b] and [c,d], and the trailing e is dropped
                // by integer division.
                for (int row = 0; row < values.Length / tableProperty.ColumnCount; row++)
                {
                    components.Add(ArrayUtil.SubArray(values, row * tableProperty.ColumnCount,
                                                      tableProperty.ColumnCount));
                }

                tableProperty.Values = components.ToArray();
                return;
            }
            // Any other property type alerts the user and leaves the property unchanged.
            UserNotification.Alert(MapperStrings.SerializerMappingError,
                                   new InvalidOperationException(MapperStrings.LogicInvalidPropertyError));
        }

        public void LeaveField(XElement field)
        {
        }

        /// <summary>
        /// 入力パラメータ情報読み込み。
        /// </summary>
        /// <param name="property"></param>
        public void VisitProperty(XElement property)
        {
            string id = property.Attribute("id").Value;
            string componentName = property.Attribute("componentName").Value;
            string propertyName = property.Attribute("propertyName").Value;

            // Type defaults to String when the attribute is absent.
            string typeName = "String";

            if (property.Attribute("type") != null)
            {
                typeName = property.Attribute("type").Value;
            }
            
            XAttribute layerNameAttribute = property.Attribute("layerName");

            ComponentModel component = mappingDocumentModel.Mapping.Script.GetComponentByName(componentName);
            // When the named component no longer exists in the script, the link being built is
            // removed from the document's Links and no input source is registered.
            if (component == null)
            {
                if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
                {
                    LinkModel link = currentLinkModel.Peek();
                    mappingDocumentModel.Links.Remove(link);
                }
                return;
            }

            MappingPropertyModel newProperty1 = null;
            // An existing variable of the component with the same PropertyName is reused. When its
            // ID differs from the saved id, it is unregistered before the change and registered
            // again after, so later refs resolve it by the saved id.
            MappingPropertyModel[] inputs = mappingDocumentModel.Mapping.GetComponentVariables(component.ID);
            if (inputs != null)
            {
                newProperty1 = inputs.FirstOrDefault(prop => prop.PropertyName == propertyName);
                if (newProperty1 != null && newProperty1.ID != id)
                {
                    mappingDocumentModel.UnregisterMappingIO(newProperty1);
                    newProperty1.ID = id;
                    mappingDocumentModel.RegisterMappingIO(newProperty1);
                }
            }
            // When nothing matches, a new input property is created with the saved id and
            // registered.
            if (newProperty1 == null)
            {
                newProperty1 = new MappingPropertyModel(MappingIOModel.InputOutput.Input, id)
                                    {
                                            PropertyName = propertyName,
                                            ComponentName = componentName,
                                            Type = typeName
                                    };
                mappingDocumentModel.RegisterMappingIO(newProperty1);
            }

            if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
            {
                currentLinkModel.Peek().InputSource = newProperty1;
                newProperty1.AddOutputLink(currentLinkModel.Peek());
                // The link is moved only to a layer that already exists; an unknown layerName
                // leaves the layer set in VisitLink.
                if(layerNameAttribute != null)
                {
                    LayerModel layer = mappingDocumentModel.Layers.Children.FirstOrDefault(
                        layer1 => layer1.Name == layerNameAttribute.Value);
                    if(layer != null)
                    {
                        currentLinkModel.Peek().LayerName = layer.Name;
                    }
                }
            }
        }

        public void LeaveProperty(XElement property)
        {
        }

        /// <summary>
        /// 入力変数情報読み込み。<br/>
        /// ※既存のコードを流用しているために、実質入力変数のIDを変えるだけで終わっている。
        /// </summary>
        /// <param name="variable"></param>
        public void VisitVariable(XElement variable)
        {
            string id = variable.Attribute("id").Value;
            string name = variable.Attribute("name").Value;
            XAttribute layerNameAttribute = variable.Attribute("layerName");

            // Only input script variables already in the mapping are accepted; otherwise the
            // pending link is removed from Links, as for a missing component.
            MappingVariableModel variableModel = mappingDocumentModel.Mapping.GetInputScriptVariable(name);

            if (variableModel == null)
            {
                if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
                {
                    LinkModel link = currentLinkModel.Peek();
                    mappingDocumentModel.Links.Remove(link);
                }
                return;
            }


            // Re-keys the existing variable to the saved id, unregistering before the ID changes
            // and registering after.
            if (variableModel.ID != id)
            {
                mappingDocumentModel.UnregisterMappingIO(variableModel);
                variableModel.ID = id;
                mappingDocumentModel.RegisterMappingIO(variableModel);
            }

            if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
            {
                currentLinkModel.Peek().InputSource = variableModel;
                variableModel.AddOutputLink(currentLinkModel.Peek());
                if(layerNameAttribute != null)
                {
                    LayerModel layer = mappingDocumentModel.Layers.Children.FirstOrDefault(
                        layer1 => layer1.Name == layerNameAttribute.Value);
                    if(layer != null)
                    {
                        currentLinkModel.Peek().LayerName = layer.Name;
                    }
                }
            }
        }

        public void LeaveVariable(XElement variable)
        {
        }


        /// <summary>
        /// Resolves a source already registered under the id attribute and connects the current
        /// link to it. When nothing is found, the link is removed from Links. Overridable by
        /// subclasses.
        /// </summary>
        public virtual void VisitRef(XElement refElement)
        {
            // Refs outside a link, or inside a link without a target, are ignored.
            if (currentLinkModel.Count > 0 && currentLinkModel.Peek() != null)
            {
                LinkModel link = currentLinkModel.Peek();
                InputSource source = mappingDocumentModel.LookupInputSource(refElement.Attribute("id").Value);

                if (source != null)
                {
                    link.InputSource = source;
                    link.InputSource.AddOutputLink(link);
                    XAttribute layerNameAttribute = refElement.Attribute("layerName");
                    if (layerNameAttribute != null)
                    {
                        LayerModel layer = mappingDocumentModel.Layers.Children.FirstOrDefault(
                            layer1 => layer1.Name == layerNameAttribute.Value);
                        if (layer != null)
                        {
                            link.LayerName = layer.Name;
                        }
                    }
                }
                else
                {
                    mappingDocumentModel.Links.Remove(link);
                }
            }
        }

        public virtual void LeaveRef(XElement refElement)
        {
        }

        /// <summary>
        /// リンクの作成。
        /// </summary>
        /// <param name="link"></param>
        /// <param name="index"></param>
        public void VisitLink(XElement link, int index)
        {
            // target is null in custom logic.
            OutputTarget target = null;
            // With no enclosing target, or a null one from a virtual node or missing variable, no
            // LinkModel is built.
            if (currentOutputTarget.Count > 0)
            {
                target = currentOutputTarget.Peek();
            }

            LinkModel newLink = null;
            if (target != null)
            {
                newLink = new LinkModel(mappingDocumentModel) {ConnectorIndex = index, OutputTarget = target};

                // The link is stored at connector index on its target before its source is known;
                // the nested input node fills InputSource later.
                target.SetInputLink(index, newLink);

                if(target is LogicModel)
                {
                    // A link into a logic starts on the logic's layer; an explicit layerName on
                    // its source may override this later.
                    newLink.LayerName = ((LogicModel) target).LayerName;
                }

                mappingDocumentModel.Links.Add(newLink);
            }

            // Pushed even when null so LeaveLink always pops a matching entry.
            currentLinkModel.Push(newLink);
        }
        public void LeaveLink(XElement link, int index)
        {
            currentLinkModel.Pop();
        }
        
        /// <summary>
        /// Splits a comma-separated value where backslash escapes a backslash or comma. For
        /// example, a\,b,c\\ gives ["a,b", "c\"]. An empty string gives one empty field, and "a,"
        /// gives ["a", ""]. Any other escape throws InvalidOperationException, and a trailing lone
        /// backslash reads past the array end and throws IndexOutOfRangeException.
        /// </summary>
        private static string[] SplitStringArrayFieldValue(string value)
        {
            char[] source = value.ToCharArray();
            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();

            for (int i = 0, end = source.Length; i < end; i++)
            {
                if (source[i] == '\\')
                {
                    if (source[i+1] == '\\')
                    {
                        sb.Append('\\');
                        i++;
                    }
                    else if (source[i+1] == ',')
                    {
                        sb.Append(',');
                        i++;
                    }
                    else
                    {
                        throw new InvalidOperationException("Invalid escape sequence. sequence=" + source[i] + source[i+1]);
                    }
                }
                else if(source[i] == ',')
                {
                    fields.Add(sb.ToString());
                    sb = new StringBuilder();
                }
                else
                {
                    sb.Append(source[i]);
                }
            }

            // The last field has no comma after it, so it is added after the loop.
            fields.Add(sb.ToString());


            return fields.ToArray();
        }
    }
}
