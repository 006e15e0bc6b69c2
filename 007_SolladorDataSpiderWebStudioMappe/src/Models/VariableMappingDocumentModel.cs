/*
 * Keeps the list of input components and input schemata for a mapping document built from a
 * script's components and XML variables. InitializeInputComponents seeds the list from the
 * components already in the script, then subscribes to the script's component and variable
 * containers so later additions and removals update it; OnRemoved detaches those handlers.
 * Components with XML output are kept ordered by their Index, and each XML output key becomes one
 * input schema. An XML variable flagged as an input parameter adds a schema under the script
 * origin component, which is placed first in the list. A schema's modified flag raises the
 * document's flag, and clearing the document's flag clears every schema's flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {
    public class VariableMappingDocumentModel : MappingDocumentModel {
        /// <summary>
        /// Set on the first InitializeInputComponents call so that repeat calls neither add
        /// components twice nor attach handlers twice.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Schemata in insertion order; this position is the index passed to the added and removed
        /// notifications.
        /// </summary>
        private List<InputSchemaModel> inputSchemata = new List<InputSchemaModel>();
        /// <summary>
        /// Sorted by ComponentModel.Index by AddComponent; the script origin component, when
        /// present, is inserted at position 0 instead.
        /// </summary>
        private List<ComponentModel> inputComponents = new List<ComponentModel>();

        public VariableMappingDocumentModel(MappingModel mapping)
            : this(mapping, null) {
        }

        public VariableMappingDocumentModel(MappingModel mapping, string id)
            : base(mapping, id) {
            // Wired in the constructor so that clearing the document's modified flag also clears
            // the flag on each schema (see OnModifiedChanged).
            ModifiedChanged += OnModifiedChanged;
        }

        public override ProjectModel Project {
            get { return Mapping.Script.ScriptModel.Project; }
        }

        public ComponentModel[] InputComponents {
            get { return inputComponents.ToArray(); }
        }

        /// <summary>
        /// The document takes several input schemata, one per XML output key or input XML variable,
        /// and no single input or output.
        /// </summary>
        public override bool SupportInput {
            get { return false; }
        }

        public override bool SupportMultipleInput {
            get { return true; }
        }

        public override bool SupportOutput {
            get { return false; }
        }

        public override InputSchemaModel[] InputSchemata {
            get { return inputSchemata.ToArray(); }
        }

        /// <summary>
        /// Call this once the mapping's script is available; until then both lists stay empty and
        /// no container events are observed.
        /// </summary>
        public void InitializeInputComponents()
        {
            if (initialized)
                return;
            initialized = true;

            // add components already exists
            foreach (var component in Mapping.Script.Components)
            {
                // The mapping's own variable-processing component is never offered as an input
                // source.
                if (component == Mapping.VariableProcessingComponent)
                    continue;
                AddComponent(component);
            }

            // check xml variable
            foreach (var variable in Mapping.Script.Variables) {
                // Only XML variables are watched; toggling InputParam later adds or removes that
                // variable's schema through OnXmlVariableInputParamChanged.
                if (variable.ValueType == IoType.Xml)
                    variable.InputParamChanged += OnXmlVariableInputParamChanged;
            }

            // add listeners
            Mapping.Script.Components.ChildModelAdded += OnComponentAdded;
            // These subscriptions are detached in OnRemoved; the two lists must stay in step.
            Mapping.Script.Components.ChildModelRemoved += OnComponentRemoved;
            Mapping.Script.Variables.ChildModelAdded += OnVariableAdded;
            Mapping.Script.Variables.ChildModelRemoved += OnVariableRemoved;
        }

        private void OnComponentRemoved(object sender, ContainerModelEventArgs<ComponentModel> e) {
            RemoveComponent(e.Target);
        }

        private void OnComponentAdded(object sender, ContainerModelEventArgs<ComponentModel> e) {
            AddComponent(e.Target);
        }

        /// <summary>
        /// Detaches every handler attached by InitializeInputComponents and OnVariableAdded, so the
        /// removed document no longer reacts to script changes.
        /// </summary>
        public override void OnRemoved() {
            Mapping.Script.Components.ChildModelAdded -= OnComponentAdded;
            Mapping.Script.Components.ChildModelRemoved -= OnComponentRemoved;
            Mapping.Script.Variables.ChildModelAdded -= OnVariableAdded;
            Mapping.Script.Variables.ChildModelRemoved -= OnVariableRemoved;
            foreach (var variable in Mapping.Script.Variables) {
                if (variable.ValueType == IoType.Xml)
                    variable.InputParamChanged -= OnXmlVariableInputParamChanged;
            }
        }

        /// <summary>
        /// The new InputParam value chooses the action: true adds the variable's schema, false
        /// removes it.
        /// </summary>
        private void OnXmlVariableInputParamChanged(object sender, ValueChangedEventArgs<bool> args) {
            var variable = (VariableModel)sender;
            if (args.NewValue)
                AddVariableSchema(variable);
            else
                RemoveVariableSchema(variable);
        }

        /// <summary>
        /// A new XML variable gets a schema at once if it is already an input parameter, and is
        /// watched for later toggles either way.
        /// </summary>
        private void OnVariableAdded(object sender, ContainerModelEventArgs<VariableModel> e) {
            if (e.Target.ValueType == IoType.Xml) {
                if (e.Target.InputParam)
                    AddVariableSchema(e.Target);
                e.Target.InputParamChanged += OnXmlVariableInputParamChanged;
            }
        }

        /// <summary>
        /// The schema is removed only while the variable is still an XML input parameter; the
        /// handler is detached for any removed variable.
        /// </summary>
        private void OnVariableRemoved(object sender, ContainerModelEventArgs<VariableModel> e) {
            if (e.Target.ValueType == IoType.Xml && e.Target.InputParam)
                RemoveVariableSchema(e.Target);
            e.Target.InputParamChanged -= OnXmlVariableInputParamChanged;
        }

        /// <summary>
        /// The origin component is inserted at position 0 only once; each variable then adds its
        /// own schema keyed by the variable name.
        /// </summary>
        private void AddVariableSchema(VariableModel variable) {
            if (!inputComponents.Contains(Mapping.Script.ScriptOriginComponentModel)) {
                inputComponents.Insert(0, Mapping.Script.ScriptOriginComponentModel);
            }
            AddInputSchema(Mapping.Script.ScriptOriginComponentModel, variable.Name);
        }

        private void RemoveVariableSchema(VariableModel variable) {
            RemoveInputSchema(Mapping.Script.ScriptOriginComponentModel.ID, variable.Name);

            // The origin component leaves the list only after its last variable schema is gone.
            if (!inputSchemata.Contains(schema => schema.InputComponent == Mapping.Script.ScriptOriginComponentModel)) {
                inputComponents.Remove(Mapping.Script.ScriptOriginComponentModel);
            }
        }

        /// <summary>
        /// Only components that produce XML are added. The insert position is the count of entries
        /// whose Index is not greater than the new one. Example: Indexes [1, 3, 5] and new Index 4
        /// give 1 and 3 counted, a stop at 5, and insertion at position 2. Equal Indexes go after
        /// the existing ones.
        /// </summary>
        public void AddComponent(ComponentModel component) {
            if (component.HasXmlOutput) // xml 출력하는 component만
            {
                int index = 0;
                foreach (var c in inputComponents) {
                    if (c.Index > component.Index)
                        break;
                    index++;
                }
                if (index < inputComponents.Count)
                    inputComponents.Insert(index, component);
                else
                    inputComponents.Add(component);

                // One schema is added per XML-typed output constraint, named by the constraint's
                // key.
                foreach (var constraint in component.OutputValueConstraints.Filter(c => c.IOType == IoType.Xml)) {
                    AddInputSchema(component, constraint.Key);
                }
            }
        }

        /// <summary>
        /// A component not in the list is ignored. Otherwise every schema that names it as input
        /// component is removed with it.
        /// </summary>
        public void RemoveComponent(ComponentModel component) {
            if (inputComponents.Contains(component)) {
                inputComponents.Remove(component);
                foreach (var schema in inputSchemata.Filter(schm => schm.InputComponent == component)) {
                    RemoveInputSchema(component.ID, schema.KeyName);
                }
            }
        }

        /// <summary>
        /// The schema is appended, so the notified index is the last position; its modified flag is
        /// watched only after the notification.
        /// </summary>
        public override void AddInputSchema(ComponentModel component, string documentName) {
            InputSchemaModel schema = new InputSchemaModel(this);
            schema.SetSchemaComponent(component, documentName);
            inputSchemata.Add(schema);
            NotifyInputSchemaAdded(schema, inputSchemata.IndexOf(schema));
            schema.ModifiedChanged += OnInputSchemaModifiedChanged;
        }

        public override void RemoveInputSchema(string componentId, string documentName) {
            InputSchemaModel schema = GetInputSchema(componentId, documentName);

            // While deserializing, the root element is unregistered and left on the schema;
            // otherwise it is cleared by setting it to null.
            if (schema.RootElement != null) {
                if (IsDeserializing) {
                    UnregisterSchema(schema.RootElement);
                }
                else {
                    schema.RootElement = null;
                }
            }

            // The index is read before removal so listeners get the position the schema held.
            int index = inputSchemata.IndexOf(schema);
            schema.ModifiedChanged -= OnInputSchemaModifiedChanged;
            inputSchemata.Remove(schema);
            NotifyInputSchemaRemoved(schema, index);
        }

        /// <summary>
        /// Matches on component ID and key name; the first match is returned, or null if none
        /// exists.
        /// </summary>
        public override InputSchemaModel GetInputSchema(string componentId, string keyName) {
            return inputSchemata.FirstOrDefault(schema => schema.InputComponent != null &&
                schema.InputComponent.ID == componentId && schema.KeyName == keyName);
        }

        /// <summary>
        /// Only a change to modified raises the document's flag; a schema being cleared does not
        /// clear the document.
        /// </summary>
        private void OnInputSchemaModifiedChanged(object sender, ModifiedChangedEventArgs modifiedChangedEventArgs) {
            if (modifiedChangedEventArgs.IsModified)
                IsModified = true;
        }

        /// <summary>
        /// Clearing the document's flag also clears every schema's flag; setting it leaves the
        /// schemata as they are.
        /// </summary>
        private void OnModifiedChanged(object sender, ModifiedChangedEventArgs modifiedChangedEventArgs) {
            if (!modifiedChangedEventArgs.IsModified) {
                foreach (var schema in inputSchemata)
                    schema.IsModified = false;
            }
        }
    }
}
