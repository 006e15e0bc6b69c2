/*
 * Keeps the mapping's input schema tree (RootElement) in step with the component that feeds the
 * mapping, and keeps the displayed Name in step with that source. SetSchemaComponent attaches a
 * source. While the script is loading, the document is deserializing, or a copy is under way, it
 * only records the component and key, and PostProcessLoading does the binding later. When the
 * source is a VariableProcessingComponentModel, the input root mirrors that mapping document's
 * output root. For other sources, the root is either mutually bound to the component's bound
 * output schema for the key and serialized back into it, or parsed from the component's fixed
 * schema text. The doingSubstituteBindOutputSchemaToRootElement flag stops this class's own root
 * assignments from being pushed back to the component.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    public class InputSchemaModel : SchemaBaseModel
    {
        /// <summary>
        /// Owning document. Its deserializing flag and its script's loading flag decide whether
        /// work is deferred, and it receives schema register and unregister calls for each root
        /// element.
        /// </summary>
        private readonly MappingDocumentModel mappingDocument;

        /// <summary>
        /// Null when no source is attached. Every handler added in SetSchemaComponent or
        /// PostProcessLoading is attached to this instance, and RemoveSchemaComponent detaches
        /// them.
        /// </summary>
        private ComponentModel inputComponent;

        /// <summary>
        /// Set only for ScriptOriginComponent sources: the script variable whose Name equals key,
        /// observed so that key renames reach KeyName.
        /// </summary>
        private VariableModel inputVariable;

        private string name;
        /// <summary>
        /// Output key selected on the source. When it is null or empty, KeyName falls back to the
        /// component's default XML output key.
        /// </summary>
        private string key;

        /// <summary>
        /// Starts as a no-op lambda so the setter can invoke it without a null check.
        /// </summary>
        public ValueChangedEventHandler<String> NameChanged = (sender, args) => { };

        public InputSchemaModel(MappingDocumentModel mappingDocument)
            : base(mappingDocument.CreateSchemaNodeModelFactory(MappingIOModel.InputOutput.Input))
        {
            this.mappingDocument = mappingDocument;
            // Edits to the root are written back to the component, and a change to the root field
            // updates the document's schema registry.
            RootElementUpdated += OnRootElementUpdated;
            Fields[KeyRootElement].FieldValueChanged += OnRootElementFieldValueChanged;
        }

        /// <summary>
        /// True while the document is deserializing or the mapping's script is loading.
        /// </summary>
        protected override bool IsIgnoreSchemaUpdate
        {
            get { return mappingDocument.IsDeserializing || mappingDocument.Mapping.Script.IsLoading; }
        }

        public ComponentModel InputComponent
        {
            get { return inputComponent; }
        }

        /// <summary>
        /// A converter source is never editable. No source means editable. Otherwise the component
        /// decides.
        /// </summary>
        public override bool CanEditSchema
        {
            get
            {
                if (inputComponent != null && inputComponent is ConverterComponentModel) return false;
                return inputComponent == null || inputComponent.CanEditSchema;
            }
        }

        /// <summary>
        /// An explicit key wins. Otherwise the default XML output key of the component is used, and
        /// null is returned when there is neither a key nor a component.
        /// </summary>
        public string KeyName
        {
            get
            {
                if (!String.IsNullOrEmpty(key))
                    return key;
                else if (inputComponent != null)
                    return inputComponent.DefaultXmlOutput.Key;
                return null;
            }
            // Reached from the variable observer. InputComponent must be non-null here. For a
            // ScriptOriginComponent, the displayed name follows the new key.
            private set
            {
                if (key == value) return;
                var beforeKey = KeyName;
                key = value;
                if (InputComponent.ComponentName == "ScriptOriginComponent")
                    Name = key;
            }
        }

        public string Name
        {
            get { return name; }
            // NameChanged is raised with the old and new values, and only when the value actually
            // differs.
            private set
            {
                var beforeName = name;
                if (name == value) return;
                name = value;


                NameChanged(this,new ValueChangedEventArgs<string>(beforeName,name));
            }
        }

        /// <summary>
        /// Empty for no source or a ScriptOriginComponent; otherwise the key, for example the
        /// component's default key when no key was given.
        /// </summary>
        public string DocumentName
        {
            get
            {
                if (InputComponent == null || InputComponent.ComponentName == "ScriptOriginComponent") 
                    return "";

                return KeyName;
            }
        }

        /// <summary>
        /// Loading, deserializing, or copying in a mapping whose type is not Variable only records
        /// the source and key and leaves binding and subscriptions to PostProcessLoading. Otherwise
        /// the previous source is fully detached before the new one is wired.
        /// </summary>
        public void SetSchemaComponent(ComponentModel component, string key)
        {
            if (component.Script.IsLoading ||
                mappingDocument.IsDeserializing ||
                component.Script.IsCopying && mappingDocument.MappingType != MappingType.Variable)
            {
                inputComponent = component;
                this.key = key;
                UpdateName();
                return;
            }

            if (inputComponent != null)
                RemoveSchemaComponent();

            inputComponent = component;
            this.key = key;
            UpdateName();

            if (inputComponent is VariableProcessingComponentModel)
            {
                SetSchemaComponent_InputComponentIsMapper();
            }
            else
            {
                // Throws InvalidOperationException if a ScriptOriginComponent has no variable
                // named by key.
                SetupVariableKeyNameObserver();

                if (inputComponent.CanEditSchema)
                {
                    SetSchemaComponent_InputCanEditSchema();
                }
                else
                {
                    SetSchemaComponent_InputCannotEditSchema();
                }
            }

            // These two subscriptions are also made by PostProcessLoading and removed by
            // RemoveSchemaComponent.
            inputComponent.OutputValueConstraintsUpdated += OnOutputValueConstraintsUpdated;

            inputComponent.FieldValueChanged += OnInputComponentFieldValueChanged;

            NotifyRelationsChanged();
        }

        /// <summary>
        /// Reverses SetSchemaComponent's bindings and subscriptions. Does nothing when no source is
        /// attached.
        /// </summary>
        public void RemoveSchemaComponent()
        {
            if (inputComponent == null)
                return;

            if (inputComponent is VariableProcessingComponentModel)
            {
                // The local mappingDocument is the source mapping's document, not this schema's
                // owner.
                var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)inputComponent).MappingModel).MappingDocument;
                var outputRootElement = mappingDocument.OutputSchema.RootElement;

                if (outputRootElement != null && RootElement != null)
                    UnbindMutual(outputRootElement);

                mappingDocument.OutputSchema.RootElementUpdated -= OnDataFlowSourceRootElementUpdated;
            }
            else
            {

                ClearVariableKeyNameObserver();

                // KeyName is read before inputComponent is cleared, because it may fall back to
                // the component's default key.
                if (inputComponent.CanEditSchema)
                {
                    inputComponent.BoundOutputSchemaUpdated -= OnBoundOutputSchemaUpdated;

                    if (inputComponent.GetBoundOutputSchemaModel(KeyName) != null)
                        UnbindMutual((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));

                }
            }

            inputComponent.OutputValueConstraintsUpdated -= OnOutputValueConstraintsUpdated;
            inputComponent.FieldValueChanged -= OnInputComponentFieldValueChanged;

            // key is kept, and UpdateName now sets Name to an empty string.
            inputComponent = null;
            UpdateName();

            NotifyRelationsChanged();
        }

        /// <summary>
        /// Finishes the deferred work from a load. For editable sources, a root loaded into this
        /// schema is pushed to the component; otherwise the component's schema is pulled into the
        /// root.
        /// </summary>
        public void PostProcessLoading()
        {
            if (inputComponent == null) return;

            if (inputComponent is VariableProcessingComponentModel)
            {
                PostProcessLoading_InputComponentIsMapper();
            }
            else
            {
                SetupVariableKeyNameObserver();

                if (inputComponent.CanEditSchema)
                {
                    if (RootElement != null)
                        PostProcessLoading_OutputToInput();
                    else
                        PostProcessLoading_InputToOutput();

                    inputComponent.BoundOutputSchemaUpdated += OnBoundOutputSchemaUpdated;
                }
                else
                {
                    PostProcessLoading_FromNotEditableInput();
                }
            }

            inputComponent.OutputValueConstraintsUpdated += OnOutputValueConstraintsUpdated;
            inputComponent.FieldValueChanged += OnInputComponentFieldValueChanged;
        }

        /// <summary>
        /// Name is an empty string without a source, the key for a ScriptOriginComponent, and the
        /// component's Name otherwise.
        /// </summary>
        private void UpdateName()
        {
            if (inputComponent == null)
            {
                Name = "";
                return;
            }

            if (inputComponent.ComponentName == "ScriptOriginComponent")
            {
                Name = key;
                return;
            }

            Name = inputComponent.Name;
        }

        private void SetupVariableKeyNameObserver()
        {
            if (inputComponent.ComponentName == "ScriptOriginComponent")
            {
                inputVariable = inputComponent.Script.Variables.Children.FirstOrDefault(@var => @var.Name == key);
                if (inputVariable == null) throw new InvalidOperationException("variable not found. key = " + key);
                inputVariable.FieldValueChanged += OnVariableFieldValueChanged;
            }
        }

        private void ClearVariableKeyNameObserver()
        {
            if (inputComponent.ComponentName == "ScriptOriginComponent")
            {
                // The observer must have been set up by SetupVariableKeyNameObserver for this
                // source.
                Assert.NotNull(inputVariable, "inputVariable");
                inputVariable.FieldValueChanged -= OnVariableFieldValueChanged;
                inputVariable = null;
            }
        }

        /// <summary>
        /// A rename of the variable's key field becomes the new KeyName and, through its setter,
        /// the new Name.
        /// </summary>
        private void OnVariableFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (field.Name == ComponentModel.KeyName)
                KeyName = (string)args.NewValue;
        }

        /// <summary>
        /// Script origin and call components keep one schema per output key, and an empty string is
        /// returned when no constraint matches key. Other components expose a single default
        /// schema.
        /// </summary>
        private string GetOutputSchemaFromInputComponent()
        {
            if (inputComponent.ComponentName == "ScriptOriginComponent" ||
                inputComponent.ComponentName == "ScriptCallComponent")
            {
                var output = Array.Find(inputComponent.OutputValueConstraints, cons => cons.Key == key);
                if (output == null) return "";
                return output.Schema;
            }

            return inputComponent.DefaultOutputSchema;
        }

        /// <summary>
        /// Mirrors the getter. When no constraint matches key, nothing is written.
        /// </summary>
        private void SetOutputSchemaToInputComponent(string schema)
        {
            if (inputComponent.ComponentName == "ScriptOriginComponent" ||
                inputComponent.ComponentName == "ScriptCallComponent")
            {
                var output = Array.Find(inputComponent.OutputValueConstraints, cons => cons.Key == key);
                if (output == null) return;
                output.Schema = schema;
                return;
            }

            inputComponent.EditedOutputSchema = schema;
        }

        /// <summary>
        /// If serialization throws, the empty string is written instead.
        /// </summary>
        private void SetOutputSchemaToInputComponent(SchemaElementModel rootElement)
        {
            string schema = "";
            try
            {
                schema = SchemaSerializer.Serialize(rootElement);
            }
            catch (Exception)
            {
            }
            SetOutputSchemaToInputComponent(schema);
        }

        private void OnInputComponentFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            // Keeps Name current when the component's key field changes.
            if (field.Name == ComponentModel.KeyName)
                UpdateName();
        }

        /// <summary>
        /// Raised while this class assigns RootElement itself, so that OnRootElementUpdated does
        /// not send the copied tree back to the component.
        /// </summary>
        private bool doingSubstituteBindOutputSchemaToRootElement = false;

        /// <summary>
        /// A new non-null root becomes the component's bound output schema as an Output-side copy
        /// and is serialized into the component. A cleared root unbinds the old tree, and the
        /// component's schema is cleared only when no target is still bound to it.
        /// </summary>
        private void OnRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            if (doingSubstituteBindOutputSchemaToRootElement ||
                !CanEditSchema ||
                inputComponent == null)
                return;

            if (RootElement != null)
            {
                inputComponent.SetBoundOutputSchemaModel(KeyName, new SchemaElementModel(RootElement, MappingIOModel.InputOutput.Output));
                SetOutputSchemaToInputComponent(RootElement);
            }
            else
            {
                if (inputComponent is VariableProcessingComponentModel)
                {
                    var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)inputComponent).MappingModel).MappingDocument;
                    var outputRootElement = mappingDocument.OutputSchema.RootElement;

                    if (outputRootElement != null && RootElement != null)
                        UnbindMutual(outputRootElement);
                }
                else
                {
                    if (e.OldValue != null)
                    {
                        var outputRootElementBackUp = (SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName);

                        // A non-null old root with no bound schema for the key throws.
                        if (outputRootElementBackUp == null)
                            throw new InvalidOperationException("Key not found. key=" + KeyName);
                        UnbindMutual(outputRootElementBackUp, e.OldValue);
                        if (!outputRootElementBackUp.HasBoundTarget)
                        {
                            inputComponent.SetBoundOutputSchemaModel(KeyName, null);
                            SetOutputSchemaToInputComponent("");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The old root is unregistered from the document and the new one registered, so the
        /// registry tracks exactly the current root.
        /// </summary>
        private void OnRootElementFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (args.OldValue != null)
                mappingDocument.UnregisterSchema((SchemaElementModel)args.OldValue);
            if (args.NewValue != null)
                mappingDocument.RegisterSchema((SchemaElementModel)args.NewValue);
        }

        /// <summary>
        /// Only Added events count. With a key, the constraint with that key is searched in the new
        /// values and then in the old values. Without a key, the default XML output is used. When
        /// nothing is found, the input schema is cleared.
        /// </summary>
        private void OnOutputValueConstraintsUpdated(object sender, IOValueConstraintEventArgs e)
        {
            if (e.EventType != IOValueConstraintEventArgs.Type.Added) return;

            IOValueConstraint constraint = null;
            if (key != null)
            {
                constraint = e.NewValues.FirstOrDefault(value => value.Key == key);
                if (constraint == null)
                    constraint = e.OldValues.FirstOrDefault(value => value.Key == key);
            }
            else
            {
                constraint = inputComponent.DefaultXmlOutput;
            }


            if (constraint != null)
                SetIOValueConstraint(constraint);
            else
                RootElement = null;
        }

        /// <summary>
        /// When the source mapping replaces its output root, the old tree is unbound and the new
        /// one is copied into this root and bound.
        /// </summary>
        private void OnDataFlowSourceRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            if (e.OldValue != null)
                UnbindMutual(e.OldValue);
            if (e.NewValue != null)
            {
                CopyBoundOutputSchemaToRootElement(e.NewValue);
                BindMutual(e.NewValue);
            }
        }

        /// <summary>
        /// Ignored during script loading and for bound schemas under another key.
        /// </summary>
        private void OnBoundOutputSchemaUpdated(object sender, BoundSchemaUpdatedEventArgs args)
        {
            if (mappingDocument.Mapping.Script.IsLoading) return;

            if (args.Key != KeyName)
                return;

            if (args.OldValue != null && RootElement != null)
                UnbindMutual((SchemaElementModel)args.OldValue);

            if (args.NewValue != null)
            {
                CopyBoundOutputSchemaToRootElement((SchemaElementModel)args.NewValue);
                BindMutual((SchemaElementModel)args.NewValue);
            }
        }

        /// <summary>
        /// Any change to the bound tree is serialized back into the component.
        /// </summary>
        private void OnBoundOutputSchemaModified(object sender, EventArgs e)
        {
            SetOutputSchemaToInputComponent(RootElement);
        }

        /// <summary>
        /// The input root becomes an Input-side copy of the source mapping's output root and is
        /// mutually bound to it. The subscription makes later replacements of that root follow.
        /// </summary>
        private void SetSchemaComponent_InputComponentIsMapper()
        {
            var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)inputComponent).MappingModel).MappingDocument;
            var outputRootElement = mappingDocument.OutputSchema.RootElement;
            if (outputRootElement != null)
            {
                if (RootElement != null)
                    outputRootElement.UnbindMutual(RootElement);

                RootElement = new SchemaElementModel(outputRootElement, MappingIOModel.InputOutput.Input);
                BindMutual(outputRootElement);
            }

            mappingDocument.OutputSchema.RootElementUpdated += OnDataFlowSourceRootElementUpdated;
        }

        /// <summary>
        /// Stored schema text, if present, is parsed and replaces the bound schema. Then a bound
        /// schema is copied into the root; failing that, an existing root is copied into a new
        /// bound schema. With neither, nothing is bound.
        /// </summary>
        private void SetSchemaComponent_InputCanEditSchema()
        {
            var schema = GetOutputSchemaFromInputComponent();
            if (!string.IsNullOrEmpty(schema))
            {
                inputComponent.SetBoundOutputSchemaModel(KeyName, ParseSchema(schema));
                SetOutputSchemaToInputComponent(schema);
            }

            if (inputComponent.GetBoundOutputSchemaModel(KeyName) != null)
            {
                CopyBoundOutputSchemaToRootElement((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
                BindMutual((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
            }
            else if (RootElement != null)
            {
                CopyRootElementToBoundOutputSchema();
                BindMutual((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
            }

            inputComponent.BoundOutputSchemaUpdated += OnBoundOutputSchemaUpdated;
        }

        /// <summary>
        /// The root is parsed from the component's schema text, or cleared when there is none, and
        /// the mapping's input global schema name is reset to an empty string.
        /// </summary>
        private void SetSchemaComponent_InputCannotEditSchema()
        {
            var schema = GetOutputSchemaFromInputComponent();
            if (!string.IsNullOrEmpty(schema))
            {
                SetSchema(schema);
            }
            else
            {
                RootElement = null;
            }

            mappingDocument.Mapping.VariableProcessingComponent.InputGlobalSchemaName = "";
        }

        /// <summary>
        /// If the source has an output root, this root is filled from it only when loading left it
        /// empty. Otherwise the source's output schema is seeded with a copy of the loaded root.
        /// Either way the two are bound.
        /// </summary>
        private void PostProcessLoading_InputComponentIsMapper()
        {
            var mappingDocument = ((MappingModel)((VariableProcessingComponentModel)inputComponent).MappingModel).MappingDocument;
            var outputRootElement = mappingDocument.OutputSchema.RootElement;

            if (outputRootElement != null)
            {
                if (RootElement == null)
                    CopyBoundOutputSchemaToRootElement_ScriptIsLoading(outputRootElement);

                BindMutual(outputRootElement);
            }
            else
            {
                if (RootElement != null)
                {
                    mappingDocument.OutputSchema.SetInitialRootElement(mappingDocument.OutputSchema.CopyElement(RootElement));
                    BindMutual(mappingDocument.OutputSchema.RootElement);
                }
            }

            mappingDocument.OutputSchema.RootElementUpdated += OnDataFlowSourceRootElementUpdated;
        }

        /// <summary>
        /// The loaded root creates the bound schema only when the component lacks one for the key.
        /// </summary>
        private void PostProcessLoading_OutputToInput()
        {
            if (inputComponent.GetBoundOutputSchemaModel(KeyName) == null)
            {
                inputComponent.SetBoundOutputSchemaModel(KeyName, new SchemaElementModel(RootElement, MappingIOModel.InputOutput.Output));
                SetOutputSchemaToInputComponent(RootElement);
            }

            BindMutual((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
        }

        /// <summary>
        /// Schema text is parsed only when no bound schema exists; a bound schema is then copied
        /// into the root and bound.
        /// </summary>
        private void PostProcessLoading_InputToOutput()
        {
            if (!String.IsNullOrEmpty(GetOutputSchemaFromInputComponent()) &&
                inputComponent.GetBoundOutputSchemaModel(KeyName) == null)
            {
                inputComponent.SetBoundOutputSchemaModel(KeyName, ParseSchema(GetOutputSchemaFromInputComponent()));
            }

            if (inputComponent.GetBoundOutputSchemaModel(KeyName) != null)
            {
                CopyBoundOutputSchemaToRootElement_ScriptIsLoading((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
                BindMutual((SchemaElementModel)inputComponent.GetBoundOutputSchemaModel(KeyName));
            }
        }

        /// <summary>
        /// The freshly parsed tree is used as the root directly, with no copy and no binding.
        /// </summary>
        private void PostProcessLoading_FromNotEditableInput()
        {
            if (!String.IsNullOrEmpty(GetOutputSchemaFromInputComponent()) && RootElement == null)
                CopyBoundOutputSchemaToRootElement_ScriptIsLoading(ParseSchema(GetOutputSchemaFromInputComponent()), false);
        }

        /// <summary>
        /// During loading the copy goes through SetInitialRootElement. Otherwise RootElement is
        /// assigned with the echo flag raised, and finally clears the flag even if the assignment
        /// throws.
        /// </summary>
        private void CopyBoundOutputSchemaToRootElement(SchemaElementModel boundOutputSchema)
        {
            if (mappingDocument.IsDeserializing || mappingDocument.Mapping.Script.IsLoading)
            {
                CopyBoundOutputSchemaToRootElement_ScriptIsLoading(boundOutputSchema);
                return;
            }

            try
            {
                doingSubstituteBindOutputSchemaToRootElement = true;
                RootElement = new SchemaElementModel(boundOutputSchema, MappingIOModel.InputOutput.Input);
            }
            finally
            {
                doingSubstituteBindOutputSchemaToRootElement = false;
            }
        }

        private void CopyRootElementToBoundOutputSchema()
        {
            inputComponent.SetBoundOutputSchemaModel(KeyName, new SchemaElementModel(RootElement, MappingIOModel.InputOutput.Output));
        }

        /// <summary>
        /// Sources other than mappings also reserialize on every modification of the bound tree,
        /// and UnbindMutual removes that handler.
        /// </summary>
        private void BindMutual(SchemaElementModel boundOutputSchema)
        {
            boundOutputSchema.BindMutual(RootElement);
            if (!(inputComponent is VariableProcessingComponentModel))
                boundOutputSchema.BindTargetModified += OnBoundOutputSchemaModified;
        }

        private void UnbindMutual(SchemaElementModel boundOutputSchema)
        {
            UnbindMutual(boundOutputSchema, RootElement);
        }

        /// <summary>
        /// Takes an explicit root because OnRootElementUpdated must unbind the tree that has just
        /// been replaced.
        /// </summary>
        private void UnbindMutual(SchemaElementModel boundOutputSchema, SchemaElementModel rootElement)
        {
            boundOutputSchema.UnbindMutual(rootElement);
            if (!(inputComponent is VariableProcessingComponentModel))
                boundOutputSchema.BindTargetModified -= OnBoundOutputSchemaModified;
        }

        /// <summary>
        /// doCopy false installs the given element itself rather than an Input-side copy.
        /// </summary>
        private void CopyBoundOutputSchemaToRootElement_ScriptIsLoading(SchemaElementModel boundOutputSchema, bool doCopy = true)
        {
            try
            {
                doingSubstituteBindOutputSchemaToRootElement = true;

                if (doCopy)
                    SetInitialRootElement(new SchemaElementModel(boundOutputSchema, MappingIOModel.InputOutput.Input));
                else
                    SetInitialRootElement(boundOutputSchema);
            }
            finally
            {
                doingSubstituteBindOutputSchemaToRootElement = false;
            }
        }
    }
}
