/*
 * Builds and maintains the input side of a variable-processing component's mapping editor from the
 * mapping document's input schemas. InitTrees runs the base setup and then InitInputSchema, which
 * creates the input document root and adds a node for each XML output of every input component.
 * InitInputSchema also subscribes to the document's schema events, and OnDispose unsubscribes
 * them. Schemas whose component is a ScriptOriginComponent are grouped under a shared "start"
 * node, and all others hang directly off the input root. Editable schemas also get load and
 * add-root commands, and they rebuild their subtree when the root element changes.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Views {
    public class VariableMappingEditorViewModel : DataMappingEditorViewModel {
        /// <summary>
        /// This is the shared parent for ScriptOriginComponent schemas. It stays null until the
        /// first such schema is added and is reset to null when its last child is removed, so the
        /// next add creates it again.
        /// </summary>
        private MappingTreeNodeViewModel startNode;
        private readonly IComponentConfiguratorService componentConfiguratorService;

        public VariableMappingEditorViewModel(DesignerContext designerContext, VariableProcessingComponentModel vpCompoenentModel) :
            base(designerContext, vpCompoenentModel) {
            // In this class the service is used only to fetch the ScriptOriginComponent icon for
            // the start node.
            this.componentConfiguratorService = this.DesignerContext.GetService<IComponentConfiguratorService>();
        }

        /// <summary>
        /// Always true for this editor, whatever the component's content.
        /// </summary>
        public override bool SupportsCustomLogic {
            get {
                return true;
            }
        }

        /// <summary>
        /// The base setup runs first, and the four initializers then add their nodes in this fixed
        /// order.
        /// </summary>
        protected override void InitTrees() {
            base.InitTrees();
            this.InitInputSchema();
            this.InitComponentVariable();
            this.InitInputScriptVariable();
            this.InitOutputScriptVariable();
        }

        public void InitInputSchema() {
            // The null check makes a repeated call reuse the existing input document root instead
            // of creating a second one.
            if (this.inputDataRoot == null) {
                this.inputDataRoot = this.InputTree.RootNode.CreateChildNode(MapperStrings.InputSchemaInputDocument, -1);
                this.inputDataRoot.IsExpanded = true;
            }
            // The schemas already present are added first, and the document's add and remove
            // events are subscribed afterwards, so later changes reach OnInputSchemaAdded and
            // OnInputSchemaRemoved.
            foreach (ComponentModel component in ((VariableMappingDocumentModel)this.MappingDocumentModel).InputComponents) {
                ComponentModel componentRef = component;
                // 현재 처리중인 Component 모델이 값을 출력하는 스키마에 대해 Input Schema로 추가한다.
                foreach (IOValueConstraint output in ArrayUtil.Filter(componentRef.OutputValueConstraints, c => c.IOType == IoType.Xml)) {
                    // Only constraints with IoType.Xml pass the filter, and a key for which the
                    // document has no schema is skipped by the overload below.
                    AddInputSchema(componentRef, output.Key);
                }
            }
            ((VariableMappingDocumentModel)this.MappingDocumentModel).InputSchemaAdded += this.OnInputSchemaAdded;
            ((VariableMappingDocumentModel)this.MappingDocumentModel).InputSchemaRemoved += this.OnInputSchemaRemoved;
        }

        /// <summary>
        /// The cast assumes the event carries an InputSchemaModel, and any other schema type throws
        /// InvalidCastException.
        /// </summary>
        private void OnInputSchemaRemoved(object sender, SchemaUpdatedEventArgs e) {
            this.RemoveInputSchema((InputSchemaModel)e.Schema);
        }

        private void OnInputSchemaAdded(object sender, SchemaUpdatedEventArgs e) {
            this.AddInputSchema((InputSchemaModel)e.Schema);
        }

        /// <summary>
        /// This detaches the two handlers attached in InitInputSchema, so the document's events
        /// stop reaching this disposed view model.
        /// </summary>
        protected override void OnDispose() {
            base.OnDispose();
            ((VariableMappingDocumentModel)this.MappingDocumentModel).InputSchemaAdded -= this.OnInputSchemaAdded;
            ((VariableMappingDocumentModel)this.MappingDocumentModel).InputSchemaRemoved -= this.OnInputSchemaRemoved;
        }

        /// <summary>
        /// Looks the schema up by component ID and key name, and returns without adding anything
        /// when the document has none.
        /// </summary>
        private void AddInputSchema(ComponentModel component, string keyName) {
            InputSchemaModel newSchema = ((VariableMappingDocumentModel)this.MappingDocumentModel).GetInputSchema(component.ID, keyName);
            if (newSchema == null) {
                return;
            }
            this.AddInputSchema(newSchema);
        }
        public void AddInputSchema(InputSchemaModel inputSchema) {
            var schemaNode = default(InputSchemaNodeViewModel);
            // Routing is decided by the exact component name string. A match goes under the start
            // node, and any other name goes directly under the input root.
            if(inputSchema.InputComponent.ComponentName == "ScriptOriginComponent") {
                if (this.startNode == null) {
                    // The start node is created lazily at position 0 with the
                    // ScriptOriginComponent icon, so it exists only after the first script-origin
                    // schema arrives.
                    this.startNode = this.inputDataRoot.CreateChildNode("start", 0);
                    this.startNode.ImageUri = componentConfiguratorService.GetComponentConfig("ScriptOriginComponent").IconUri.OriginalString;
                }
                schemaNode = InputSchemaNodeViewModel.CreateInputSchemaNode(this.startNode, inputSchema, -1);

            }
            else {
                schemaNode = InputSchemaNodeViewModel.CreateInputSchemaNode(this.inputDataRoot, inputSchema, -1);
            }
            this.BindMappingTreeItem(schemaNode);
            // Only editable schemas get the load and add-root commands and the handler that
            // rebuilds on root-element changes, so read-only schemas are built once below.
            if (inputSchema.CanEditSchema) {
                schemaNode.LoadSchemaCommand = new SimpleCommand {
                    ExecuteAction = param => 
                        MapperContext.MapperUiService.LoadSchema(inputSchema.InputComponent.Script, inputSchema.InputComponent.Name, inputSchema)
                };
                schemaNode.AddRootElementCommand = new SimpleCommand {
                    ExecuteAction = param => {
                        inputSchema.CreateRootElement();
                    }
                };
                inputSchema.RootElementUpdated += (s, e) => {
                    // The rebuild is marshalled to the main thread because the tree nodes are view
                    // state. It clears the node, recreates the subtree only when a root element
                    // exists, and binds the node again.
                    ThreadUtil.InvokeInMainThread(() => {
                        schemaNode.Clear();
                        if(inputSchema.RootElement != null) {
                            this.CreateElementIONode(this.InputTree, inputSchema, schemaNode, inputSchema.RootElement, -1, false);
                            schemaNode.IsExpanded = true;
                        }
                        this.BindMappingTreeItem(schemaNode);
                    });
                };

            }
            // This builds the initial subtree. When no root element exists yet, the schema node
            // stays empty, and for editable schemas it is filled later by the RootElementUpdated
            // handler.
            if(inputSchema.RootElement != null) {
                this.CreateElementIONode(this.InputTree, inputSchema, schemaNode, inputSchema.RootElement, -1, false);
            }
        }
        private void RemoveInputSchema(ComponentModel component, string keyName) {
            // Mirrors the add overload: the schema is resolved by component ID and key, and
            // nothing happens when it is absent.
            InputSchemaModel inputSchema = ((VariableMappingDocumentModel)this.MappingDocumentModel).GetInputSchema(component.ID, keyName);
            if (inputSchema == null) {
                return;
            }
            this.RemoveInputSchema(inputSchema);
        }
        public void RemoveInputSchema(InputSchemaModel inputSchema) {
            if(inputSchema.InputComponent.ComponentName == "ScriptOriginComponent") {
                if(this.startNode != null) {
                    // Every child of the start node is cast to InputSchemaNodeViewModel, and a
                    // match needs both the same component and the same KeyName.
                    this.startNode.Where(o => {
                        var schemaNode = ((InputSchemaNodeViewModel)o);
                        return schemaNode.ComponentModel == inputSchema.InputComponent && schemaNode.KeyName == inputSchema.KeyName;
                    }).ToList().ForEach(node => {
                        this.startNode.DisposeChild(node);
                    });
                    // When the last script-origin schema is removed, the start node itself is
                    // disposed and cleared, and AddInputSchema will recreate it on demand.
                    if(this.startNode.Children.Count == 0) {
                        this.inputDataRoot.DisposeChild(this.startNode);
                        this.startNode = null;
                    }
                }
                // Script-origin schemas live only under the start node, so the root-level search
                // below is skipped for them.
                return;
            }
            // Only InputSchemaNodeViewModel children are examined, which skips the start node.
            // Every child that matches on component and key name is disposed, not just the first
            // one.
            foreach (MappingTreeNodeViewModel item in ArrayUtil.Filter(this.inputDataRoot.Children, n => n is InputSchemaNodeViewModel)) {
                var schemaNode = (InputSchemaNodeViewModel)item;
                if (schemaNode.ComponentModel == inputSchema.InputComponent && schemaNode.KeyName == inputSchema.KeyName) {
                    this.inputDataRoot.DisposeChild(schemaNode);
                }
            }
        }
    }
}
