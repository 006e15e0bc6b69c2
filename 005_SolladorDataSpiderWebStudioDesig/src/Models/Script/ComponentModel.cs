/*
 * Represents one component placed on a script canvas in the designer. Its saved state lives in
 * named fields that Initialize registers, and typed properties read and write those fields. Value
 * constraints, property names, property mappings and bound output schema models are kept in
 * private collections. Relations are not stored on the component: every flow property filters
 * Script.Relations by matching FromID or ToID against ID, so Script must be set before any of them
 * is read. Setup attaches field-change and internal event handlers and must run after the fields
 * exist; Copy runs it again for the clone, and OnDispose detaches them. A name change is sent to
 * the script as a designer event. OnDesignerEvent rewrites ${name} references in property values
 * when a name in the same script changes.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using System.Windows.Controls;
    using Sollador.DataSpider.Framework;
    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.Framework.DataObjects;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
    using Sollador.DataSpider.WebStudio.Designer.Services;
    using Sollador.DataSpider.WebStudio.Designer.Views;
    using Sollador.DataSpider.WebStudio.Designer.Views.Script;
    using Sollador.DataSpider.WebStudio.Models;
    using Sollador.DataSpider.WebStudio.Models.IO;
    using Sollador.DataSpider.WebStudio.Models.Properties;

using Sollador.DataSpider.Framework.Util;

    public class ComponentModel : DataModel {

        /// <summary>
        /// Backing store for InputValueConstraints; callers only get array copies, and replacing
        /// the list goes through the setter so InputValueConstraintsUpdated fires.
        /// </summary>
        private List<IOValueConstraint> inputValueConstraints = new List<IOValueConstraint>();
        private List<IOValueConstraint> outputValueConstraints = new List<IOValueConstraint>();
        /// <summary>
        /// Names of properties added through AddProperty; Properties uses this list only while
        /// mappingList is empty.
        /// </summary>
        private List<string> propertyList = new List<string>();
        /// <summary>
        /// mappingList keeps the mappings in order for building Properties, and mappingTable finds
        /// the same objects by name; SetPropertyMappings fills both together.
        /// </summary>
        private List<PropertyMapping> mappingList = new List<PropertyMapping>();
        private Dictionary<string, PropertyMapping> mappingTable = new Dictionary<string, PropertyMapping>();
        /// <summary>
        /// Keyed by output constraint key; a value may be null when SetBoundOutputSchemaModel is
        /// first called with a null model for a new key.
        /// </summary>
        private Dictionary<string, object> boundOutputSchemaModels = new Dictionary<string, object>();

        public static readonly string NoInputDataString = WebStudio.Resources.Designer.Script.ScriptStrings.ComponentNoInputData;
        public static readonly int DefaultXDiff = 5;
        public static readonly int DefaultYDiff = 5;

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check;
        /// ClearListners restores this same state.
        /// </summary>
        public event EventHandler<IOValueConstraintEventArgs> InputValueConstraintsUpdated = (s, e) => { };
        public event EventHandler<IOValueConstraintEventArgs> OutputValueConstraintsUpdated = (s, e) => { };

        public event EventHandler<WebStudio.Models.Properties.PropertyChangedEventArgs> PropertyChanged = (s, e) => { };
        public event EventHandler PropertiesUpdated = (s, e) => { };
        public event EventHandler HasErrorChanged = (s, e) => { };
        public event EventHandler ErrorMessagesChanged = (s, e) => { };
        public event EventHandler ConnectionPointUpdated = (s, e) => { };
        public event EventHandler<BoundSchemaUpdatedEventArgs> BoundOutputSchemaUpdated = (s, e) => { };

        /// <summary>
        /// Field names registered in Initialize; the typed properties below index Fields with these
        /// keys, so a subclass that drops a field breaks the matching property.
        /// </summary>
        public static readonly string KeyName = "name";
        public static readonly string KeyDescription = "description";
        public static readonly string KeyLocationX = "locationX";
        public static readonly string KeyLocationY = "locationY";
        public static readonly string KeyCenterX = "centerX";
        public static readonly string KeyCenterY = "centerY";
        public static readonly string KeyIndex = "index";
        public static readonly string KeyBreakpoint = "breakPoint";
        public static readonly string KeyExpanded = "expanded";
        public static readonly string KeyVisible = "visible";
        public static readonly string KeyCanEditSchema = "canEditSchema";
        public static readonly string KeyDefaultOutputSchema = "defaultOutputSchema";
        public static readonly string KeyInputPspSupported = "inputPSPSupported";
        public static readonly string KeyOutputPspSupported = "outputPSPSupported";
        public static readonly string KeyInPspBlock = "inPSPBlock";
        public static readonly string KeyInputGlobalSchemaName = "inputGlobalSchemaName";
        public static readonly string KeyOutputGlobalSchemaName = "outputGlobalSchemaName";

        private readonly DesignerContext context;
        private bool hasError;
        private string[] errorMessages;

        public ComponentModel(DesignerContext context,
                              ScriptContent script)
            : this(context, script, null) {
        }

        /// <summary>
        /// Script is checked before anything is stored, and it is assigned before Setup because the
        /// handlers Setup attaches read Script.
        /// </summary>
        public ComponentModel(DesignerContext context,
                                                        ScriptContent script,
                                                        string id)
            : base(id) {
            Assert.NotNull(script, "Script");

            this.context = context;
            Script = script;
            Setup(script);
        }

        /// <summary>
        /// Sealed so no subclass can bring back parameterless copying; clones must be made through
        /// Copy(ScriptContent), which attaches the target script.
        /// </summary>
        public sealed override DataModel Copy() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The clone from base.Copy gets fresh collections whose elements are Copy() results, so
        /// editing constraints, mappings or bound models on the copy does not reach this instance.
        /// </summary>
        public virtual ComponentModel Copy(ScriptContent script) {
            var copy = (ComponentModel)base.Copy();

            // 이하의 값에 대한 복사본을 생성한다.
            copy.ClearListners();
            copy.inputValueConstraints =
                new List<IOValueConstraint>(InputValueConstraints.Select(constraint => constraint.Copy()));
            copy.outputValueConstraints =
                new List<IOValueConstraint>(OutputValueConstraints.Select(constraint => constraint.Copy()));
            copy.propertyList = new List<string>(this.propertyList);
            copy.mappingList = new List<PropertyMapping>(mappingList.Select(mapping => mapping.Copy()));
            copy.mappingTable = new Dictionary<string, PropertyMapping>();
            foreach (var key in mappingTable.Keys) {
                copy.mappingTable.Add(key, mappingTable[key].Copy());
            }
            copy.boundOutputSchemaModels = new Dictionary<string, object>();
            foreach (var key in boundOutputSchemaModels.Keys) {
                // A null bound model stays null; a non-null one is cast to DataModel before
                // copying, so any other object type throws InvalidCastException here.
                copy.boundOutputSchemaModels.Add(key, boundOutputSchemaModels[key] == null ? null : ((DataModel)boundOutputSchemaModels[key]).Copy());
            }

            // Script is cleared, and Setup is given the target script to attach the copy's field
            // and event handlers to its own fields.
            copy.Script = null;
            copy.Setup(script);
            return copy;
        }

        /// <summary>
        /// Undoes Setup. The removed delegates are new instances of the same method groups, and
        /// delegate equality compares target and method, so they match the subscribed ones. The
        /// lambdas Setup added are dropped by ClearListners.
        /// </summary>
        public override void OnDispose() {
            base.OnDispose();

            ClearListners();
            Fields[KeyName].FieldValueChanged -= new FieldValueChangedHandler(OnNameValueChanged);
            Fields[KeyBreakpoint].FieldValueChanged -= new FieldValueChangedHandler(OnBreakpointValueChanged);
            Fields[KeyInputPspSupported].FieldValueChanged -= new FieldValueChangedHandler(OnInputPspSupportedValueChanged);
            Fields[KeyOutputPspSupported].FieldValueChanged -= new FieldValueChangedHandler(OnOutputPspSupportedValueChanged);
            Fields[KeyInPspBlock].FieldValueChanged -= new FieldValueChangedHandler(OnInPspBlockFieldValueChanged);
            GC.SuppressFinalize(this);
        }

        private void ClearListners() {
            InputValueConstraintsUpdated = (s, e) => { };
            OutputValueConstraintsUpdated = (s, e) => { };
            PropertyChanged = (s, e) => { };
            PropertiesUpdated = (s, e) => { };
            HasErrorChanged = (s, e) => { };
            ErrorMessagesChanged = (s, e) => { };
            ConnectionPointUpdated = (s, e) => { };
            BoundOutputSchemaUpdated = (s, e) => { };
        }

        public DesignerContext DesignerContext {
            get { return context; }
        }

        public ScriptContent Script {
            get;
            set;
        }

        /// <summary>
        /// The base component reports no related components; the empty array is never null.
        /// </summary>
        public virtual ComponentModel[] RelatedComponents {
            get { return new ComponentModel[0]; }
        }

        public virtual bool SupportsName {
            get { return true; }
        }

        public virtual bool IsNameRequired {
            get { return true; }
        }

        public string Name {
            // Returns an empty string when the name field is absent, and the setter then does
            // nothing, so subclasses without a name field tolerate both.
            get { return Fields.ContainsKey(KeyName) ? (string)Fields[KeyName].Value : ""; }
            set {
                if (Fields.ContainsKey(KeyName)) {
                    Fields[KeyName].Value = value;
                }
            }
        }

        public virtual bool SupportsComment {
            get { return true; }
        }

        public string Comment {
            get { return Fields.ContainsKey(KeyDescription) ? (string)Fields[KeyDescription].Value : ""; }
            set {
                if (Fields.ContainsKey(KeyDescription)) {
                    Fields[KeyDescription].Value = value;
                }
            }
        }

        public virtual string Tooltip { get; set; }

        /// <summary>
        /// Negative coordinates are clamped to 0 and the rest is truncated by the int cast: 12.7
        /// stores 12 and -3.2 stores 0.
        /// </summary>
        public virtual double X {
            get { return LocationX; }
            set {
                if (value < 0) { value = 0; } 
                LocationX = (int)value;
            }
        }
        public virtual double Y {
            get { return LocationY; }
            set {
                if (value < 0) { value = 0; }
                LocationY = (int)value;
            }
        }
        public int LocationX {
            get { return (int)Fields[KeyLocationX].Value; }
            set { Fields[KeyLocationX].Value = value; }
        }
        public int LocationY {
            get { return (int)Fields[KeyLocationY].Value; }
            set { Fields[KeyLocationY].Value = value; }
        }
        public int Index {
            get { return (int)Fields[KeyIndex].Value; }
            set { Fields[KeyIndex].Value = value; }
        }
        /// <summary>
        /// When SupportsBreakpoint is false, reads give false and writes are ignored, so the field
        /// and OnBreakpointValueChanged are never touched.
        /// </summary>
        public bool Breakpoint {
            get { return SupportsBreakpoint ? (bool)Fields[KeyBreakpoint].Value : false; }
            set {
                if (!SupportsBreakpoint) return;
                Fields[KeyBreakpoint].Value = value;
            }
        }
        public virtual bool SupportsBreakpoint {
            get { return true; }
        }
        public virtual string ComponentName {
            get;
            set;
        }

        public virtual Uri IconUri {
            get;
            set;
        }
        /// <summary>
        /// The event is raised on every assignment, even when the value does not change.
        /// </summary>
        public bool HasError {
            get {
                return hasError;
            }
            set {
                hasError = value;
                HasErrorChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Stored by reference; the event fires on every assignment, and changing the array's
        /// elements in place raises nothing.
        /// </summary>
        public string[] ErrorMessages {
            get {
                return errorMessages;
            }
            set {
                errorMessages = value;
                ErrorMessagesChanged(this, EventArgs.Empty);
            }
        }

        public virtual bool SupportsExpansion {
            get { return false; }
        }

        public bool IsExpanded {
            get { return (bool)Fields[KeyExpanded].Value; }
            set { Fields[KeyExpanded].Value = value; }
        }
        public virtual bool CanEditSchema {
            get { return (bool)Fields[KeyCanEditSchema].Value; }
            set { Fields[KeyCanEditSchema].Value = value; }
        }

        /// <summary>
        /// Holds a user-edited schema text; DefaultOutputSchema prefers it only while CanEditSchema
        /// is true and the text is non-empty.
        /// </summary>
        public string EditedOutputSchema {
            get { return (string)Fields[KeyDefaultOutputSchema].Value; }
            set { Fields[KeyDefaultOutputSchema].Value = value; }
        }

        public bool IsInputPspSupported {
            get { return (bool)Fields[KeyInputPspSupported].Value; }
            set { Fields[KeyInputPspSupported].Value = value; }
        }

        public bool IsOutputPspSupported {
            get { return (bool)Fields[KeyOutputPspSupported].Value; }
            set { Fields[KeyOutputPspSupported].Value = value; }
        }

        /// <summary>
        /// In a parallel-streaming script this always reads false and writes are ignored.
        /// OnInPspBlockFieldValueChanged also throws if the field itself is set to true there.
        /// </summary>
        public bool IsInPspBlock {
            get {
                if (Script != null && Script.IsParallelStreaming) {
                    return false;
                }
                return (bool)this.Fields[KeyInPspBlock].Value;
            }
            set {
                if (Script != null && Script.IsParallelStreaming) {
                    return;
                }
                Fields[KeyInPspBlock].Value = value; 
            }
        }

        public string InputGlobalSchemaName {
            get { return (string)Fields[KeyInputGlobalSchemaName].Value; }
            set { Fields[KeyInputGlobalSchemaName].Value = value; }
        }

        public string OutputGlobalSchemaName {
            get { return (string)Fields[KeyOutputGlobalSchemaName].Value; }
            set { Fields[KeyOutputGlobalSchemaName].Value = value; }
        }

        /// <summary>
        /// True when at least one outgoing data flow is marked as inside a PSP block; false when
        /// there are no outgoing data flows.
        /// </summary>
        public bool HasInPspOutputDataFlow {
            get { return OutputDataFlows.Any(outputDataFlow => outputDataFlow.IsInPspBlock);}
        }

        public bool HasInPspInputDataFlow {
            get { return InputDataFlows.Any(inputDataFlow => inputDataFlow.IsInPspBlock); }
        }

        public virtual bool SupportsPropertyConfigurator {
            get { return true; }
        }

        public virtual bool SupportsNewDialogConfiguration {
            get { return true; }
        }

        /// <summary>
        /// Follows SupportsNewDialogConfiguration unless a subclass overrides it separately.
        /// </summary>
        public virtual bool SupportsEditDialogConfiguration {
            get { return SupportsNewDialogConfiguration; }
        }

        public virtual bool SupportsMultipleOutput {
            get { return false; }
        }

        /// <summary>
        /// Plain auto-property that defaults to false, unlike the constant-valued Supports members
        /// around it.
        /// </summary>
        public virtual bool SupportsMultipleInput {
            get; set;
        }

        public virtual bool SupportsInputProcessFlow {
            get { return true; }
        }

        public virtual bool SupportsOutputProcessFlow {
            get { return true; }
        }

        /// <summary>
        /// True only with two or more Xml input constraints: inputs Xml, Xml, Text give true, while
        /// a single Xml input gives false.
        /// </summary>
        public virtual bool SupportsMultipleInputDataFlow {
            get { return InputValueConstraints.Count(io => io.IOType == IoType.Xml) > 1; }
        }

        public virtual bool SupportsMultipleOutputDataFlow {
            get { return true; }
        }

        public virtual bool SupportsInputMemoLink {
            get { return true; }
        }

        public virtual bool IsSerializeTarget {
            get { return true; }
        }

        public virtual bool IsPropertySerializeTarget {
            get { return false; }
        }

        public virtual bool IsControlLogic {
            get { return false; }
        }

        public virtual bool IsVisible {
            get { return (bool)Fields[KeyVisible].Value; }
            set { Fields[KeyVisible].Value = value; }
        }

        public virtual bool CanCatch {
            get { return true; }
        }

        public string CopySourceId {
            get;
            set;
        }

        /// <summary>
        /// Property Configurator의 속성들에 의해 공통적으로 결과를 만들어내는 경우 true를 반환하여, 매번 수행될때 호출하는 것 처럼 한번만 수행되도록 한다.
        /// {AbstractDatabaseConnectionComponentModel,AddinChildComponentModel}
        /// </summary>
        public virtual bool RefreshIOByPropertyConfigurator {
            get { return true; }
        }

        public virtual bool HasInput {
            get { return inputValueConstraints.Count > 0; }
        }

        public virtual bool HasOutput {
            get { return outputValueConstraints.Count > 0; }
        }

        /// <summary>
        /// The HasInput test only avoids scanning an empty list; the result equals the Any check
        /// alone.
        /// </summary>
        public virtual bool HasXmlInput {
            get {
                return !HasInput
                           ? false
                           : inputValueConstraints.Any(input => input.IOType == IoType.Xml);
            }
        }

        public virtual bool HasMultipleXmlInput {
            get { return inputValueConstraints.Where(input => input.IOType == IoType.Xml).Count() > 1; }
        }

        /// <summary>
        /// Keys are returned in constraint-list order, so the first one is DefaultXmlInput's key.
        /// </summary>
        public virtual string[] XmlInputKeys {
            get {
                return inputValueConstraints.Where(input => input.IOType == IoType.Xml)
                                                       .Select(input => input.Key)
                                                       .ToArray();
            }
        }

        public virtual bool HasXmlOutput {
            get {
                return !HasOutput
                           ? false
                           : outputValueConstraints.Any(output => output.IOType == IoType.Xml);
            }
        }

        public virtual bool HasMultipleXmlOutput {
            get { return outputValueConstraints.Where(output => output.IOType == IoType.Xml).Count() > 1; }
        }

        public string[] XmlOutputKeys {
            get { return outputValueConstraints.Where(output => output.IOType == IoType.Xml).Select(output => output.Key).ToArray(); }
        }

        /// <summary>
        /// The user-edited schema wins only when editing is allowed and the text is non-empty.
        /// Otherwise the first Xml output constraint's schema is used, and the result is null when
        /// there is no Xml output.
        /// </summary>
        public string DefaultOutputSchema {
            get {
                if (CanEditSchema && !string.IsNullOrEmpty(EditedOutputSchema)) {
                    return EditedOutputSchema;
                }
                return DefaultXmlOutput != null ? DefaultXmlOutput.Schema : null;
            }
        }

        /// <summary>
        /// 컴포넌트의 InputFlow. 복수일 수 있다.
        /// </summary>
        public RelationModel[] InputFlows {
            // Includes every relation kind that ends at this component, both process and data
            // links.
            get {
                return
                    Script.Relations.Children.Filter(relation => relation.ToID == ID);
            }
        }

        /// <summary>
        /// Setting removes every existing incoming process flow first, so a component with several
        /// loses them all. It then adds the new relation unless it is already in the script; null
        /// only removes.
        /// </summary>
        public RelationModel InputProcessFlow {
            get { return InputProcessFlows.FirstOrDefault(); }
            set {
                foreach (var relation in InputProcessFlows) {
                    Script.Relations.Remove(relation);
                }
                if (value != null && !Script.Relations.Contains(value)) {
                    Script.Relations.Add(value);
                }
            }
        }

        /// <summary>
        /// 컴포넌트의 OutputFlow. 복수일 수 있다.
        /// </summary>
        public RelationModel[] OutputFlows {
            get {
                return
                    Script.Relations.Children.Filter(relation => relation.FromID == ID);
            }
        }

        public RelationModel OutputProcessFlow {
            get { return OutputProcessFlows.FirstOrDefault(); }
            set {
                foreach (var relation in OutputProcessFlows) {
                    Script.Relations.Remove(relation);
                }
                if (value != null && !Script.Relations.Contains(value)) {
                    Script.Relations.Add(value);
                }
            }
        }

        /// <summary>
        /// Process flows are picked by IsProcedureLink, while the data-flow properties below test
        /// RelationType.DataFlow.
        /// </summary>
        public RelationModel[] OutputProcessFlows {
            get {
                return Script.Relations.Children.Filter(relation => relation.FromID == ID && relation.IsProcedureLink);
            }
        }

        public RelationModel[] InputProcessFlows {
            get {
                return Script.Relations.Children.Filter(relation => relation.ToID == ID && relation.IsProcedureLink);
            }
        }

        /// <summary>
        /// Like InputProcessFlow, the setter removes every incoming data flow before adding the new
        /// one, so a multi-input component ends up with at most one.
        /// </summary>
        public RelationModel InputDataFlow {
            get { return InputDataFlows.FirstOrDefault(); }
            set {
                foreach (var relation in InputDataFlows) {
                    Script.Relations.Remove(relation);
                }
                if (value != null && !Script.Relations.Contains(value)) {
                    Script.Relations.Add(value);
                }
            }
        }

        public RelationModel OutputDataFlow {
            get { return OutputDataFlows.FirstOrDefault(); }
            set {
                foreach (var relation in OutputDataFlows) {
                    Script.Relations.Remove(relation);
                }
                if (value != null && !Script.Relations.Contains(value)) {
                    Script.Relations.Add(value);
                }
            }
        }

        public RelationModel[] OutputDataFlows {
            get { return Script.Relations.Children.Where(relation => relation.FromID == ID && relation.RelationType == RelationType.DataFlow).ToArray(); }
        }

        public RelationModel[] InputDataFlows {
            get { return Script.Relations.Children.Where(relation => relation.ToID == ID && relation.RelationType == RelationType.DataFlow).ToArray(); }
        }

        /// <summary>
        /// The first Xml input constraint in list order, or null when there is none.
        /// </summary>
        public virtual IOValueConstraint DefaultXmlInput {
            get {
                return inputValueConstraints.FirstOrDefault(input => input.IOType == IoType.Xml);
            }
        }

        public virtual IOValueConstraint DefaultXmlOutput {
            get {
                return outputValueConstraints.FirstOrDefault(output => output.IOType == IoType.Xml);
            }
        }

        /// <summary>
        /// The getter returns a new array, so changing it has no effect on the model. The setter
        /// does nothing when the new array matches element by element. Otherwise it snapshots the
        /// old list before Clear, so the event carries both old and new values.
        /// </summary>
        public IOValueConstraint[] InputValueConstraints {
            get { return inputValueConstraints.ToArray(); }
            set {

                if (InputValueConstraints.Equals(value, (in1, in2) => in1.Equals(in2))) return;
                var pre = inputValueConstraints.ToArray();
                inputValueConstraints.Clear();
                inputValueConstraints.AddRange(value);
                NotifyInputValueConstraintsUpdated(pre, value);
            }
        }

        /// <summary>
        /// Same replace-and-notify pattern as InputValueConstraints. The update event also runs the
        /// handler from Setup that may clear EditedOutputSchema.
        /// </summary>
        public IOValueConstraint[] OutputValueConstraints {
            get { return outputValueConstraints.ToArray(); }
            set {
                if (OutputValueConstraints.Equals(value, (out1, out2) => out1.Equals(out2))) {
                    return;
                }
                var pre = outputValueConstraints.ToArray();
                outputValueConstraints.Clear();
                outputValueConstraints.AddRange(value);
                NotifyOutputValueConstraintsUpdated(pre, value);
            }
        }

        public virtual bool HasPropertyConstraints {
            get { return true; }
        }

        /// <summary>
        /// Properties are rebuilt on every read from the fields. Without mappings, each stored name
        /// becomes a Property built from the fields whose names start with that name plus "::",
        /// using each field's AttributeName. With mappings, each mapping gets its named fields,
        /// looked up in Fields, in mapping order.
        /// </summary>
        public virtual Property[] Properties {
            get {
                // property field의 값을 이용해 Property 객체를 만들어 return해준다.
                // 이 Property 객체를 PropertyEditor에서 읽어 표시할 수 있게 한다.
                if (mappingList.Count == 0) {
                    return this.propertyList.Convert(property =>
                                        PropertyUtil.CreateProperty(
                                            GetPropertyFields(property).Map(@field => @field.AttributeName)));
                }
                var propertyList = new List<Property>();
                foreach (var mapping in mappingList) {
                    var fieldList = new List<IField>();
                    Array.ForEach(mapping.FieldNames, name => fieldList.Add(Fields[name]));
                    Property property = mapping.CreateProperty(fieldList.ToArray());
                    propertyList.Add(property);
                }
                return propertyList.ToArray();
            }
            // An unchanged set returns early with no event. In unmapped mode all property fields
            // are removed and the fields of the new properties are added as the model's own. In
            // mapped mode only properties with a known mapping name write Expression values into
            // their mapped fields; other names are ignored.
            set {
                if (Properties.Equals(value, (prop1, prop2) => prop1.Equals(prop2))) {
                    return;
                }
                if (mappingList.Count == 0) {
                    ClearProperty();
                    foreach (var property in value) {
                        AddProperty(property);
                    }
                }
                else {
                    foreach (var property in value) {
                        if (mappingTable.ContainsKey(property.Name)) {
                            PropertyMapping mapping = mappingTable[property.Name];
                            Array.ForEach(mapping.FieldNames,
                                          fieldName => Fields[fieldName].Expression =
                                                       mapping.GetFieldValue(Fields[fieldName],
                                                                             property));
                        }
                    }
                }
                // Raised on every real change; the handler from Setup marks the model modified
                // unless the script is loading.
                NotifyPropertiesUpdated();
            }
        }

        public virtual bool IsCopyable {
            get { return true; }
        }

        public virtual bool IsRemovable {
            get { return true; }
        }

        /// <summary>
        /// Only three component names get a help id built from the instance Name: ComponentName
        /// "SleepComponent" with Name "wait1" gives "adapter.basic.wait1". All other components get
        /// an empty string.
        /// </summary>
        public virtual string HelpContentId {
            get {
                switch (ComponentName) {
                    case "LaunchComponent":
                    case "LoggingComponent":
                    case "SleepComponent":
                        return string.Format("adapter.basic.{0}", Name);
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Registers every field the typed properties index, with its default value: Expanded,
        /// Visible and CanEditSchema start true, and the PSP flags start false.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            AddField(new StringField(KeyName, ""));
            AddField(new StringField(KeyDescription, ""));
            AddField(new IntField(KeyLocationX, 0));
            AddField(new IntField(KeyLocationY, 0));
            AddField(new IntField(KeyCenterX, 0));
            AddField(new IntField(KeyCenterY, 0));
            AddField(new IntField(KeyIndex, 0));
            AddField(new BooleanField(KeyBreakpoint, false));
            AddField(new BooleanField(KeyExpanded, true));
            AddField(new BooleanField(KeyVisible, true));
            AddField(new BooleanField(KeyCanEditSchema, true));
            AddField(new StringField(KeyDefaultOutputSchema, ""));
            AddField(new BooleanField(KeyInputPspSupported, false));
            AddField(new BooleanField(KeyOutputPspSupported, false));
            AddField(new BooleanField(KeyInPspBlock, false));
            AddField(new StringField(KeyInputGlobalSchemaName, ""));
            AddField(new StringField(KeyOutputGlobalSchemaName, ""));
        }

        /// <summary>
        /// Needs the fields from Initialize to exist. The handlers here are attached again for
        /// every copy and detached in OnDispose.
        /// </summary>
        protected virtual void Setup(ScriptContent script) {
            Fields[KeyName].FieldValueChanged += OnNameValueChanged;
            Fields[KeyBreakpoint].FieldValueChanged += OnBreakpointValueChanged;
            Fields[KeyInputPspSupported].FieldValueChanged += OnInputPspSupportedValueChanged;
            Fields[KeyOutputPspSupported].FieldValueChanged += OnOutputPspSupportedValueChanged;
            Fields[KeyInPspBlock].FieldValueChanged += OnInPspBlockFieldValueChanged;

            // Edits made while the script is still loading do not mark the model modified.
            PropertiesUpdated += (s, e) => {
                if (Script != null && !Script.IsLoading) {
                    IsModified = true;
                }

            };

            // When the outputs change and the first Xml output brings its own non-empty schema,
            // the user-edited schema is cleared, so DefaultOutputSchema falls back to the
            // constraint's schema.
            OutputValueConstraintsUpdated += (s, e) => {
                if (DefaultXmlOutput != null &&
                    !string.IsNullOrEmpty(DefaultXmlOutput.Schema)) {
                    EditedOutputSchema = null;
                }
            };
        }

        /// <summary>
        /// Sends the old and new names to the script as a designer event; nothing happens while
        /// Script is null.
        /// </summary>
        private void OnNameValueChanged(IField s, FieldValueChangedEventArgs e) {
            if (Script != null) {
                Script.OnDesignerEvent(this, new IdentifiableNameChangeEventArgs(Script, (string)e.OldValue, (string)e.NewValue));
            }
        }

        /// <summary>
        /// Breakpoint changes are passed to the execution service only while a run is in progress;
        /// outside a run this handler returns without effect. It reads Script without a null check.
        /// </summary>
        private void OnBreakpointValueChanged(IField field, FieldValueChangedEventArgs args) {
            var designerContext = Script.ScriptModel.Project.DesignerContext;
            var executionService = designerContext.GetService<IScriptExecutionService>();
            if (!executionService.IsExecuting()) {
                return;
            }
            if (Breakpoint) {
                executionService.AddBreakpoint(ID);
            } else {
                executionService.RemoveBreakpoint(ID);
            }
        }

        /// <summary>
        /// Turning input PSP support off clears the PSP flag on every incoming data flow. A PSP
        /// state event is raised whether the flag went on or off.
        /// </summary>
        private void OnInputPspSupportedValueChanged(IField field, FieldValueChangedEventArgs args) {
            if (!IsInputPspSupported) {
                foreach (var dataFlow in InputDataFlows) {
                    if (dataFlow.IsInPspBlock) {
                        dataFlow.IsInPspBlock = false;
                    }
                }
            }
            Script.OnDesignerEvent(this, new PspStateChangeEventArgs());
        }

        /// <summary>
        /// Mirror of the input handler for outgoing data flows.
        /// </summary>
        private void OnOutputPspSupportedValueChanged(IField field, FieldValueChangedEventArgs args) {
            if (!IsOutputPspSupported) {
                foreach (var dataFlow in OutputDataFlows) {
                    if (dataFlow.IsInPspBlock) {
                        dataFlow.IsInPspBlock = false;
                    }
                }
            }
            Script.OnDesignerEvent(this, new PspStateChangeEventArgs());
        }

        /// <summary>
        /// Throws rather than allow a component in a parallel-streaming script to join a PSP block;
        /// setting the field to false is still allowed.
        /// </summary>
        private void OnInPspBlockFieldValueChanged(IField field, FieldValueChangedEventArgs args) {
            if (Script != null && Script.IsParallelStreaming && (bool)args.NewValue) {
                throw new InvalidOperationException("Trying to set InPspBlock property for a component in PSP Script.");
            }
        }

        /// <summary>
        /// Base reactions to script and relation changes only mark the model modified; subclasses
        /// override them to react further.
        /// </summary>
        public virtual void OnAdded(ScriptContent parentScript) {
            IsModified = true;
        }
        public virtual void OnRemoving(ScriptContent parentScript) {

        }
        public virtual void OnRemoved(ScriptContent parentScript) {

        }
        public virtual void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            IsModified = true;
        }

        public virtual void OnOutputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            IsModified = true;
        }

        public virtual void OnInputRelationRemoved(ScriptContent parentScript, RelationModel relation) {
            IsModified = true;
        }

        public virtual void OnOutputRelationRemoved(ScriptContent parentScript, RelationModel relation) {
            IsModified = true;
        }

        public bool BoundOutputSchemaModelExists(string key) {
            return boundOutputSchemaModels.ContainsKey(key);
        }

        public object GetBoundOutputSchemaModel(string key) {
            return !boundOutputSchemaModels.ContainsKey(key) ? null : boundOutputSchemaModels[key];
        }

        public object GetDefaultBoundOutputSchemaModel() {
            if (DefaultXmlOutput == null) {
                return null;
            }
            return GetBoundOutputSchemaModel(DefaultXmlOutput.Key);
        }

        /// <summary>
        /// Passing null for an existing key removes the entry, but for a new key it stores a null
        /// entry, so BoundOutputSchemaModelExists then returns true while Get returns null. The
        /// event fires on every call, with null as the previous model for a new key.
        /// </summary>
        public void SetBoundOutputSchemaModel(string key, object model) {
            if (boundOutputSchemaModels.ContainsKey(key)) {
                var prevModel = boundOutputSchemaModels[key];
                if (model != null) {
                    boundOutputSchemaModels[key] = model;
                }
                else {
                    boundOutputSchemaModels.Remove(key);
                }
                this.BoundOutputSchemaUpdated(this, new BoundSchemaUpdatedEventArgs(prevModel, model, key));
            }
            else {
                boundOutputSchemaModels.Add(key, model);
                this.BoundOutputSchemaUpdated(this, new BoundSchemaUpdatedEventArgs(null, model, key));
            }
        }

        public virtual void CustomValidate() { }

        public IOValueConstraint GetInputValueConstraintByKey(string key) {
            return inputValueConstraints.FirstOrDefault(input => input.Key == key);
        }

        public IOValueConstraint GetOutputValueConstraintByKey(string key) {
            return outputValueConstraints.FirstOrDefault(output => output.Key == key);
        }

        /// <summary>
        /// SelectComponentsCommand에서 선택되었을 때 하이라이트될 InputLink를 구함.
        /// </summary>
        public RelationModel[] GetExecutionHighlightLinks_ComponentStart() {
            return InputFlows.Where(flow => flow.RelationType != RelationType.DataFlow).ToArray();
        }

        /// <summary>
        /// 실제 컴포넌트 실행이 끝났을때 하이라이트될 OutputLink를 구함.
        /// </summary>
        public RelationModel[] GetExecutionHighlightLinks_ComponentEnd(FailureInfo f) {
            return f != null ? new RelationModel[0] : OutputFlows.Where(flow => flow.RelationType != RelationType.DataFlow && flow.ToModel is ReturnComponentModel).ToArray();
        }

        /// <summary>
        /// The base version has nothing to refresh, so it invokes the callback right away on the
        /// calling thread; a null callback is skipped.
        /// </summary>
        public virtual void UpdateSupportsPspInfoAsync(Action callback) {
            if (callback != null) {
                callback();
            }
        }

        public virtual void UpdateSupportsPspInfoSync() {
        }

        /// <summary>
        /// Needs output PSP support, and every existing outgoing data flow must lead to a component
        /// that supports PSP input. Flows with no target count as compatible, and with no outgoing
        /// data flows the result is true because All on an empty set is true.
        /// </summary>
        public bool CanCreateInPspOutputDataFlow() {
            if (!IsOutputPspSupported) {
                return false;
            }
            return OutputDataFlows.All(outputDataFlow => (outputDataFlow.ToModel == null) || outputDataFlow.ToModel.IsInputPspSupported);
        }

        public virtual void NotifyConnectionPointUpdated() {
            ConnectionPointUpdated(this, EventArgs.Empty);
        }

        protected void NotifyPropertiesUpdated() {
            PropertiesUpdated(this, EventArgs.Empty);
        }

        protected void NotifyInputValueConstraintsUpdated(IOValueConstraint[] oldValues, IOValueConstraint[] newValues) {
            InputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Updated(oldValues, newValues));
        }

        protected void NotifyInputValueConstraintsAdded(IOValueConstraint[] addedValues) {
            InputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Added(addedValues, -1));
        }

        protected void NotifyInputValueConstraintsDeleted(IOValueConstraint[] removedValues) {
            InputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Removed(removedValues));
        }

        protected void NotifyInputValueConstraintsKeyChanged(string prevKey, string newKey) {
            InputValueConstraintsUpdated(this, IOValueConstraintEventArgs.KeyChanged(prevKey, newKey));
        }

        protected void NotifyOutputValueConstraintsUpdated(IOValueConstraint[] oldValues, IOValueConstraint[] newValues) {
            OutputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Updated(oldValues, newValues));
        }

        protected void NotifyOutputValueConstraintsAdded(IOValueConstraint[] addedValues) {
            OutputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Added(addedValues, -1));
        }

        protected void NotifyOutputValueConstraintsDeleted(IOValueConstraint[] removedValues) {
            OutputValueConstraintsUpdated(this, IOValueConstraintEventArgs.Removed(removedValues));
        }

        protected void NotifyOutputValueConstraintsKeyChanged(string prevKey, string newKey) {
            OutputValueConstraintsUpdated(this, IOValueConstraintEventArgs.KeyChanged(prevKey, newKey));
        }

        /// <summary>
        /// Property references are rewritten before the subclass hook runs, so the hook sees the
        /// values that already use the new name.
        /// </summary>
        public void OnDesignerEvent(DataModel sender, DesignerEventArgs e) {
            ReplaceProperties(e);
            DesignerEventHook(sender, e);
        }

        /// <summary>
        /// Acts only on name changes in this component's own script with a non-empty old name. The
        /// changed array is written back through the Properties setter only when a value changed,
        /// so unchanged properties raise no update.
        /// </summary>
        private void ReplaceProperties(DesignerEventArgs e) {
            if (e is IdentifiableNameChangeEventArgs) {
                var changeEvent = (IdentifiableNameChangeEventArgs)e;
                if (CheckSameScriptNonEmptyIdentifiableNameChange(changeEvent)) {
                    var properties = Properties;
                    var updated = ReplaceIdentifiableName(properties, changeEvent);
                    if (updated) {
                        Properties = properties;
                    }
                }
            }
        }

        protected virtual void DesignerEventHook(DataModel sender, DesignerEventArgs e) {
        }

        protected virtual void ReplaceSameScriptIdentifiableNameHook(DataModel sender, IdentifiableNameChangeEventArgs e) { }

        /// <summary>
        /// Field-level helper for subclasses: skips fields with a null Value, rewrites the
        /// Expression, and reports whether the text changed.
        /// </summary>
        protected static bool ReplaceIdentifiableName(IField field, IdentifiableNameChangeEventArgs e) {
            if (field.Value == null) {
                return false;
            }
            var updated = false;
            var value = ReplaceVariable(field.Expression, e.OldName, e.NewName);
            if (field.Expression != value) {
                field.Expression = value;
                updated = true;
            }
            return updated;
        }

        /// <summary>
        /// Only non-empty fields qualify, and only those whose attribute is "value" or whose name
        /// looks like a table cell, such as "map::row::3::column::target". Each matching value has
        /// its variable references renamed in place.
        /// </summary>
        private static bool ReplaceIdentifiableName(Property[] properties, IdentifiableNameChangeEventArgs e) {
            if (properties == null) {
                return false;
            }
            var updated = false;
            foreach (var property in properties) {
                foreach (var field in property.GetFields()) {
                    if (field.TypedValue == null || string.IsNullOrEmpty(field.TypedValue)) { continue; }
                    if ((field.AttributeName == "value" ||
                         System.Text.RegularExpressions.Regex.Matches(field.Name, ".+::row::\\d+::column::.+").Count >
                         0)) {
                        var value = ReplaceVariable(field.TypedValue, e.OldName, e.NewName);
                        if (field.TypedValue != value) {
                            field.TypedValue = value;
                            updated = true;
                        }
                    }
                }
            }
            return updated;
        }

        /// <summary>
        /// Renames only a whole variable reference. With oldName "count" and newName "total",
        /// "${count}" becomes "${total}" and "${count:0}" becomes "${total:0}", while "${counter}"
        /// is left alone because the name must be followed by "}" or ":".
        /// </summary>
        private static string ReplaceVariable(string value, string oldName, string newName) {
            var result = value;
            result = result.Replace("${" + oldName + "}", "${" + newName + "}");
            result = result.Replace("${" + oldName + ":", "${" + newName + ":");
            return result;
        }

        /// <summary>
        /// An empty old name is rejected because the search patterns would otherwise be just "${}"
        /// and "${:", which would rewrite unrelated text.
        /// </summary>
        protected bool CheckSameScriptNonEmptyIdentifiableNameChange(IdentifiableNameChangeEventArgs e) {
            if (e.Script != Script) {
                return false;
            }
            if (string.IsNullOrEmpty(e.OldName)) {
                return false;
            }
            return true;
        }

        public virtual void PostProcessScriptLoading() { }


        public virtual void PreProcessScriptSaving() { }

        /// <summary>
        /// Stores the name, forwards the property's value-change events as PropertyChanged with
        /// this model as sender, and registers each of its fields as a model field.
        /// </summary>
        public void AddProperty(Property property) {
            this.propertyList.Add(property.Name);
            property.PropertyValueChanged += (sender, args) => PropertyChanged(this, args);
            foreach (var field in property.GetFields()) {
                AddField(field);
            }
        }

        public bool HasProperty(string name) {
            return GetProperty(name) != null;
        }

        /// <summary>
        /// Removes every field whose name starts with the property name plus "::", then the name
        /// itself.
        /// </summary>
        public void RemoveProperty(string name) {
            Array.ForEach(GetPropertyFields(name), field => RemoveField(field));
            propertyList.Remove(name);
        }

        /// <summary>
        /// Walks a snapshot array, because RemoveProperty changes propertyList during the loop.
        /// </summary>
        public void ClearProperty() {
            foreach (var property in propertyList.ToArray()) {
                RemoveProperty(property);
            }
        }

        /// <summary>
        /// The "::" in the prefix keeps property "src" from matching the fields of a property named
        /// "srcFile".
        /// </summary>
        private PropertyField[] GetPropertyFields(string propertyName) {
            var list = new List<PropertyField>();
            foreach (var field in Fields.Values) {
                if ((field is PropertyField) &&
                    field.Name.StartsWith(propertyName + "::")) {
                    list.Add((PropertyField)field);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Mappings are appended, not replaced. A field that already exists keeps its current value
        /// instead of the newly created one. A repeated mapping name makes Dictionary.Add throw
        /// after the mapping was already added to mappingList.
        /// </summary>
        public void SetPropertyMappings(PropertyMapping[] mappings) {
            foreach (var mapping in mappings) {
                mappingList.Add(mapping);
                mappingTable.Add(mapping.Name, mapping);
                var fields = mapping.CreateFields();
                Array.ForEach(fields,
                              field => {
                                  if (!Fields.ContainsKey(field.Name)) {
                                      AddField(field);
                                  }
                              });
            }
        }

        /// <summary>
        /// Rebuilds the whole Properties array on each call, so repeated lookups cost a full
        /// rebuild each time.
        /// </summary>
        public Property GetProperty(string key) {
            return Properties.FirstOrDefault(property => property.Name == key);
        }

        /// <summary>
        /// One shared set collects the components reached through PSP-flagged data flows in both
        /// directions. With A→B→C both flagged, starting at C adds B, then A, then C itself through
        /// B's outputs, so the result can contain the starting component.
        /// </summary>
        public ComponentModel[] GetSamePspBlockComponents() {
            var componentList = new HashSet<ComponentModel>();
            GetInputSamePspBlockComponents(this, componentList).ToList().ForEach(c => componentList.Add(c));
            GetOutputSamePspBlockComponents(this, componentList).ToList().ForEach(c => componentList.Add(c));    
            return componentList.ToArray();
        }

        /// <summary>
        /// From each upstream PSP neighbour it walks further upstream and also downstream, so
        /// branches fed by the same upstream component are included: with A→B and A→D flagged,
        /// starting at B collects A, B and D.
        /// </summary>
        private static ComponentModel[] GetInputSamePspBlockComponents(ComponentModel component, HashSet<ComponentModel> componentList) {
            foreach (var inputDataFlow in component.InputDataFlows) {
                if (inputDataFlow.IsInPspBlock && !componentList.Contains(inputDataFlow.FromModel)) {
                    componentList.Add(inputDataFlow.FromModel);
                    GetInputSamePspBlockComponents(inputDataFlow.FromModel, componentList).ToList().ForEach(c => componentList.Add(c));
                    GetOutputSamePspBlockComponents(inputDataFlow.FromModel, componentList).ToList().ForEach(c => componentList.Add(c));
                }
            }
            return componentList.ToArray();
        }

        /// <summary>
        /// Follows only downstream links from each reached component, so the inputs of downstream
        /// components are not explored here.
        /// </summary>
        private static ComponentModel[] GetOutputSamePspBlockComponents(ComponentModel component, HashSet<ComponentModel> componentList) {
            foreach (var outputDataFlow in component.OutputDataFlows) {
                if (outputDataFlow.IsInPspBlock && !componentList.Contains(outputDataFlow.ToModel)) {
                    componentList.Add(outputDataFlow.ToModel);
                    GetOutputSamePspBlockComponents(outputDataFlow.ToModel, componentList).ToList().ForEach(c => componentList.Add(c));       
                }
            }
            return componentList.ToArray();
        }

        /// <summary>
        /// Collects the PSP-flagged data flows reachable from this component. Unlike the component
        /// walk, upstream steps only go further upstream and downstream steps only further
        /// downstream.
        /// </summary>
        public RelationModel[] GetSamePspBlockDataFlows() {
            HashSet<RelationModel> dataFlowList = new HashSet<RelationModel>();
            GetInputSamePspBlockDataFlows(this, dataFlowList).ToList().ForEach(r=>dataFlowList.Add(r));
            GetOutputSamePspBlockDataFlows(this, dataFlowList).ToList().ForEach(r=>dataFlowList.Add(r));
            return dataFlowList.ToArray();
        }

        /// <summary>
        /// With A→B and A→D flagged, starting at B collects A→B but not A→D, because no downstream
        /// step is taken from A.
        /// </summary>
        private static RelationModel[] GetInputSamePspBlockDataFlows(ComponentModel component, HashSet<RelationModel> dataFlowList) {
            foreach (RelationModel inputDataFlow in component.InputDataFlows) {
                if (inputDataFlow.IsInPspBlock && !dataFlowList.Contains(inputDataFlow)) {
                    dataFlowList.Add(inputDataFlow);
                    GetInputSamePspBlockDataFlows(inputDataFlow.FromModel, dataFlowList).ToList().ForEach(r=>dataFlowList.Add(r));
                }
            }
            return dataFlowList.ToArray();
        }

        /// <summary>
        /// The set check stops the recursion when a flow has already been visited.
        /// </summary>
        private static RelationModel[] GetOutputSamePspBlockDataFlows(ComponentModel component, HashSet<RelationModel> dataFlowList) {
            foreach (RelationModel outputDataFlow in component.OutputDataFlows) {
                if (outputDataFlow.IsInPspBlock && !dataFlowList.Contains(outputDataFlow)) {
                    dataFlowList.Add(outputDataFlow);
                    GetOutputSamePspBlockDataFlows(outputDataFlow.ToModel, dataFlowList).ToList().ForEach(r=>dataFlowList.Add(r));
                }
            }
            return dataFlowList.ToArray();
        }
    }
}
