/*
 * Builds a tree of schema nodes for the mapper, where each node keeps child elements, attributes
 * and namespaces in three containers and stores comment, expanded, predicate and qName in named
 * fields. Each node also holds two input-link slots, from which a loop link and a data link can be
 * read. Changes to fields or child containers raise SchemaUpdated, and child events are re-raised
 * up the tree. BindMutual pairs two nodes with matching shapes through the nested Synchronizer.
 * Afterwards, adding, removing or moving children, or changing fields, on either node is copied to
 * the other, recursively by child index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public class SchemaElementModel : MappingIOModel
	{
		/// <summary>
		/// Both events start with an empty handler, so raising them never needs a null check.
		/// </summary>
		public event EventHandler BindTargetModified = (sender, e) => { };
		public event EventHandler SchemaUpdated = (src, args) => { };

		private readonly Synchronizer synchronizer;
		/// <summary>
		/// A fixed array of two slots; an empty slot is null, so InputLinkCount reports slots, not
		/// links that are set.
		/// </summary>
		private LinkModel[] inputLinks;
		
		public SchemaElementModel(string name, InputOutput inputOutput)
			: this(name, inputOutput, null) { }

		/// <summary>
		/// Field initializers run before any base constructor, so this container exists before
		/// Initialize or the constructor body could use it.
		/// </summary>
		private readonly ContainerModel<SchemaElementModel> elements = new ContainerModel<SchemaElementModel>();

		public ContainerModel<SchemaElementModel> Elements
		{
			get { return elements; }
		}

		private readonly ContainerModel<SchemaAttributeModel> attributes = new ContainerModel<SchemaAttributeModel>();

		public ContainerModel<SchemaAttributeModel> Attributes
		{
			get { return attributes; }
		}

		/// <summary>
		/// Setting Name writes the qName field, so Initialize must have registered that field
		/// before this body runs. Handlers are attached only after setup, so later adds, removes
		/// and field changes raise SchemaUpdated.
		/// </summary>
		public SchemaElementModel(string name, InputOutput inputOutput, string id) : base(inputOutput, id)
		{
			this.Name = name;
			inputLinks = new LinkModel[2];
			synchronizer = new Synchronizer(this);

			elements.ChildModelAdded += OnChildElementAdded;
			elements.ChildModelRemoved += OnChildElementRemoved;
			attributes.ChildModelAdded += OnAttributeAdded;
			attributes.ChildModelRemoved += OnAttributeRemoved;
			namespaces.ChildModelAdded += OnNamespaceAdded;
			namespaces.ChildModelRemoved += OnNamespaceRemoved;
			FieldValueChanged += OnFieldValueChanged;
		}

		/// <summary>
		/// Deep copy: field values are copied by key, and each child element and attribute is
		/// rebuilt recursively with the given InputOutputKind. Each Add fires OnChildElementAdded
		/// or OnAttributeAdded, which wires the copy's events into this node.
		/// </summary>
		public SchemaElementModel(SchemaElementModel source, InputOutput inputOutput) : this(source.Name, inputOutput)
		{
			foreach (string key in Fields.Keys)
			{
				Fields[key].Value = source.Fields[key].Value;
			}
			foreach (SchemaElementModel child in source.Elements)
			{
				elements.Add(new SchemaElementModel(child, inputOutput));
			}
			foreach (SchemaAttributeModel child in source.Attributes)
			{
				attributes.Add(new SchemaAttributeModel(child, inputOutput));
			}
			source.namespaces.CopyTo(namespaces);
		}

		/// <summary>
		/// Children are added to containers, not to the element directly, so a child element's
		/// Parent is the container and its grandparent is the owning element.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			AddField(new StringField(KeyComment, ""));
			AddField(new BooleanField(KeyExpanded, true));
			AddField(new StringField(KeyPredicate, ""));
			AddField(new StringField(KeyQName, ""));

			Add(elements);
			Add(attributes);
			Add(namespaces);
		}

		/// <summary>
		/// Read-only wrapper, so callers cannot change the shared list.
		/// </summary>
		public static readonly IEnumerable<string> AttributeNames = Array.AsReadOnly(new string[]
		{
			"type", KeyComment, KeyExpanded, KeyPredicate
		});

		public const string KeyComment = "comment";
		public const string KeyExpanded = "expanded";
		public const string KeyPredicate = "predicate";
		public const string KeyQName = "qName";

		public override DataModel Copy()
		{
			return new SchemaElementModel(this, InputOutputKind);
		}

		/// <summary>
		/// Name is stored as the qName field, so renaming raises FieldValueChanged and then
		/// SchemaUpdated.
		/// </summary>
		public override string Name
		{
			get { return QName; }
			set { QName = value; }
		}

		public string Comment
		{
			get { return (string)Fields[KeyComment].Value; }
			set { Fields[KeyComment].Value = value; }
		}

		public bool Expanded
		{
			get { return (bool)Fields[KeyExpanded].Value; }
			set { Fields[KeyExpanded].Value = value; }
		}

		public string QName
		{
			get { return (string)Fields[KeyQName].Value; }
			set { Fields[KeyQName].Value = value; }
		}

		public string Predicate
		{
			get { return (string)Fields[KeyPredicate].Value; }
			set
			{
				Fields[KeyPredicate].Value = value;
			}
		}

		// externals -------------------------------------------------------------------------------

		public LinkModel InputLoopLink
		{
			// Slots can be empty, so the null check must come before IsLoopLink is read.
			get { return ArrayUtil.Find(inputLinks, link => (link != null) && link.IsLoopLink); }
		}
		public LinkModel InputDataLink
		{
			get { return ArrayUtil.Find(inputLinks, link => (link != null) && !link.IsLoopLink); }
		}
		public bool IsDropTarget
		{
			get { return (true); }
		}
		public override bool IsEditable
		{
			get { return (true); }
		}
		public override bool IsLoopConnectable
		{
			get { return (true); }
		}
		public bool IsRootElement
		{
			// Example: a top node has Parent.Parent that is not a SchemaElementModel, so it is a
			// root. Its child's Parent is the elements container, whose Parent is the top node, so
			// the child is not a root.
			get { return (Parent == null) || !(Parent.Parent is SchemaElementModel); }
		}
		public SchemaElementModel ParentElement
		{
			get { return IsRootElement ? null : (SchemaElementModel)Parent.Parent; }
		}

		private readonly ContainerModel<SchemaNamespaceModel> namespaces = new ContainerModel<SchemaNamespaceModel>();
		
		public ContainerModel<SchemaNamespaceModel> Namespaces
		{
			get { return namespaces; }
		}

		// internals -------------------------------------------------------------------------------

		public override int InputLinkCount
		{
			get { return inputLinks.Length; }
		}
		public bool HasOutputLoopLink
		{
			get { return ArrayUtil.Contains(OutputLinks, link => link.IsLoopLink); }
		}
		protected LinkModel[] InputLinks
		{
			get { return inputLinks; }
			set { inputLinks = value; }
		}

		// methods ---------------------------------------------------------------------------------

		public override int NextConnectableIndex(InputSource input)
		{
			var loopLogic = (input is LogicModel) && ((LogicModel)input).IsLoopLogic;
			
			for (var index = 0; index < inputLinks.Length; index++)
			{
				if ((inputLinks[index] != null) && (inputLinks[index].IsLoopLink == loopLogic)) { return index; }
			}
			for (var index = 0; index < inputLinks.Length; index++)
			{
				if (inputLinks[index] == null) { return index; }
			}
			return -1;
		}
		public override bool CanSetInputLink(int index, InputSource input, out string message)
		{
			// An out parameter must be assigned on every path, hence the empty default before the
			// root check.
			message = "";
			if (IsRootElement)
			{
				message = MapperStrings.CannnotLinkToRootElement;
				return (false);
			}
			return (base.CanSetInputLink(index, input, out message));
		}
		public override LinkModel GetInputLink(int index)
		{
			return (inputLinks[index]);
		}
		public override void SetInputLink(int index, LinkModel link)
		{
			inputLinks[index] = link;
			NotifyInputLinkAdded(index, link);
		}
		public override void RemoveInputLink(int index)
		{
			// The old link is captured before the slot is cleared, so the notification carries the
			// removed link; for an empty slot it is null.
			var link = inputLinks[index];
			inputLinks[index] = null;
			NotifyInputLinkRemoved(index, link);
		}

		public SchemaElementModel GetRootElement()
		{
			// Walks up one ParentElement per call until it reaches a node whose ParentElement is
			// null.
			return (ParentElement == null) ? this : ParentElement.GetRootElement();
		}

		/// <summary>
		/// Binding in both directions lets each side's Synchronizer observe the other. AddObservers
		/// does nothing if the pair is already bound or if their child counts differ, so only nodes
		/// with matching shapes get linked.
		/// </summary>
		public void BindMutual(SchemaElementModel target)
		{
			synchronizer.AddObservers(target);
			target.synchronizer.AddObservers(this);
		}

		public void UnbindMutual(SchemaElementModel target)
		{
			synchronizer.RemoveObservers(target);
			target.synchronizer.RemoveObservers(this);
		}

		public bool HasBoundTarget
		{
			get { return synchronizer.HasTarget; }
		}

		/// <summary>
		/// Compares only qName and comment; the synchronizer uses this to tell whether the
		/// counterpart at an index already reflects a change.
		/// </summary>
		public bool IsEquivalentTo(SchemaElementModel element)
		{
			return (QName == element.QName) && (Comment == element.Comment);
		}

		public override string ToString()
		{
			// One "key = value" line per field, plus the id and type.
			var builder = new StringBuilder();
			builder.Append("id = ").AppendLine(ID);
			builder.Append("expanded = ").AppendLine(Expanded.ToString());
			builder.Append("type = ").AppendLine(Type);
			builder.Append("qName = ").AppendLine(QName.ToString());
			builder.Append("predicate = ").AppendLine(Predicate.ToString());
			builder.Append("comment = ").AppendLine(Comment.ToString());
			return (builder.ToString());
		}

		// bind or unbind --------------------------------------------------------------------------

		protected virtual SchemaElementModel CopyForBindMutual(SchemaElementModel src)
		{
			// Virtual so a subclass can mirror children as its own type; the copy takes this
			// node's InputOutputKind, not the source's.
			return (new SchemaElementModel(src, InputOutputKind));
		}

		protected virtual SchemaAttributeModel CopyForBindMutual(SchemaAttributeModel src)
		{
			return (new SchemaAttributeModel(src, InputOutputKind));
		}

		// event handlers --------------------------------------------------------------------------

		private void OnChildTargetModified(object sender, EventArgs e)
		{
			// Re-raises with this node as sender, so a change from a bound child reaches listeners
			// on every ancestor.
			BindTargetModified(this, EventArgs.Empty);
		}

		private void OnChildElementAdded(object sender, ContainerModelEventArgs<SchemaElementModel> e)
		{
			e.Target.BindTargetModified += OnChildTargetModified;
			e.Target.SchemaUpdated += OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnChildElementRemoved(object sender, ContainerModelEventArgs<SchemaElementModel> e)
		{
			e.Target.BindTargetModified -= OnChildTargetModified;
			e.Target.SchemaUpdated -= OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnAttributeAdded(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
		{
			e.Target.BindElementModified += OnChildTargetModified;
			e.Target.SchemaUpdated += OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnAttributeRemoved(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
		{
			e.Target.BindElementModified -= OnChildTargetModified;
			e.Target.SchemaUpdated -= OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnNamespaceAdded(object sender, ContainerModelEventArgs<SchemaNamespaceModel> e)
		{
			e.Target.BindElementModified += OnChildTargetModified;
			e.Target.SchemaUpdated += OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnNamespaceRemoved(object sender, ContainerModelEventArgs<SchemaNamespaceModel> e)
		{
			e.Target.BindElementModified -= OnChildTargetModified;
			e.Target.SchemaUpdated -= OnSchemaUpdated;
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			SchemaUpdated(this, EventArgs.Empty);
		}

		private void OnSchemaUpdated(object sender, EventArgs args)
		{
			// The original sender is passed on, so a listener at the root can see which descendant
			// changed.
			SchemaUpdated(sender, args);
		}

		/// <summary>
		/// Owned by one node (self). It keeps the nodes it mirrors and subscribes to their
		/// container and field events, applying each change to self.
		/// </summary>
		private class Synchronizer
		{
			private readonly SchemaElementModel self;
			private readonly List<SchemaElementModel> targetList = new List<SchemaElementModel>();

			public Synchronizer(SchemaElementModel self)
			{
				this.self = self;
			}

			public bool HasTarget
			{
				get { return targetList.Count > 0; }
			}

			/// <summary>
			/// Children are paired by index. Child elements recurse into their own synchronizers,
			/// which check their own counts again. Attributes and namespaces are wired in one
			/// direction per call; the reverse comes from the other node's AddObservers in
			/// BindMutual.
			/// </summary>
			public void AddObservers(SchemaElementModel target)
			{
				if (targetList.Contains(target)) { return; }
				if ((self.elements.ChildCount != target.elements.ChildCount) ||
					(self.attributes.ChildCount != target.attributes.ChildCount) ||
					(self.namespaces.ChildCount != target.namespaces.ChildCount))
				{
					return;
				}

				targetList.Add(target);
				{
					target.elements.ChildModelAdded += OnBindTargetElementAdded;
					target.elements.ChildModelRemoved += OnBindTargetElementRemoved;
					target.elements.ChildModelMoved += OnBindTargetElementMoved;
					target.FieldValueChanged += OnBindTargetFieldValueChanged;

					target.attributes.ChildModelAdded += OnBindTargetAttributeAdded;
					target.attributes.ChildModelRemoved += OnBindTargetAttributeRemoved;
					target.attributes.ChildModelMoved += OnBindTargetAttributeMoved;

					target.namespaces.ChildModelAdded += OnBindTargetNamespaceAdded;
					target.namespaces.ChildModelRemoved += OnBindTargetNamespaceRemoved;
					target.namespaces.ChildModelMoved += OnBindTargetNamespaceMoved;

					for (var index = 0; index < self.elements.ChildCount; index++)
					{
						self.elements[index].synchronizer.AddObservers(target.elements[index]);
					}
					for (var index = 0; index < self.attributes.ChildCount; index++)
					{
						// The target attribute's handler listens to this node's attribute, so
						// edits on this side reach the target's attribute.
						self.attributes[index].FieldValueChanged += target.attributes[index].OnBindTargetFieldValueChanged;
					}
					for (var index = 0; index < self.namespaces.ChildCount; index++)
					{
						self.namespaces[index].FieldValueChanged += target.namespaces[index].OnBindTargetFieldValueChanged;
					}
				}
			}

			/// <summary>
			/// Uses the same count check as AddObservers; if the shapes have drifted apart, the
			/// target stays in the list and its handlers stay attached.
			/// </summary>
			public void RemoveObservers(SchemaElementModel target)
			{
				if (!targetList.Contains(target)) { return; }
				if ((self.elements.ChildCount != target.elements.ChildCount) ||
					(self.attributes.ChildCount != target.attributes.ChildCount) ||
					(self.namespaces.ChildCount != target.namespaces.ChildCount))
				{
					return;
				}

				targetList.Remove(target);
				{
					target.elements.ChildModelAdded -= OnBindTargetElementAdded;
					target.elements.ChildModelRemoved -= OnBindTargetElementRemoved;
					target.elements.ChildModelMoved -= OnBindTargetElementMoved;
					target.FieldValueChanged -= OnBindTargetFieldValueChanged;

					target.attributes.ChildModelAdded -= OnBindTargetAttributeAdded;
					target.attributes.ChildModelRemoved -= OnBindTargetAttributeRemoved;
					target.attributes.ChildModelMoved -= OnBindTargetAttributeMoved;

					target.namespaces.ChildModelAdded -= OnBindTargetNamespaceAdded;
					target.namespaces.ChildModelRemoved -= OnBindTargetNamespaceRemoved;
					target.namespaces.ChildModelMoved -= OnBindTargetNamespaceMoved;

					for (var index = 0; index < self.elements.ChildCount; index++)
					{
						self.elements[index].synchronizer.RemoveObservers(target.elements[index]);
					}
					for (var index = 0; index < self.attributes.ChildCount; index++)
					{
						self.attributes[index].FieldValueChanged -= target.attributes[index].OnBindTargetFieldValueChanged;
					}
					for (var index = 0; index < self.namespaces.ChildCount; index++)
					{
						self.namespaces[index].FieldValueChanged -= target.namespaces[index].OnBindTargetFieldValueChanged;
					}
				}
			}

			// elements

			private void OnBindTargetElementAdded(object sender, ContainerModelEventArgs<SchemaElementModel> e)
			{
				// The count test stops echoes. Example: both hold 2 children and the target adds
				// one (3 against 2), so self inserts a copy at the same index. Self's insert then
				// reaches the target's synchronizer, sees 3 against 3 and does nothing.
				var childElements = (ContainerModel<SchemaElementModel>)sender;
				if (self.elements.ChildCount < childElements.ChildCount)
				{
					self.elements.Insert(e.Index, self.CopyForBindMutual(e.Target));
					// The new copy was cloned from e.Target, so their child counts match and this
					// binding is accepted.
					e.Target.BindMutual(self.elements[e.Index]);
				}
				// The sender here is the Synchronizer, not the element.
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetElementRemoved(object sender, ContainerModelEventArgs<SchemaElementModel> e)
			{
				var childElements = (ContainerModel<SchemaElementModel>)sender;
				// The removal is applied only if self still has more children and the element at
				// that index matches, so the echo from self's own RemoveAt is ignored. Unbinding
				// runs while the index still points at the pair.
				if ((self.elements.ChildCount > childElements.ChildCount) && self.elements[e.Index].IsEquivalentTo(e.Target))
				{
					e.Target.UnbindMutual(self.elements[e.Index]);
					self.elements.RemoveAt(e.Index);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetElementMoved(object sender, ContainerModelEventArgs<SchemaElementModel> e)
			{
				// If the destination already holds an equivalent element, the move was already
				// applied on this side.
				if (!self.elements[e.Index].IsEquivalentTo(e.Target))
				{
					self.elements.MoveTo(e.Index, self.elements[e.FromIndex]);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetFieldValueChanged(IField sender, FieldValueChangedEventArgs e)
			{
				// Both operands are object, so != compares references; the write is skipped only
				// when the same instance is already stored.
				if (self.Fields[e.Name].Value != e.NewValue) { self.Fields[e.Name].Value = e.NewValue; }
				self.BindTargetModified(this, EventArgs.Empty);
			}

			// attributes

			private void OnBindTargetAttributeAdded(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
			{
				// Attributes have no synchronizer, so the new pair's field handlers are
				// cross-wired here in both directions.
				var childAttributes = (ContainerModel<SchemaAttributeModel>)sender;
				if (self.attributes.ChildCount < childAttributes.ChildCount)
				{
					var child = self.CopyForBindMutual(e.Target);
					self.attributes.Insert(e.Index, child);
					child.FieldValueChanged += e.Target.OnBindTargetFieldValueChanged;
					e.Target.FieldValueChanged += child.OnBindTargetFieldValueChanged;
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetAttributeRemoved(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
			{
				var childAttributes = (ContainerModel<SchemaAttributeModel>)sender;
				if ((self.attributes.ChildCount > childAttributes.ChildCount) && self.attributes[e.Index].IsEquivalentTo(e.Target))
				{
					// Both handlers are detached before RemoveAt, while the index still refers to
					// the attribute being dropped.
					self.attributes[e.Index].FieldValueChanged -= e.Target.OnBindTargetFieldValueChanged;
					e.Target.FieldValueChanged -= self.attributes[e.Index].OnBindTargetFieldValueChanged;
					self.attributes.RemoveAt(e.Index);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetAttributeMoved(object sender, ContainerModelEventArgs<SchemaAttributeModel> e)
			{
				if (!self.attributes[e.Index].IsEquivalentTo(e.Target))
				{
					self.attributes.MoveTo(e.Index, self.attributes[e.FromIndex]);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			// namespaces

			private void OnBindTargetNamespaceAdded(object sender, ContainerModelEventArgs<SchemaNamespaceModel> e)
			{
				var childNamespaces = (ContainerModel<SchemaNamespaceModel>)sender;
				if (self.namespaces.ChildCount < childNamespaces.ChildCount)
				{
					// The namespace goes in as a plain Copy, with no field-change handlers
					// attached here.
					self.namespaces.Insert(e.Index, (SchemaNamespaceModel)e.Target.Copy());
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetNamespaceRemoved(object sender, ContainerModelEventArgs<SchemaNamespaceModel> e)
			{
				var childNamespaces = (ContainerModel<SchemaNamespaceModel>)sender;
				if ((self.namespaces.ChildCount > childNamespaces.ChildCount) && self.namespaces[e.Index].IsEquivalentTo(e.Target))
				{
					self.namespaces.RemoveAt(e.Index);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}

			private void OnBindTargetNamespaceMoved(object sender, ContainerModelEventArgs<SchemaNamespaceModel> e)
			{
				if (!self.namespaces[e.Index].IsEquivalentTo(e.Target))
				{
					self.namespaces.MoveTo(e.Index, self.namespaces[e.FromIndex]);
				}
				self.BindTargetModified(this, EventArgs.Empty);
			}
		}
	}
}
