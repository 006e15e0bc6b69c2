/*
 * Models one logic block of a mapping diagram. Persisted settings (comment, class, type, position,
 * center, layer, PSP flag) live in DataModel fields. Input connections are two parallel in-memory
 * arrays: inputHandlerTypes gives each slot's handler type and inputLinks holds that slot's link,
 * or null when the slot is unconnected. Output links are kept in an ordered list.
 * NextConnectableIndex picks a slot for a new input, and CanSetInputLink checks a slot against the
 * block's class and handler types. Merge logic uses two slots per input schema and shifts them
 * when the document's input schemas are added, removed or moved, raising events so listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/// <summary>
	/// Implements both InputSource and OutputTarget, so a logic block can be the source or the
	/// target end of a LinkModel.
	/// </summary>
	public class LogicModel : DataModel, InputSource, OutputTarget
	{
		public static readonly int DefaultXDiff = 5;
		public static readonly int DefaultYDiff = 5;
		
		/// <summary>
		/// Field keys shared by Initialize and the field-backed properties below; a property reads
		/// its field through the same key, so both places must use the same string.
		/// </summary>
		public static readonly string KeyComment = "comment";
		public static readonly string KeyClass = "class";
		public static readonly string KeyType = "type";
		public static readonly string KeyLocationX = "x";
		public static readonly string KeyLocationY = "y";
		public static readonly string KeyCenterX = "centerX";
		public static readonly string KeyCenterY = "centerY";
		public static readonly string KeyLayerName = "layerName";
		public static readonly string KeyPspSupported = "pspSupported";
		
		/// <summary>
		/// Order matters: the index passed in output link events is the position in this list.
		/// </summary>
		private readonly List<LinkModel> outputLinks = new List<LinkModel>();
		private readonly List<Property> properties = new List<Property>();

		private readonly MappingDocumentModel mappingDocumentModel;

		private string displayName;
		private string description;
		private bool isMergeLogic;
		private bool isCollectionLogic;
		private bool isExpressionLogic;
		private bool isBasedOnFirstHandler;
		
		/// <summary>
		/// Kept the same length as inputLinks. Both start empty, so a new block has no input slots
		/// until InputTypes is assigned.
		/// </summary>
		private HandlerType[] inputHandlerTypes = new HandlerType[0];
		private LinkModel[] inputLinks = new LinkModel[0];

		private bool hasError;
		
		/// <summary>
		/// Each event starts with an empty handler, so raising it never needs a null check.
		/// </summary>
		public event LinkEventHandler OutputLinkAdded = (s, e) => {};
		public event LinkEventHandler OutputLinkRemoved = (s, e) => {};

		public event LinkEventHandler InputLinkAdded = (s, e) => { };
		public event LinkEventHandler InputLinkRemoved = (s, e) => { };
		public event EventHandler InputLinksUpdated = (s, e) => {};
		public event EventHandler InputHandlerTypesChanged = (s, e) => { };

		public event EventHandler StateChanged = (s, e) => { };

		public LogicModel(MappingDocumentModel mappingDocumentModel, bool isMergeLogic = false)
			: this(mappingDocumentModel, null, isMergeLogic)
		{
		}

		/// <summary>
		/// A merge logic subscribes to the document's schema add, remove and move events so that
		/// its paired slots follow the order of the input schemas.
		/// </summary>
		public LogicModel(MappingDocumentModel mappingDocumentModel, string id, bool isMergeLogic = false)
			: base(id)
		{
			this.mappingDocumentModel = mappingDocumentModel;
			this.isMergeLogic = isMergeLogic;

			if (isMergeLogic)
			{
				mappingDocumentModel.InputSchemaAdded += (s, e) => OnMergeInputSchemaAdded(e.Index);
				mappingDocumentModel.InputSchemaRemoved += (s, e) => OnMergeInputSchemaRemoved(e.Index);
				mappingDocumentModel.InputSchemaMoved += OnMergeInputSchemaMoved;
			}
		}

		/// <summary>
		/// Registers every field with its default: Type is "String", IsPspSupported is true, and
		/// the rest are empty strings or zero.
		/// </summary>
		protected override void Initialize()
		{
			AddField(new StringField(KeyComment, string.Empty));
			AddField(new StringField(KeyClass, string.Empty));
			AddField(new StringField(KeyType, "String"));
			AddField(new IntField(KeyLocationX, 0));
			AddField(new IntField(KeyLocationY, 0));
			AddField(new IntField(KeyCenterX, 0));
			AddField(new IntField(KeyCenterY, 0));
			AddField(new StringField(KeyLayerName, string.Empty));
			AddField(new BooleanField(KeyPspSupported, true));
		}

		public MappingDocumentModel MappingDocumentModel
		{
			get { return mappingDocumentModel; }
		}


		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Comment
		{
			get { return (string)Fields[KeyComment].Value; }
			set { Fields[KeyComment].Value = value; }
		}

		public string ClassName
		{
			get { return (string)Fields[KeyClass].Value; }
			set { Fields[KeyClass].Value = value; }
		}

		public string Type
		{
			get { return (string)Fields[KeyType].Value; }
			set { Fields[KeyType].Value = value; }
		}

		public Uri ImageUri { get; set; }

		/// <summary>
		/// X and Y wrap the integer location; the setter's int cast truncates toward zero, so 12.9
		/// is stored as 12.
		/// </summary>
		public double X
		{
			get { return LocationX; }
			set { LocationX = (int)value; }
		}

		public double Y
		{
			get { return LocationY; }
			set { LocationY = (int)value; }
		}


		public int LocationX
		{
			get { return (int)Fields[KeyLocationX].Value; }
			set { Fields[KeyLocationX].Value = value; }
		}

		public int LocationY
		{
			get { return (int)Fields[KeyLocationY].Value; }
			set { Fields[KeyLocationY].Value = value; }
		}

		public int CenterX
		{
			get { return (int)Fields[KeyCenterX].Value; }
			set { Fields[KeyCenterX].Value = value; }
		}

		public int CenterY
		{
			get { return (int)Fields[KeyCenterY].Value; }
			set { Fields[KeyCenterY].Value = value; }
		}

		public string LayerName
		{
			get { return (string)Fields[KeyLayerName].Value; }
			set { Fields[KeyLayerName].Value = value; }
		}

		public bool IsPspSupported
		{
			get { return (bool)Fields[KeyPspSupported].Value; }
			set { Fields[KeyPspSupported].Value = value; }
		}

		/// <summary>
		/// Resizes the link array to match the new type count. Links below the new length stay at
		/// the same index, links beyond it are removed from the document's Links, and new slots
		/// start as null. For example, three links and two new types keep links 0 and 1 and remove
		/// link 2.
		/// </summary>
		public HandlerType[] InputTypes
		{
			get { return inputHandlerTypes; }
			set
			{
				inputHandlerTypes = value;
				var newLinks = new LinkModel[inputHandlerTypes.Length];

				for (int i = 0; i < inputLinks.Length; i++)
				{
					if (newLinks.Length > i)
					{
						newLinks[i] = inputLinks[i];
					}
					else
					{
						mappingDocumentModel.Links.Remove(inputLinks[i]);
					}
				}
				
				inputLinks = newLinks;

				InputHandlerTypesChanged(this, EventArgs.Empty);
			}
		}
		
		public int InputHandlerCount
		{
			get { return inputHandlerTypes.Length; }
		}

		/// <summary>
		/// StateChanged is raised on every assignment, even when the value does not change.
		/// </summary>
		public bool HasError
		{
			get { return hasError; }
			set
			{
				hasError = value;
				StateChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Whether the shared definition a global custom logic block names was found.
		/// </summary>
		public bool GlobalCustomLogicDefinitionExists { get; set; }

		/// <summary>
		/// Only valid while Parent is a ContainerModel&lt;LogicModel&gt;; any other parent makes
		/// the cast throw.
		/// </summary>
		public int Index
		{
			get { return ((ContainerModel<LogicModel>)Parent).IndexOf(this); }
		}

		private bool IsCopyOfLogic
		{
			get { return ClassName == "com.sollador.ds.mapper.model.CopyOfIcon"; }
		}

		private bool IsDocumentLogic
		{
			get { return ClassName == "com.sollador.ds.mapper.model.ExtendedFunctionIcon$DocumentIcon"; }
		}

		private bool IsGetCellLogic
		{
			get { return ClassName == "com.sollador.ds.mapper.model.ExtendedFunctionIcon$GetCellIcon"; }
		}

		/// <summary>
		/// Classes counted as template expressions; HasTemplateExpressionLogicInInputPath uses this
		/// to stop such logic from feeding a sort key.
		/// </summary>
		private bool IsTemplateExpression
		{
			get
			{
				return ClassName == "com.sollador.ds.mapper.model.ConvertByDBIcon"
					|| ClassName == "com.sollador.ds.mapper.model.ConvertIcon"
					|| ClassName == "com.sollador.ds.mapper.model.CopyOfIcon"
					|| ClassName == "com.sollador.ds.mapper.model.NumberingIcon"
					|| ClassName == "com.sollador.ds.mapper.model.ToCDATAIcon"
					|| ClassName == "com.sollador.ds.mapper.model.XSLTIcon";
			}
		}

		private bool IsSortLoopLogic
		{
			get
			{
				return ClassName == "com.sollador.ds.mapper.model.SortLoopIcon"
					|| ClassName == "com.sollador.ds.mapper.model.DoubleSortLoopIcon";
			}
		}

		/// <summary>
		/// For non-merge logic, slots are scanned in order and the first empty slot that accepts
		/// the input is returned. If an accepting slot is already occupied, a two-slot sort loop
		/// returns 1 and a one-slot block returns 0, so the existing link is replaced. When no slot
		/// fits, a MappingException is thrown instead of returning an index.
		/// </summary>
		public int NextConnectableIndex(InputSource input)
		{
			if (IsMergeLogic)
			{
				return NextConnectableIndex_IsMergeLogic(input);
			}
			else
			{
				// A block with no slots returns -1 instead of throwing.
				if (inputLinks.Length == 0)
				{
					return -1;
				}

				string message = "";
				for (int i = 0; i < inputLinks.Length; i++)
				{
					if (CanSetInputLink(i, input, out message))
					{
						if (inputLinks[i] == null)
						{
							return i;
						}
						else
						{
							if (IsSortLoopLogic && inputLinks.Length == 2)
							{
								return 1;
							}
							else if (inputLinks.Length == 1)
							{
								return 0;
							}
						}
					}
				}

				// message holds only the reason from the last slot checked, because each
				// CanSetInputLink call resets it. It is thrown only for one-slot blocks and sort
				// loops.
				if (!string.IsNullOrEmpty(message))
				{
					if (inputLinks.Length == 1 || IsSortLoopLogic)
					{
						throw new MappingException(message);
					}
				}

				if (input is LogicModel && ((LogicModel)input).IsLoopLogic)
				{
					if (IsLoopLogic)
					{
						throw new MappingException(MapperStrings.LoopLogicCannotLinkFromOtherLoopLogic);
					}
					else
					{
						throw new MappingException(MapperStrings.LogicCannotLinkFromLoopLogic);
					}
				}
				else
				{
					throw new MappingException(MapperStrings.NoMoreInputHandlerToLink);
				}
			}
		}

		/// <summary>
		/// Slots come in pairs per schema: slot 2k takes an element of schema k and slot 2k+1 takes
		/// its key. For the schema that owns the input's root, the even slot is returned if the
		/// input is an element and the slot is free, otherwise the odd slot. For example, an
		/// attribute from schema 1 returns 3. An input with no schema root takes the first free odd
		/// slot found.
		/// </summary>
		private int NextConnectableIndex_IsMergeLogic(InputSource input)
		{
			SchemaElementModel inputRoot = GetInputRootElement(input);
			int firstCanConnectIndex = 0;
			foreach (InputSchemaModel schema in mappingDocumentModel.InputSchemata)
			{
				if (schema.RootElement == inputRoot)
				{
					if (input is SchemaElementModel && inputLinks[firstCanConnectIndex] == null)
					{
						return firstCanConnectIndex;
					}
					else
					{
						return firstCanConnectIndex + 1;
					}
				}
				else if (inputRoot == null && inputLinks[firstCanConnectIndex + 1] == null)
				{
					return firstCanConnectIndex + 1;
				}
				else
				{
					firstCanConnectIndex += 2;
				}
			}

			throw new MappingException(MapperStrings.NoMoreInputHandlerToLink);
		}

		/// <summary>
		/// Checks run in this order: self link, merge rules (which return early), class-specific
		/// rules, sort-key rule, loop-handler rule, loop-source rule. On failure, message holds the
		/// reason; on success it is empty. index must be within inputHandlerTypes.
		/// </summary>
		public bool CanSetInputLink(int index, InputSource input, out string message)
		{
			message = "";
			if (input == this)
			{
				message = MapperStrings.LogicCantLinkSelfError;
				return false;
			}

			if (isMergeLogic)
			{
				if ((index % 2 == 0) && !(input is SchemaElementModel))
				{
					message = MapperStrings.LoopInputHandlerMustLinkFromInputSchemaElement;
					return false;
				}

				SchemaElementModel inputRoot = GetInputRootElement(input);
				if (inputRoot != null)
				{
					// index / 2 selects the schema, and the message numbers schemas from 1: slot 5
					// refers to schema 3 as a key.
					InputSchemaModel schema = mappingDocumentModel.InputSchemata[index / 2];
					if (schema.RootElement != inputRoot.GetRootElement())
					{
						if (index % 2 == 0)
						{
							message = string.Format(MapperStrings.InputSchemaUnmatchedIndex, index / 2 + 1);
						}
						else
						{
							message = string.Format(MapperStrings.InputSchemaUnmatchedIndexAsKey, index / 2 + 1);
						}
						return false;
					}
				}

				return true;
			}
			else if (IsCopyOfLogic || IsDocumentLogic)
			{
				if (!(input is SchemaElementModel))
				{
					message = MapperStrings.LogicMustLinkFromElement;
					return false;
				}
			}
			else if (IsGetCellLogic)
			{
				if (!(input is SchemaElementModel))
				{
					message = MapperStrings.LogicMustLinkFromTableElement;
					return false;
				}
				
				var element = (SchemaElementModel)input;
				// The input must be a root element named exactly "table".
				if (!element.IsRootElement || element.Name != "table")
				{
					message = MapperStrings.LogicMustLinkFromTableElement;
					return false;
				}
			}

			// For a sort loop, slots above 0 are sort keys; a logic input is rejected there if a
			// template expression is reachable through its inputs.
			if (IsSortLoopLogic && index > 0 && input is LogicModel)
			{
				var logic = ((LogicModel)input);
				if (logic.HasTemplateExpressionLogicInInputPath())
				{
					message = MapperStrings.LogicCannotUseAsSortKey;
					return false;
				}
			}

			// Loop slots accept only schema elements. In a Document mapping that is
			// table-to-table, the element's QName must also be "row".
			if (inputHandlerTypes[index] == HandlerType.LoopBase || inputHandlerTypes[index] == HandlerType.Loop)
			{
				if (!(input is SchemaElementModel))
				{
					message = MapperStrings.LoopInputHandlerMustLinkFromInputSchemaElement;
					return false;
				}

				if (mappingDocumentModel.MappingType == MappingType.Document && mappingDocumentModel.IsTable2TableModel()
					&& ((SchemaElementModel)input).QName != "row")
				{
					message = MapperStrings.LoopLogicMustLinkFromRowElement;
					return false;
				}
			}

			// Any input that comes from loop logic is rejected; only the message depends on
			// whether this block is itself a loop.
			if (input is LogicModel && ((LogicModel)input).IsLoopLogic)
			{
				if (IsLoopLogic)
				{
					message = MapperStrings.LoopLogicCannotLinkFromOtherLoopLogic;
				}
				else
				{
					message = MapperStrings.LogicCannotLinkFromLoopLogic;
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Recursive search: returns true if this block is a template expression, or if any linked
		/// input that is expression logic finds one further up. A non-expression logic input ends
		/// that branch of the search.
		/// </summary>
		public bool HasTemplateExpressionLogicInInputPath()
		{
			if (IsTemplateExpression)
			{
				return true;
			}

			foreach (var link in inputLinks)
			{
				if (link != null && link.InputSource is LogicModel)
				{
					var logic = (LogicModel)link.InputSource;
					if (logic.IsExpressionLogic && logic.HasTemplateExpressionLogicInInputPath())
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Elements and attributes return their root. A logic input is searched depth-first through
		/// its input links, and the first root found wins. Other inputs, and logic with no rooted
		/// inputs, give null.
		/// </summary>
		private SchemaElementModel GetInputRootElement(InputSource input)
		{
			SchemaElementModel inputRoot = null;
			if (input is SchemaElementModel)
			{
				inputRoot = ((SchemaElementModel)input).GetRootElement();
			}
			else if (input is SchemaAttributeModel)
			{
				inputRoot = ((SchemaAttributeModel)input).GetRootElement();
			}
			else if (input is LogicModel)
			{
				for (int i = 0; i < ((LogicModel)input).InputLinkCount; i++)
				{
					LinkModel link = ((LogicModel)input).GetInputLink(i);
					if (link != null && link.InputSource != null)
					{
						inputRoot = GetInputRootElement(link.InputSource);
						if (inputRoot != null)
						{
							break;
						}
					}
				}
			}

			return inputRoot;
		}

		/// <summary>
		/// A block counts as loop logic when any of its handler types is Loop or LoopBase.
		/// </summary>
		public bool IsLoopLogic
		{
			get
			{
				return inputHandlerTypes.Contains(type => type == HandlerType.Loop || type == HandlerType.LoopBase);
			}
		}

		public bool IsLoopConnectable
		{
			get { return IsLoopLogic; }
		}

		/// <summary>
		/// Returns the link on the first Loop or LoopBase slot. The result is null both when there
		/// is no such slot and when that slot is unconnected.
		/// </summary>
		public LinkModel InputLoopLink
		{
			get
			{
				for (int i = 0; i < inputHandlerTypes.Length; i++)
				{
					if (inputHandlerTypes[i] == HandlerType.Loop || inputHandlerTypes[i] == HandlerType.LoopBase)
					{
						return inputLinks[i];
					}
				}

				return null;
			}
		}

		public HandlerType OutputType { get; set; }

		/// <summary>
		/// The getter returns a copy of the list. The setter replaces the contents and sets
		/// IsModified.
		/// </summary>
		public Property[] Properties
		{
			get { return properties.ToArray(); }
			set
			{
				properties.Clear();
				properties.AddRange(value);
				
				IsModified = true;
			}
		}

		public IDictionary<string, string> FieldClassNames { get; set; }

		public bool IsMergeLogic
		{
			get { return isMergeLogic; }
		}

		public bool IsCollectionLogic
		{
			get { return isCollectionLogic; }
			set { isCollectionLogic = value; }
		}

		public bool IsExpressionLogic
		{
			get { return isExpressionLogic; }
			set { isExpressionLogic = value; }
		}

		/// <summary>
		/// Drops slot index and removes its link from the document. Later links shift down one and
		/// their ConnectorIndex is set to the new position: removing slot 1 of four moves old 2 to
		/// 1 and old 3 to 2. An index out of range changes nothing but still raises the event.
		/// </summary>
		public void RemoveInputHandler(int index)
		{
			var types = new List<HandlerType>();
			var links = new List<LinkModel>();

			for (int i = 0; i < inputHandlerTypes.Length; i++)
			{
				if (i == index)
				{
					if (inputLinks[i] != null)
					{
						mappingDocumentModel.Links.Remove(inputLinks[i]);
					}
				}
				else
				{
					types.Add(inputHandlerTypes[i]);
					if (inputLinks[i] != null)
					{
						inputLinks[i].ConnectorIndex = links.Count;
					}
					links.Add(inputLinks[i]);
				}
			}

			inputLinks = links.ToArray();
			inputHandlerTypes = types.ToArray();

			InputHandlerTypesChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Rebuilds the types for the new input count through InputTypes, which keeps links at
		/// their old indices and raises InputHandlerTypesChanged. It then copies each link at slot
		/// index*2 or later two slots higher and updates its ConnectorIndex. Adding a schema at 1
		/// moves links at 2 and 3 to 4 and 5.
		/// </summary>
		private void OnMergeInputSchemaAdded(int index)
		{
			LinkModel[] oldLinks = inputLinks;
			InputTypes = DefaultLogicConfig.CreateMergeInputHandlerTypes(mappingDocumentModel.InputCount, isBasedOnFirstHandler);

			for (int i = index * 2; i < oldLinks.Length; i++)
			{
				if (oldLinks[i] != null)
				{
					int newIndex = i + 2;
					oldLinks[i].ConnectorIndex = newIndex;
					inputLinks[newIndex] = oldLinks[i];
				}
			}
		}

		/// <summary>
		/// Types are assigned directly instead of through InputTypes, so links are remapped by
		/// hand. Links before the removed pair stay, the pair's links are removed from the
		/// document, and later links move down two. Removing schema 1 drops slots 2 and 3 and moves
		/// 4 and 5 to 2 and 3.
		/// </summary>
		private void OnMergeInputSchemaRemoved(int index)
		{
			inputHandlerTypes = DefaultLogicConfig.CreateMergeInputHandlerTypes(mappingDocumentModel.InputCount, isBasedOnFirstHandler);
			var newLinks = new LinkModel[inputHandlerTypes.Length];

			for (int i = 0; i < inputLinks.Length; i++)
			{
				if (inputLinks[i] != null)
				{
					if (i < index * 2)
					{
						newLinks[i] = inputLinks[i];
					}
					else if (i == index * 2
						|| i == index * 2 + 1)
					{
						mappingDocumentModel.Links.Remove(inputLinks[i]);
					}
					else if (i > index * 2 + 1)
					{
						int newIndex = i - 2;
						inputLinks[i].ConnectorIndex = newIndex;
						newLinks[newIndex] = inputLinks[i];
					}
				}
			}

			inputLinks = newLinks;

			InputHandlerTypesChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// For the schema at new position i, each link whose source has that schema's root goes to
		/// i*2 plus the parity of its old slot, so element and key keep their roles. The handler
		/// types do not change, so InputLinksUpdated is raised rather than
		/// InputHandlerTypesChanged.
		/// </summary>
		private void OnMergeInputSchemaMoved(object sender, SchemaUpdatedEventArgs e)
		{
			var newLinks = new LinkModel[inputLinks.Length];

			int i = 0;
			foreach (InputSchemaModel schema in mappingDocumentModel.InputSchemata)
			{
				for (int j = 0; j < inputLinks.Length; j++)
				{
					if (inputLinks[j] != null)
					{
						var inputRoot = GetInputRootElement(inputLinks[j].InputSource);
						if (inputRoot != null && schema.RootElement == inputRoot)
						{
							int newIndex = i * 2 + j % 2;
							inputLinks[j].ConnectorIndex = newIndex;
							newLinks[newIndex] = inputLinks[j];
						}
					}
				}
				i++;
			}

			inputLinks = newLinks;

			InputLinksUpdated(this, EventArgs.Empty);
		}

		public bool IsBasedOnFirstHandler
		{
			get { return isBasedOnFirstHandler; }
			set { isBasedOnFirstHandler = value; }
		}

		/// <summary>
		/// Does nothing when no property has that name. A match must be a SimpleProperty whose
		/// value field is a Field&lt;string&gt;, or the casts throw.
		/// </summary>
		public void SetFieldProperty(string name, string value)
		{
			var prop = properties.Find(p => p.Name == name);
			if (prop == null)
			{
				return;
			}

			((Field<string>)((SimpleProperty)prop).ValueField).Expression = value;
		}

		/// <summary>
		/// Returns the first property with that name, or null.
		/// </summary>
		public Property GetProperty(string name)
		{
			return properties.Find(p => p.Name == name);
		}

		/// <summary>
		/// Multi-line summary of id, class, type and position.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.AppendFormat("ID = {0}", ID).AppendLine();
			builder.AppendFormat("ClassName = {0}", ClassName).AppendLine();
			builder.AppendFormat("Type = {0}", Type).AppendLine();
			builder.AppendFormat("X = {0}, Y = {1}", X, Y).AppendLine();
			return builder.ToString();
		}

		#region ConnectableObject

		/// <summary>
		/// Returns a snapshot, so callers can remove links while iterating.
		/// </summary>
		public IEnumerable<LinkModel> OutputLinks
		{
			get { return outputLinks.ToArray(); }
		}

		public int OutputLinkCount
		{
			get { return outputLinks.Count; }
		}

		public void AddOutputLink(LinkModel link)
		{
			outputLinks.Add(link);
			// The reported index is the new link's position, always the last.
			OutputLinkAdded(this, new LinkEventArgs(link, outputLinks.Count - 1));
		}

		public void RemoveOutputLink(int index)
		{
			var link = outputLinks[index];
			outputLinks.RemoveAt(index);

			OutputLinkRemoved(this, new LinkEventArgs(link, index));
		}

		/// <summary>
		/// A link not in the list gives index -1, and the list indexer then throws.
		/// </summary>
		public void RemoveOutputLink(LinkModel link)
		{
			var index = outputLinks.IndexOf(link);
			RemoveOutputLink(index);
		}

		public int InputLinkCount
		{
			get { return inputLinks.Length; }
		}

		public LinkModel GetInputLink(int index)
		{
			return inputLinks[index];
		}

		/// <summary>
		/// Within range, the link is stored and InputLinkAdded is raised. Beyond range, the call is
		/// ignored unless this is custom logic with HasError set. In that case both arrays grow to
		/// index + 1, existing links are kept, every handler type becomes the enum's default value,
		/// and InputLinksUpdated is raised.
		/// </summary>
		public void SetInputLink(int index, LinkModel link)
		{
			if (inputLinks.Length <= index)
			{
				if (CustomLogicConfigurator.IsCustomLogic(this) && HasError)
				{
					inputHandlerTypes = new HandlerType[index + 1];
					var updatedLinks = new LinkModel[index + 1];

					for (int i = 0; i < inputLinks.Length; i++)
					{
						updatedLinks[i] = inputLinks[i];
					}

					updatedLinks[index] = link;
					inputLinks = updatedLinks;
					InputLinksUpdated(this, EventArgs.Empty);
				}

				return;
			}
			
			inputLinks[index] = link;
			InputLinkAdded(this, new LinkEventArgs(link, index));
		}

		/// <summary>
		/// Only clears the slot; the link stays in the document. The event args are built before
		/// clearing so handlers still receive the removed link.
		/// </summary>
		public void RemoveInputLink(int index)
		{
			var eventArgs = new LinkEventArgs(inputLinks[index], index);
			inputLinks[index] = null;
			InputLinkRemoved(this, eventArgs);
		}

		/// <summary>
		/// True when the target document's configurator service has a configurator for this class
		/// under the target's mapping type expression; the service must be registered in its
		/// MapperContext.
		/// </summary>
		public bool CanCopyTo(MappingDocumentModel mappingDocument)
		{
			var service = mappingDocument.MapperContext.GetService<ILogicConfiguratorService>();
			return service.GetLogicConfigrator(ClassName, MappingTypeUtil.Expression(mappingDocument.MappingType)) != null;
		}

		#endregion ConnectableObject

		/// <summary>
		/// Both interface IDs return the DataModel ID, so either view of the block has the same
		/// identity.
		/// </summary>
		string InputSource.ID
		{
			get { return base.ID; }
		}

		string OutputTarget.ID
		{
			get { return base.ID; }
		}
	}
}
