/*
 * Maps each relation type in the designer to a configurator object that declares the relation's
 * attribute fields and, for some types, hooks that write or read extra XML. The constructor builds
 * the table once. GetRelationConfig hands back the shared configurator for a type, or throws for a
 * type not in the table. The branch and conditional-loop configurators write their argument
 * key/value lists through SerializeArgs and read them back through ConfigureArgument. The branch,
 * try and catch configurators also use their deserialize hooks to create a child model inside the
 * source component and route the relation through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    /// <summary>
    /// Implements IRelationConfiguratorService on top of DesignerBaseService. The configurators are
    /// private nested classes, so callers reach them only through GetRelationConfig.
    /// </summary>
    public class RelationConfiguratorService : DesignerBaseService, IRelationConfiguratorService
    {
        /// <summary>
        /// Holds one configurator instance per relation type. Entries are created in the
        /// constructor and the same instance is returned on every lookup, so any state a caller
        /// sets on it is shared by all relations of that type.
        /// </summary>
        private readonly Dictionary<RelationType, RelationConfigurator> configTable =
            new Dictionary<RelationType, RelationConfigurator>();

        #region Constructors and Destructor

        public RelationConfiguratorService(DesignerContext context) : base(context)
        {
            // Filling the table here means lookups work as soon as the object exists. The base
            // constructor has already run, so the DesignerContext handed to the branch, try and
            // catch configurators is read after base initialization.
            InitializeConfigTable();
        }

        #endregion

        #region IRelationConfiguratorService Members

        /// <summary>
        /// Looks up the configurator registered for the type. Every RelationType assigned in
        /// InitializeConfigTable is found; any other value raises ArgumentException whose message
        /// includes the type.
        /// </summary>
        public RelationConfigurator GetRelationConfig(RelationType type)
        {
            if (configTable.ContainsKey(type))
            {
                return configTable[type];
            }
            throw new ArgumentException("Unsupported RelationType. type=" + type);
        }

        #endregion

        /// <summary>
        /// Registers thirteen configurators. Indexer assignment replaces an entry rather than
        /// throwing on a repeated key, so the last assignment for a type wins. Only the branch, try
        /// and catch configurators take the designer context, which they pass to the models their
        /// deserialize hooks construct.
        /// </summary>
        private void InitializeConfigTable()
        {
            configTable[RelationType.ProcessFlow] = new ProcessFlowConfigurator();
            configTable[RelationType.DataFlow] = new DataFlowConfigurator();
            configTable[RelationType.BranchFlow] = new BranchFlowConfigurator(DesignerContext);
            configTable[RelationType.ElseFlow] = new ElseFlowConfigurator();
            configTable[RelationType.LoopFlow] = new LoopFlowConfigurator();
            configTable[RelationType.ConditionalLoopFlow] = new ConditionalLoopFlowConfigurator();
            configTable[RelationType.TryFlow] = new TryFlowConfigurator(DesignerContext);
            configTable[RelationType.CatchFlow] = new CatchFlowConfigurator(DesignerContext);
            configTable[RelationType.ConcurrentFlow] = new ConcurrentFlowConfigurator();
            configTable[RelationType.SubprocedureFlow] = new SubprocedureFlowConfigurator();
            configTable[RelationType.BracketCloseFlow] = new BracketCloseFlowConfigurator();
            configTable[RelationType.BracketLink] = new BracketLinkConfigurator();
            configTable[RelationType.MemoLink] = new MemoLinkConfigurator();
        }

        /// <summary>
        /// A plain process flow keeps only the endpoint ids in its base attributes and visibility
        /// in its transient attributes, and it has no hooks.
        /// </summary>
        private class ProcessFlowConfigurator : RelationConfigurator
        {
            public ProcessFlowConfigurator()
            {
                #region Initialize by field as dictionary

                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// Besides the endpoint ids, a data flow carries the endpoint names and an in-block flag
        /// that defaults to false, plus an integer index extension that starts at 0.
        /// </summary>
        private class DataFlowConfigurator : RelationConfigurator
        {
            public DataFlowConfigurator()
            {
                #region Initialize by field as dictionary

                BaseAttributes = new IField[]
                                 {
                                     new StringField(RelationModel.KeyFromId, ""),
                                     new StringField(RelationModel.KeyToId, ""),
                                     new StringField(RelationModel.KeyFromName, ""),
                                     new StringField(RelationModel.KeyToName, ""),
                                     new BooleanField(RelationModel.KeyInPspBlock, false)
                                 };

                ExtensionAttributes = new IField[]
                                      {
                                          new IntField(RelationModel.KeyIndex, 0)
                                      };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// A branch flow links a branch component to one of its conditions. It is removable, has a
        /// description, and carries the branch index, implementation and model strings that are
        /// used to rebuild the condition.
        /// </summary>
        private class BranchFlowConfigurator : RelationConfigurator
        {
            public BranchFlowConfigurator(DesignerContext context)
            {
                #region Initialize by field as dictionary

                IsRemovable = true;
                RemoveToIcon = true;

                Attributes = new IField[]
                {
                    new StringField(RelationModel.KeyDescription, ""),
                };

                BaseAttributes = new IField[]
                                 {
                                     new StringField(RelationModel.KeyFromId, ""),
                                     new StringField(RelationModel.KeyToId, ""),
                                     new IntField(ConditionModel.KeyBranchIndex, 0),
                                     new StringField(ConditionModel.KeyImplementation, ""),
                                     new StringField(ConditionModel.KeyModel, ""),
                                 };

                ExtensionAttributes = new IField[]
                                      {
                                          new IntField(ConditionModel.KeyConditionLocationX, -1),
                                          new IntField(ConditionModel.KeyConditionLocationY, -1),
                                          new StringField(ConditionModel.KeyComment, ""),
                                          new BooleanField(RelationModel.KeyVisible, true)
                                      };

                // The argument lists start empty. The deserialize hook fills them and the
                // serialize hook writes them out, so both hooks depend on these same keys.
                TransientAttributes = new IField[]
                {
                    new StringListField(ConditionModel.KeyArgumentKey),
                    new StringListField(ConditionModel.KeyArgumentValue)
                };

                // Writes the argument pairs through SerializeArgs. Nothing is written when there
                // are no keys.
                SerializeBaseAttrHook = (relation, writer) =>
                                        {
                                            var argKeyField =
                                                (StringListField) relation.Fields[ConditionModel.KeyArgumentKey];
                                            var argValueField =
                                                (StringListField) relation.Fields[ConditionModel.KeyArgumentValue];
                                            SerializeArgs(argKeyField, argValueField, writer);
                                        };

                DeserializeHook = (script, relation, memento) =>
                {
                    // The memento must contain the base element, because its children are read
                    // below without a null check.
                    XElement modelElement = memento.Element(ScriptXml.TagNameBase);

                    var argKeyField = (StringListField) relation.Fields[ConditionModel.KeyArgumentKey];
                    var argValueField = (StringListField) relation.Fields[ConditionModel.KeyArgumentValue];
                    var argsElement = modelElement.Element("args");
                    // Arguments are appended to whatever the lists already hold.
                    ConfigureArgument(argsElement, argKeyField, argValueField);

                    var conditionModelElement = modelElement.Element("model");
                    // Without a model child, the relation keeps pointing at its original target
                    // and no condition model is created.
                    if (conditionModelElement != null)
                    {
                        // The relation's source must be a BranchComponentModel; any other type
                        // makes the cast throw InvalidCastException.
                        var branchComponentModel = (BranchComponentModel) relation.FromModel;
                        var conditionModel = new ConditionModel(context, script, branchComponentModel);
                        // The new condition is hidden when the owning branch is collapsed or the
                        // relation itself is hidden, so a collapsed branch loads with its
                        // conditions hidden.
                        if ((branchComponentModel.IsExpanded == false) || (relation.IsVisible == false))
                        {
                            conditionModel.IsVisible = false;
                        }

                        branchComponentModel.AddConditionModel(conditionModel);
                        script.Components.Add(conditionModel);
                        // The target is captured before ToID is overwritten. Example: a relation
                        // from branch A to component B becomes A to the new condition C, and a new
                        // process flow from C to B keeps B reachable.
                        ComponentModel toModel = relation.ToModel;
                        relation.ToID = conditionModel.ID;
                        // A null target means the condition is inserted but no onward flow is
                        // added.
                        if (toModel != null)
                        {
                            script.AddProcessFlow(conditionModel, toModel);
                        }
                    }
                };

                #endregion
            }
        }

        /// <summary>
        /// An else flow declares only the endpoint ids and visibility, the same shape as a process
        /// flow.
        /// </summary>
        private class ElseFlowConfigurator : RelationConfigurator
        {
            public ElseFlowConfigurator()
            {
                #region Initialize by field as dictionary

                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// A loop flow declares only the endpoint ids and visibility, with no hooks.
        /// </summary>
        private class LoopFlowConfigurator : RelationConfigurator
        {
            public LoopFlowConfigurator()
            {
                #region Initialize by field as dictionary

                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// A conditional loop flow stores implementation and model strings plus argument lists
        /// under the loop component's keys. Unlike the branch hook, its deserialize hook only
        /// restores the arguments and creates no model.
        /// </summary>
        private class ConditionalLoopFlowConfigurator : RelationConfigurator
        {
            public ConditionalLoopFlowConfigurator()
            {
                #region Initialize by field as dictionary

                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                    new StringField(LoopComponentModel.KeyImplementation, ""),
                    new StringField(LoopComponentModel.KeyModel, "")
                };

                TransientAttributes = new IField[]
                {
                    new StringListField(LoopComponentModel.KeyArgumentKey),
                    new StringListField(LoopComponentModel.KeyArgumentValue),
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                // Writes the argument lists found on the relation through SerializeArgs.
                SerializeBaseAttrHook = (relation, writer) =>
                                        {
                                            var argKeyField =
                                                (StringListField) relation.Fields[ConditionModel.KeyArgumentKey];
                                            var argValueField =
                                                (StringListField) relation.Fields[ConditionModel.KeyArgumentValue];
                                            SerializeArgs(argKeyField, argValueField, writer);
                                        };

                DeserializeHook = (script, relation, memento) =>
                {
                    // As in the branch hook, the memento must contain the base element, because
                    // the args lookup that follows is not null-checked.
                    XElement modelElement = memento.Element(ScriptXml.TagNameBase);

                    var argKeyField = (StringListField) relation.Fields[LoopComponentModel.KeyArgumentKey];
                    var argValueField = (StringListField) relation.Fields[LoopComponentModel.KeyArgumentValue];
                    var argsElement = modelElement.Element("args");
                    ConfigureArgument(argsElement, argKeyField, argValueField);
                };

                #endregion
            }
        }

        /// <summary>
        /// A try flow links a try/catch component to its single try model. It cannot be removed,
        /// and it keeps the try block's location, comment and visibility as extensions, with both
        /// location values defaulting to -1.
        /// </summary>
        private class TryFlowConfigurator : RelationConfigurator
        {
            public TryFlowConfigurator(DesignerContext context)
            {
                #region Initialize by field as dictionary

                IsRemovable = false;
                RemoveToIcon = true;

                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                ExtensionAttributes = new IField[]
                                      {
                                          new IntField(TryModel.KeyTryLocationX, -1),
                                          new IntField(TryModel.KeyTryLocationY, -1),
                                          new StringField(ConditionModel.KeyComment, ""),
                                          new BooleanField(RelationModel.KeyVisible, true)
                                      };

                // Unlike the branch hook, this hook creates the try model on every deserialization
                // without checking for a model element. The new model is assigned to the
                // component's TryModel property rather than added to a list.
                DeserializeHook = (script, relation, memento) =>
                {
                    // The relation's source must be a TryCatchComponentModel; any other type makes
                    // the cast throw InvalidCastException.
                    var tryCatchComponentModel = (TryCatchComponentModel) relation.FromModel;
                    var tryModel = new TryModel(context, script, tryCatchComponentModel);
                    if ((tryCatchComponentModel.IsExpanded == false) || (relation.IsVisible == false))
                    {
                        tryModel.IsVisible = false;
                    }

                    tryCatchComponentModel.TryModel = tryModel;
                    script.Components.Add(tryModel);
                    // Uses the same rerouting as for branches: the relation ends at the try model,
                    // and a process flow carries on from it to the original target when there is
                    // one.
                    ComponentModel toModel = relation.ToModel;
                    relation.ToID = tryModel.ID;
                    if (toModel != null)
                    {
                        script.AddProcessFlow(tryModel, toModel);
                    }
                };

                #endregion
            }
        }

        /// <summary>
        /// A catch flow holds a catch index and a list of catch targets, so one component can gain
        /// several catch models. IsRemovable is not set here, so it keeps whatever value the base
        /// class gives it.
        /// </summary>
        private class CatchFlowConfigurator : RelationConfigurator
        {
            public CatchFlowConfigurator(DesignerContext context)
            {
                #region Initialize by field as dictionary

                RemoveToIcon = true;

                Attributes = new IField[]
                {
                    new StringField(RelationModel.KeyDescription, ""),
                };

                BaseAttributes = new IField[]
                                 {
                                     new StringField(RelationModel.KeyFromId, ""),
                                     new StringField(RelationModel.KeyToId, ""),
                                     new IntField(CatchModel.KeyCatchIndex, 0),
                                     new StringListField(CatchModel.KeyCatchTargets),
                                 };

                ExtensionAttributes = new IField[]
                                      {
                                          new IntField(CatchModel.KeyCatchLocationX, -1),
                                          new IntField(CatchModel.KeyCatchLocationY, -1),
                                          new StringField(CatchModel.KeyComment, ""),
                                          new BooleanField(RelationModel.KeyVisible, true)
                                      };

                // Each deserialized catch relation adds one catch model through AddCatchModel.
                // Loading three catch relations from the same component therefore creates three
                // catch models.
                DeserializeHook = (script, relation, memento) =>
                {
                    var tryCatchComponentModel = (TryCatchComponentModel) relation.FromModel;
                    var catchModel = new CatchModel(context, script, tryCatchComponentModel);
                    if ((tryCatchComponentModel.IsExpanded == false) || (relation.IsVisible == false))
                    {
                        catchModel.IsVisible = false;
                    }

                    // The catch model is registered with its component and with the script before
                    // the relation is rerouted to it.
                    tryCatchComponentModel.AddCatchModel(catchModel);
                    script.Components.Add(catchModel);
                    ComponentModel toModel = relation.ToModel;
                    relation.ToID = catchModel.ID;
                    if (toModel != null)
                    {
                        script.AddProcessFlow(catchModel, toModel);
                    }
                };

                #endregion
            }
        }

        /// <summary>
        /// A concurrent flow declares only the endpoint ids and visibility.
        /// </summary>
        private class ConcurrentFlowConfigurator : RelationConfigurator
        {
            public ConcurrentFlowConfigurator()
            {
                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };
            }
        }

        /// <summary>
        /// A subprocedure flow declares only the endpoint ids and visibility.
        /// </summary>
        private class SubprocedureFlowConfigurator : RelationConfigurator
        {
            public SubprocedureFlowConfigurator()
            {
                BaseAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                };

                TransientAttributes = new IField[]
                {
                    new BooleanField(RelationModel.KeyVisible, true)
                };
            }
        }

        /// <summary>
        /// A bracket close flow puts its endpoint ids in the transient attributes, not in the base
        /// attributes that the flow types above use.
        /// </summary>
        private class BracketCloseFlowConfigurator : RelationConfigurator
        {
            public BracketCloseFlowConfigurator()
            {
                TransientAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                    new BooleanField(RelationModel.KeyVisible, true)
                };
            }
        }

        /// <summary>
        /// A bracket link cannot be removed. Its endpoint ids and visibility are all transient
        /// attributes.
        /// </summary>
        private class BracketLinkConfigurator : RelationConfigurator
        {
            public BracketLinkConfigurator()
            {
                #region Initialize by field as dictionary

                IsRemovable = false;

                TransientAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// A memo link keeps its ids and visibility as transient attributes and leaves IsRemovable
        /// at the base value.
        /// </summary>
        private class MemoLinkConfigurator : RelationConfigurator
        {
            public MemoLinkConfigurator()
            {
                #region Initialize by field as dictionary

                TransientAttributes = new IField[]
                {
                    new StringField(RelationModel.KeyFromId, ""),
                    new StringField(RelationModel.KeyToId, ""),
                    new BooleanField(RelationModel.KeyVisible, true)
                };

                #endregion
            }
        }

        /// <summary>
        /// Writes an args element with one property child per key/value pair, each value in CDATA.
        /// It returns without writing anything when there are no keys, even if values exist. When
        /// the counts differ, it throws before any output, so no partial element is started.
        /// Example: keys [x, y] with values [1, 2] give two property children, key x holding 1 and
        /// key y holding 2.
        /// </summary>
        private static void SerializeArgs(StringListField argKeyField, StringListField argValueField, XmlWriter writer)
        {
            if (argKeyField.Count == 0)
            {
                return;
            }

            if (argKeyField.Count != argValueField.Count)
            {
                throw new InvalidOperationException("Invalid Field state. argKeyFieldCount=" + argKeyField.Count +
                                                    ", argValueFieldCount=" + argValueField.Count);
            }

            writer.WriteStartElement("args");
            writer.WriteAttributeString("children", ScriptXml.TagNameProperty);
            writer.WriteAttributeString("type", "attributes");

            // Indices line up because the two counts were checked to be equal.
            for (int i = 0, n = argKeyField.Count; i < n; i++)
            {
                writer.WriteStartElement(ScriptXml.TagNameProperty);
                writer.WriteAttributeString("key", argKeyField.TypedValue[i]);
                writer.WriteCData(argValueField.TypedValue[i]);
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); // end of args element
        }

        /// <summary>
        /// Reads each property child of args back into the two lists, taking the key from the key
        /// attribute and the value from the element text, in document order so key i matches value
        /// i. A null args element leaves the lists unchanged, and a property without a key
        /// attribute throws NullReferenceException.
        /// </summary>
        private static void ConfigureArgument(XElement argsElement, StringListField argKeyField,
                                              StringListField argValueField)
        {
            if (argsElement != null)
            {
                IEnumerable<XElement> arguments = argsElement.Elements(ScriptXml.TagNameProperty);

                foreach (XElement argument in arguments)
                {
                    argKeyField.AddEntry(argument.Attribute("key").Value);
                    argValueField.AddEntry(argument.Value);
                }
            }
        }
    }
}
