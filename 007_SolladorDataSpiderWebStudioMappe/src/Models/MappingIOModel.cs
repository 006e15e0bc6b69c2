/*
 * Models an input or output node in a mapping that can act as both an input source and an output
 * target. The input or output kind is fixed at construction, and a "type" field holds the data
 * type under one of the variable type names defined here. Output links are kept in a list, and
 * each add or remove raises an event with the link and its index. The input side has no links in
 * this class: its virtual members return defaults, and subclasses that keep input links raise the
 * input events through the protected notify methods. Two static maps convert between variable type
 * names and IoType values.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sollador.DataSpider.Framework.DataObjects;
    using Sollador.DataSpider.WebStudio.Models.IO;

    public class MappingIOModel : ContainerModel, InputSource, OutputTarget
    {
        /// <summary>
        /// No values are given after Input, so Output is 1 and Undefined is 2.
        /// </summary>
        public enum InputOutput
        {
            Input = 0,
            Output,
            Undefined
        }

        #region Properties

        /// <summary>
        /// Set by the constructors; afterwards only subclasses can change it, through the protected
        /// setter.
        /// </summary>
        private InputOutput inputOutput;
        /// <summary>
        /// InputOutput 값을 가져옵니다.
        /// </summary>
        public InputOutput InputOutputKind
        {
            get { return this.inputOutput; }
            protected set { this.inputOutput = value; }
        }
        public const string KeyType = "type";
        /// <summary>
        /// Type 값을 가져오거나 설정합니다.
        /// </summary>
        public string Type
        {
            // Reads and writes the field that Initialize registers under KeyType.
            get { return (string)this.Fields[KeyType].Value; }
            set { this.Fields[KeyType].Value = value; }
        }

        /// <summary>
        /// Name 값을 가져옵니다.
        /// </summary>
        public virtual string Name
        {
            // In this class the name is always empty and assignments are ignored; subclasses can
            // override both.
            get { return ""; }
            set { }
        }
        /// <summary>
        /// IsEditable 값을 가져옵니다.
        /// </summary>
        public virtual bool IsEditable
        {
            get { return false; }
        }
        /// <summary>
        /// IsLoopConnectable 값을 가져옵니다.
        /// </summary>
        public virtual bool IsLoopConnectable
        {
            get { return false; }
        }

        public virtual HandlerType[] InputTypes
        {
            get
            {
                // Returns a new two-element array on each call, both elements HandlerType.All.
                return new HandlerType[] { HandlerType.All, HandlerType.All };
            }
        }

        public virtual int NextConnectableIndex(InputSource input)
        {
            // Always 0 here, whatever input is passed.
            return 0;            
        }

        public HandlerType OutputType
        {
            get
            {
                // Not virtual, so every instance reports HandlerType.All.
                return HandlerType.All;
            }
        }

        private List<LinkModel> outputLinks = new List<LinkModel>();

        public IEnumerable<LinkModel> OutputLinks
        {
            get
            {
                //변경 방지를 위해 카피본 리턴
                return this.outputLinks.ToArray();
            }
        }

        public int OutputLinkCount
        {
            get { return this.outputLinks.Count; }
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public event LinkEventHandler OutputLinkAdded = delegate { };
        public event LinkEventHandler OutputLinkRemoved = delegate { };
        public event LinkEventHandler InputLinkAdded = delegate { };
        public event LinkEventHandler InputLinkRemoved = delegate { };

        #endregion

        #region Functions

        public MappingIOModel(InputOutput inputOutput)
            : base()
        {
            this.inputOutput = inputOutput;
        }

        public MappingIOModel(InputOutput inputOutput, string id)
            : base(id)
        {
            this.inputOutput = inputOutput;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Calls base.Initialize first, then adds the "type" field, passing TypeString, which
            // the Type property relies on.
            AddField(new StringField(KeyType, TypeString));
        }

        /// <summary>
        /// Duplicates are not checked, so the same link can be added twice; the event index Count -
        /// 1 is the new link's position.
        /// </summary>
        public void AddOutputLink(LinkModel link)
        {
            this.outputLinks.Add(link);

            this.OutputLinkAdded(this, new LinkEventArgs(link, this.outputLinks.Count - 1));
        }

        public void RemoveOutputLink(int index)
        {
            // The link is read before removal so the Removed event can carry both the link and its
            // former index; an index out of range makes the List indexer throw before any change.
            LinkModel link = this.outputLinks[index];
            this.outputLinks.RemoveAt(index);
            this.OutputLinkRemoved(this, new LinkEventArgs(link, index));            
        }

        public void RemoveOutputLink(LinkModel link)
        {
            // Only the first match is removed; if the link is not in the list, IndexOf gives -1
            // and RemoveAt throws, and no event is raised.
            int index = this.outputLinks.IndexOf(link);
            this.outputLinks.RemoveAt(index);
            this.OutputLinkRemoved(this, new LinkEventArgs(link, index));
        }

        public virtual int InputLinkCount
        {
            // In this class there are no input links: the count is 0, lookups return null, and
            // setting or removing is ignored.
            get { return 0; }
        }

        public virtual LinkModel GetInputLink(int index)
        {
            return null;
        }

        public virtual void SetInputLink(int index, LinkModel link) { }

        public virtual bool CanSetInputLink(int index, InputSource input, out string message)
        {
            // Always allows the link and returns an empty message.
            message = "";
            return true;
        }

        public virtual void RemoveInputLink(int index) { }

        public override DataModel Copy()
        {
            MappingIOModel ioModel = (MappingIOModel)base.Copy();
            // The copy gets its own empty list, so it starts with no output links from the
            // original.
            ioModel.outputLinks = new List<LinkModel>();
            return ioModel;
        }
        #endregion

        #region protected functions

        /// <summary>
        /// Subclasses cannot raise the base class events directly, so they report input link
        /// changes through these methods.
        /// </summary>
        protected void NotifyInputLinkAdded(int index, LinkModel link)
        {
            this.InputLinkAdded(this, new LinkEventArgs(link, index));
        }

        protected void NotifyInputLinkRemoved(int index, LinkModel link)
        {
            this.InputLinkRemoved(this, new LinkEventArgs(link, index));
        }

        #endregion

        #region NameValuePair 타입
        public const string TypeString = "String";
        public const string TypeInt = "int";
        public const string TypeBigDecimal = "BigDecimal";
        public const string TypeDate = "Date";
        public const string TypeBoolean = "boolean";
        public const string TypeBytes = "byte[]";

        public static IoType VariableTypeToIOType(string variableType)
        {
            // Matching is exact and case-sensitive; any other value, null included, falls back to
            // IoType.String, so "Int" or "long" both give String.
            switch (variableType)
            {
                case TypeString:
                    return IoType.String;
                case TypeInt:
                    return IoType.Integer;
                case TypeBigDecimal:
                    return IoType.Decimal;
                case TypeDate:
                    return IoType.Date;
                case TypeBoolean:
                    return IoType.Boolean;
                case TypeBytes:
                    return IoType.Bytes;
                default:
                    return IoType.String;
            }
        }

        public static string IOTypeToVariableType(IoType ioType)
        {
            // For the six named types this is the reverse of VariableTypeToIOType; any other
            // IoType becomes "String", which maps back to IoType.String.
            switch (ioType)
            {
                case IoType.String:
                    return TypeString;
                case IoType.Integer:
                    return TypeInt;
                case IoType.Decimal:
                    return TypeBigDecimal;
                case IoType.Date:
                    return TypeDate;
                case IoType.Boolean:
                    return TypeBoolean;
                case IoType.Bytes:
                    return TypeBytes;
                default:
                    return TypeString;
            }
        }
        #endregion


        /// <summary>
        /// Both explicit interface IDs return the same model ID, so a node has one identity whether
        /// it is used as a source or as a target.
        /// </summary>
        string InputSource.ID
        {
            get { return this.ID; }
        }

        string OutputTarget.ID
        {
            get { return this.ID; }
        }
    }
}
