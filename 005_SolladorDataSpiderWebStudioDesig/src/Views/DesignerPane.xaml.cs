/*
 * Hosts the designer workbench. Once loaded, it builds the explorer, property inspector, tool
 * palette, history, execution log, debug info and error-detail log panes from the
 * DesignerViewModel and hands them to a DockManager that lays them out in XamDockManagerGrid.
 * Dependency properties carry view-model state into the view: each editor view model becomes a
 * CloseableDockTabItem holding an editor from its model's IEditorFactory adapter, palette
 * categories refill the tool palette, and menu view models become CommandMenuItems. Dock pane
 * activation flows back out through ActiveDesignerPart, and closing a tab removes its view model
 * from ViewModel.Editors. Dispose undoes what OnLoaded set up, so it expects OnLoaded to have run
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Debug;
using Sollador.DataSpider.WebStudio.Designer.Views.ExecLog;
using Sollador.DataSpider.WebStudio.Designer.Views.History;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector;
using Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Layouts;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Designer.Views {
    public partial class DesignerPane : UserControl, IDisposable {
        /// <summary>
        /// Each new value is passed to OnEditorsPropetyChanged, which opens a tab for every item
        /// and follows later additions and removals if the collection raises change notifications.
        /// </summary>
        public static readonly DependencyProperty EditorsProperty = DependencyProperty.Register("Editors", typeof(IEnumerable), typeof(DesignerPane), new PropertyMetadata((d, e) => ((DesignerPane)d).OnEditorsPropetyChanged((IEnumerable)e.NewValue)));
        /// <summary>
        /// Editorのリストを取得/設定します
        /// </summary>
        public IEnumerable Editors {
            get { return (IEnumerable)GetValue(EditorsProperty); }
            set { SetValue(EditorsProperty, value); }
        }

        /// <summary>
        /// Set both by outside bindings and by OnXamDockManagerActivePaneChanged. The change
        /// callback runs only when the value actually changes, and it acts only when the new part
        /// is an editor view model.
        /// </summary>
        public static readonly DependencyProperty ActiveDesignerPartProperty = DependencyProperty.Register("ActiveDesignerPart", typeof(IDesignerPartViewModel), typeof(DesignerPane), new PropertyMetadata((d, e) => ((DesignerPane)d).OnActiveDesignerPartPropertyChanged((IDesignerPartViewModel)e.NewValue)));
        public IDesignerPartViewModel ActiveDesignerPart {
            get { return (IDesignerPartViewModel)GetValue(ActiveDesignerPartProperty); }
            set { SetValue(ActiveDesignerPartProperty, value); }
        }

        /// <summary>
        /// Bindings must use the registered name "PaletteItemCategories"; the callback clears the
        /// palette and rebuilds its categories from the new value.
        /// </summary>
        public static readonly DependencyProperty PaletteItemCategorisProperty = DependencyProperty.Register("PaletteItemCategories", typeof(IEnumerable), typeof(DesignerPane), new PropertyMetadata((d, e) => ((DesignerPane)d).OnPaletteItemCategoriesChanged((IEnumerable)e.NewValue)));

        /// <summary>
        /// ToolPaletteのカテゴリリストを取得/設定。
        /// </summary>
        public IEnumerable PaletteItemCategories {
            get { return (IEnumerable)GetValue(PaletteItemCategorisProperty); }
            set { SetValue(PaletteItemCategorisProperty, value); }
        }

        /// <summary>
        /// Both old and new values reach the callback, so menus built for the previous collection
        /// can be found and removed before the new ones are inserted.
        /// </summary>
        public static readonly DependencyProperty ExtensionMenusProperty = DependencyProperty.Register(
            "ExtensionMenus",
            typeof(IEnumerable<MenuItemContainerViewModel>),
            typeof(DesignerPane),
            new PropertyMetadata((d, e) => ((DesignerPane)d).OnExtensionMenusPropertyChanged((IEnumerable<MenuItemContainerViewModel>)e.OldValue, (IEnumerable<MenuItemContainerViewModel>)e.NewValue))
        );

        /// <summary>
        /// 拡張メニューを取得/設定。
        /// </summary>
        public IEnumerable<MenuItemContainerViewModel> ExtensionMenus {
            get { return (IEnumerable<MenuItemContainerViewModel>)GetValue(ExtensionMenusProperty); }
            set { SetValue(ExtensionMenusProperty, value); }
        }

        /// <summary>
        /// Old and new values are both passed so the items added for the previous collection can be
        /// removed from ToolMenu first.
        /// </summary>
        public static readonly DependencyProperty AdditionalToolMenuItemsProperty = DependencyProperty.Register(
            "AdditionalToolMenuItems",
            typeof(IEnumerable<CommandMenuItemViewModel>),
            typeof(DesignerPane),
            new PropertyMetadata((d, e) => ((DesignerPane)d).OnAdditionalToolMenuItemsPropertyChanged((IEnumerable<CommandMenuItemViewModel>)e.OldValue, (IEnumerable<CommandMenuItemViewModel>)e.NewValue))
        );
        /// <summary>
        /// ツールメニューに追加するメニューを取得/設定。
        /// </summary>
        public IEnumerable<CommandMenuItemViewModel> AdditionalToolMenuItems {
            get { return (IEnumerable<CommandMenuItemViewModel>)GetValue(AdditionalToolMenuItemsProperty); }
            set { SetValue(AdditionalToolMenuItemsProperty, value); }
        }

        /// <summary>
        /// The pane fields stay null until OnLoaded runs, and every handler that uses them relies
        /// on that having happened.
        /// </summary>
        private ExplorerTreeView explorerTree;
        private PropertyInspectorPane propertyInspector;
        private ToolPalette.ToolPalette toolPalette;
        private HistoryTreeView historyTreeView;
        private ExecutionLog executionLog;
        private DebugInfo debugInfo;
        /// <summary>
        /// Same control type and resource template as executionLog, but a separate instance bound
        /// to ErrorDetailLogViewModel.
        /// </summary>
        private ExecutionLog errorDetailLog;
        /// <summary>
        /// Owns the docking layout of the tool panes and the editor tabs inside XamDockManagerGrid;
        /// every open, close, find and toggle call goes through it.
        /// </summary>
        private DockManager dockManager;

        /// <summary>
        /// Pane construction waits for Loaded because it reads DesignerViewModel from DataContext
        /// and needs the resources loaded by InitializeComponent.
        /// </summary>
        public DesignerPane() {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Reverses the subscriptions from OnLoaded, disposes the panes that implement disposal,
        /// and then disposes the DataContext if it is disposable. It dereferences the fields set in
        /// OnLoaded, so it requires that Loaded has already fired.
        /// </summary>
        public void Dispose() {
            historyTreeView.SelectedNodesCollectionChanged -= OnHistoryViewerSelectedNodesCollectionChanged;

            KeyUp -= OnDesignerPaneKeyUp;
            MouseLeftButtonUp -= OnDesignerPaneMouseLeftButtonUp;
            MouseRightButtonUp -= OnDesignerPaneMouseRightButtonUp;
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;

            dockManager.Dispose();
            toolPalette.Dispose();
            explorerTree.Dispose();
            historyTreeView.Dispose();

            if (DataContext is IDisposable) ((IDisposable)DataContext).Dispose();
            GC.SuppressFinalize(this);
        }

        public DesignerViewModel ViewModel {
            get { return ControlUtil.CastDataContext<DesignerViewModel>(this); }
        }

        /// <summary>
        /// Opens a tab for every editor already in the collection. After that, Add events open tabs
        /// and Remove events close them. Both run through ThreadUtil.InvokeInMainThread, and all
        /// other actions such as Reset, Replace or Move are ignored.
        /// </summary>
        private void OnEditorsPropetyChanged(IEnumerable editors) {
            foreach (IEditorViewModel viewModel in editors) {
                OpenEditor(viewModel);
            }

            if (editors is INotifyCollectionChanged) {
                ((INotifyCollectionChanged)editors).CollectionChanged += (s, e) => ThreadUtil.InvokeInMainThread(() => {
                        switch (e.Action) {
                            case NotifyCollectionChangedAction.Add:
                                foreach (IEditorViewModel editor in e.NewItems) OpenEditor(editor);
                                break;

                            case NotifyCollectionChangedAction.Remove:
                                foreach (IEditorViewModel editor in e.OldItems) CloseEditor(editor);
                                break;
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Parts that are not editors, such as tool panes, are left alone. An editor view model
        /// must already have a tab created by OpenEditor; otherwise an exception is thrown. The tab
        /// is made the active pane first, and then its editor is activated.
        /// </summary>
        private void OnActiveDesignerPartPropertyChanged(IDesignerPartViewModel designerPartViewModel) {
            if (designerPartViewModel is IEditorViewModel) {
                var editorViewModel = (IEditorViewModel)designerPartViewModel;
                CloseableDockTabItem tabItem = FindEditorTabItem(editorViewModel);
                if (tabItem == null) {
                    throw new InvalidOperationException("TabItem for EditorViewModel not found. EditorViewModel=" + editorViewModel);
                }
                tabItem.IsActivePane = true;

                var editor = (IEditor)tabItem.Content;
                editor.Activate();
            }
        }

        /// <summary>
        /// Values assigned before OnLoaded creates the palette do nothing here because toolPalette
        /// is still null. After that, every assignment clears the palette and adds each category in
        /// order.
        /// </summary>
        private void OnPaletteItemCategoriesChanged(IEnumerable paletteItemCategories) {
            if (toolPalette == null) return;
            toolPalette.Clear();
            foreach (PaletteItemCategoryViewModel category in paletteItemCategories)
                toolPalette.AddCategory(category);
        }

        /// <summary>
        /// Old menus are found by reference-comparing each menu item's DataContext, which
        /// CreateMenuItem sets to its view model, and their submenus are closed before removal. New
        /// menus are inserted in order just before HelpMenu. For example, if HelpMenu sits at index
        /// 3, two new menus land at 3 and 4 and HelpMenu moves to 5.
        /// </summary>
        private void OnExtensionMenusPropertyChanged(IEnumerable<MenuItemContainerViewModel> oldValue, IEnumerable<MenuItemContainerViewModel> newValue) {
            if (oldValue != null) {
                foreach (MenuItemContainerViewModel viewModel in oldValue) {
                    XamMenuItem xamMenuItem = MenuBar.Items.OfType<XamMenuItem>().FirstOrDefault(item => item.DataContext == viewModel);
                    xamMenuItem.IsSubmenuOpen = false;
                    MenuBar.Items.Remove(xamMenuItem);
                }
            }

            int insertPosition = MenuBar.Items.IndexOf(HelpMenu);
            foreach (MenuItemContainerViewModel viewModel in newValue) {
                CommandMenuItem xamMenuItem = CreateMenuItem(viewModel);
                MenuBar.Items.Insert(insertPosition++, xamMenuItem);
            }
        }

        /// <summary>
        /// Removal matches items by DataContext in the same way as the extension menus; new items
        /// are appended to the end of ToolMenu rather than inserted at a fixed position.
        /// </summary>
        private void OnAdditionalToolMenuItemsPropertyChanged(IEnumerable<CommandMenuItemViewModel> oldValue, IEnumerable<CommandMenuItemViewModel> newValue) {
            if (oldValue != null) {
                foreach (CommandMenuItemViewModel viewModel in oldValue) {
                    XamMenuItem xamMenuItem = ToolMenu.Items.OfType<XamMenuItem>().FirstOrDefault(item => item.DataContext == viewModel);
                    xamMenuItem.IsSubmenuOpen = false;
                    ToolMenu.Items.Remove(xamMenuItem);
                }
            }

            foreach (CommandMenuItemViewModel viewModel in newValue) {
                ToolMenu.Items.Add(CreateMenuItem(viewModel));
            }
        }

        #region イベントハンドラ
        /// <summary>
        /// Builds every pane and binds it to its sub-view-model. All panes must exist before the
        /// DockManager constructor receives them, and input and view-model subscriptions come
        /// afterwards. The handler then detaches itself, so a later Loaded event does not build a
        /// second set of panes.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            var exploreTreeViewModel = ViewModel.ExplorerTreeViewModel;
            explorerTree = new ExplorerTreeView();
            explorerTree.ItemsSource = exploreTreeViewModel.WorkspaceItems;
            explorerTree.DataContext = exploreTreeViewModel;
            // The two-way binding keeps the tree's selection and the view model's
            // SelectedWorkspaceItem in step in both directions.
            explorerTree.SetBinding(ExplorerTreeView.SelectedItemProperty, new Binding("SelectedWorkspaceItem") { Source = exploreTreeViewModel, Mode = BindingMode.TwoWay });

            // Each LoadContent call creates a new instance from the DataTemplate in Resources.
            propertyInspector = (PropertyInspectorPane)((DataTemplate)Resources["PropertyInspector"]).LoadContent();
            propertyInspector.DesignerContext = ViewModel.DesignerContext;
            propertyInspector.DataContext = ViewModel.PropertyInspectorViewModel;

            historyTreeView = new HistoryTreeView();
            historyTreeView.DataContext = ViewModel.HistoryTreeViewModel;

            executionLog = (ExecutionLog)((DataTemplate)Resources["ExecutionLog"]).LoadContent();
            executionLog.DataContext = ViewModel.ExecutionLogViewModel;

            debugInfo = new DebugInfo();
            debugInfo.DataContext = ViewModel.DebugInfoViewModel;

            toolPalette = new ToolPalette.ToolPalette();
            toolPalette.DataContext = ViewModel.ToolPaletteViewModel;

            // This second LoadContent on the same template produces an instance independent of
            // executionLog.
            errorDetailLog = (ExecutionLog)((DataTemplate)Resources["ExecutionLog"]).LoadContent();
            errorDetailLog.DataContext = ViewModel.ErrorDetailLogViewModel;

            // The DockManager receives the panes in this fixed order, and its ActivePaneChanged
            // event drives ActiveDesignerPart.
            dockManager = new DockManager(XamDockManagerGrid, explorerTree, propertyInspector, toolPalette, historyTreeView, executionLog, debugInfo, errorDetailLog);
            dockManager.ActivePaneChanged += OnXamDockManagerActivePaneChanged;

            historyTreeView.SelectedNodesCollectionChanged += OnHistoryViewerSelectedNodesCollectionChanged;

            KeyUp += OnDesignerPaneKeyUp;
            MouseLeftButtonUp += OnDesignerPaneMouseLeftButtonUp;
            MouseRightButtonUp += OnDesignerPaneMouseRightButtonUp;

            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            Loaded -= OnLoaded;
        }

        /// <summary>
        /// Only the "IsLocked" property is forwarded, and its current value is re-read from the
        /// view model rather than taken from the event.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs) {
            if (propertyChangedEventArgs.PropertyName == "IsLocked")
                dockManager.NotifyIsLockedChanged(ViewModel.IsLocked);
        }

        /// <summary>
        /// Maps the newly active dock pane to its view model. A null pane or a null DataContext
        /// clears ActiveDesignerPart. Content that is not a FrameworkElement, or a DataContext that
        /// is not an IDesignerPartViewModel, throws an exception.
        /// </summary>
        private void OnXamDockManagerActivePaneChanged(object s, ActivePaneChangedEventArgs e) {
            if (e.NewPane == null) {
                ActiveDesignerPart = null;
                return;
            }

            if (!(e.NewPane.Content is FrameworkElement)) {
                throw new InvalidOperationException("NewPane.Content is not a FrameworkElement. type = " + e.NewPane.Content.GetType());
            }

            object designerPartViewModel = ((FrameworkElement)e.NewPane.Content).DataContext;
            if (designerPartViewModel != null && !(designerPartViewModel is IDesignerPartViewModel)) {
                throw new InvalidOperationException("NewPane.Content.DataContext is not a IDesignerPartViewModel. ViewModel = " + designerPartViewModel.GetType() + ", Content = " + e.NewPane.Content);
            }

            ActiveDesignerPart = (IDesignerPartViewModel)designerPartViewModel;
        }

        /// <summary>
        /// Only removes the editor view model from ViewModel.Editors; this handler performs no
        /// disposal or tab removal itself. Tabs whose DataContext is not an editor view model are
        /// left unchanged.
        /// </summary>
        private void OnTabItemClosing(object sender, EventArgs args) {
            if (!(sender is CloseableDockTabItem)) {
                throw new InvalidOperationException("sender is not CloseableDockTabItem. type=" + sender.GetType());
            }

            var tabItem = (CloseableDockTabItem)sender;
            if (tabItem.DataContext is IEditorViewModel) {
                ViewModel.Editors.Remove((IEditorViewModel)tabItem.DataContext);
            }
        }

        /// <summary>
        /// Each key release, and each left or right mouse button release below, calls
        /// ViewModel.KeepAlive.
        /// </summary>
        private void OnDesignerPaneKeyUp(object sender, KeyEventArgs keyEventArgs) {
            ViewModel.KeepAlive();
        }

        private void OnDesignerPaneMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            ViewModel.KeepAlive();
        }

        private void OnDesignerPaneMouseRightButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            ViewModel.KeepAlive();
        }
        #endregion

        #region 閲覧イベントハンドラ
        /// <summary>
        /// When the icon removed from an editor canvas is the component currently shown in the
        /// inspector, the inspector is cleared and that configuration view model is disposed.
        /// </summary>
        private void OnEditorIconRemoved(object sender, IconRemoveEventArgs e) {
            var propertyInspectorViewModel = propertyInspector.DataContext as PropertyInspectorViewModel;
            if (propertyInspectorViewModel != null && propertyInspectorViewModel.PropertyConfigViewModel is ComponentPropertyConfigViewModel) {
                var configViewModel = (ComponentPropertyConfigViewModel)propertyInspectorViewModel.PropertyConfigViewModel;
                if (configViewModel.Component == e.Target) {
                    propertyInspector.Clear();
                    configViewModel.Dispose();
                }
            }
        }

        /// <summary>
        /// Only the first selected node is used, and an empty selection leaves the logs unchanged.
        /// Both logs are cleared, then each message is appended to the execution log. Any failure
        /// info is added both as a FailureInfoLog entry and to the error detail log. Finally the
        /// node's variable snapshot goes to the debug info service.
        /// </summary>
        private void OnHistoryViewerSelectedNodesCollectionChanged(object s, NodeSelectionEventArgs e) {
            if (e.CurrentSelectedNodes.Count > 0) {
                var executionLogService = ViewModel.DesignerContext.GetService<IExecutionLogService>();
                var errorDetailLogService = ViewModel.DesignerContext.GetService<IErrorDetailLogService>();
                var debugInfoService = ViewModel.DesignerContext.GetService<IDebugInfoService>();

                executionLogService.Clear();
                errorDetailLogService.Clear();
                var selectedItem = (HistoryTreeNode)e.CurrentSelectedNodes[0].Data;
                LogMessage[] logMessages = historyTreeView.ViewModel.GetSelectionLogMessages(selectedItem);
                foreach (LogMessage logMessage in logMessages) {
                    executionLogService.AppendLog(new MessageLog(logMessage.Color, logMessage.Message));
                    if (logMessage.FailureInfo != null) {
                        executionLogService.AppendLog(new FailureInfoLog(logMessage.FailureInfo));
                        errorDetailLogService.AppendFailureInfo(logMessage.FailureInfo);
                    }
                }

                VariableSnapshot variableSnapshot = selectedItem.GetVariableSnapshot();
                debugInfoService.SetVariableSnapshot(variableSnapshot);
            }
        }

        /// <summary>
        /// Each toggle handler simply delegates to the matching DockManager method.
        /// </summary>
        private void OnToggleToolPaletteClick(object s, EventArgs e) { dockManager.ToggleToolPalette(); }
        private void OnToggleExplorerClick(object s, EventArgs e) { dockManager.ToggleExplorer(); }
        private void OnToggleInspectorClick(object s, EventArgs e) { dockManager.ToggleInspector(); }
        private void OnToggleExecHistoryClick(object s, EventArgs e) { dockManager.ToggleExecHistory(); }
        private void OnToggleExecLogClick(object sender, EventArgs e) { dockManager.ToggleExecLogClick(); }
        private void OnToggleDebugInfoClick(object s, EventArgs e) { dockManager.ToggleDebugInfo(); }
        private void OnToggleErrorDetailLogClick(object s, EventArgs e) { dockManager.ToggleErrorDetailLog(); }
        /// <summary>
        /// Resets the dock layout and then restores the editors. It records the open models and the
        /// active one before resetting. For example, with editors A, B and C open and B active, the
        /// models are activated in the order A, B, C, B, so B ends up active again. With no editors
        /// open, only the layout is reset.
        /// </summary>
        private void OnInitializeLayoutClick(object s, EventArgs e) {
            var openedModels = ViewModel.Editors.Select(editorViewModel => editorViewModel.RelatedModel).ToList();

            if (openedModels.Count > 0) {
                DataModel activeModel = null;
                if (ViewModel.ActiveEditor != null) {
                    activeModel = ViewModel.ActiveEditor.RelatedModel;
                }

                /// すべてのEditorが削除された後にEditorを追加するので、一度削除して再追加する。
                EventHandler[] handler = new EventHandler[1];
                // The handler is stored in a one-element array so the lambda can refer to itself
                // and unsubscribe after its first run; later layout initializations therefore do
                // not reactivate these models.
                handler[0] = (sender, args) => {
                                             ISelectionService service = ViewModel.DesignerContext.GetService<ISelectionService>();
                                             foreach (DataModel model in openedModels)
                                                 service.Activate(model);

                                             if (activeModel != null) {
                                                 service.Activate(activeModel);
                                             }

                                             dockManager.XamDockManagerInitialized -= handler[0];
                };
                dockManager.XamDockManagerInitialized += handler[0];
            }

            // Called whether or not editors were open; any restoration waits for the
            // XamDockManagerInitialized event registered above.
            dockManager.InitializeLayout();
        }

        private void OnMaximizeCurrentViewOrEditorClick(object s, EventArgs e) {
            dockManager.MaximizeActivePane();
        }
        #endregion

        /// <summary>
        /// The model must provide an IEditorFactory adapter; otherwise an exception is thrown. The
        /// editor and its tab, created from the "EditorTab" template, both use the view model as
        /// DataContext. The IconRemoved subscription is made only when the editor has a canvas, and
        /// Closing is hooked after the tab is opened.
        /// </summary>
        private void OpenEditor(IEditorViewModel editorViewModel) {
            if (!editorViewModel.RelatedModel.HasAdapter<IEditorFactory>()) {
                throw new InvalidOperationException("IEditorFactory not found. model=" + editorViewModel.RelatedModel);
            }
            IEditorFactory editorFactory = editorViewModel.RelatedModel.GetAdapter<IEditorFactory>();
            var editor = editorFactory.CreateEditor();
            editor.DataContext = editorViewModel;
            var tabItem = (CloseableDockTabItem)((DataTemplate)Resources["EditorTab"]).LoadContent();
            tabItem.DataContext = editorViewModel;
            tabItem.Content = editor;
            if (editor.Canvas != null) {
                editor.Canvas.IconRemoved += OnEditorIconRemoved;
            }
            dockManager.OpenTabItem(tabItem);
            tabItem.Closing += OnTabItemClosing;
        }

        /// <summary>
        /// Returns silently when no tab exists, so removing the same view model twice is harmless.
        /// For script editors, the inspector is refreshed with null if it shows a component of that
        /// script. Unsubscribing IconRemoved mirrors the subscription made in OpenEditor.
        /// </summary>
        private void CloseEditor(IEditorViewModel editorViewModel) {
            CloseableDockTabItem tabItem = FindEditorTabItem(editorViewModel);
            if (tabItem == null) return;

            var editor = (IEditor)tabItem.Content;
            if (editor.Canvas != null) {
                editor.Canvas.IconRemoved -= OnEditorIconRemoved;
            }

            IEditorViewModel removingViewModel = editor.ViewModel;
            if (removingViewModel != null && removingViewModel.EditorType == EditorType.Script) {
                var propertyInspectorViewModel = propertyInspector.DataContext as PropertyInspectorViewModel;
                var configViewModel = propertyInspectorViewModel != null ? propertyInspectorViewModel.PropertyConfigViewModel as ComponentPropertyConfigViewModel : null;
                if (configViewModel != null && configViewModel.Script == removingViewModel.Script) {
                    propertyInspector.Refresh(null);
                }
            }
            CloseTabItem(tabItem);
        }

        /// <summary>
        /// 指定されたタブアイテムを閉じます。
        /// </summary>
        /// <param name="tabItem">タブアイテム</param>
        private void CloseTabItem(CloseableDockTabItem tabItem) {
            // The view model and the editor are disposed before the DockManager removes the tab.
            if (tabItem.DataContext is IDisposable) {
                ((IDisposable)tabItem.DataContext).Dispose();
            }
            if (tabItem.Content is IDisposable) {
                ((IDisposable)tabItem.Content).Dispose();
            }
            dockManager.CloseTabItem(tabItem);
        }

        /// <summary>
        /// Matches a tab by reference-comparing its editor's ViewModel with the given one; tabs
        /// whose content is not an IEditor never match.
        /// </summary>
        private CloseableDockTabItem FindEditorTabItem(IEditorViewModel editorViewModel) {
            return dockManager.FindTabItem(tabItem => {
                if (!(tabItem.Content is IEditor)) return false;
                var editor = (IEditor)tabItem.Content;
                return editor.ViewModel == editorViewModel;
            });
        }

        /// <summary>
        /// Builds the menu recursively: a container gets one child per sub-item, and a command item
        /// gets its Command plus a CommandParameter binding. Any other view model type gets only a
        /// header. Setting DataContext last gives that binding its source and lets the menu
        /// handlers find the item again by its view model.
        /// </summary>
        private CommandMenuItem CreateMenuItem(IMenuItemViewModel viewModel) {
            var xamMenuItem = new CommandMenuItem();
            xamMenuItem.Header = viewModel.Label;

            if (viewModel is MenuItemContainerViewModel) {
                var menuItemContainerViewModel = (MenuItemContainerViewModel)viewModel;
                foreach (IMenuItemViewModel subViewModel in menuItemContainerViewModel.SubMenuItems) {
                    CommandMenuItem subMenuItem = CreateMenuItem(subViewModel);
                    xamMenuItem.Items.Add(subMenuItem);
                }
            }
            else if (viewModel is CommandMenuItemViewModel) {
                xamMenuItem.Command = ((CommandMenuItemViewModel)viewModel).Command;
                xamMenuItem.SetBinding(CommandMenuItem.CommandParameterProperty, new Binding("CommandParameter"));
            }

            xamMenuItem.DataContext = viewModel;
            return xamMenuItem;
        }
    }
}
