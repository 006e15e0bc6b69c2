/*
 * Models a schema attribute in a mapping document as a field-backed data model, plus a
 * merge-output variant. The base class stores its name in the qName field, which Name reads and
 * writes, and keeps at most one input link. Each FieldValueChanged notification on the base class
 * raises SchemaUpdated. The merge variant keeps one link slot and one handler type per input
 * schema of its MergeMappingDocumentModel. It rebuilds those arrays whenever that document adds,
 * removes or moves an input schema, and each existing link moves to the slot of the input schema
 * whose root element it comes from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    public class SchemaAttributeModel : MappingIOModel
    {
        public const string KeyComment = "comment";
        public const string KeyQname = "qName";

        /// <summary>
        /// Wrapped with Array.AsReadOnly, so callers get a read-only view and cannot replace its
        /// entries.
        /// </summary>
        public static readonly IEnumerable<string> AttributeNames = Array.AsReadOnly(new string[]{
            "type", "comment"
        });

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event EventHandler BindElementModified = delegate { };
        public event EventHandler SchemaUpdated = delegate { };

        /// <summary>
        /// The only input slot; null means unlinked, which is why InputLinkCount is either 0 or 1.
        /// </summary>
        private LinkModel inputLink;

        /// <summary>
        /// Copies Comment, QName and Type from source but passes a null id down the chain instead
        /// of the source's ID.
        /// </summary>
        public SchemaAttributeModel(SchemaAttributeModel source, InputOutput inputOutput) : this(source.Name, inputOutput)
        {
            Comment = source.Comment;
            QName = source.QName;
            Type = source.Type;
        }

        public SchemaAttributeModel(string name, InputOutput inputOutput) : this(name, inputOutput, null)
        {
        }

        public SchemaAttributeModel(string name, InputOutput inputOutput, string id) : base(inputOutput, id)
        {
            // Runs before the handler below is attached, so setting the initial name does not
            // raise SchemaUpdated.
            Name = name;
            this.FieldValueChanged += new FieldValueChangedHandler(OnFieldValueChanged);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Comment and QName index Fields by these two keys, so these fields must be added here
            // before either property is read.
            AddField(new StringField(SchemaAttributeModel.KeyComment, ""));
            AddField(new StringField(SchemaAttributeModel.KeyQname, ""));
        }

        /// <summary>
        /// Name has no storage of its own; both accessors go through QName.
        /// </summary>
        public override string Name
        {
            get { return QName; }
            set { QName = value; }
        }

        public string Comment
        {
            get { return (string)this.Fields[KeyComment].Value; }
            set { this.Fields[KeyComment].Value = value; }
        }

        public string QName
        {
            get { return (string)this.Fields[KeyQname].Value; }
            set { this.Fields[KeyQname].Value = value; }
        }

        public override int NextConnectableIndex(InputSource input)
        {
            // Loop logic is refused; any other source always maps to slot 0, the only slot this
            // model has.
            bool isLoopLogic = input is LogicModel && ((LogicModel)input).IsLoopLogic;
            if (isLoopLogic)
            {
                throw new MappingException(MapperStrings.LoopLogicMustLinkToOutputSchemaElement);
            }

            return 0;
        }

        public override bool CanSetInputLink(int index, InputSource input, out string message)
        {
            // Same loop-logic rule as NextConnectableIndex, but reported through message and a
            // false result instead of an exception.
            bool isLoopLogic = input is LogicModel && ((LogicModel)input).IsLoopLogic;
            if (isLoopLogic)
            {
                message = MapperStrings.LoopLogicMustLinkToOutputSchemaElement;
                return false;
            }
            return base.CanSetInputLink(index, input, out message);
        }

        public override void SetInputLink(int index, LinkModel link)
        {
            // The index argument is ignored; the link goes into the single slot and the
            // notification always reports index 0.
            inputLink = link;
            NotifyInputLinkAdded(0, link);
        }

        public override void RemoveInputLink(int index)
        {
            // The old link is captured before clearing so the removal notification can carry it;
            // when nothing was linked it carries null.
            var removedLink = inputLink;
            inputLink = null;
            NotifyInputLinkRemoved(0, removedLink);
        }


        public override int InputLinkCount
        {
            get { return inputLink == null ? 0 : 1; }
        }

        public override LinkModel GetInputLink(int index)
        {
            // Any index other than 0 yields null rather than throwing.
            if (index == 0)
            {
                return inputLink;
            }
            return null;
        }

        public override bool IsEditable
        {
            get { return true; }
        }

        public SchemaElementModel ParentElement
        {
            get
            {
                // The owning element is the grandparent (Parent.Parent), not Parent itself; any
                // other shape throws InvalidOperationException, which GetRootElement also
                // propagates.
                if (Parent != null && Parent.Parent is SchemaElementModel)
                {
                    return (SchemaElementModel)Parent.Parent;
                }

                throw new InvalidOperationException("ParentElement is null or is not a SchemaElementModel");
            }
        }

        public SchemaElementModel GetRootElement()
        {
            return ParentElement.GetRootElement();
        }

        public bool IsEquivalentTo(SchemaAttributeModel attribute)
        {
            // Compares only QName, Type and Comment, so attributes with different IDs or links can
            // still be equivalent.
            return QName == attribute.QName && Type == attribute.Type && Comment == attribute.Comment;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id = ").AppendLine(this.ID);
            sb.Append("Name = ").AppendLine(this.QName);
            sb.Append("Comment = ").AppendLine(this.Comment);
            sb.Append("type = ").AppendLine(this.Type);

            return sb.ToString();
        }

        public void OnBindTargetFieldValueChanged(IField field, FieldValueChangedEventArgs e)
        {
            // The bound target's new value is written to the same-named field only when the two
            // values differ. BindElementModified is raised whether or not a write happened.
            if (this.Fields[e.Name].Value != e.NewValue)
            {
                this.Fields[e.Name].Value = e.NewValue;
            }
            BindElementModified(this, EventArgs.Empty);
        }

        private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            SchemaUpdated(this, EventArgs.Empty);
        }
    }

    public class MergeOutputSchemaAttributetModel : SchemaAttributeModel
    {
        private readonly MergeMappingDocumentModel mappingDocumentModel;

        /// <summary>
        /// Slot i belongs to the input schema at position i of mappingDocumentModel.InputSchemata;
        /// null means that schema has no link here.
        /// </summary>
        private LinkModel[] inputLinks;

        private HandlerType[] inputHandlerTypes;

        public MergeOutputSchemaAttributetModel(string name, MergeMappingDocumentModel mappingDocumentModel)
            : this(name, mappingDocumentModel, null)
        {
        }

        public MergeOutputSchemaAttributetModel(string name, MergeMappingDocumentModel mappingDocumentModel, string id)
            : base(name, InputOutput.Output, id)
        {
            this.mappingDocumentModel = mappingDocumentModel;

            // Both arrays are sized to the input-schema count when the model is constructed, and
            // every handler type starts as All.
            var inputSchemaSize = mappingDocumentModel.InputSchemata.Length;
            inputLinks = new LinkModel[inputSchemaSize];
            inputHandlerTypes = new WebStudio.Mapper.Models.HandlerType[inputSchemaSize];
            for (int i = 0; i < inputSchemaSize; i++)
            {
                inputHandlerTypes[i] = WebStudio.Mapper.Models.HandlerType.All;
            }

            // All three schema-list changes share one handler because each one can shift schema
            // positions.
            mappingDocumentModel.InputSchemaAdded += new EventHandler<SchemaUpdatedEventArgs>(OnInputSchemaChanged);
            mappingDocumentModel.InputSchemaRemoved += new EventHandler<SchemaUpdatedEventArgs>(OnInputSchemaChanged);
            mappingDocumentModel.InputSchemaMoved += new EventHandler<SchemaUpdatedEventArgs>(OnInputSchemaChanged);
        }

        public MergeOutputSchemaAttributetModel(SchemaAttributeModel source, MergeMappingDocumentModel mappingDocumentModel)
            : this(source.Name, mappingDocumentModel)
        {
            // Loops over this instance's field keys and reads the same key from source, copying
            // each field value over the defaults set by the chained constructor.
            foreach (String key in Fields.Keys)
            {
                Fields[key].Value = source.Fields[key].Value;
            }
        }

        public override DataModel Copy()
        {
            // The copy is built without an id and then receives every field value.
            MergeOutputSchemaAttributetModel copy = new MergeOutputSchemaAttributetModel(Name, mappingDocumentModel);
            foreach (String key in Fields.Keys)
            {
                copy.Fields[key].Value = Fields[key].Value;
            }
            return copy;
        }

        public override int InputLinkCount
        {
            // Counts slots, not links: with three input schemas and one link this returns 3.
            get { return this.inputLinks.Length; }
        }

        public override WebStudio.Mapper.Models.HandlerType[] InputTypes
        {
            get { return inputHandlerTypes; }
        }

        private void OnInputSchemaChanged(Object sender, SchemaUpdatedEventArgs e)
        {
            // Each surviving link is re-slotted by its source's current schema position. For
            // example, with links in slots 0 and 2 of three schemas, removing schema 0 makes the
            // old slot-2 link resolve to index 1. Its ConnectorIndex becomes 1 and the new
            // two-slot array holds it there.
            LinkModel[] oldLinks = inputLinks;
            LinkModel[] newLinks = new LinkModel[mappingDocumentModel.InputSchemata.Length];
            for (int i = 0; i < oldLinks.Length; ++i)
            {
                if (oldLinks[i] != null)
                {
                    int newIndex = NextConnectableIndex(oldLinks[i].InputSource);
                    oldLinks[i].ConnectorIndex = newIndex;
                    newLinks[newIndex] = oldLinks[i];
                }
            }
            this.inputLinks = newLinks;

            // Handler types are rebuilt to the new length and every entry is reset to All.
            this.inputHandlerTypes = new HandlerType[newLinks.Length];
            for (int i = 0; i < newLinks.Length; ++i)
            {
                inputHandlerTypes[i] = WebStudio.Mapper.Models.HandlerType.All;
            }
        }

        public override int NextConnectableIndex(InputSource input)
        {
            // Only schema elements and attributes can be placed; any other input throws
            // MappingException.
            SchemaElementModel rootElement = null;
            if (input is SchemaElementModel)
            {
                rootElement = ((SchemaElementModel)input).GetRootElement();
            }
            else if (input is SchemaAttributeModel)
            {
                rootElement = ((SchemaAttributeModel)input).GetRootElement();
            }
            else
            {
                throw new MappingException(MapperStrings.MergeOutputElementMustLinkFromInputSchema);
            }

            int nextIndex = 0;
            // Walks InputSchemata in order and returns the position of the first schema whose
            // RootElement equals the source's root. If the root belongs to the third schema, this
            // returns 2. No match throws MappingException.
            foreach (InputSchemaModel schema in mappingDocumentModel.InputSchemata)
            {
                if (schema.RootElement == rootElement)
                {
                    return nextIndex;
                }
                ++nextIndex;
            }

            throw new MappingException(MapperStrings.MergeOutputElementMustLinkFromInputSchema);
        }

        public override bool CanSetInputLink(int index, InputSource input, out string message)
        {
            message = "";

            // Unlike NextConnectableIndex, other input types do not throw here; rootElement stays
            // null and is still compared with the schema's root.
            SchemaElementModel rootElement = null;
            if (input is SchemaElementModel)
            {
                rootElement = ((SchemaElementModel)input).GetRootElement();
            }
            else if (input is SchemaAttributeModel)
            {
                rootElement = ((SchemaAttributeModel)input).GetRootElement();
            }

            // The index must lie within InputSchemata, so it must be a valid slot of the current
            // schema list.
            InputSchemaModel inputSchema = mappingDocumentModel.InputSchemata[index];

            if (inputSchema.RootElement == rootElement)
            {
                return true;
            }
            
            message=MapperStrings.MergeOutputElementMustLinkFromInputSchema;
            return false;
        }

        public override LinkModel GetInputLink(int index)
        {
            // Reads the array directly, so an index outside the slot range throws
            // IndexOutOfRangeException instead of returning null.
            return inputLinks[index];
        }

        public override void SetInputLink(int index, LinkModel link)
        {
            this.inputLinks[index] = link;
            // Unlike the base class, the notification carries the real slot index.
            NotifyInputLinkAdded(index, link);
        }

        public override void RemoveInputLink(int index)
        {
            // The slot's old link is saved before clearing so the removal notification can report
            // it.
            var removedLink = this.inputLinks[index];
            this.inputLinks[index] = null;
            NotifyInputLinkRemoved(index, removedLink);
        }

        public static MergeOutputSchemaAttributetModel ToMerge(MergeMappingDocumentModel mappingDocumentModel, SchemaAttributeModel attr)
        {
            // Does the same work as the converting constructor, but reads the keys from attr's
            // Fields and copies each value into the new merge model.
            MergeOutputSchemaAttributetModel merge = new MergeOutputSchemaAttributetModel(attr.Name, mappingDocumentModel);
            foreach (String key in attr.Fields.Keys)
            {
                merge.Fields[key].Value = attr.Fields[key].Value;
            }
            return merge;
        }
    }
}
