/*
 * Holds the editable state of one mapping diagram: logic nodes, links and layers as child
 * containers, plus ID tables of every input source and output target. Schema trees are registered
 * recursively, and their add/remove events keep those tables current; logics added to the logic
 * container go into both tables, because a logic is both a source and a target. Links are created
 * through the AddLink overloads, which pick and validate a connector, replace any link already on
 * it and attach the new link to both ends; removing a link detaches it from both ends. Layer
 * handlers retag or delete logics and links when layers are added, renamed or removed. Subclasses
 * supply the schemas and the input capabilities by overriding the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// Abstract base for mapping documents; the schema members and the
    /// Add/Remove/Update/ReorderInputSchema operations are empty defaults here and get their
    /// behaviour from subclasses.
    /// </summary>
    public abstract class MappingDocumentModel : ContainerModel
    {
        /// <summary>
        /// The three input-schema events are raised only through the protected Notify helpers; the
        /// empty delegate means invoking them never meets a null handler list.
        /// </summary>
        public event EventHandler<SchemaUpdatedEventArgs> InputSchemaAdded = delegate { };
        public event EventHandler<SchemaUpdatedEventArgs> InputSchemaRemoved = delegate { };
        public event EventHandler<SchemaUpdatedEventArgs> InputSchemaMoved = delegate { };
        /// <summary>
        /// Raised from the SupportsPsp setter, and only when the value actually changes.
        /// </summary>
        public event EventHandler SupportsPspChanged = delegate { };

        #region Fields

        /// <summary>
        /// Keys into Fields; the matching fields are created in Initialize, so the Type, Version
        /// and GridSize accessors only work after it has run.
        /// </summary>
        public const string KeyType = "type";
        public const string KeyVersion = "version";
        public const string KeyInputSchema = "inputSchema";
        public const string KeyOutputSchema = "outputSchema";
        public const string KeyGridSize = "gridSize";

        // the mapping model are bound to
        private readonly MappingModel mapping;

        /// <summary>
        /// The three containers are added as children in Initialize, and their
        /// ChildModelAdded/Removed events drive the bookkeeping handlers below.
        /// </summary>
        private readonly ContainerModel<LogicModel> logics = new ContainerModel<LogicModel>();
        private readonly ContainerModel<LinkModel> links = new ContainerModel<LinkModel>();
        private readonly ContainerModel<LayerModel> layers = new ContainerModel<LayerModel>();
        /// <summary>
        /// Each list is updated together with its ID table. The tables give lookup by ID, and the
        /// lists keep insertion order.
        /// </summary>
        private readonly List<InputSource> inputSources = new List<InputSource>();
        private readonly List<OutputTarget> outputTargets = new List<OutputTarget>();
        private readonly Dictionary<string, InputSource> inputSourceTable = new Dictionary<string, InputSource>();
        private readonly Dictionary<string, OutputTarget> outputTargetTable = new Dictionary<string, OutputTarget>();
        private bool supportsPsp;

        #endregion

        public MappingModel Mapping
        {
            get { return mapping; }
        }

        public virtual MapperContext MapperContext
        {
            get { return mapping.MapperContext; }
        }

        public bool SupportsPsp
        {
            get { return supportsPsp; }
            protected set
            {
                // Returning early on an equal value keeps listeners from being notified when
                // nothing changed.
                if (supportsPsp == value) return;

                supportsPsp = value;
                SupportsPspChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public string Type
        {
            get { return (string)Fields[KeyType].Value; }
            set { Fields[KeyType].Value = value; }
        }

        public string Version
        {
            get { return (string)Fields[KeyVersion].Value; }
            set { Fields[KeyVersion].Value = value; }
        }
        
        /// <summary>
        /// The base returns null. ToString and IsTable2TableModel call members on InputSchema and
        /// OutputSchema, so a subclass that uses them must return real schemas.
        /// </summary>
        public virtual InputSchemaModel InputSchema
        {
            get { return null; }
        }

        public virtual InputSchemaModel[] InputSchemata
        {
            get { return null; }
        }
        
        /// <summary>
        /// Default of one input, which matches SupportMultipleInput being false.
        /// </summary>
        public virtual int InputCount
        {
            get { return 1; }
        }

        public virtual OutputSchemaModel OutputSchema
        {
            get { return null; }
        }

        public abstract ProjectModel Project { get; }

        public int GridSize
        {
            get { return (int)Fields[KeyGridSize].Value; }
            set { Fields[KeyGridSize].Value = value; }
        }

        public ContainerModel<LogicModel> Logics
        {
            get { return logics; }
        }

        public ContainerModel<LinkModel> Links
        {
            get { return links; }
        }

        public ContainerModel<LayerModel> Layers
        {
            get { return layers; }
        }

        /// <summary>
        /// Index 0 is the layer Initialize creates first. OnLayerRemoved asserts that at least one
        /// layer remains, so this index stays valid.
        /// </summary>
        public LayerModel BaseLayer
        {
            get { return layers[0]; }
        }

        public virtual bool SupportMultipleInput
        {
            get { return false; }
        }

        public virtual bool SupportInput
        {
            get { return true; }
        }

        public virtual bool SupportOutput
        {
            get { return true; }
        }

        public virtual MappingType MappingType
        {
            get { return Mapping.Type; }
        }

        public bool IsDeserializing { get; set; }

        public MappingDocumentModel(MappingModel mapping) : this(mapping, null) { }

        public MappingDocumentModel(MappingModel mapping, string id)
        {
            // Only the mapping is stored; containers, fields and the first layer are set up later
            // in Initialize.
            this.mapping = mapping;
        }

        protected override void Initialize()
        {
            // The base initialization runs before any field or child container is added here.
            base.Initialize();

            // add fields
            AddField(new StringField(KeyType, ""));
            AddField(new StringField(KeyVersion, ""));
            AddField(new IntField(KeyGridSize, 0));

            Add(logics);
            Add(links);
            Add(layers);

            // IsDefaultNameSingleLayer marks the only, default-named layer. While it is set,
            // logics and links with an empty LayerName count as belonging to it.
            var layer = new LayerModel(this)
                { IsDefaultNameSingleLayer = true, Name = MapperStrings.LayerBasic };
            // This layer is added before the layer event handlers are attached, so OnLayerAdded
            // does not run for it. The loop below attaches its name-change handler instead.
            Layers.Add(layer);

            logics.ChildModelAdded += OnLogicAdded;
            logics.ChildModelRemoved += OnLogicRemoved;
            links.ChildModelAdded += OnLinkAdded;
            links.ChildModelRemoved += OnLinkRemoved;
            layers.ChildModelAdded += OnLayerAdded;
            layers.ChildModelRemoved += OnLayerRemoved;

            // At this point the loop only sees the default layer. Later layers get the same name
            // handler from OnLayerAdded.
            foreach (var l in layers)
            {
                var nameField = l.Fields[LayerModel.KeyName];
                
                nameField.FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs e)
                {
                    OnLayerNameChanged(l, (string)e.OldValue, (string)e.NewValue);
                };
            }
        }

        public virtual void OnRemoved()
        {
        }

        /// <summary>
        /// Coordinates are compared for exact equality, so a logic at 10.0001 does not occupy 10.
        /// </summary>
        public LogicModel LookupLogicByLocation(string layerName, double x, double y)
        {
            return Logics.Children.FirstOrDefault(logic => layerName == logic.LayerName && logic.X == x && logic.Y == y);
        }

        /// <summary>
        /// Steps diagonally from (x, y) until no logic on the layer sits at that spot. Example:
        /// start (10,10), increment (20,20), with logics at (10,10) and (30,30): the loop returns
        /// (50,50).
        /// </summary>
        public Point GetLogicLocation(string layerName, double x, double y, double incrementX, double incrementY)
        {
            var nextX = x;
            var nextY = y;

            while (LookupLogicByLocation(layerName, nextX, nextY) != null)
            {
                nextX += incrementX;
                nextY += incrementY;
            }

            return new Point(nextX, nextY);
        }

        public virtual void AddInputSchema(ComponentModel component, string documentName)
        {
        }

        public virtual void RemoveInputSchema(string componentId, string documentName)
        {
            
        }

        public virtual void UpdateInputSchema(ComponentModel component, string documentName)
        {
            
        }

        public virtual void ReorderInputSchema(int srcIndex, int dstIndex)
        {
            
        }

        public virtual InputSchemaModel GetInputSchema(string componentId, string documentName)
        {
            return null;
        }

        /// <summary>
        /// Subclasses can override this to supply a specialized factory for the given direction.
        /// </summary>
        public virtual SchemaNodeModelFactory CreateSchemaNodeModelFactory(MappingIOModel.InputOutput inputOutput)
        {
            return new SchemaNodeModelFactory(inputOutput);
        }

        /// <summary>
        /// Registers the whole tree under rootElement and subscribes to its changes, so nodes added
        /// or removed later are tracked automatically.
        /// </summary>
        public void RegisterSchema(SchemaElementModel rootElement)
        {
            RegisterSchemaElement(rootElement);
        }

        public void UnregisterSchema(SchemaElementModel rootElement)
        {
            UnregisterSchemaElement(rootElement);
        }

        /// <summary>
        /// Registers the element, then its attributes, then recurses into child elements. After
        /// that it subscribes to both child containers so later edits at any depth are picked up.
        /// </summary>
        private void RegisterSchemaElement(SchemaElementModel element)
        {
            RegisterMappingIO(element);

            foreach (var attr in element.Attributes)
            {
                RegisterMappingIO(attr);
            }

            foreach (var child in element.Elements)
            {
                RegisterSchemaElement(child);
            }

            element.Elements.ChildModelAdded += OnChildElementAdded;
            element.Elements.ChildModelRemoved += OnChildElementRemoved;
            element.Attributes.ChildModelAdded += OnAttributeAdded;
            element.Attributes.ChildModelRemoved += OnAttributeRemoved;
        }

        /// <summary>
        /// Mirror of RegisterSchemaElement. Handlers are detached before the walk, and
        /// unregistering each node also removes the links that use it.
        /// </summary>
        private void UnregisterSchemaElement(SchemaElementModel element)
        {
            UnregisterMappingIO(element);

            element.Elements.ChildModelAdded -= OnChildElementAdded;
            element.Elements.ChildModelRemoved -= OnChildElementRemoved;
            element.Attributes.ChildModelAdded -= OnAttributeAdded;
            element.Attributes.ChildModelRemoved -= OnAttributeRemoved;

            foreach (var attr in element.Attributes)
            {
                UnregisterMappingIO(attr);
            }

            foreach (var child in element.Elements)
            {
                UnregisterSchemaElement(child);
            }
        }

        private void OnAttributeAdded(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
        {
            RegisterMappingIO(e.Target);
        }

        private void OnAttributeRemoved(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
        {
            UnregisterMappingIO(e.Target);
        }

        private void OnChildElementAdded(object sender, ContainerModelEventArgs<SchemaElementModel> e)
        {
            RegisterSchemaElement(e.Target);
        }

        private void OnChildElementRemoved(object sender, ContainerModelEventArgs<SchemaElementModel> e)
        {
            UnregisterSchemaElement(e.Target);
        }

        public void RegisterMappingIO(MappingIOModel model)
        {
            // Only Input and Output kinds are recorded; any other kind is ignored. A model of
            // Input kind must be an InputSource, and one of Output kind an OutputTarget, or the
            // cast throws.
            switch (model.InputOutputKind)
            {
                case MappingIOModel.InputOutput.Input:
                    // A model whose ID is already registered is skipped, so registering the same
                    // tree twice adds nothing.
                    if (!inputSourceTable.ContainsKey(model.ID))
                    {
                        inputSourceTable.Add(model.ID, (InputSource)model);
                        inputSources.Add((InputSource)model);
                    }
                    break;
                case MappingIOModel.InputOutput.Output:
                    if (!outputTargetTable.ContainsKey(model.ID))
                    {
                        outputTargetTable.Add(model.ID, (OutputTarget)model);
                        outputTargets.Add((OutputTarget)model);
                    }
                    break;
            }
        }

        public void UnregisterMappingIO(MappingIOModel model)
        {
            switch (model.InputOutputKind)
            {
                case MappingIOModel.InputOutput.Input:
                    // Unknown IDs are ignored. Removing a source also removes every link that
                    // starts from it, and each removal runs OnLinkRemoved to detach the link from
                    // its ends.
                    if (inputSourceTable.ContainsKey(model.ID))
                    {
                        inputSourceTable.Remove(model.ID);
                        inputSources.Remove((InputSource)model);
                        foreach (var link in links.Children.Filter(link => link.InputSource == model))
                            links.Remove(link);
                    }
                    break;

                case MappingIOModel.InputOutput.Output:
                    if (outputTargetTable.ContainsKey(model.ID))
                    {
                        outputTargetTable.Remove(model.ID);
                        outputTargets.Remove((OutputTarget)model);
                        foreach (var link in links.Children.Filter(link => link.OutputTarget == model))
                            links.Remove(link);
                    }
                    break;
            }
        }

        /// <summary>
        /// A logic is registered as both source and target. Dictionary.Add throws on a duplicate
        /// ID, and unlike RegisterMappingIO there is no duplicate check here.
        /// </summary>
        private void OnLogicAdded(object sender, ContainerModelEventArgs<LogicModel> e)
        {
            inputSourceTable.Add(e.Target.ID, e.Target);
            inputSources.Add(e.Target);
            outputTargetTable.Add(e.Target.ID, e.Target);
            outputTargets.Add(e.Target);

            OnLogicAddedHook();
        }

        private void OnLogicRemoved(object sender, ContainerModelEventArgs<LogicModel> e)
        {
            // Links attached to the removed logic are not deleted here, only its table entries.
            inputSourceTable.Remove(e.Target.ID);
            inputSources.Remove(e.Target);
            outputTargetTable.Remove(e.Target.ID);
            outputTargets.Remove(e.Target);

            OnLogicRemovedHook();
        }

        protected virtual void OnLogicAddedHook()
        {
        }

        protected virtual void OnLogicRemovedHook()
        {
        }

        private void OnLinkAdded(object sender, ContainerModelEventArgs<LinkModel> e)
        {
        }

        /// <summary>
        /// Detaches a removed link from both endpoints: from the source's output links, and from
        /// the target's connector slot given by ConnectorIndex.
        /// </summary>
        private void OnLinkRemoved(object sender, ContainerModelEventArgs<LinkModel> e)
        {
            var link = e.Target;

            if (link.InputSource != null)
            {
                link.InputSource.RemoveOutputLink(link);
            }

            if (link.OutputTarget != null)
            {
                link.OutputTarget.RemoveInputLink(link.ConnectorIndex);
            }
        }

        private void OnLayerAdded(object sender, ContainerModelEventArgs<LayerModel> args)
        {
            // The handler captures args.Target, so each layer reports its own renames with the old
            // and new names.
            args.Target.Fields[LayerModel.KeyName].FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs e)
            {
                OnLayerNameChanged(args.Target, (string)e.OldValue, (string)e.NewValue);
            };

            // While the base layer is still the only default-named layer, items with an empty
            // LayerName belong to it implicitly. Here they are stamped with its real name, and the
            // flag is cleared so they keep belonging to it once a second layer exists.
            if (BaseLayer.IsDefaultNameSingleLayer)
            {
                foreach (var logic in Logics.Children.Filter(logic => string.IsNullOrEmpty(logic.LayerName)))
                {
                    logic.LayerName = BaseLayer.Name;
                }

                foreach (var link in Links.Children.Filter(link => string.IsNullOrEmpty(link.LayerName)))
                {
                    link.LayerName = BaseLayer.Name;
                }

                BaseLayer.IsDefaultNameSingleLayer = false;
            }
        }

        /// <summary>
        /// Retags items after a rename. Example: layer "Basic" renamed to "Main": logics and links
        /// tagged "Basic" become "Main", and while the layer still has the default-single flag,
        /// items with an empty LayerName also become "Main".
        /// </summary>
        private void OnLayerNameChanged(LayerModel layer, string oldName, string newName)
        {
            if (layer.IsDefaultNameSingleLayer)
            {
                foreach (var logic in Logics.Children.Filter(logic => string.IsNullOrEmpty(logic.LayerName)))
                {
                    logic.LayerName = newName;
                }

                foreach (var link in Links.Children.Filter(link => string.IsNullOrEmpty(link.LayerName)))
                {
                    link.LayerName = newName;
                }
            }

            foreach (var logic in Logics.Children.Filter(logic => logic.LayerName == oldName))
            {
                logic.LayerName = newName;
            }

            foreach (var link in Links.Children.Filter(link => link.LayerName == oldName))
            {
                link.LayerName = newName;
            }

            // After any rename the layer no longer counts as the default-named single layer, so
            // empty names are never reassigned to it again.
            layer.IsDefaultNameSingleLayer = false;
        }

        private void OnLayerRemoved(object sender, ContainerModelEventArgs<LayerModel> e)
        {
            // Fails if the removal left no layers, because BaseLayer and the null-layer default in
            // AddLink rely on Layers[0].
            Assert.IsFalse(Layers.ChildCount == 0, "Layers count = 0");

            var layer = e.Target;

            // A default-named single layer also owns untagged items, so those are deleted along
            // with the ones tagged with the layer's name.
            if (layer.IsDefaultNameSingleLayer)
            {
                foreach (var link in Links.Children.Filter(link => string.IsNullOrEmpty(link.LayerName)))
                {
                    Links.Remove(link);
                }

                foreach (var logic in Logics.Children.Filter(logic => string.IsNullOrEmpty(logic.LayerName)))
                {
                    Logics.Remove(logic);
                }
            }

            // Links are removed before logics. Each link removal runs OnLinkRemoved, which
            // detaches it from its endpoints.
            foreach (var link in Links.Children.Filter(link => link.LayerName == layer.Name))
            {
                Links.Remove(link);
            }

            foreach (var logic in Logics.Children.Filter(logic => logic.LayerName == layer.Name))
            {
                Logics.Remove(logic);
            }
        }

        public override string ToString()
        {
            // Text dump of type, version, both schemas, then every logic and link, one per line.
            // It needs non-null InputSchema and OutputSchema.
            var sb = new StringBuilder();

            sb.Append("type = ").AppendLine(Type);
            sb.Append("version = ").AppendLine(Version);
            sb.AppendLine();

            sb.AppendLine("[Output]");
            sb.AppendLine(OutputSchema.ToString());
            sb.AppendLine();

            sb.AppendLine("[Input]");
            sb.AppendLine(InputSchema.ToString());
            sb.AppendLine();

            sb.AppendLine("[Logics]");
            foreach (var logic in Logics)
            {
                sb.AppendLine(logic.ToString());
            }
            sb.AppendLine();

            sb.AppendLine("[Links]");
            foreach (var link in Links)
            {
                sb.AppendLine(link.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns null for an unregistered ID instead of throwing.
        /// </summary>
        public InputSource LookupInputSource(string id)
        {
            if (inputSourceTable.ContainsKey(id))
            {
                return inputSourceTable[id];
            }
            return null;
        }

        public OutputTarget LookupOutputTarget(string id)
        {
            if (outputTargetTable.ContainsKey(id))
            {
                return outputTargetTable[id];
            }
            return null;
        }

        /// <summary>
        /// 입력 스키마에 등록된 컴포넌트 속성을 리턴한다.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public MappingPropertyModel GetProperty(string componentName, string propertyName)
        {
            // Linear scan over all registered input sources. Names are compared case-sensitively,
            // and the first match found in the table's enumeration order is returned.
            foreach (var input in inputSourceTable.Values)
            {
                var property = input as MappingPropertyModel;
                if (property != null && property.ComponentName.Equals(componentName) && property.PropertyName.Equals(propertyName))
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every input-side property whose component name matches exactly. Returns an
        /// empty array when nothing matches.
        /// </summary>
        public MappingPropertyModel[] GetProperties(string componentName)
        {
            var propertyList = new List<MappingPropertyModel>();
            foreach (var input in inputSourceTable.Values)
            {
                var property = input as MappingPropertyModel;
                if (property != null && property.ComponentName.Equals(componentName))
                {
                    propertyList.Add(property);
                }
            }
            return propertyList.ToArray();
        }


        /// <summary>
        /// Searches only the input table. A variable registered only as an output target is not
        /// found here.
        /// </summary>
        public MappingVariableModel GetInputVariable(string variableName)
        {
            foreach (var input in inputSourceTable.Values)
            {
                var variable = input as MappingVariableModel;
                if (variable != null && variable.Name.Equals(variableName))
                {
                    return variable;
                }
            }
            return null;
        }


        /// <summary>
        /// Same search as GetInputVariable, but over the output table.
        /// </summary>
        public MappingVariableModel GetOutputVariable(string variableName)
        {
            foreach (var input in outputTargetTable.Values)
            {
                var variable = input as MappingVariableModel;
                if (variable != null && variable.Name.Equals(variableName))
                {
                    return variable;
                }
            }
            return null;
        }

        /// <summary>
        /// Links same-named nodes from one schema tree to another and recurses into each matched
        /// element pair. Attribute QNames are compared case-insensitively. Child elements match by
        /// Comment when the source element has one, otherwise by QName.
        /// </summary>
        public void AddLinksByName(SchemaElementModel from, SchemaElementModel to, LayerModel layer)
        {
            Assert.NotNull(from, "from");
            Assert.NotNull(to, "to");
            Assert.NotNull(layer, "layer");

            foreach (var attrFrom in from.Attributes)
            {
                // Several source attributes can match the same target attribute, since attribute
                // candidates are not consumed the way element candidates are.
                var attrTo = to.Attributes.Children.Find(attr => attr.QName.Equals(attrFrom.QName, StringComparison.OrdinalIgnoreCase));
                if (attrTo != null)
                {
                    AddLink(attrFrom, attrTo, layer);
                }
            }

            // Working copy of the target's child elements, so matching can take candidates out
            // without changing the schema itself.
            var elementList = new List<SchemaElementModel>(to.Elements.Children.Cast<SchemaElementModel>());
            foreach (var elemFrom in from.Elements)
            {
                SchemaElementModel elemTo = null;

                if (!string.IsNullOrEmpty(elemFrom.Comment))
                {
                    var fromComment = elemFrom.Comment;
                    // A candidate element with a null Comment does not match.
                    elemTo = elementList.RemoveFirst(elem => string.Equals(elem.Comment, fromComment, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    var fromName = elemFrom.QName;
                    // Example: source children "Item" and "item", target children "ITEM" and
                    // "Item": the first source child takes "ITEM", the second takes "Item".
                    elemTo = elementList.RemoveFirst(elem => elem.QName.Equals(fromName, StringComparison.OrdinalIgnoreCase));
                }

                if (elemTo != null)
                {
                    AddLink(elemFrom, elemTo, layer);
                    AddLinksByName(elemFrom, elemTo, layer);
                }
            }
        }

        /// <summary>
        /// Pairs nodes by position, ignoring names, and recurses into each element pair. Extra
        /// nodes on the longer side stay unlinked. Example: 3 source attributes and 2 target
        /// attributes link indices 0 and 1 only.
        /// </summary>
        public void AddLinksByOrder(SchemaElementModel from, SchemaElementModel to, LayerModel layer)
        {
            Assert.NotNull(from, "from");
            Assert.NotNull(to, "to");
            Assert.NotNull(layer, "layer");
            
            var count = from.Attributes.ChildCount < to.Attributes.ChildCount ? 
                        from.Attributes.ChildCount : to.Attributes.ChildCount;
            for (var i = 0; i < count; i++)
            {
                AddLink(from.Attributes[i], to.Attributes[i], layer);
            }

            count = from.Elements.ChildCount < to.Elements.ChildCount ? 
                    from.Elements.ChildCount : to.Elements.ChildCount;
            for (var i = 0; i < count; i++)
            {
                var elemFrom = from.Elements[i];
                var elemTo = to.Elements[i];

                AddLink(elemFrom, elemTo, layer);
                AddLinksByOrder(elemFrom, elemTo, layer);
            }
        }

        /// <summary>
        /// Links nodes using properties as a map from source name to target name, compared
        /// case-insensitively. Unlike AddLinksByName it does not recurse into matched elements.
        /// </summary>
        public void AddLinksByProperties(SchemaElementModel from, SchemaElementModel to, LayerModel layer, IDictionary<string, string> properties)
        {
            Assert.NotNull(from, "from");
            Assert.NotNull(to, "to");
            Assert.NotNull(layer, "layer");
            Assert.NotNull(properties, "properties");

            // Keys are folded to lower case. When two keys differ only in case, the one enumerated
            // last decides the target name.
            var propertiesLower = new Dictionary<string, string>();
            foreach (var prop in properties)
            {
                var key = prop.Key.ToLower();
                if (propertiesLower.ContainsKey(key))
                {
                    propertiesLower[key] = prop.Value;
                }
                else
                {
                    propertiesLower.Add(key, prop.Value);
                }
            }

            foreach (var attr in from.Attributes)
            {
                var lowerName = attr.QName.ToLower();
                if (propertiesLower.ContainsKey(lowerName))
                {
                    var outputKey = propertiesLower[lowerName];
                    var attrTo = to.Attributes.Children.Find(attr2 => attr2.QName.Equals(outputKey, StringComparison.OrdinalIgnoreCase));

                    if (attrTo != null)
                    {
                        AddLink(attr, attrTo, layer);
                    }
                }
            }

            var elementList = new List<SchemaElementModel>(to.Elements.Children.Cast<SchemaElementModel>());
            foreach (var element in from.Elements)
            {
                SchemaElementModel elementNew = null;

                // A source element with a Comment is looked up by that Comment only; its QName is
                // not tried as a fallback.
                if (!string.IsNullOrEmpty(element.Comment))
                {
                    var lowerName = element.Comment.ToLower();
                    if (!propertiesLower.ContainsKey(lowerName))
                        continue;

                    var outputKey = propertiesLower[lowerName];
                    elementNew = elementList.RemoveFirst(elem => elem.Comment.Equals(outputKey, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    var lowerName = element.QName.ToLower();
                    if (!propertiesLower.ContainsKey(lowerName))
                        continue;

                    var outputKey = propertiesLower[lowerName];
                    elementNew = elementList.RemoveFirst(elem => elem.QName.Equals(outputKey, StringComparison.OrdinalIgnoreCase));
                }

                if (elementNew != null)
                {
                    AddLink(element, elementNew, layer);
                }
            }
        }

        /// <summary>
        /// Treats the first child of each schema as the row element. Row columns are linked by
        /// position on the default layer. A loop logic is then created and wired from the source
        /// row to the target row.
        /// </summary>
        public void AddTable2TableLoopMapping(SchemaElementModel from, SchemaElementModel to)
        {
            Assert.NotNull(from, "from");
            Assert.NotNull(to, "to");

            var rowFrom = from.Elements[0];
            var rowTo = to.Elements[0];

            var count = rowFrom.Elements.ChildCount < rowTo.Elements.ChildCount ? 
                rowFrom.Elements.ChildCount : rowTo.Elements.ChildCount;
            
            for (var i = 0; i < count; i++)
            {
                AddLink(rowFrom.Elements[i], rowTo.Elements[i], null);
            }

            // The configurator is delivered to a callback, so the loop logic and its two links are
            // created inside that callback, not in the linear flow of this method.
            var logicConfiguratorService = Mapping.MapperContext.GetService<ILogicConfiguratorService>();
            logicConfiguratorService.GetLogicConfiguratorAsync(
                "com.sollador.ds.mapper.model.SimpleLoopIcon",
                MappingTypeUtil.Expression(Mapping.Type),
                configurator =>
                {
                    // The loop is placed at (100,100) and added to Logics before it is linked.
                    // Adding it registers it as a source and target through OnLogicAdded.
                    var loop = configurator.CreateLogicModel(this, null);
                    loop.LocationX = 100;
                    loop.LocationY = 100;
                    Logics.Add(loop);

                    AddLink(rowFrom, loop);
                    AddLink(loop, rowTo);
                });
        }

        /// <summary>
        /// Lets the target choose its next free connector for this input. A negative index means no
        /// connector can take it, and then null is returned without creating a link.
        /// </summary>
        public LinkModel AddLink(InputSource input, OutputTarget output, LayerModel layer = null)
        {
            var connectorIndex = output.NextConnectableIndex(input);

            if (connectorIndex >= 0)
            {
                return AddLink(input, output, connectorIndex, layer);
            }
            else
            {
                return null;
            }
        }

        public LinkModel AddLink(InputSource input, OutputTarget output, int connectorIndex, string layerName)
        {
            // A name that matches no layer yields null, which the core overload turns into the
            // first layer.
            var layer = Layers.Children.FirstOrDefault(l => l.Name == layerName);
            return AddLink(input, output, connectorIndex, layer);
        }

        /// <summary>
        /// Core link creation. It validates the connector, creates the link on the requested layer
        /// (or the first layer), attaches it to the source, replaces any existing link on the
        /// target connector, and registers it.
        /// </summary>
        public virtual LinkModel AddLink(InputSource input, OutputTarget output, int connectorIndex, LayerModel layer = null)
        {
            if (layer == null)
                layer = Layers[0];

            string reason;
            // Rejected connections raise a MappingException carrying the target's reason. Nothing
            // has been changed at that point.
            if (!output.CanSetInputLink(connectorIndex, input, out reason))
            {
                throw new MappingException(reason);
            }

            var link = new LinkModel(this)
                           {
                               InputSource = input,
                               OutputTarget = output,
                               ConnectorIndex = connectorIndex,
                               LayerName = layer.Name
                           };

            input.AddOutputLink(link);

            // The old link is removed before SetInputLink. Its removal clears this connector
            // through OnLinkRemoved, which would otherwise wipe out the new link.
            if (output.GetInputLink(connectorIndex) != null)
            {
                Links.Remove(output.GetInputLink(connectorIndex));
            }
            
            // When a logic gains a loop link, loop links already leaving that logic are removed
            // from Links.
            if (input is LogicModel && link.IsLoopLink)
            {
                // remove old loop ports
                foreach (var l in input.OutputLinks)
                {
                    if (l.IsLoopLink)
                    {
                        Links.Remove(l);
                    }
                }
            }
            output.SetInputLink(connectorIndex, link);
            // Adding the link comes last, so ChildModelAdded listeners see a link already wired to
            // both ends.
            Links.Add(link);
            return link;
        }

        public bool CanTable2TableLoopMapping()
        {
            // Allowed only while the script is neither loading nor copying, the document has no
            // logics or links, and both schemas are table-shaped single-input schemas.
            return !mapping.Script.IsLoading && !mapping.Script.IsCopying && IsEmpty() && IsTable2TableModel();
        }

        public bool IsTable2TableModel()
        {
            return SupportInput && !SupportMultipleInput &&
                   InputSchema.IsTableModelSchema() &&
                   OutputSchema.IsTableModelSchema();
        }

        /// <summary>
        /// Subclasses call these helpers after changing their input schemas, passing the affected
        /// schema and its index.
        /// </summary>
        protected void NotifyInputSchemaAdded(SchemaBaseModel schema, int index)
        {
            InputSchemaAdded(this, new SchemaUpdatedEventArgs(schema, index));
        }

        protected void NotifyInputSchemaRemoved(SchemaBaseModel schema, int index)
        {
            InputSchemaRemoved(this, new SchemaUpdatedEventArgs(schema, index));
        }

        protected void NotifyInputSchemaMoved(SchemaBaseModel schema, int index)
        {
            InputSchemaMoved(this, new SchemaUpdatedEventArgs(schema, index));
        }

        /// <summary>
        /// A document counts as empty with no logics and no links, whatever its schemas or layers
        /// contain.
        /// </summary>
        private bool IsEmpty()
        {
            return Logics.ChildCount == 0 && Links.ChildCount == 0;
        }
    }
}
