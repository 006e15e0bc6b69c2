/*
 * Root view model for an HTML Builder input schema in the mapping tree. It mirrors the schema's
 * element and attribute tree as child nodes and keeps them in step through model events.
 * Construction builds the subtree from the root element recursively and adds the "load schema" and
 * "add root element" menu commands. It also subscribes to NameChanged and RootElementUpdated,
 * which Dispose unsubscribes. Element and attribute nodes get edit menu items only when
 * editCommands was supplied. The factory attaches the node after the constructor has built its
 * whole subtree.
 */
using System.Linq;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.Framework.Util;
using InputSchemaModel = Sollador.DataSpider.WebStudio.HtmlBuilder.Models.InputSchemaModel;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema
{
    /// <summary>
    /// HTML Builderの入力スキーマのViewModelです。
    /// </summary>
    public class HtmlBuilderInputSchemaNodeViewModel : MappingTreeNodeViewModel
    {
        #region Constructor
        /// <summary>
        /// <see cref="HtmlBuilderInputSchemaNodeViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public static HtmlBuilderInputSchemaNodeViewModel CreateInputSchemaNode(HtmlBuilderContext htmlBuilderContext, Mapper.Views.Schema.MappingTreeNodeViewModel parent, InputSchemaModel model, IEditCommands editCommands = null)
        {
            var nodeViewModel = new HtmlBuilderInputSchemaNodeViewModel(htmlBuilderContext, parent, model, editCommands);
            MappingTreeNodeViewModel.AddChildNode(parent, -1, nodeViewModel);
            return nodeViewModel;
        }
        /// <summary>
        /// <see cref="HtmlBuilderInputSchemaNodeViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        private HtmlBuilderInputSchemaNodeViewModel(HtmlBuilderContext htmlBuilderContext, Mapper.Views.Schema.MappingTreeNodeViewModel parent, InputSchemaModel inputSchema, IEditCommands editCommands = null)
            : base(parent, MappingIOModel.InputOutput.Undefined, string.Empty)
        {
            this.inputSchema = inputSchema;
            // Keeps Label current; removed again in Dispose.
            this.inputSchema.NameChanged += OnInputSchemaNameChanged;
            this.editCommands = editCommands;

            // Copied once here; later changes to the schema's ImageUri are not picked up.
            ImageUri = this.inputSchema.ImageUri;

            // A schema without a root element starts with no child nodes.
            if (inputSchema.RootElement != null)
            {
                AddElementNode(inputSchema.RootElement, this);
            }

            // The lambda reads Script and Name from the adapter component when the command runs,
            // not when it is created.
            loadSchemaCommand = new SimpleCommand()
                                {
                                    ExecuteAction = (param) => htmlBuilderContext.MapperUiService.LoadSchema(htmlBuilderContext.HtmlAdapterComponent.Script, htmlBuilderContext.HtmlAdapterComponent.Name, inputSchema)
                                };
            CommandItems.Add(new CommandMenuItemViewModel("スキーマの読み込み", loadSchemaCommand));

            // This command only asks the model for a root. Nodes for it are added in
            // OnInputSchemaRootElementUpdated when the model raises RootElementUpdated.
            addRootElementCommand = new SimpleCommand()
            {
                ExecuteAction = (param) => inputSchema.CreateRootElement(),
            };
            CommandItems.Add(new CommandMenuItemViewModel("ルート要素の追加", addRootElementCommand));

            inputSchema.RootElementUpdated += OnInputSchemaRootElementUpdated;

        }

        /// <summary>
        /// 破棄します。
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The schema-level handlers are removed after base disposal.
            inputSchema.NameChanged -= OnInputSchemaNameChanged;
            inputSchema.RootElementUpdated -= OnInputSchemaRootElementUpdated;
        }
        #endregion

        #region Properties

        /// <summary>
        /// 表示するラベルを取得します。
        /// </summary>
        public override string Label
        {
            get
            {
                // Read live from the schema; OnInputSchemaNameChanged raises the change
                // notification.
                return inputSchema.Name;
            }
        }

        /// <summary>
        /// 編集コマンドを取得します。
        /// </summary>
        public IEditCommands EditCommands
        {
            get
            {
                return editCommands;
            }
        }

        /// <summary>
        /// この <see cref="HtmlBuilderInputSchemaNodeViewModel"/> に対応する <see cref="Mapper.Models.Schema.SchemaBaseModel"/> を取得します。
        /// </summary>
        public Models.InputSchemaModel InputSchema
        {
            get
            {
                return inputSchema;
            }
        }
        #endregion

        #region Fields
        private readonly InputSchemaModel inputSchema;
        private readonly IEditCommands editCommands;

        private readonly SimpleCommand loadSchemaCommand;

        private readonly SimpleCommand addRootElementCommand;
        #endregion

        #region Private Methods
        private void AddElementNode(SchemaElementModel model, MappingTreeNodeViewModel parent)
        {
            // Each element node is inserted with sort set, so its position comes from
            // CalcSortedIndex rather than arrival order.
            var elementIONode = HtmlBuilderElementNodeViewModel.CreateHtmlBuilderElementNode(parent, model, inputSchema, -1, true);
            if (editCommands != null)
            {
                MappingSchemaMenuUtil.SetupElementIONodeCommandItems(elementIONode, inputSchema, model, parent, editCommands);
            }

            // Depth-first: a node exists before its children are added under it, since they are
            // attached to elementIONode.
            foreach (SchemaElementModel childModel in model.Elements)
            {
                AddElementNode(childModel, elementIONode);
            }
            // The lambdas capture this element's node, so elements and attributes added to the
            // model later land under the same node.
            model.Elements.ChildModelAdded += (s, e) => AddElementNode(e.Target, elementIONode);
            model.Elements.ChildModelRemoved += (s, e) => RemoveElementNode(e.Target, elementIONode);

            // Attribute nodes are added after child element nodes, but sorted insertion decides
            // their final positions.
            foreach (SchemaAttributeModel attributeModel in model.Attributes)
            {
                AddAttributeNode(attributeModel, elementIONode);
            }
            model.Attributes.ChildModelAdded += (s, e) => AddAttributeNode(e.Target, elementIONode);
            model.Attributes.ChildModelRemoved += (s, e) => RemoveAttributeNode(e.Target, elementIONode);
        }

        private void RemoveElementNode(SchemaElementModel model, MappingTreeNodeViewModel parent)
        {
            // Only element-node children are searched, matching the first whose Model == the
            // removed model; if none matches, nothing happens.
            var childNode = parent.Children.OfType<HtmlBuilderElementNodeViewModel>().FirstOrDefault(n => n.Model == model);
            if (childNode != null)
            {
                // Removal goes through DisposeChild so the child node is disposed, not just
                // detached.
                parent.DisposeChild(childNode);
            }
        }

        private void AddAttributeNode(SchemaAttributeModel model, HtmlBuilderElementNodeViewModel parent)
        {
            // Attribute nodes are also inserted sorted.
            var childNode = HtmlBuilderAttributeNodeViewModel.CreateHtmlBuilderAttributeNode(parent, model, inputSchema, -1, true);
            if (editCommands != null)
            {
                MappingSchemaMenuUtil.SetupAttributeIONodeCommandItems(childNode, inputSchema, model, parent, editCommands);
            }
        }

        private void RemoveAttributeNode(SchemaAttributeModel model, MappingTreeNodeViewModel parent)
        {
            // Only attribute-node children are searched, so an element node is never removed by
            // this method.
            var childNode = parent.Children.OfType<HtmlBuilderAttributeNodeViewModel>().FirstOrDefault(n => n.Model == model);
            if (childNode != null)
            {
                parent.DisposeChild(childNode);
            }
        }

        private void OnInputSchemaNameChanged(object sender, ValueChangedEventArgs<string> valueChangedEventArgs)
        {
            // Label's getter reads the name directly, so a change notification is all that is
            // needed.
            NotifyPropertyChanged("Label");
        }

        private void OnInputSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            // A replaced root first loses the old subtree, then gains the new one, within one
            // event.
            if (e.OldValue != null)
            {
                RemoveElementNode(e.OldValue, this);
            }

            if (e.NewValue == null)
            {
                // The add-root command is enabled only while the schema has no root element.
                addRootElementCommand.IsEnabled = true;
            }
            else
            {
                // The new subtree is built from the schema's current RootElement, and the command
                // is then disabled so a second root cannot be requested.
                AddElementNode(inputSchema.RootElement, this);
                addRootElementCommand.IsEnabled = false;
            }
        }
        #endregion
    }
}
