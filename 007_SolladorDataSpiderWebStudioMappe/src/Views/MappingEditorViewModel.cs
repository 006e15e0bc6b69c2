/*
 * Runs a mapping editor: it holds one canvas view model per layer of a mapping document, input and
 * output schema trees whose IO nodes are bound into every layer canvas, and the layer and
 * custom-logic menus. The constructor builds the trees, the layer canvases and the menu lists.
 * Initialize must run afterwards to fill the trees, bind their nodes into each layer and populate
 * the canvases with icons and links. Adding or removing a layer updates both the document's Layers
 * and the canvas collection, and raises LayerAdded or LayerRemoved. Custom-logic menu items follow
 * definition and group events, and refreshMenusAction pushes those changes to the menu provider
 * once SetupCommands has run. The editor disposes itself when the project enters Loading or when
 * its script model reports it is no longer loading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class MappingEditorViewModel : DesignerBaseViewModel, IEditorViewModel
    {
        private readonly IContextService contextService;
        /// <summary>
        /// The canvas that CanvasViewModel returns and that layer remove and rename act on. It
        /// starts as the first layer and changes when EditTarget is set to a canvas. After a
        /// removal it becomes the first remaining canvas.
        /// </summary>
        protected MappingCanvasViewModel currentLayerCanvasViewModel;
        /// <summary>
        /// Changed only through AddLayerCanvasViewModel and RemoveLayerCanvasViewModel, so every
        /// change raises LayerAdded or LayerRemoved.
        /// </summary>
        private readonly ObservableCollection<MappingCanvasViewModel> layerCanvasViewModels = new ObservableCollection<MappingCanvasViewModel>();
        private readonly ToolPaletteItemLoader loader;
        private readonly MappingDocumentModel mappingDocumentModel;
        private readonly MappingTreeViewModel inputTree;
        private readonly MappingTreeViewModel outputTree;
        private readonly List<MenuItemContainerViewModel> extensionMenus = new List<MenuItemContainerViewModel>();
        private readonly List<CommandMenuItemViewModel> additionalToolMenuItems = new List<CommandMenuItemViewModel>();
        /// <summary>
        /// Sub-items of these containers are found by their Label, so each label has to track the
        /// current definition or group name. Otherwise the lookups in GetEdit...CommandItem throw.
        /// </summary>
        private readonly MenuItemContainerViewModel editCustomLogicDefinitionCommandItems = new MenuItemContainerViewModel(MapperStrings.CustomLogicEditCustomLogic);
        private readonly MenuItemContainerViewModel editCustomLogicGroupCommandItems = new MenuItemContainerViewModel(MapperStrings.CustomLogicEditGroup);
        private IMapperPartViewModel editTarget;
        /// <summary>
        /// A no-op until SetupCommands replaces it. Menu changes made before a provider is attached
        /// still update the item lists but trigger no refresh.
        /// </summary>
        private Action refreshMenusAction = () => { };

        public MappingEditorViewModel(DesignerContext designerContext, MappingDocumentModel mappingDocumentModel) : base(designerContext)
        {
            this.mappingDocumentModel = mappingDocumentModel;

            contextService = DesignerContext.GetService<IContextService>();
            contextService.LockStateChanged += OnLockStateChanged;

            var clipboardService = designerContext.GetService<IClipboardService>();
            // The same wrapper instance is passed to both the input tree and the output tree.
            var mappingClipboard = new DelegateClipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel>(clipboardService.GetMappingTreeClipboard());
            inputTree = new MappingTreeViewModel(designerContext, mappingDocumentModel.CreateSchemaNodeModelFactory(MappingIOModel.InputOutput.Input), mappingClipboard);
            outputTree = new MappingTreeViewModel(designerContext, mappingDocumentModel.CreateSchemaNodeModelFactory(MappingIOModel.InputOutput.Output), mappingClipboard);

            // Script is null when the document has no Mapping, and the loader receives that value
            // as is.
            loader = new ToolPaletteItemLoader(mappingDocumentModel.MapperContext.Services, Script);

            Assert.IsFalse(mappingDocumentModel.Layers.ChildCount == 0, "Layer count is 0");
            foreach (LayerModel model in mappingDocumentModel.Layers)
            {
                var layerViewModel = new MappingCanvasViewModel(DesignerContext, this, mappingDocumentModel, model);
                AddLayerCanvasViewModel(layerViewModel);
            }
            currentLayerCanvasViewModel = layerCanvasViewModels[0];

            // Script returns null when the document has no Mapping. In that case no loading-status
            // handler is attached.
            if (Script != null)
            {
                Script.ScriptModel.LoadingStatusChanged += OnScriptContainerLoadingStatusChanged;
            }

            Project.StatusChanged += OnProjectStatusChanged;
            extensionMenus.Clear();
            // The lists are passed by reference so overrides can fill them.
            // SetupExtensionMenuCommands later copies them into arrays.
            SetupExtensionMenus(extensionMenus);

            additionalToolMenuItems.Clear();
            SetupAdditionalToolMenuItems(additionalToolMenuItems);

            // This is set after all layers exist because the setter pushes the clipboard into
            // every existing canvas. Layers added later are given it explicitly in AddNewLayer.
            Clipboard = clipboardService.GetMappingEditorClipboard();
        }

        public event EventHandler<SelectionChangeEventArgs> PropertyInspectorContentChanged = delegate { };
        public event EventHandler<ValueChangedEventArgs<string>> TitleChanged = delegate { };

        /// <summary>
        /// Must be called after construction. InitTrees, which subclasses override, runs first so
        /// that the binding below walks populated trees. With one layer, this class builds the
        /// icons and links itself. With several layers, each canvas loads its own content through
        /// InitDocument.
        /// </summary>
        public virtual void Initialize()
        {
            InitTrees();

            if (layerCanvasViewModels.Count == 1)
            {
                var layerViewModel = layerCanvasViewModels[0];
                BindMappingTreeItem(inputTree.RootNode, layerViewModel);
                BindMappingTreeItem(outputTree.RootNode, layerViewModel);
                InitDocumentForSingleLayer(layerViewModel);
            }
            else
            {
                foreach (var layerViewModel in layerCanvasViewModels)
                {
                    BindMappingTreeItem(inputTree.RootNode, layerViewModel);
                    BindMappingTreeItem(outputTree.RootNode, layerViewModel);

                    layerViewModel.InitDocument();
                }
            }
        }

        /// <summary>
        /// Adds one icon for every logic model before any link is built, because the link endpoints
        /// are looked up among those icons. The casts to LogicIconViewModel hold because only logic
        /// icons were added to the canvas here. For each link, the source is the icon whose
        /// InputSource matches, or else the input element node with that InputSource. The target is
        /// resolved the same way through OutputTarget.
        /// </summary>
        private void InitDocumentForSingleLayer(MappingCanvasViewModel layerViewModel)
        {
            foreach (LogicModel logicModel in mappingDocumentModel.Logics)
            {
                var icon = new LogicIconViewModel(DesignerContext, logicModel, layerViewModel);
                layerViewModel.AddIcon(icon);
            }

            foreach (LinkModel linkModel in mappingDocumentModel.Links)
            {
                IMapperItemViewModel source;

                // Local copy captured by the lookup lambdas below.
                var currentLinkModel = linkModel;
                source = (IMapperItemViewModel)layerViewModel.Icons.Find(icon => ((LogicIconViewModel)icon).InputSource == currentLinkModel.InputSource);
                if (source == null)
                {
                    source = layerViewModel.InputElementNodes.Find(node => node.InputSource == currentLinkModel.InputSource);
                }

                IMapperItemViewModel target;
                target = (IMapperItemViewModel)layerViewModel.Icons.Find(icon => ((LogicIconViewModel) icon).OutputTarget == currentLinkModel.OutputTarget);
                if (target == null)
                {
                    target = layerViewModel.OutputElementNodes.Find(node => node.OutputTarget == currentLinkModel.OutputTarget);
                }

                var mappingLink = new MappingLinkViewModel(linkModel, source, target);
                layerViewModel.AddLink(mappingLink);
            }
        }

        /// <summary>
        /// The layer menu is always built. The custom-logic menu is added only when
        /// SupportsCustomLogic is true, and it is false in this class.
        /// </summary>
        protected virtual void SetupExtensionMenus(List<MenuItemContainerViewModel> extensionMenus)
        {
            // レイヤーメニュー
            var removeCommand = new SimpleCommand
            {
                ExecuteAction = (param) => RemoveCurrentLayer(),
                IsEnabled = CanDeleteLayer
            };
            // The constructor calls this after all layers were added, so the initial IsEnabled
            // reflects the starting count. These handlers recompute it afterwards. Example: with 2
            // layers it is enabled, and after one is removed the count is 1 and it is disabled.
            // The document's Layers change before either event fires, so CanDeleteLayer sees the
            // new count.
            LayerAdded += (s, e) => removeCommand.IsEnabled = CanDeleteLayer;
            LayerRemoved += (s, e) => removeCommand.IsEnabled = CanDeleteLayer;

            var layerCommandItems = new MenuItemContainerViewModel(MapperStrings.LayerMenu);
            layerCommandItems.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.LayerAddLayer, _ => AddNewLayer()));
            layerCommandItems.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.LayerRemoveLayer, removeCommand));
            layerCommandItems.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.LayerChangeLayerName, _ => RenameCurrentLayer()));
            extensionMenus.Add(layerCommandItems);

            if (!SupportsCustomLogic)
                return;

            // カスタムロジックメニュー
            var definitions = (CustomLogicDefinitions) Project.CustomLogicDefinitions;
            // Existing definitions and groups get their items first, and the subscriptions below
            // cover later changes. During construction refreshMenusAction is still a no-op.
            foreach (var definition in definitions)
            {
                AddEditCustomLogicDefinitionCommandItem(definition);
            }

            foreach (var group in definitions.Groups)
            {
                AddEditCustomLogicGroupCommandItem(group.Name);
            }

            definitions.ChildModelAdded += OnCustomLogicDefinitionAdded;
            definitions.ChildModelRemoved += OnCustomLogicDefinitionRemoved;

            definitions.GroupAdded += OnCustomLogicGroupAdded;
            definitions.GroupRemoved += OnCustomLogicGroupRemoved;
            definitions.GroupNameChanged += OnCustomLogicGroupNameChanged;

            var customLogicMenu = new MenuItemContainerViewModel(MapperStrings.CustomLogicMenu);
            customLogicMenu.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.CustomLogicAddCustomLogic, _ => CreateCustomLogicDefinition()));
            // The containers themselves go into the menu, so items added to or removed from them
            // later show up without rebuilding this menu.
            customLogicMenu.AddSubMenuItem(editCustomLogicDefinitionCommandItems);
            customLogicMenu.AddSubMenuItem(new CommandMenuItemViewModel(MapperStrings.CustomLogicAddGroup, _ => AddCustomLogicGroup()));
            customLogicMenu.AddSubMenuItem(editCustomLogicGroupCommandItems);
            extensionMenus.Add(customLogicMenu);
        }

        /// <summary>
        /// Hook for subclasses to add tool menu items. It does nothing in this class.
        /// </summary>
        protected virtual void SetupAdditionalToolMenuItems(List<CommandMenuItemViewModel> additionalToolMenuItems)
        {
        }

        /// <summary>
        /// Hook for subclasses to fill the input and output trees before Initialize binds them.
        /// </summary>
        protected virtual void InitTrees()
        {
        }

        /// <summary>
        /// Makes Dispose return early on repeat calls. It is set only at the very end.
        /// </summary>
        private bool disposed;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "ディスポース後もう一度ディスポースされることはありえない。")]
        public void Dispose()
        {
            if (disposed)
                return;

            // OnDispose runs first, so subclass cleanup happens while the canvases and
            // subscriptions are still in place.
            OnDispose();
            contextService.LockStateChanged -= OnLockStateChanged;
            if (layerCanvasViewModels != null)
            {
                // Iterates over a snapshot, so the loop does not depend on layerCanvasViewModels
                // staying unchanged while canvases are disposed.
                foreach (var viewModel in new List<MappingCanvasViewModel>(layerCanvasViewModels).ToArray())
                {
                    viewModel.Dispose();
                }
            }

            var definitions = (CustomLogicDefinitions) Project.CustomLogicDefinitions;
            definitions.ChildModelAdded -= OnCustomLogicDefinitionAdded;
            definitions.ChildModelRemoved -= OnCustomLogicDefinitionRemoved;
            definitions.GroupAdded -= OnCustomLogicGroupAdded;
            definitions.GroupRemoved -= OnCustomLogicGroupRemoved;
            // Removes the per-definition rename handlers that
            // AddEditCustomLogicDefinitionCommandItem attached.
            foreach (var customLogicDefinition in definitions)
            {
                customLogicDefinition.FieldValueChanged -= OnCustomLogicDefinitionFieldValueChanged;
            }

            // Disposed is raised before the flag is set, so its handlers still see the editor as
            // not disposed.
            Disposed(this, EventArgs.Empty);

            GC.SuppressFinalize(this);
            disposed = true;
        }

        protected virtual void OnDispose()
        {
        }

        public MapperContext MapperContext
        {
            get { return MappingDocumentModel.MapperContext; }
        }

        public ObservableCollection<MappingCanvasViewModel> LayerCanvasViewModels
        {
            get { return layerCanvasViewModels; }
        }

        public virtual DataModel RelatedModel
        {
            get { return mappingDocumentModel; }
        }

        public MappingDocumentModel MappingDocumentModel
        {
            get { return mappingDocumentModel; }
        }

        public ProjectModel Project
        {
            get { return mappingDocumentModel.Project; }
        }

        /// <summary>
        /// Null when the document has no Mapping. Otherwise the script comes from the mapping's
        /// variable processing component, which must be a ComponentModel or the cast throws
        /// InvalidCastException.
        /// </summary>
        public ScriptContent Script
        {
            get
            {
                if (mappingDocumentModel.Mapping == null)
                    return null;

                return ((ComponentModel)mappingDocumentModel.Mapping.VariableProcessingComponent).Script;
            }
        }

        public MappingTreeViewModel InputTree
        {
            get { return inputTree; }
        }

        public MappingTreeViewModel OutputTree
        {
            get { return outputTree; }
        }

        public ICommand OpenCustomLogicCommand { get; set; }

        public EditorCanvasViewModel CanvasViewModel
        {
            get { return currentLayerCanvasViewModel; }
        }

        /// <summary>
        /// A value equal to the current one is ignored. Setting a canvas also makes it the current
        /// layer. Any new target then sets up its own commands.
        /// </summary>
        public IMapperPartViewModel EditTarget
        {
            get { return editTarget; }
            set
            {
                if (editTarget == value)
                    return;

                editTarget = value;

                if (editTarget is MappingCanvasViewModel)
                {
                    currentLayerCanvasViewModel = (MappingCanvasViewModel)editTarget;
                }
                editTarget.SetupCommands();
            }
        }

        public virtual CustomLogicDefinitions CustomLogicDefinitions
        {
            get { return (CustomLogicDefinitions)MappingDocumentModel.Mapping.Script.ScriptModel.Project.CustomLogicDefinitions; }
        }

        public virtual string Title
        {
            get { return ""; }
        }

        public virtual string IconUri
        {
            get { return ""; }
        }

        public EditorType EditorType
        {
            get { return EditorType.Mapper; }
        }

        /// <summary>
        /// Backing field. The setter also copies the value into every canvas that exists at the
        /// time of assignment.
        /// </summary>
        private IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> clipboard;
        public IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> Clipboard
        {
            get { return clipboard; }
            private set
            {
                foreach (var viewModel in layerCanvasViewModels)
                {
                    viewModel.Clipboard = value;
                }
                clipboard = value;
            }
        }

        public virtual bool SupportsCustomLogic
        {
            get { return false; }
        }

        /// <summary>
        /// Counts the document's layers, not the canvases, so the last remaining layer can never be
        /// deleted through the menu command.
        /// </summary>
        public bool CanDeleteLayer
        {
            get { return mappingDocumentModel.Layers.ChildCount >= 2; }
        }

        public bool IsLocked
        {
            get { return contextService.IsLocked; }
        }

        #region IMenuProvider

        /// <summary>
        /// Sets up the current canvas's commands. It also replaces refreshMenusAction so later menu
        /// changes refresh this provider's common and extension menus through
        /// ThreadUtil.InvokeInMainThread. Only the provider from the most recent call is refreshed.
        /// </summary>
        public void SetupCommands(IMenuProvider provider)
        {
            currentLayerCanvasViewModel.SetupCommands();

            refreshMenusAction = () =>
            {
                ThreadUtil.InvokeInMainThread(() =>
                {
                    provider.RefreshCommonMenus();
                    provider.RefreshExtensionMenus();
                });
            };
        }

        /// <summary>
        /// The lists are copied into arrays, so items added to them later are not seen. The
        /// custom-logic submenu containers are shared objects, though, so changes to their items
        /// still reach the provider.
        /// </summary>
        public void SetupExtensionMenuCommands(IMenuProvider provider)
        {
            provider.ExtensionMenus = extensionMenus.ToArray();
            provider.AdditionalToolMenuItems = additionalToolMenuItems.ToArray();
        }

        #endregion IMenuProvider

        #region マッピング

        /// <summary>
        /// Binds a node subtree into every current layer, for tree nodes that appear after
        /// Initialize.
        /// </summary>
        protected void BindMappingTreeItem(MappingTreeNodeViewModel nodeViewModel)
        {
            foreach (var layerViewModel in layerCanvasViewModels)
            {
                BindMappingTreeItem(nodeViewModel, layerViewModel);
            }
        }

        /// <summary>
        /// Depth-first walk. Only IONodeViewModel nodes are bound, but the children of every node
        /// are visited, so IO nodes under plain nodes are still reached.
        /// </summary>
        protected void BindMappingTreeItem(MappingTreeNodeViewModel nodeViewModel, MappingCanvasViewModel layerViewModel)
        {
            var ioNodeViewModel = nodeViewModel as IONodeViewModel;
            if (ioNodeViewModel != null)
            {
                layerViewModel.BindIONode(ioNodeViewModel);
            }
            foreach (var childNode in nodeViewModel)
            {
                BindMappingTreeItem(childNode, layerViewModel);
            }
        }

        protected void UnbindMappingTreeItem(MappingTreeNodeViewModel nodeViewModel)
        {
            foreach (var layerViewModel in layerCanvasViewModels)
            {
                UnbindMappingTreeItem(nodeViewModel, layerViewModel);
            }
        }

        /// <summary>
        /// Mirror of BindMappingTreeItem: it unbinds every IO node in the subtree from the given
        /// layer.
        /// </summary>
        protected void UnbindMappingTreeItem(MappingTreeNodeViewModel nodeViewModel, MappingCanvasViewModel layerViewModel)
        {
            var ioNodeViewModel = nodeViewModel as IONodeViewModel;
            if (ioNodeViewModel != null)
            {
                layerViewModel.UnbindIONode(ioNodeViewModel);
            }

            foreach (var childNode in nodeViewModel)
            {
                UnbindMappingTreeItem(childNode, layerViewModel);
            }
        }

        #endregion マッピング

        #region ToolPaletteItem

        /// <summary>
        /// Asks the loader for palette categories filtered to the mapper editor and to this
        /// document's mapping type. The result is delivered through the loaded callback.
        /// </summary>
        public virtual void LoadToolPaletteItemCategories(Action<List<Designer.Views.ToolPalette.PaletteItemCategoryViewModel>> loaded)
        {
            loader.LoadCategories(new[] { new Param("targetEditor", "mapper"), new Param("type", MappingTypeUtil.Expression(MappingDocumentModel.MappingType)) }
                                  , loaded);
        }
        #endregion ToolPaletteItem

        #region レイヤー関連

        /// <summary>
        /// Proposes the first free default name. With default name D: if D is free it is used. If D
        /// and D(1) exist, the loop tries D(1), then D(2), and proposes D(2). Names are compared
        /// with ==, which is ordinal and case-sensitive.
        /// </summary>
        public void AddNewLayer()
        {
            var defaultText = MapperStrings.LayerDefaultName;
            var index = 1;
            while (mappingDocumentModel.Layers.Children.Find(layer => layer.Name == defaultText) != null)
            {
                defaultText = string.Format("{0}({1})", MapperStrings.LayerDefaultName, index++);
            }

            StudioUiService.ShowTextInputDialog(MapperStrings.LayerAddLayer, MapperStrings.LayerNameRequiredMessage, defaultText, (result, text) =>
            {
                if (result == TextInputDialogResult.OK)
                {
                    // The document layer is added first, then its canvas gets the shared clipboard
                    // and is added, which raises LayerAdded. Finally the existing tree IO nodes
                    // are bound into it. The new layer does not become the current one.
                    var newLayer = new LayerModel(mappingDocumentModel) {Name = text};
                    mappingDocumentModel.Layers.Add(newLayer);

                    var layerViewModel = new MappingCanvasViewModel(DesignerContext, this, mappingDocumentModel, newLayer);
                    layerViewModel.Clipboard = Clipboard;
                    AddLayerCanvasViewModel(layerViewModel);

                    BindMappingTreeItem(InputTree.RootNode, layerViewModel);
                    BindMappingTreeItem(OutputTree.RootNode, layerViewModel);
                }
            }, delegate(TextValidateInfo args)
            {
                // Both checks run in turn. When both apply, the duplicate-name message overwrites
                // the empty-name message.
                if (string.IsNullOrWhiteSpace(args.Text))
                {
                    args.ErrorOccured = true;
                    args.ErrorMessage = MapperStrings.LayerNameRequiredErrorMessage;
                }
                if (mappingDocumentModel.Layers.Children.Any(layer => layer.Name == args.Text))
                {
                    args.ErrorOccured = true;
                    args.ErrorMessage = MapperStrings.LayerNameDuplicatedError;
                }
            });
        }

        public void RemoveCurrentLayer()
        {
            StudioUiService.ShowConfirmDialog(MapperStrings.LayerRemoveLayer, MapperStrings.LayerDeleteLayerConfirmMessage, result =>
            {
                if (result.Option == ConfirmDialogOption.Yes)
                {
                    var model = currentLayerCanvasViewModel;
                    // The current layer is cleared before the model is removed, so nothing keeps
                    // pointing at the removed layer. Afterwards the first remaining layer becomes
                    // the current one.
                    currentLayerCanvasViewModel = null;
                    // The layer leaves the document before RemoveLayerCanvasViewModel raises
                    // LayerRemoved, so handlers that read CanDeleteLayer see the reduced count.
                    mappingDocumentModel.Layers.Remove(model.Layer);
                    RemoveLayerCanvasViewModel(model);
                    currentLayerCanvasViewModel = layerCanvasViewModels.FirstOrDefault();
                }
            });
        }

        public void RenameCurrentLayer()
        {
            // The dialog starts with the current name. Submitting the same name returns without
            // assigning it.
            StudioUiService.ShowTextInputDialog(MapperStrings.LayerChangeLayerName, MapperStrings.LayerNameRequiredMessage, currentLayerCanvasViewModel.LayerName, (result, text) =>
            {
                if (result == TextInputDialogResult.OK)
                {
                    if (currentLayerCanvasViewModel.LayerName == text)
                        return;

                    currentLayerCanvasViewModel.LayerName = text;
                }
            }, delegate(TextValidateInfo args)
            {
                if (string.IsNullOrWhiteSpace(args.Text))
                {
                    args.ErrorOccured = true;
                    args.ErrorMessage = MapperStrings.LayerNameRequiredErrorMessage;
                }
                // The current layer is excluded from the duplicate check, so keeping its own name
                // passes validation.
                if (mappingDocumentModel.Layers.Children.Any(layer => currentLayerCanvasViewModel.Layer != layer && layer.Name == args.Text))
                {
                    args.ErrorOccured = true;
                    args.ErrorMessage = MapperStrings.LayerNameDuplicatedError;
                }
            });
        }

        #endregion レイヤー関連

        #region カスタムロジック関連

        /// <summary>
        /// Opens the configuration dialog for a new definition, with the common input panel's
        /// children hidden. DefinitionId is read when Finished fires, not when the dialog opens,
        /// and the definition with that ID is then opened.
        /// </summary>
        public void CreateCustomLogicDefinition()
        {
            var viewModel = new CustomLogicConfigViewModel(CustomLogicDefinitions
            , CustomLogicStrings.ConfiguratorDisplayName, CustomLogicStrings.ConfiguratorAddDescription, "", true);
            var dialog = new PropertyConfigDialog(viewModel);
            foreach (UIElement child in dialog.ContentPanel.CommonInputPanel.Children)
            {
                child.Visibility = Visibility.Collapsed;
            }
            dialog.Finished += (s, e) => OpenCustomLogicDefinition(viewModel.DefinitionId);

            DialogUtil.ShowModalDialog(MainContentPanel, dialog);
        }

        /// <summary>
        /// Same dialog setup as creation, but for an existing definition's ID. Nothing is opened
        /// afterwards.
        /// </summary>
        public void EditCustomLogicDefinition(CustomLogicDefinition definition)
        {
            var viewModel = new CustomLogicConfigViewModel(CustomLogicDefinitions
            , CustomLogicStrings.ConfiguratorDisplayName, CustomLogicStrings.ConfiguratorEditDescription, definition.ID, true);
            var dialog = new PropertyConfigDialog(viewModel);
            foreach (UIElement child in dialog.ContentPanel.CommonInputPanel.Children)
            {
                child.Visibility = Visibility.Collapsed;
            }

            DialogUtil.ShowModalDialog(MainContentPanel, dialog);
        }

        /// <summary>
        /// Looks the definition up by ID in the project's definitions. If no definition is found,
        /// an error is shown to the user and nothing is activated. Otherwise the definition is
        /// activated through the selection service.
        /// </summary>
        public void OpenCustomLogicDefinition(string definitionId)
        {
            var definitions = (CustomLogicDefinitions) Project.CustomLogicDefinitions;

            var definition = definitions.GetDefinitionByID(definitionId);
            if (definition == null)
            {
                UserNotification.Error(CustomLogicStrings.DefinitionNotFouneError);
                return;
            }

            var selectionService = DesignerContext.GetService<ISelectionService>();
            selectionService.Activate(definition);
        }

        public void AddCustomLogicGroup()
        {
            var viewModel = new CustomLogicGroupConfigViewModel(CustomLogicDefinitions, "");
            var dialog = new PropertyConfigDialog(viewModel);
            DialogUtil.ShowModalDialog(MainContentPanel, dialog);
        }

        /// <summary>
        /// The group is identified by name. Rename handling keeps the menu item's CommandParameter
        /// equal to that name.
        /// </summary>
        public void EditCustomLogicGroup(string groupName)
        {
            var viewModel = new CustomLogicGroupConfigViewModel(CustomLogicDefinitions, groupName);
            var dialog = new PropertyConfigDialog(viewModel);
            DialogUtil.ShowModalDialog(MainContentPanel, dialog);
        }

        void OnCustomLogicDefinitionAdded(object sender, ContainerModelEventArgs<CustomLogicDefinition> e)
        {
            AddEditCustomLogicDefinitionCommandItem(e.Target);
        }

        void OnCustomLogicDefinitionRemoved(object sender, ContainerModelEventArgs<CustomLogicDefinition> e)
        {
            RemoveEditCustomLogicDefinitionCommandItem(e.Target);
        }

        void OnCustomLogicGroupAdded(object sender, ListFieldValueChangedEventArgs e)
        {
            AddEditCustomLogicGroupCommandItem((string) e.NewValue);
        }

        void OnCustomLogicGroupRemoved(object sender, ListFieldValueChangedEventArgs e)
        {
            RemoveEditCustomLogicGroupCommandItem((string) e.NewValue);
        }

        /// <summary>
        /// Finds the menu item by the old label and throws if it is missing. The label and
        /// CommandParameter are both updated, because the group edit command reads its group name
        /// from the parameter.
        /// </summary>
        void OnCustomLogicGroupNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            var item = GetEditCustomLogicGroupCommandItem(e.OldValue);
            item.Label = e.NewValue;
            item.CommandParameter = e.NewValue;

            refreshMenusAction();
        }

        /// <summary>
        /// Only the "name" field matters here. Example: renaming A to B relabels the item that says
        /// A as B. A later removal, which looks up definition.Name, then finds it. The command
        /// needs no change because its lambda holds the definition object.
        /// </summary>
        void OnCustomLogicDefinitionFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (args.Name == "name")
            {
                var item = GetEditCustomLogicDefinitionCommandItem((string)args.OldValue);
                item.Label = (string)args.NewValue;

                refreshMenusAction();
            }
        }

        /// <summary>
        /// Only forwards a change notification. IsLocked itself always reads the context service.
        /// </summary>
        private void OnLockStateChanged(object sender, ValueChangedEventArgs<bool> valueChangedEventArgs)
        {
            NotifyPropertyChanged("IsLocked");
        }

        #region メニュー操作系
        /// <summary>
        /// Returns the first item with that label, so when two definitions share a name the first
        /// matching item is returned. Throws InvalidOperationException when no item matches.
        /// </summary>
        private CommandMenuItemViewModel GetEditCustomLogicDefinitionCommandItem(string name)
        {
            var item = editCustomLogicDefinitionCommandItems.SubMenuItems.OfType<CommandMenuItemViewModel>()
                .FirstOrDefault(item2 => item2.Label == name);
            if (item == null)
            {
                throw new InvalidOperationException("EditCustomLogicDefinitionCommand not find. name = " + name);
            }
            return item;
        }

        private CommandMenuItemViewModel GetEditCustomLogicGroupCommandItem(string name)
        {
            var item = editCustomLogicGroupCommandItems.SubMenuItems.OfType<CommandMenuItemViewModel>()
                .FirstOrDefault(item2 => item2.Label == name);
            if (item == null)
            {
                throw new InvalidOperationException("EditCustomLogicGroupCommand not find. name = " + name);
            }
            return item;
        }

        /// <summary>
        /// The command captures the definition object. The FieldValueChanged subscription keeps the
        /// label in step with later renames.
        /// </summary>
        private void AddEditCustomLogicDefinitionCommandItem(CustomLogicDefinition definition)
        {
            editCustomLogicDefinitionCommandItems.AddSubMenuItem(new CommandMenuItemViewModel(definition.Name
                , _ => EditCustomLogicDefinition(definition)));
            definition.FieldValueChanged += OnCustomLogicDefinitionFieldValueChanged;

            refreshMenusAction();
        }

        /// <summary>
        /// Finds the item by the definition's current name, so it throws if the label fell out of
        /// step.
        /// </summary>
        private void RemoveEditCustomLogicDefinitionCommandItem(CustomLogicDefinition definition)
        {
            editCustomLogicDefinitionCommandItems.RemoveSubMenuItem(GetEditCustomLogicDefinitionCommandItem(definition.Name));

            refreshMenusAction();
        }

        /// <summary>
        /// The group name is stored as CommandParameter, and the command reads that parameter
        /// instead of capturing groupName. A rename therefore only needs to update the parameter.
        /// </summary>
        private void AddEditCustomLogicGroupCommandItem(string groupName)
        {
            editCustomLogicGroupCommandItems.AddSubMenuItem(new CommandMenuItemViewModel(groupName
                , (param) => EditCustomLogicGroup((string) param), groupName));

            refreshMenusAction();
        }

        private void RemoveEditCustomLogicGroupCommandItem(string groupName)
        {
            editCustomLogicGroupCommandItems.RemoveSubMenuItem(GetEditCustomLogicGroupCommandItem(groupName));

            refreshMenusAction();
        }
        #endregion メニュー操作系
        #endregion カスタムロジック関連

        #region event

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<LayerEventArgs> LayerAdded = delegate { };
        public event EventHandler<LayerEventArgs> LayerRemoved = delegate { };
        public event EventHandler Disposed = delegate { };


        /// <summary>
        /// The canvas is added before LayerAdded fires, so handlers see it in
        /// LayerCanvasViewModels.
        /// </summary>
        private void AddLayerCanvasViewModel(MappingCanvasViewModel mappingCanvasViewModel)
        {
            layerCanvasViewModels.Add(mappingCanvasViewModel);
            LayerAdded(this, new LayerEventArgs(mappingCanvasViewModel));
        }

        private void RemoveLayerCanvasViewModel(MappingCanvasViewModel mappingCanvasViewModel)
        {
            layerCanvasViewModels.Remove(mappingCanvasViewModel);
            LayerRemoved(this, new LayerEventArgs(mappingCanvasViewModel));
        }

        #endregion event

        /// <summary>
        /// The editor disposes itself when the project enters the Loading status.
        /// </summary>
        private void OnProjectStatusChanged(object sender, ProjectStatusChangeEventArgs e)
        {
            if (e.Status == ProjectStatus.Loading)
            {
                Dispose();
            }
        }

        /// <summary>
        /// The editor disposes itself whenever its script model reports that it is not loading.
        /// </summary>
        private void OnScriptContainerLoadingStatusChanged(object sender, EventArgs e)
        {
            if (!Script.ScriptModel.IsLoading)
            {
                Dispose();
            }
        }
    }
}
