/*
 * Turns a script model into an indented UTF-8 XML string. Serialize(ScriptContent) first lets
 * every component prepare itself. It then writes the script's own attributes and three children
 * sections for variables, relations and components, each written by an overload of Serialize. The
 * fields a component or relation writes come from a configurator fetched through the
 * DesignerContext, split into plain, base and extension attributes; base fields are written only
 * when they differ from the configurator's value. Component-specific extras are added by switches
 * on the component name or type, and variable schemas are read from the origin component's output
 * constraints.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System.IO;
using System.Text;
using System.Xml;

using D = Sollador.DataSpider.Framework.DataObjects;
using IO = Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptSerializer
    {
        /// <summary>
        /// Source of the component and relation configurator services; the constructor asserts that
        /// it is not null.
        /// </summary>
        private readonly DesignerContext context;

        public ScriptSerializer(DesignerContext context)
        {
            Assert.NotNull(context, "Context");
            this.context = context;
        }

        public string Serialize(ScriptContent script)
        {
            Assert.NotNull(script, "Script");

            // Not disposed here: it is read with ToArray after the writer is closed, which
            // MemoryStream still allows.
            MemoryStream stream = new MemoryStream();
            var settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true
            };

            // Runs before any writing, so whatever a component updates for saving is already in
            // place when its fields are read below.
            foreach (var component in script.Components)
            {
                component.PreProcessScriptSaving();
            }

            // The StreamWriter is created without a byte-order mark, so the bytes decoded at the
            // end do not begin with a U+FEFF character. The using block must end before ToArray so
            // the writer's buffered output is flushed into the stream.
            using (XmlWriter w = XmlWriter.Create(new StreamWriter(stream, new UTF8Encoding(false)), settings))
            {
                w.WriteStartDocument();

                #region Script

                w.WriteStartElement(ScriptXml.TagNameScript);

                // Script
                w.WriteStartElement(ScriptXml.TagNameMemento);
                w.WriteStartElement(ScriptXml.TagNameExtension);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
                
                w.WriteStartElement(ScriptXml.TagNameCreated);
                // The created and last-updated stamps are stored as their raw field expressions in
                // CData.
                w.WriteCData(script.Fields[ScriptContent.KeyCreated].Expression);
                w.WriteEndElement();
                
                w.WriteStartElement(ScriptXml.TagNameLastUpdated);
                w.WriteCData(script.Fields[ScriptContent.KeyLastUpdated].Expression);
                w.WriteEndElement();

                // Lists test argument values only for input-parameter variables, with one property
                // element keyed by variable name.
                w.WriteStartElement(ScriptXml.TagNameTestArgumentValues);
                w.WriteAttributeString("children", ScriptXml.TagNameProperty);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
                foreach (var variable in script.Variables)
                {
                    if (variable.InputParam)
                    {
                        w.WriteStartElement(ScriptXml.TagNameProperty);
                        w.WriteAttributeString("key", variable.Name);
                        w.WriteCData(variable.TestArgValue);
                        w.WriteEndElement();
                    }
                }
                w.WriteEndElement();

                // Always written, and always without content.
                w.WriteStartElement(ScriptXml.TagNameMigrationFlows);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
                w.WriteEndElement();
                
                w.WriteElementString(ScriptXml.TagNameTestArgumentValuesEnabled,
                    script.Fields[ScriptContent.KeyHasTestArgumentValues].Expression);

                w.WriteElementString(ScriptXml.TagNameGridSize, script.Fields[ScriptContent.KeyGridSize].Expression);

                w.WriteEndElement();

                w.WriteStartElement(ScriptXml.TagNameOption);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
                // Each option element appears only when its flag is set, so a script with neither
                // flag gets an empty option element.
                if (script.IsParallelStreaming)
                {
                    w.WriteElementString(
                        ScriptXml.TagNameParallelStreamProcessing,
                        script.Fields[ScriptContent.KeyIsParallelStreaming].Expression);
                }

                if (script.IsSupportsLargeData)
                {
                    w.WriteElementString(
                        ScriptXml.TagNameSupportsLargeData,
                        script.Fields[ScriptContent.KeyIsSupportsLargeData].Expression);
                }

                w.WriteEndElement();

                w.WriteElementString(ScriptXml.TagNameDescription, script.Comment);
                w.WriteEndElement();


                // Variables
                w.WriteStartElement(ScriptXml.TagNameChildren);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueVariables);

                // Sections are written in the order variables, relations, components; each
                // overload writes one memento element per item.
                foreach (VariableModel var in script.Variables)
                {
                    Serialize(var, w);
                }

                w.WriteEndElement();


                // Relations
                w.WriteStartElement(ScriptXml.TagNameChildren);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueRelations);

                foreach (RelationModel relation in script.Relations)
                {
                    Serialize(relation, w);
                }

                w.WriteEndElement();


                // Components
                w.WriteStartElement(ScriptXml.TagNameChildren);
                w.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueComponents);

                foreach (ComponentModel component in script.Components)
                {
                    Serialize(component, w);
                }

                w.WriteEndElement();

                w.WriteEndElement();

                #endregion

                w.WriteEndDocument();
            }

            // Reading after the using block guarantees that the stream holds the complete
            // document.
            byte[] byteData = stream.ToArray();
            string result = Encoding.UTF8.GetString(byteData, 0, byteData.Length);
            return result;
        }

        /// <summary>
        /// Writes one variable memento in this order: name; base attributes with initial value,
        /// value type and the two parameter flags; extension attributes with index and optional
        /// schema; description.
        /// </summary>
        private void Serialize(VariableModel variable, XmlWriter writer)
        {
            writer.WriteStartElement(ScriptXml.TagNameMemento);
            writer.WriteAttributeString(ScriptXml.AttributeNameId, variable.ID);
            writer.WriteAttributeString(ScriptXml.AttributeNameType, "Variable");

            writer.WriteElementString("name", variable.Name);

            // Base Attributes
            writer.WriteStartElement("base");
            writer.WriteAttributeString("type", "attributes");
            writer.WriteElementString("initialValue", variable.InitialValue);
            writer.WriteElementString("valueType", variable.ValueTypeString);
            writer.WriteElementString("inputParam", variable.Fields["inputParam"].Expression);
            writer.WriteElementString("outputParam", variable.Fields["outputParam"].Expression);
            writer.WriteEndElement();

            // Extension Attributes
            writer.WriteStartElement("extension");
            writer.WriteAttributeString("type", "attributes");
            writer.WriteElementString("index", variable.Index.ToString());
            // The schema lives on the origin component, which keeps output constraints only for
            // XML-typed input parameters, keyed by variable name. A variable with no such
            // constraint, or with an empty schema, gets no schema element.
            ComponentModel originComponent = variable.Script.ScriptOriginComponentModel;
            IOValueConstraint constraint = originComponent.OutputValueConstraints.FirstOrDefault(c => c.Key == variable.Name);
            if (constraint != null && !string.IsNullOrEmpty(constraint.Schema))
            {
                writer.WriteStartElement(ScriptXml.TagNameSchema);
                writer.WriteCData(constraint.Schema);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteElementString("description", variable.Comment);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one component memento, or nothing when the component is not a serialize target.
        /// If no configurator exists for the component name, it throws InvalidOperationException
        /// before writing anything for that component.
        /// </summary>
        private void Serialize(ComponentModel component, XmlWriter writer)
        {
            if (!component.IsSerializeTarget)
                return;

            var configuratorService = context.GetService<IComponentConfiguratorService>();
            ComponentConfigurator config = configuratorService.GetComponentConfig(component.ComponentName);
            if (config == null)
            {
                throw new InvalidOperationException("ComponentConfigurator not found. ComponentName=" + component.ComponentName);
            }

            writer.WriteStartElement(ScriptXml.TagNameMemento);
            writer.WriteAttributeString(ScriptXml.AttributeNameId, component.ID);
            // The type attribute is the name cut at the first dot, so the three mapper variants
            // share one type; the switches below still match on the full name.
            writer.WriteAttributeString(ScriptXml.AttributeNameType, GetComponentName(component));

            if (config.Attributes != null)
            {
                foreach (IField field in config.Attributes)
                {
                    SerializeField(component.Fields[field.Name], writer);
                }
            }

            if (config.BaseAttributes != null)
            {
                writer.WriteStartElement(ScriptXml.TagNameBase);
                writer.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);

                // Base fields whose value equals the configurator's value are skipped, so those
                // values stay out of the file.
                foreach (IField field in config.BaseAttributes)
                {
                    if (component.Fields[field.Name].Value != field.Value)
                    {
                        SerializeField(component.Fields[field.Name], writer);
                    }
                }

                if (component.IsPropertySerializeTarget)
                {
                    writer.WriteStartElement("operationProperties");
                    writer.WriteAttributeString("children", ScriptXml.TagNameProperty);
                    writer.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);
                    foreach (var property in component.Properties)
                    {
                        // A resource property with an empty value is left out entirely; every
                        // other property writes each of its fields as a keyed property element.
                        if (PropertyUtil.IsResourceProperty(property) && string.IsNullOrEmpty(((SimpleProperty)property).Value))
                        {
                            continue;
                        }
                        foreach (PropertyField field in property.GetFields())
                        {
                            writer.WriteStartElement(ScriptXml.TagNameProperty);
                            writer.WriteAttributeString("key", field.Name);
                            writer.WriteCData(field.TypedValue);
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                }

                switch (component.ComponentName) {
				case "ScriptOriginComponent": {
                            ScriptContent script = component.Script;
					        // The transaction attribute is written only when it differs from the
					        // default.
					        if (script.TransactionAttribute != ScriptContent.TransactionAttributeDefaultValue)
					        {
						        writer.WriteElementString("txAttr", script.TransactionAttribute.ToString());
					        }
					
					        break;
				        }
				case "VariableProcessingComponent.dataMapper":
				case "VariableProcessingComponent.variableMapper":
				case "VariableProcessingComponent.mergeMapper":
					// Mapper components store their whole document model as one CData block.
					writer.WriteStartElement("model");
			        var mapperComponent = (VariableProcessingComponentModel)component;
                    writer.WriteCData(mapperComponent.SerializeDocumentModel());
					writer.WriteEndElement();
			        break;
				    
				case "LaunchComponent": {
                        D::StringListField argListField = (D::StringListField)component.Fields["ARG"];

                        // An empty argument list writes no args element at all. Otherwise entries
                        // are numbered from zero, so two arguments give arg_0 and arg_1.
                        if (argListField.Count == 0)
                            break;

					    writer.WriteStartElement("args");
					    writer.WriteAttributeString("type", "attributes");

                        for (int i = 0, length = argListField.Count; i < length; i++)
                        {
                            writer.WriteStartElement("arg_" + i);
                            writer.WriteCData(argListField.TypedValue[i]);
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
					    break;
                    }

				case "ThrowExceptionComponent": {
                        // An empty message still produces an explicit empty message element.
                        if (string.IsNullOrEmpty((string)component.Fields["message"].Value)) {
                            writer.WriteElementString("message", "");
                        }
                        break;
                    }
				
                case "ScriptCallComponent": {
                        D::BooleanField sameProjFlagField = (D::BooleanField) component.Fields[ScriptCallComponentModel.KeySameProject];
                        
                        // A call within the same project writes only the script name. Otherwise
                        // the service name is written as projectName, followed by the script name
                        // within that service.
                        if (sameProjFlagField.TypedValue) {
						    D::StringField scriptNameInProjField = (D::StringField) component.Fields[ScriptCallComponentModel.KeyScriptNameInProject];
						    
                            writer.WriteStartElement("scriptName");
						    writer.WriteCData(scriptNameInProjField.TypedValue);
						    writer.WriteEndElement();
					
                        } else {
						    D::StringField serviceNameStrField = (D::StringField) component.Fields[ScriptCallComponentModel.KeyServiceName];
						    writer.WriteStartElement("projectName");
						    writer.WriteCData(serviceNameStrField.TypedValue);
						    writer.WriteEndElement();
						
                            D::StringField scriptNameInServiceField = (D::StringField) component.Fields[ScriptCallComponentModel.KeyScriptNameInService];
						    writer.WriteStartElement("scriptName");
						    writer.WriteCData(scriptNameInServiceField.TypedValue);
						    writer.WriteEndElement();
					    }
					
					    // The three lists are read in parallel by index up to the name list's
					    // count, so the type and value lists must be at least that long.
					    D::StringListField inputVarNameListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyInputVariableName];
					    D::StringListField inputVarTypeListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyInputVariableType];
					    D::StringListField inputVarValueListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyInputVariableValue];
					    
                        if (inputVarNameListField.Count != 0) {
						    writer.WriteStartElement("scriptParam");
						    writer.WriteAttributeString("children", ScriptXml.TagNameProperty);
						    writer.WriteAttributeString("type", "attributes");
						    
                            for (int i = 0, length = inputVarNameListField.Count; i < length; i++) {
							    string varName = inputVarNameListField.TypedValue[i];
							    string varType = inputVarTypeListField.TypedValue[i];
							    string varValue = inputVarValueListField.TypedValue[i];
							
                                // Only parameters with a non-empty value whose type is not the XML
                                // type string become entries; XML-typed and blank inputs are left
                                // out.
                                if (!string.IsNullOrEmpty(varValue) && !IO.IoTypeHelper.ToTypeString(IO.IoType.Xml).Equals(varType)) {
								    writer.WriteStartElement(ScriptXml.TagNameProperty);
								    writer.WriteAttributeString("key", varName);
								    writer.WriteCData(varValue);
								    writer.WriteEndElement();
							    }
						    }
						
                            writer.WriteEndElement();
					    }
					
					    break;
				    }
				}
				
                // Closes the base element only after all component-specific additions have been
                // written inside it.
                writer.WriteEndElement();
            }

            if (config.ExtensionAttributes != null)
            {
                writer.WriteStartElement(ScriptXml.TagNameExtension);
                writer.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);

                foreach (IField field in config.ExtensionAttributes)
                {
                    SerializeField(component.Fields[field.Name], writer);
                }

                // The origin component is excluded because its schemas are written per variable
                // instead.
                if (component.CanEditSchema && !string.IsNullOrEmpty(component.EditedOutputSchema)
                    && !(component is ScriptOriginComponentModel))
                {
                    writer.WriteStartElement("defaultOutputSchema");
                    writer.WriteCData(component.EditedOutputSchema);
                    writer.WriteEndElement();
                }

                // Lists the components that feed the bracket's end node. When a source is itself a
                // bracket end, the ID of its start component is written instead, so nested
                // brackets are referred to by their start.
                if (component is BracketComponentModel)
                {
                    BracketComponentModel bracketComp = (BracketComponentModel)component;
                    BracketEndModel bracketEnd = bracketComp.EndModel;

                    writer.WriteStartElement("endLineSourceComps");
                    writer.WriteAttributeString("type", "list");
                    foreach (var relation in bracketEnd.InputProcessFlows) {
                        writer.WriteStartElement("entry");

                        ComponentModel fromModel = relation.FromModel;
                        if (fromModel is BracketEndModel) {
                            BracketEndModel e = (BracketEndModel)fromModel;
                            writer.WriteCData(e.StartModel.ID);
                        }
                        else {
                            writer.WriteCData(fromModel.ID);
                        }

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                // The loop's logging settings are written as three CData elements, each named by
                // its property key.
                if (component is LoopComponentModel)
                {
                    LoopComponentModel loopModel = (LoopComponentModel)component;
                    writer.WriteStartElement(LoopComponentModel.KeyChangeLogConfig);
                    writer.WriteCData(((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyChangeLogConfig)).Value);
                    writer.WriteEndElement();

                    writer.WriteStartElement(LoopComponentModel.KeyOutputLog);
                    writer.WriteCData(((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyOutputLog)).Value);
                    writer.WriteEndElement();

                    writer.WriteStartElement(LoopComponentModel.KeyLogLevel);
                    writer.WriteCData(((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyLogLevel)).Value);
                    writer.WriteEndElement();
                }

                switch (component.ComponentName) {
                // Declared input and output types are written as keyed properties, one per entry
                // in the name list, so each type list must be at least as long as its name list.
                case "ScriptCallComponent": {
                        D::StringListField inputVarNameListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyInputVariableName];
                        D::StringListField inputVarTypeListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyInputVariableType];
                        
                        if (inputVarNameListField.Count != 0) {
						    writer.WriteStartElement("inputTypes");
						    writer.WriteAttributeString("children", ScriptXml.TagNameProperty);
						    writer.WriteAttributeString("type", "attributes");
						
                            for (int i = 0, length = inputVarNameListField.Count; i < length; i++) {
							    string varName = inputVarNameListField.TypedValue[i];
							    string varType = inputVarTypeListField.TypedValue[i];
							    writer.WriteStartElement(ScriptXml.TagNameProperty);
							    writer.WriteAttributeString("key", varName);
							    writer.WriteCData(varType);
							    writer.WriteEndElement();
						    }
						
						    writer.WriteEndElement();
					    }
					
					    D::StringListField outputVarNameListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyOutputVariableName];
					    D::StringListField outputVarTypeListField = (D::StringListField) component.Fields[ScriptCallComponentModel.KeyOutputVariableType];
					    
					    if (outputVarNameListField.Count != 0) {
						    writer.WriteStartElement("outputTypes");
						    writer.WriteAttributeString("children", ScriptXml.TagNameProperty);
						    writer.WriteAttributeString("type", "attributes");
						    
						    for (int i = 0, length = outputVarNameListField.Count; i < length; i++) {
							    string varName = outputVarNameListField.TypedValue[i];
							    string varType = outputVarTypeListField.TypedValue[i];
							    writer.WriteStartElement(ScriptXml.TagNameProperty);
							    writer.WriteAttributeString("key", varName);
							    writer.WriteCData(varType);
							    writer.WriteEndElement();
						    }
						
						    writer.WriteEndElement();
					    }
					
					    break;
				    }
                }

                writer.WriteEndElement();
            }

            // Closes the memento element opened before the attribute sections.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the part before the first dot, or the whole name when there is no dot. Example:
        /// 'VariableProcessingComponent.mergeMapper' gives 'VariableProcessingComponent'.
        /// </summary>
        private static string GetComponentName(ComponentModel component)
        {
            string name = component.ComponentName;
            if (!name.Contains(".")) return name;
            return name.Substring(0, name.IndexOf("."));
        }

        /// <summary>
        /// Writes one relation memento in the same plain, base and extension layout as components,
        /// with the configurator chosen by relation type. Relations that are not serialize targets
        /// are skipped.
        /// </summary>
        private void Serialize(RelationModel relation, XmlWriter writer)
        {
            if (!relation.IsSerializeTarget)
                return;

            writer.WriteStartElement(ScriptXml.TagNameMemento);
            writer.WriteAttributeString(ScriptXml.AttributeNameId, relation.ID);
            writer.WriteAttributeString(ScriptXml.AttributeNameType, ComponentModelUtil.ToRelationTypeString(relation.RelationType));

            var configuratorService = context.GetService<IRelationConfiguratorService>();
            RelationConfigurator config = configuratorService.GetRelationConfig(relation.RelationType);

            if (config.Attributes != null)
            {
                foreach (var field in config.Attributes)
                {
                    SerializeField(relation.Fields[field.Name], writer);
                }
            }
           
            if (config.BaseAttributes != null)
            {
                writer.WriteStartElement(ScriptXml.TagNameBase);
                writer.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);

                foreach (var field in config.BaseAttributes)
                {
                    if (relation.Fields[field.Name].Value != field.Value)
                    {
                        // A relation that leaves a bracket end is saved as leaving the bracket's
                        // start component.
                        if (RelationModel.KeyFromId == field.Name && relation.FromModel is BracketEndModel)
                        {
                            BracketEndModel fromModel = (BracketEndModel)relation.FromModel;
                            writer.WriteStartElement(field.Name);
                            writer.WriteCData(fromModel.StartModel.ID);
                            writer.WriteEndElement();
                        }
                        else if (RelationModel.KeyToId == field.Name && relation.ToModel != null && relation.ToModel.IsControlLogic)
                        {
                            // 중간단계 헬퍼(mediate helper) 컨트롤로직 다이어그램 구성요소에 대한 처리    
                            if (relation.ToModel.OutputProcessFlow != null)
                            {
                                D::StringField originalStrField = (D::StringField)relation.Fields[field.Name];
                                // The copy takes the to-ID of the control-logic node's outgoing
                                // flow, so the saved relation points past that node without
                                // changing the model. When the node has no outgoing flow, no to-ID
                                // element is written.
                                D::StringField copyStrField = (D::StringField)originalStrField.Copy();
                                copyStrField.Value = relation.ToModel.OutputProcessFlow.Fields[RelationModel.KeyToId].Value;
                                SerializeField(copyStrField, writer);
                            }
                        }
                        else
                        {
                            SerializeField(relation.Fields[field.Name], writer);
                        }
                    }
                }

                // Writes relation-type-specific content inside the base element, after the
                // standard base fields.
                if (config.SerializeBaseAttrHook != null)
                {
                    config.SerializeBaseAttrHook(relation, writer);
                }

                writer.WriteEndElement();
            }

            if (config.ExtensionAttributes != null)
            {
                writer.WriteStartElement(ScriptXml.TagNameExtension);
                writer.WriteAttributeString(ScriptXml.AttributeNameType, ScriptXml.TypeValueAttributes);

                foreach (var field in config.ExtensionAttributes)
                {
                    SerializeField(relation.Fields[field.Name], writer);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The element is always named after the field. List fields get a type attribute of 'list'
        /// and one entry element per entry expression; any other field writes its expression as a
        /// single CData block.
        /// </summary>
        private static void SerializeField(IField field, XmlWriter writer)
        {
            writer.WriteStartElement(field.Name);
            if (field is IListField)
            {
                writer.WriteStartAttribute(ScriptXml.AttributeNameType);
                writer.WriteValue("list");
                writer.WriteEndAttribute();

                IListField listField = (IListField)field;
                string[] expressions = listField.GetEntryExpressions();

                foreach (var expression in expressions)
                {
                    writer.WriteStartElement("entry");
                    writer.WriteCData(expression);
                    writer.WriteEndElement();
                }
            }
            else
            {
                writer.WriteCData(field.Expression);
            }
            writer.WriteEndElement();
        }
    }
}
