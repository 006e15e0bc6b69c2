/*
 * Tree-node view models for the items on a mapping's input/output side: schema elements, schema
 * attributes, mapping properties, variables and input/output handlers, all built on the abstract
 * IONodeViewModel, which wraps one MappingIOModel. Each concrete type is created through its
 * static factory, which builds the node and passes it with an insertion index to AddChildNode. The
 * element and attribute factories can first adjust that index so attribute nodes stay ahead of
 * child element nodes. Constructors subscribe to model events and turn model edits into
 * property-change notifications for Label, ImageUri, IsLinked and IsLoopLink, so the tree redraws
 * when the model changes.
 */
using System;
using System.Text;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class ElementIONodeViewModel : IONodeViewModel
    {
		public const string OpenedIconUriString = "/WebStudio.Mapper;component/Images/element_open.png";
		public const string CloseedIconUriString = "/WebStudio.Mapper;component/Images/element_close.png";


		/// <summary>
		/// With sort set, the requested index is first moved past the parent's attribute nodes;
		/// without it, the index goes to AddChildNode unchanged.
		/// </summary>
		public static ElementIONodeViewModel CreateElementNode(MappingTreeNodeViewModel parent, SchemaElementModel model, int index = -1, bool sort = false)
		{
			var node = new ElementIONodeViewModel(parent, model);
			if (sort)
			{
				index = CalcSortedIndex(index, parent);
			}
			AddChildNode(parent, index, node);
			return node;
		}

		protected ElementIONodeViewModel(MappingTreeNodeViewModel parent, SchemaElementModel model)
			: base(parent, model)
        {
			OpenedIconUri = OpenedIconUriString;
			ClosedIconUri = CloseedIconUriString;
			// Dispose removes this handler again through RelatedModel, which refers to this same
			// model object.
			model.FieldValueChanged += OnFieldValueChanged;
		}

        public override void Dispose()
		{
			base.Dispose();
			RelatedModel.FieldValueChanged -= OnFieldValueChanged;
			GC.SuppressFinalize(this);
		}

		public override bool IsCopyable
		{
			get { return true; }
		}

		public SchemaElementModel SchemaElementModel
		{
			get { return (SchemaElementModel)Model; }
		}

		public override string Label
		{
			// Builds QName, then "[predicate]" on the input side only, then "(='comment')". For
			// example, QName "item", predicate "@id=1" and comment "c" give item[@id=1](='c') for
			// an input node and item(='c') for an output node.
			get
			{
				var builder = new StringBuilder(SchemaElementModel.QName);
				if (!String.IsNullOrEmpty(SchemaElementModel.Predicate) && InputOutput == MappingIOModel.InputOutput.Input)
				{
					builder.Append("[").Append(SchemaElementModel.Predicate).Append("]");
				}
				if (!String.IsNullOrEmpty(SchemaElementModel.Comment))
				{
					builder.Append("(='").Append(SchemaElementModel.Comment).Append("')");
				}

				return builder.ToString();
			}
		}


		private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			switch (field.Name)
			{
				// Only these fields appear in Label, so only they trigger a Label refresh; other
				// field changes are ignored.
				case "qName":
				case "predicate":
				case "comment":
					NotifyPropertyChanged("Label");
					break;
			}
		}

		/// <summary>
		/// Keeps child elements after the parent's attributes. With 3 attributes, a requested index
		/// of 1 becomes 3, while 5 stays 5. A negative index, or a parent that is not an element
		/// node, returns the index unchanged.
		/// </summary>
		protected static int CalcSortedIndex(int index, MappingTreeNodeViewModel parent)
		{
            if (index >= 0 && parent is ElementIONodeViewModel)
            {
                var numAttributes = ((ElementIONodeViewModel) parent).SchemaElementModel.Attributes.ChildCount;
                return index < numAttributes ? numAttributes : index;
            }

		    return index;
		}
	}

    public class AttributeIONodeViewModel : IONodeViewModel
	{
		public const string IconUri = "/WebStudio.Mapper;component/Images/attribute.png";


		/// <summary>
		/// The parent must be an element node, because attribute positions are counted from its
		/// SchemaElementModel.
		/// </summary>
		public static AttributeIONodeViewModel CreateAttributeNode(ElementIONodeViewModel parent, SchemaAttributeModel model, int index = -1, bool sort = false)
		{
			var node = new AttributeIONodeViewModel(parent, model);
			if (sort)
			{
				index = CalcSortedIndex(index, parent);
			}
			AddChildNode(parent, index, node);
			return node;
		}

		protected AttributeIONodeViewModel(MappingTreeNodeViewModel parent, SchemaAttributeModel model)
			: base(parent, model)
        {
			ImageUri = IconUri;
			model.FieldValueChanged += OnFieldValueChanged;
		}

        public override void Dispose()
		{
			base.Dispose();
			RelatedModel.FieldValueChanged -= OnFieldValueChanged;
			GC.SuppressFinalize(this);
		}

		public override bool IsCopyable
		{
			get { return true; }
		}

		public override string Label
		{
			get
			{
				var builder = new StringBuilder(SchemaAttributeModel.QName);
				if (!String.IsNullOrEmpty(SchemaAttributeModel.Comment))
				{
					// Unlike the element label, the attribute label has a space after '='. For
					// example, QName "id" with comment "c" gives id(= 'c').
					builder.Append("(= '").Append(SchemaAttributeModel.Comment).Append("')");
				}
				return builder.ToString();
			}
		}

		/// <summary>
		/// The getter always returns the attribute icon, so a value set here is passed to the base
		/// but is not what this property returns.
		/// </summary>
		public override string ImageUri
		{
			get { return IconUri; }
			set { base.ImageUri = value; }
		}

		public SchemaAttributeModel SchemaAttributeModel
		{
			get { return (SchemaAttributeModel)Model; }
		}

		private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			switch (field.Name)
			{
				case "qName":
				case "comment":
					NotifyPropertyChanged("Label");
					break;
			}
		}

		/// <summary>
		/// An index inside the attribute range is kept. Otherwise the result is the last attribute
		/// slot, or -1 when the parent has no child elements. For example, with 2 attributes and 3
		/// child elements, index 5 gives 1 and index 1 gives 1; with 0 child elements, index 5
		/// gives -1.
		/// </summary>
		protected static int CalcSortedIndex(int index, MappingTreeNodeViewModel parent)
		{
            // The cast throws if parent is not an element node; CreateAttributeNode's parameter
            // type supplies one.
            var elementParent = (ElementIONodeViewModel)parent;
            var numAttribute = elementParent.SchemaElementModel.Attributes.ChildCount;
            var numChildElement = elementParent.SchemaElementModel.Elements.ChildCount;
			if (index >= 0 && numAttribute > index)
			{
				return index;
			}
			else
			{
                return numChildElement <= 0 ? -1 : numAttribute - 1;
			}
		}
    }

	public class MappingPropertyNodeViewModel : IONodeViewModel
	{
		private MappingPropertyModel mappingPropertyModel;

		public static MappingPropertyNodeViewModel CreatePropertyNode(MappingTreeNodeViewModel parent, MappingPropertyModel model, int index = -1)
		{
			var node = new MappingPropertyNodeViewModel(parent, model);
			AddChildNode(parent, index, node);
			return node;
		}

		protected MappingPropertyNodeViewModel(MappingTreeNodeViewModel parent, MappingPropertyModel model)
			: base(parent, model)
		{
			mappingPropertyModel = model;
		}

		public override string Label
		{
			get { return mappingPropertyModel.PropertyName; }
		}

		/// <summary>
		/// Label is raised by hand here because this node subscribes to no change event of the
		/// property model.
		/// </summary>
		public void SetPropertyName(string name)
		{
			mappingPropertyModel.PropertyName = name;
			NotifyPropertyChanged("Label");
		}
	}

	public class MappingVariableNodeViewModel : IONodeViewModel
	{
		public const string IconUri = "/WebStudio.Mapper;component/Variable_small.png";
		private MappingVariableModel mappingVariableModel;

		public static MappingVariableNodeViewModel CreateVariableNode(MappingTreeNodeViewModel parent, MappingVariableModel model, int index = -1)
		{
			var node = new MappingVariableNodeViewModel(parent, model);
			AddChildNode(parent, index, node);
			return node;
		}

		protected MappingVariableNodeViewModel(MappingTreeNodeViewModel parent, MappingVariableModel model)
			: base(parent, model)
		{
			mappingVariableModel = model;
			// A rename refreshes Label, and a type change refreshes ImageUri, because the icon is
			// derived from VariableType.
			model.Fields["name"].FieldValueChanged += (s, e) =>
				{
					NotifyPropertyChanged("Label");
				};
			model.VariableTypeChanged += (s, e) =>
				{
					NotifyPropertyChanged("ImageUri");
				};
		}

		public override string Label
		{
			get { return mappingVariableModel.Name; }
		}

		public override string ImageUri
		{
			// The icon follows the current variable type; the setter only reaches the base value.
			get { return IoTypeHelper.ToImageUri(mappingVariableModel.VariableType); }
			set { base.ImageUri = value; }
		}
	}

	public class InputHandlerNodeViewModel : IONodeViewModel
	{
		public const string InputHandlerIconUri = "/WebStudio.Mapper;component/Images/input_handler.png";
		private CustomLogicHandlerModel customLogicHandlerModel;

		public static InputHandlerNodeViewModel CreateInputHandlerNode(MappingTreeNodeViewModel parent, CustomLogicHandlerModel model, int index = -1)
		{
			var node = new InputHandlerNodeViewModel(parent, model);
			AddChildNode(parent, index, node);
			return node;
		}

		protected InputHandlerNodeViewModel(MappingTreeNodeViewModel parent, CustomLogicHandlerModel model)
			: base(parent, model)
		{
			customLogicHandlerModel = model;
			// The handler's name is its label, so edits to the name field refresh it.
			model.Fields["name"].FieldValueChanged += (s, e) =>
				{
					NotifyPropertyChanged("Label");
				};
		}

		public override string Label
		{
			get { return customLogicHandlerModel.Name; }
		}

		public override string ImageUri
		{
			get
			{
				return InputHandlerIconUri;
			}
			set { base.ImageUri = value; }
		}
	}


	public class OutputHandlerNodeViewModel : IONodeViewModel
	{
		public const string OutputHandlerIconUri = "/WebStudio.Mapper;component/Images/output_handler.png";
		private CustomLogicHandlerModel customLogicHandlerModel;

		public static OutputHandlerNodeViewModel CreateputHandlerNode(MappingTreeNodeViewModel parent, CustomLogicHandlerModel model, int index = -1)
		{
			var node = new OutputHandlerNodeViewModel(parent, model);
			AddChildNode(parent, index, node);
			return node;
		}

		public OutputHandlerNodeViewModel(MappingTreeNodeViewModel parent, CustomLogicHandlerModel model)
			: base(parent, model)
		{
			customLogicHandlerModel = model;
			model.Fields["name"].FieldValueChanged += (s, e) =>
				{
					NotifyPropertyChanged("Label");
				};
		}

		public override string Label
		{
			get { return customLogicHandlerModel.Name; }
		}

		public override string ImageUri
		{
			get
			{
				return OutputHandlerIconUri;
			}
			set { base.ImageUri = value; }
		}
	}

	public abstract class IONodeViewModel : MappingTreeNodeViewModel, IMapperItemViewModel, IEditorItem
	{
		private readonly MappingIOModel model;

		/// <summary>
		/// The model must be non-null, since its kind and name seed the base node. All four link
		/// events share one handler because IsLinked and IsLoopLink both depend on the full set of
		/// links.
		/// </summary>
		protected IONodeViewModel(MappingTreeNodeViewModel parent, MappingIOModel model)
			: base(parent, model.InputOutputKind, model.Name)
		{
			Assert.NotNull(model, "MappingIOModel");
			this.model = model;
			model.OutputLinkAdded += OnLinkChanged;
			model.OutputLinkRemoved += OnLinkChanged;
			model.InputLinkAdded += OnLinkChanged;
			model.InputLinkRemoved += OnLinkChanged;
		}

		private void OnLinkChanged(object sender, LinkEventArgs args)
		{
			NotifyPropertyChanged("IsLinked");
			NotifyPropertyChanged("IsLoopLink");
		}

		public string Name
		{
			get { return model.Name; }
			set { model.Name = value; }
		}

		public override bool IsEditable
		{
			get { return model.IsEditable; }
		}

		public MappingIOModel Model
		{
			get { return model; }
		}

		/// <summary>
		/// Input link slots can hold null, so each slot up to InputLinkCount is checked for a real
		/// link, while any output link counts directly. For example, two null input slots and no
		/// outputs give false.
		/// </summary>
		public override bool IsLinked
        {
			get
			{
				var isLinked = false;
				for (int i = 0; i < model.InputLinkCount; i++)
				{
					if (model.GetInputLink(i) != null)
					{
						isLinked = true;
						break;
					}
				}
				return isLinked || model.OutputLinkCount > 0;
			}
		}

		/// <summary>
		/// Output links make this true only if every one of them is a loop link. A non-null first
		/// input link then overrides that result with its own flag. For example, outputs [loop,
		/// non-loop] give false, but a loop link in input slot 0 turns the result to true. Later
		/// input slots are not consulted.
		/// </summary>
		public override bool IsLoopLink
		{
			get
			{
				bool isLoopLink = false;
				if (model.OutputLinkCount > 0)
				{
					isLoopLink = true;
					foreach (LinkModel link in model.OutputLinks)
					{
						if (!link.IsLoopLink)
						{
							isLoopLink = false;
						}
					}
				}
				if (model.GetInputLink(0) != null)
				{
					isLoopLink = model.GetInputLink(0).IsLoopLink;
				}
				return isLoopLink;
			}
		}

		public override bool IsDraggable
		{
			get { return true; }
		}

		public override bool IsDropTarget
		{
			get { return true; }
		}

		public override string ToString()
		{
			return Name;
		}


		/// <summary>
		/// The model itself serves as both the input source and the output target.
		/// </summary>
		public InputSource InputSource
		{
			get { return model; }
		}

		public OutputTarget OutputTarget
		{
			get { return model; }
		}

		/// <summary>
		/// Same object as Model, viewed as a DataModel; subclasses use it to detach their field
		/// handlers.
		/// </summary>
		public DataModel RelatedModel
		{
			get { return ((DataModel)Model); }
		}

		public MappingIOModel MappingIOModel
		{
			get { return model; }
		}
	}
}
