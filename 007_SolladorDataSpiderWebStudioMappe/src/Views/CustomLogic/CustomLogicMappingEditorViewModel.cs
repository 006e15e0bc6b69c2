/*
 * Runs the mapping editor for one custom logic definition. Its input handlers appear as child
 * nodes of one input tree node with add, edit and delete menu commands, and the output handler
 * sits under the output tree root. Changes to the handler collection reach the tree through
 * ChildModelAdded and ChildModelRemoved subscriptions, which add or drop nodes, bind or unbind
 * them and tell the script service which handler was added or at which index one was removed. The
 * definition's grid size is kept in step with the layer canvases in both directions, and OnDispose
 * undoes the subscriptions made in the constructor and in InitTrees. Two dialog view models create
 * or edit a handler's name and comment, and a factory builds the editor and closes it when its
 * definition is removed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Editor;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Designer.Views;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
    public class CustomLogicMappingEditorViewModel : MappingEditorViewModel
    {
        public const string InputHandlerIconUri = "/WebStudio.Mapper;component/Images/input_handler.png";
        public const string OutputHandlerIconUri = "/WebStudio.Mapper;component/Images/output_handler.png";
        private readonly CustomLogicDefinition definition;
        private readonly CustomLogicDefinitions definitions;

        public CustomLogicMappingEditorViewModel(
            DesignerContext designerContext,
            CustomLogicDefinitions definitions,
            CustomLogicDefinition definition
        )
            : base(designerContext, definition.Mapping)
        {
            this.definitions = definitions;
            this.definition = definition;

            // Layers that exist at construction are wired here and later ones in OnLayerAdded, so
            // each canvas starts at the definition's grid size and reports grid commands back to
            // it.
            foreach (MappingCanvasViewModel mappingCanvasViewModel in LayerCanvasViewModels)
            {
                InitGridCanvasViewModel(mappingCanvasViewModel);
            }

            // Grid size changes on the definition are pushed to every layer canvas through this
            // subscription.
            definition.Fields["gridSize"].FieldValueChanged += OnDefinitionGridSizeChanged;
            LayerAdded += OnLayerAdded;
            LayerRemoved += OnLayerRemoved;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Detaches the handler collection events attached in InitTrees along with the
            // constructor's subscriptions, so the definition and its collections stop holding
            // delegates that point back to this disposed editor.
            definition.Mapping.InputHandlers.ChildModelAdded -= OnInputHandlerAdded;
            definition.Mapping.InputHandlers.ChildModelRemoved -= OnInputHandlerRemoved;
            definition.Fields["gridSize"].FieldValueChanged -= OnDefinitionGridSizeChanged;
            LayerAdded -= OnLayerAdded;
            LayerRemoved -= OnLayerRemoved;
        }

        /// <summary>
        /// Parent of one InputHandlerNodeViewModel per input handler; assigned in InitTrees and
        /// used by the collection change handlers to add and find nodes.
        /// </summary>
        private MappingTreeNodeViewModel inputHandlersNode;

        protected override void InitTrees()
        {
            base.InitTrees();

            inputHandlersNode = InputTree.RootNode.CreateChildNode(CustomLogicStrings.InputHandlerLabel);
            // The add command only opens a modal dialog backed by CreateNewHandlerViewModel and
            // adds no tree node itself.
            inputHandlersNode.CommandItems.Add(new CommandMenuItemViewModel(CustomLogicStrings.InputHandlerContextMenuAddHandler,
                                                                            (param) =>
                                                                            {
                                                                                var configViewModel = new CreateNewHandlerViewModel(definition);
                                                                                var window = new PropertyConfigDialog(configViewModel);
                                                                                Sollador.DataSpider.WebStudio.Views.Controls.DialogUtil.ShowModalDialog(window);
                                                                            }));

            // Handlers already present get nodes before the collection events are subscribed, so
            // each appears once; handlers added later get nodes in OnInputHandlerAdded.
            foreach (CustomLogicHandlerModel handler in definition.Mapping.InputHandlers)
            {
                AddHandlerNode(handler, inputHandlersNode);
            }
            definition.Mapping.InputHandlers.ChildModelAdded += OnInputHandlerAdded;
            definition.Mapping.InputHandlers.ChildModelRemoved += OnInputHandlerRemoved;

            // The single output handler is placed directly under the output tree root, with no
            // grouping node and no menu commands added here.
            OutputHandlerNodeViewModel.CreateputHandlerNode(OutputTree.RootNode, definition.Mapping.OutputHandler);
        }

        private void OnInputHandlerAdded(object sender, ContainerModelEventArgs<CustomLogicHandlerModel> e)
        {
            // The new node is bound with BindMappingTreeItem, then the script service is told the
            // definition gained an input handler; the call's return value is not used.
            InputHandlerNodeViewModel inputHandlerNodeVm = AddHandlerNode(e.Target, inputHandlersNode);
            BindMappingTreeItem(inputHandlerNodeVm);
            IScriptService scriptService = DesignerContext.GetService<IScriptService>();
            scriptService.AddCustomLogicDefinitionInputHandlerAsync(
                definition.Project,
                definition.ID,
                null
            );
        }

        private void OnInputHandlerRemoved(object sender, ContainerModelEventArgs<CustomLogicHandlerModel> e)
        {
            // First throws InvalidOperationException if no node has the removed handler as its
            // Model.
            InputHandlerNodeViewModel inputHandlerNodeVm = inputHandlersNode.Children.OfType<InputHandlerNodeViewModel>()
                .First(node => node.Model == e.Target);
            // Read before the node is unbound and removed, so the index sent to the script service
            // is the position the removed handler's node held.
            int deletedHandlerIndex = inputHandlerNodeVm.Index;
            // Unbinding before removal mirrors the bind done when the node was added.
            UnbindMappingTreeItem(inputHandlerNodeVm);
            inputHandlersNode.Children.Remove(inputHandlerNodeVm);
            IScriptService scriptService = DesignerContext.GetService<IScriptService>();
            scriptService.RemoveCustomLogicDefinitionInputHandlerAsync(
                definition.Project,
                definition.ID,
                deletedHandlerIndex,
                null
            );
        }

        public CustomLogicDefinition Definition { get { return definition; } }

        public override CustomLogicDefinitions CustomLogicDefinitions
        {
            get { return definitions; }
        }

        public override DataModel RelatedModel
        {
            get { return definition; }
        }

        public override string Title
        {
            get { return definition.Name; }
        }

        public override string IconUri
        {
            // OriginalString gives the icon URI's text exactly as the Uri was constructed.
            get { return CustomLogicConfigurator.CustomLogicIconImageUri.OriginalString; }
        }

        private void OnLayerAdded(object sender, LayerEventArgs layerEventArgs)
        {
            InitGridCanvasViewModel(layerEventArgs.Layer);
        }

        private void OnLayerRemoved(object sender, LayerEventArgs layerEventArgs)
        {
            // Only the grid command subscription is removed; the canvas keeps its last
            // GridInterval.
            DisposeGridCanvasViewModel(layerEventArgs.Layer);
        }

        private void OnDefinitionGridSizeChanged(IField field, FieldValueChangedEventArgs args)
        {
            // The cast expects the field to hold a boxed int and throws InvalidCastException
            // otherwise. Example: a new value of 20 sets GridInterval to 20 on every current layer
            // canvas.
            var newValue = (int)args.NewValue;
            foreach (MappingCanvasViewModel mappingCanvasViewModel in LayerCanvasViewModels)
            {
                mappingCanvasViewModel.GridCanvasViewModel.GridInterval = newValue;
            }
        }

        private void OnMappingCanvasViewModelGridCommandExecuted(object sender, EventArgs<int> eventArgs)
        {
            // Grid commands from any layer canvas write the chosen interval into the definition,
            // which holds the one grid size shared by all layers.
            definition.GridSize = eventArgs.Arg;
        }

        private void InitGridCanvasViewModel(MappingCanvasViewModel mappingCanvasViewModel)
        {
            // Clearing before subscribing keeps a canvas that is initialized again from ending up
            // with this handler attached twice.
            mappingCanvasViewModel.ClearGridCommandExecutedEventHandlers();
            mappingCanvasViewModel.GridCommandExecuted += OnMappingCanvasViewModelGridCommandExecuted;
            mappingCanvasViewModel.GridCanvasViewModel.GridInterval =
                definition.GridSize;
        }

        private void DisposeGridCanvasViewModel(MappingCanvasViewModel mappingCanvasViewModel)
        {
            // Paired with the subscription in InitGridCanvasViewModel.
            mappingCanvasViewModel.GridCommandExecuted -= OnMappingCanvasViewModelGridCommandExecuted;
        }

        private InputHandlerNodeViewModel AddHandlerNode(
            CustomLogicHandlerModel handler,
            MappingTreeNodeViewModel inputHandlers)
        {
            // Each command below closes over the handler passed in, so it acts on that handler
            // even after others are added or removed.
            InputHandlerNodeViewModel result = InputHandlerNodeViewModel.CreateInputHandlerNode(inputHandlers, handler);
            result.CommandItems.Add(new CommandMenuItemViewModel(CustomLogicStrings.InputHandlerContextMenuEditHandler,
                                                                 (param) =>
                                                                 {
                                                                     var configViewModel = new EditHandlerViewModel(definition, handler);
                                                                     var window = new PropertyConfigDialog(configViewModel);
                                                                     Sollador.DataSpider.WebStudio.Views.Controls.DialogUtil.ShowModalDialog(window);
                                                                 }));
            result.CommandItems.Add(new MenuSeparatorViewModel());
            result.CommandItems.Add(new CommandMenuItemViewModel(CustomLogicStrings.InputHandlerContextMenuDeleteHandler,
                                                                 (param) =>
                                                                 {
                                                                     // The handler leaves the mapping first, and its
                                                                     // output links are then removed from the mapping's
                                                                     // link collection one at a time.
                                                                     definition.Mapping.RemoveInputHandler(handler);
                                                                     if (handler.OutputLinkCount > 0)
                                                                     {
                                                                         foreach (LinkModel link in handler.OutputLinks)
                                                                         {
                                                                             definition.Mapping.Links.Remove(link);
                                                                         }
                                                                     }
                                                                 }));
            return result;
        }
    }

    /// <summary>
    /// Dialog model for a new input handler that proposes a default name, offers one multi-line
    /// comment field, and on Apply adds a handler built from the entered name and comment.
    /// </summary>
    public class CreateNewHandlerViewModel : TemplatePropertyConfigViewModel
    {
        private readonly SimpleProperty comment = new SimpleProperty("comment", "");
        private CustomLogicDefinition definition;
        private NamingManager namingManager;

        public CreateNewHandlerViewModel(CustomLogicDefinition definition)
        {
            this.definition = definition;
            // The naming manager is given the existing handlers, with an underscore as index start
            // and an empty index end; NewName derives the proposed name from the default handler
            // name.
            namingManager = new NamingManager(definition.Mapping.InputHandlers.Children) { IndexStartStr = "_", IndexEndStr = "" };
            base.Name = namingManager.NewName(CustomLogicStrings.ConfiguratorHandlerDefaultName);

            ConfigElementGroup group = new SimpleConfigElementGroup(
                "default",
                CustomLogicStrings.InputHandlerConfiguratorRequiredSettingsTabLabel,
                new[] { new ConfigElementField(FieldConstraintUtil.CreateMultipleLineFillin("comment", "default", CustomLogicStrings.InputHandlerConfiguratorCommentLabel), comment) }
            );
            Groups.Add(group);
            // Returning null marks the name valid. Names compare with ordinal, case-sensitive
            // equality: with Handler_1 present, Handler_1 is rejected as duplicated but handler_1
            // passes.
            AddNameValidator(name =>
                             {
                                 if (string.IsNullOrEmpty(name))
                                 {
                                     return new System.ComponentModel.DataAnnotations.ValidationResult(CustomLogicStrings.ConfiguratorNameRequiredError);
                                 }

                                 if (definition.Mapping.InputHandlers.Children.FirstOrDefault(h => h.Name == name) != null)
                                 {
                                     return new System.ComponentModel.DataAnnotations.ValidationResult(CustomLogicStrings.ConfiguratorNameDuplicatedError);
                                 }

                                 return null;
                             });
        }

        public override string Header
        {
            get { return ""; }
        }

        public override string DisplayName
        {
            get { return CustomLogicStrings.InputHandlerConfiguratorAddDisplayName; }
        }

        public override string Description
        {
            get { return CustomLogicStrings.InputHandlerConfiguratorAddDescription; }
        }

        /// <summary>
        /// Only the comment is exposed as a property; the name goes through the base class's Name
        /// and its validators.
        /// </summary>
        public override Property[] GetProperties()
        {
            return new Property[] { comment };
        }

        public override void Apply(Action callback = null)
        {
            // Apply only adds the handler model to the mapping, with Input direction, and runs the
            // optional callback afterwards.
            definition.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = Name, Comment = comment.Value });
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Dialog model for an existing input handler, prefilled with its name and comment; Apply
    /// writes both back onto the same handler object instead of creating a new one.
    /// </summary>
    public class EditHandlerViewModel : TemplatePropertyConfigViewModel
    {
        private readonly SimpleProperty comment = new SimpleProperty("comment", "");
        private CustomLogicHandlerModel handler;
        private NamingManager namingManager;

        public EditHandlerViewModel(CustomLogicDefinition definition, CustomLogicHandlerModel handler)
        {
            this.handler = handler;

            namingManager = new NamingManager(definition.Mapping.InputHandlers.Children) { IndexStartStr = "_", IndexEndStr = "" };
            base.Name = handler.Name;
            comment.Value = handler.Comment;

            ConfigElementGroup group = new SimpleConfigElementGroup(
                "default",
                CustomLogicStrings.InputHandlerConfiguratorRequiredSettingsTabLabel,
                new[] { new ConfigElementField(FieldConstraintUtil.CreateMultipleLineFillin("comment", "default", CustomLogicStrings.InputHandlerConfiguratorCommentLabel), comment) }
            );
            Groups.Add(group);
            // Renaming to the name of any other handler in the list fails as duplicated.
            AddNameValidator(name =>
                             {
                                 if (string.IsNullOrEmpty(name))
                                 {
                                     return new System.ComponentModel.DataAnnotations.ValidationResult(CustomLogicStrings.ConfiguratorNameRequiredError);
                                 }

                                 // The handler being edited is also in this list, so it is
                                 // skipped and keeping its current name is allowed.
                                 if (definition.Mapping.InputHandlers.Children.FirstOrDefault(h => h != handler && h.Name == name) != null)
                                 {
                                     return new System.ComponentModel.DataAnnotations.ValidationResult(CustomLogicStrings.ConfiguratorNameDuplicatedError);
                                 }

                                 return null;
                             });
        }

        public override string Header
        {
            get { return ""; }
        }

        public override string DisplayName
        {
            get { return CustomLogicStrings.InputHandlerConfiguratorEditDisplayName; }
        }

        public override string Description
        {
            get { return CustomLogicStrings.InputHandlerConfiguratorEditDescription; }
        }

        public override Property[] GetProperties()
        {
            return new Property[] { comment };
        }

        public override void Apply(Action callback = null)
        {
            // No handler is added or removed here, so the tree keeps the same node for this
            // handler.
            handler.Name = Name;
            handler.Comment = comment.Value;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public class CustomLogicMappingEditorViewModelFactory : IEditorViewModelFactory
    {
        public IEditorViewModel CreateEditorViewModel(DesignerContext designerContext, IEditorViewModelContainer container, object param)
        {
            // The casts throw InvalidCastException if param is not a CustomLogicDefinition or its
            // project's collection is not CustomLogicDefinitions.
            var definition = (CustomLogicDefinition)param;
            var definitions = (CustomLogicDefinitions)definition.Project.CustomLogicDefinitions;
            var viewModel = new CustomLogicMappingEditorViewModel(designerContext, definitions, definition);
            // The editor is initialized before the removal listener is attached.
            viewModel.Initialize();
            // Declared as null first so the delegate assigned below can refer to itself when it
            // unsubscribes.
            ContainerModelHandler<CustomLogicDefinition> onDefinitionsChildModelRemoved = null;
            onDefinitionsChildModelRemoved = delegate(object s, ContainerModelEventArgs<CustomLogicDefinition> e)
            {
                // Matching is by ID rather than by reference, so any removed definition carrying
                // this ID closes the editor.
                if (e.Target.ID == definition.ID)
                {
                    // The container removal runs through ThreadUtil.InvokeInMainThread, so the
                    // editor is removed on the main thread whichever thread raised the event; the
                    // listener then detaches itself.
                    ThreadUtil.InvokeInMainThread(() => container.RemoveEditorViewModel(viewModel));
                    definitions.ChildModelRemoved -= onDefinitionsChildModelRemoved;
                }
            };
            // Disposal also detaches the listener, so an editor closed another way no longer
            // reacts to definition removals.
            viewModel.Disposed += (s, e) => definitions.ChildModelRemoved -= onDefinitionsChildModelRemoved;
            definitions.ChildModelRemoved += onDefinitionsChildModelRemoved;
            return viewModel;
        }
    }
}
