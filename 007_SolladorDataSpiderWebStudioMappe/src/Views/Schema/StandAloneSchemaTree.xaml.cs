/*
 * Parses a schema XML string into element and attribute models and shows them in the Tree control.
 * Instances are made through the static Create method. The private constructor builds the whole
 * view-model tree at once, recursively, placing attributes before child elements at each level. An
 * element node starts expanded exactly when it has child elements or attributes. It swaps its open
 * or closed icon when IsExpanded changes and raises PropertyChanged for ImageUri so bindings
 * refresh.
 */
using System;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using System.Text;
using System.ComponentModel;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public partial class StandAloneSchemaTree : UserControl
    {
        public static StandAloneSchemaTree Create(string schemaXml)
        {
            // Create is the only way to get an instance because the constructor is private.
            return new StandAloneSchemaTree(schemaXml);
        }

        private StandAloneSchemaTree(string schemaXml)
        {
            InitializeComponent();

            // The nodes are built as input-side models; this tree never uses the factory again
            // after parsing.
            SchemaNodeModelFactory factory = new SchemaNodeModelFactory(Mapper.Models.MappingIOModel.InputOutput.Input);
            SchemaElementModel schema = SchemaParser.Parse(schemaXml, factory);

            // The root gets the same expanded rule as every child: it starts open only if it has
            // something to show.
            bool hasAnyChild = HasAnyChild(schema);
            ElementViewModel rootViewModel = new ElementViewModel(schema, hasAnyChild);
            if (hasAnyChild)
            {
                AddChildren(rootViewModel, schema);
            }
            // The source is a collection holding just the parsed root element.
            Tree.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<NodeViewModel>() {
                rootViewModel
            };
        }

        /// <summary>
        /// Depth-first: the recursion depth equals the element nesting depth of the schema.
        /// Attributes are added before elements, so they appear first under each node.
        /// </summary>
        private static void AddChildren(NodeViewModel viewModel, SchemaElementModel model)
        {
            foreach (SchemaAttributeModel attribute in model.Attributes)
            {
                AttributeViewModel childViewModel = new AttributeViewModel(attribute);
                viewModel.Children.Add(childViewModel);
            }

            foreach (SchemaElementModel element in model.Elements)
            {
                bool hasAnyChild = HasAnyChild(element);
                // Every element with children starts expanded, so the whole tree is initially open
                // down to its leaves.
                ElementViewModel childViewModel = new ElementViewModel(element, hasAnyChild);
                viewModel.Children.Add(childViewModel);
                if (hasAnyChild)
                {
                    AddChildren(childViewModel, element); // Recurcive call
                }
            }
        }

        private static bool HasAnyChild(SchemaElementModel element)
        {
            // Attributes count as children, so an element with only attributes still gets child
            // nodes and the open icon.
            return element.Elements.ChildCount > 0 || element.Attributes.ChildCount > 0;
        }

    }


    /// <summary>
    /// Base class for tree nodes. Only ElementViewModel creates a Children collection; attribute
    /// nodes leave it null.
    /// </summary>
    public class NodeViewModel
    {
        public string Label
        {
            get;
            protected set;
        }

        public Uri ImageUri
        {
            get;
            protected set;
        }

        /// <summary>
        /// A plain property here; ElementViewModel overrides it to keep the icon in step.
        /// </summary>
        public virtual bool IsExpanded
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<NodeViewModel> Children
        {
            get;
            protected set;
        }
    }

    public class ElementViewModel : NodeViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        private bool expanded;

        public ElementViewModel(SchemaElementModel element, bool hasAnyChild)
        {
            Label = GetLabel(element);
            // Leaf elements with no attributes start with expanded false and the closed icon.
            expanded = hasAnyChild;
            ImageUri = GetImageUri(expanded);
            Children = new System.Collections.ObjectModel.ObservableCollection<NodeViewModel>();
        }

        public override bool IsExpanded
        {
            get
            {
                return expanded;
            }
            set
            {
                expanded = value;
                // The icon is recomputed and announced on every set, even if the value is
                // unchanged; no change notification is raised for IsExpanded itself.
                ImageUri = GetImageUri(value);
                this.NotifyPropertyChanged("ImageUri");
            }
        }

        private static string GetLabel(SchemaElementModel element)
        {
            // The label is the element name, then "[predicate]" if there is one, then
            // "(='comment')". For example, name "item", predicate "1" and comment "row" give
            // item[1](='row').
            StringBuilder builder = new StringBuilder()
                .Append(element.Name);
            if (element.Predicate.Length > 0)
            {
                builder.Append("[").Append(element.Predicate).Append("]");
            }
            if (element.Comment.Length > 0)
            {
                builder.Append("(='").Append(element.Comment).Append("')");
            }
            return builder.ToString();
        }

        /// <summary>
        /// These are WPF pack-style relative URIs pointing at image resources in the
        /// WebStudio.Mapper assembly.
        /// </summary>
        private static Uri GetImageUri(bool expanded)
        {
            if (expanded == false)
            {
                return new Uri("/WebStudio.Mapper;component/Images/element_close.png", UriKind.Relative);
            }
            else
            {
                return new Uri("/WebStudio.Mapper;component/Images/element_open.png", UriKind.Relative);
            }
        }

        /// <summary>
        /// Starts with an empty delegate so raising the event needs no null check, even with no
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class AttributeViewModel : NodeViewModel
    {
        public AttributeViewModel(SchemaAttributeModel attribute)
        {
            // Attribute nodes are leaves and are never expanded.
            this.IsExpanded = false;
            Label = GetLabel(attribute);
            ImageUri = new Uri("/WebStudio.Mapper;component/Images/attribute.png", UriKind.Relative);
        }

        private static string GetLabel(SchemaAttributeModel attribute)
        {
            // Uses the qualified name, unlike element labels, which use Name. For example, "id"
            // with comment "key" gives id(='key').
            StringBuilder builder = new StringBuilder()
                .Append(attribute.QName);
            if (attribute.Comment.Length > 0)
            {
                builder.Append("(='").Append(attribute.Comment).Append("')");
            }
            return builder.ToString();
        }
    }
}
