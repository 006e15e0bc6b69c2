/*
 * Drives the script editing canvas. It mirrors the script's components and relations as icon and
 * link view models, and the script's child-added and child-removed events keep them in step. User
 * gestures such as palette drops, drawn links, deletes, pastes and breakpoint toggles become
 * changes on the script model. Those changes flow back through AddComponent, RemoveComponent,
 * AddRelation and RemoveRelation to update the canvas. Execution service events mark running
 * components and executed flows; when a run ends the marks are cleared and a result dialog may
 * appear. OnDispose removes the subscriptions made in the constructor and Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Document;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Designer.Views.Memo;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.Controls;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// Specializes the base editor canvas for scripts. RelatedModel must be the ScriptContent
    /// passed to the constructor, because the Script property casts it to that type.
    /// </summary>
    public class ScriptCanvasViewModel : EditorCanvasViewModel
    {
        /// <summary>
        /// Raised after each base selection change, just before the breakpoint menus are refreshed.
        /// It starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event EventHandler IconSelectionChanged = delegate { };
        private readonly IComponentConfiguratorService configuratorService;
        private readonly IScriptExecutionService executionService;
        private readonly IContextService contextService;
        private readonly SimpleCommand toggleBreakpointCommand;
        private readonly SimpleCommand deleteAllBreakpointsCommand;
        /// <summary>
        /// Maps a component ID to its icon. Entries are added only by GetComponentIcon, and nothing
        /// in this class removes them.
        /// </summary>
        private readonly Dictionary<string, ComponentIconViewModel> componentMap = new Dictionary<string, ComponentIconViewModel>();
        /// <summary>
        /// Created in Initialize. AddRelation uses it to build link view models, and
        /// OnComponentsAdded uses it to report new components, so it must exist before either runs.
        /// </summary>
        private LinkResolver linkResolver;

        /// <summary>
        /// Gets the configurator, execution and context services from the designer context and
        /// builds the two breakpoint commands. It then subscribes to execution and grid events;
        /// OnDispose removes each of these subscriptions.
        /// </summary>
        public ScriptCanvasViewModel(DesignerContext context, IEditorViewModel designerItemViewModel, ScriptContent script)
            : base(context, designerItemViewModel, script, context.GetService<IClipboardService>().GetScriptEditorClipboard())
        {
            Assert.NotNull(context, "DesignerContext");
            configuratorService = context.GetService<IComponentConfiguratorService>();
            executionService = context.GetService<IScriptExecutionService>();
            contextService = context.GetService<IContextService>();

            toggleBreakpointCommand = new SimpleCommand { ExecuteAction = param => ToggleBreakpoint() };
            deleteAllBreakpointsCommand = new SimpleCommand { ExecuteAction = param => DeleteAllBreakpoints() };

            // Sets the initial enabled state of both breakpoint commands from the current icons,
            // before any selection change has happened.
            RefreshBreakpointMenus();
            executionService.ComponentStarted += OnExecutionServiceComponentStarted;
            executionService.ComponentEnded += OnExecutionServiceComponentEnded;
            executionService.ExecutionEnded += OnExecutionServiceExecutionEnded;
            GridCommandExecuted += OnGridCommandExecuted;
        }

        public override SimpleCommand ToggleBreakpointCommand { get { return toggleBreakpointCommand; } }
        public override SimpleCommand DeleteAllBreakpointsCommand { get { return deleteAllBreakpointsCommand; } }
        /// <summary>
        /// Each read creates a new command bound to the script's undo manager. Callers never share
        /// one instance between reads, and the same holds for RedoCommand.
        /// </summary>
        public ICommand UndoCommand { get { return new SimpleCommand { ExecuteAction = param => Script.UndoManager.Undo() }; } }
        public ICommand RedoCommand { get { return new SimpleCommand { ExecuteAction = param => Script.UndoManager.Redo() }; } }
        public ScriptModel ScriptModel { get { return Script.ScriptModel; } }
        public ScriptContent Script { get { return (ScriptContent)RelatedModel; } }

        /// <summary>
        /// The command parameter must be a ComponentIconViewModel; the cast throws for any other
        /// type. Setting IsExpanded to false on its model folds the component, and ExpandCommand
        /// does the reverse.
        /// </summary>
        public ICommand FoldCommand
        {
            get
            {
                return new SimpleCommand { ExecuteAction = param => ((ComponentIconViewModel) param).ComponentModel.IsExpanded = false };
            }
        }

        public ICommand ExpandCommand
        {
            get
            {
                return new SimpleCommand { ExecuteAction = param => ((ComponentIconViewModel)param).ComponentModel.IsExpanded = true };
            }
        }

        /// <summary>
        /// Subscribes to the component and relation containers before wrapping the models already
        /// present, so later additions take the same AddComponent and AddRelation paths. All
        /// components are wrapped before any relation.
        /// </summary>
        protected override void Initialize()
        {
            linkResolver = new LinkResolver(this, Script, Icons);
            Script.Components.ChildModelAdded += OnComponentsAdded;
            Script.Components.ChildModelRemoved += OnComponentsRemoved;
            Script.Relations.ChildModelAdded += OnRelationsAdded;
            Script.Relations.ChildModelRemoved += OnRelationsRemoved;

            foreach (DataModel componentModel in Script.Components)
            {
                AddComponent((ComponentModel)componentModel);
            }

            foreach (DataModel relationModel in Script.Relations)
            {
                AddRelation((RelationModel)relationModel);
            }

            // The grid starts at the script's stored size and follows later field changes through
            // OnScriptGridSizeChanged. OnGridCommandExecuted carries changes the other way, from
            // grid commands into the script.
            GridCanvasViewModel.GridInterval = Script.GridSize;
            Script.Fields[ScriptContent.KeyGridSize].FieldValueChanged += OnScriptGridSizeChanged;
        }

        /// <summary>
        /// Undoes every handler added in the constructor and Initialize, so the script model and
        /// execution service stop holding references to this view model.
        /// </summary>
        protected override void OnDispose()
        {
            Script.Components.ChildModelAdded -= OnComponentsAdded;
            Script.Components.ChildModelRemoved -= OnComponentsRemoved;
            Script.Relations.ChildModelAdded -= OnRelationsAdded;
            Script.Relations.ChildModelRemoved -= OnRelationsRemoved;
            Script.Fields[ScriptContent.KeyGridSize].FieldValueChanged -= OnScriptGridSizeChanged;

            executionService.ComponentStarted -= OnExecutionServiceComponentStarted;
            executionService.ComponentEnded -= OnExecutionServiceComponentEnded;
            executionService.ExecutionEnded -= OnExecutionServiceExecutionEnded;
            GridCommandExecuted -= OnGridCommandExecuted;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only component icons that are both selected and visible count as the selection. Hidden
        /// or non-component icons are left out.
        /// </summary>
        protected override IconViewModel[] GetSelectedIcons()
        {
            return Icons.OfType<ComponentIconViewModel>().Where(icon => icon.IsSelected && icon.IsVisible).ToArray();
        }

        protected override void OnIconSelectionChanged(object obj, SelectionChangeEventArgs selectionChangeEventArgs)
        {
            IconSelectionChanged(this, EventArgs.Empty);
            RefreshBreakpointMenus();
        }

        /// <summary>
        /// If at least one selected component icon is removable, a confirm dialog guards a delete
        /// of all removable selected icons and flow links. Otherwise only links are involved, and
        /// pairing data flows with process flows decides whether a choice dialog is needed.
        /// </summary>
        protected override void ConfirmAndDelete()
        {
            IconViewModel[] allIconSelection = Icons.OfType<ComponentIconViewModel>().Where(icon => icon.IsSelected).ToArray();
            IconViewModel[] selectedRemovableIcons = Icons.OfType<ComponentIconViewModel>().Where(icon => icon.IsSelected && icon.IsRemovable).ToArray();
            LinkViewModel[] selectedRemovableLinks = Links.OfType<FlowLinkViewModel>().Where(link => link.IsSelected && link.IsRemovable).ToArray();

            int iconCount = selectedRemovableIcons.Length;

            Action deleteAction = () =>
                {
                    foreach (IconViewModel removableIcon in selectedRemovableIcons)
                    {
                        RemoveIcon(removableIcon);
                    }
                    foreach (LinkViewModel removableLink in selectedRemovableLinks)
                    {
                        RemoveLink(removableLink);
                    }
                };

            if (iconCount > 0)
            {
                // The message counts every selected component icon, including ones that are not
                // removable. For example, three selected icons with two removable show 3, while
                // deleteAction removes the 2 removable ones.
                ShowDeleteConfirmDialog(ScriptStrings.DeleteIconDialogTitle, string.Format(ScriptStrings.DeleteIconConfirmMessage, allIconSelection.Length), deleteAction);
            }
            else
            {
                // This query takes removable selected links of any view model type, not only
                // FlowLinkViewModel as in selectedRemovableLinks above.
                LinkViewModel[] allLinkSelection = Links.Where(link => link.IsSelected && link.IsRemovable).ToArray();
                var dataFlowAssassinationList = new List<LinkViewModel>();
                var processFlowAssassinationList = new List<LinkViewModel>();

                // Each selected data flow goes into the data list. Its process flow between the
                // same two components is added to the process list only when it is unselected. A
                // selected procedure link is added by its own branch, so it is not listed twice
                // through its data flow.
                foreach (LinkViewModel link in allLinkSelection)
                {
                    RelationModel relation = link.RelatedModel as RelationModel;

                    if (relation != null)
                    {
                        if (relation.RelationType == RelationType.DataFlow)
                        {
                            // data flow は無条件に処理対象とする
                            dataFlowAssassinationList.Add(link);

                            // プロセスフローが選択されていない場合は対象に含める
                            var processFlow = GetAssociatedProcessFlow(relation);
                            if (processFlow != null && !processFlow.IsSelected)
                            {
                                processFlowAssassinationList.Add(processFlow);
                            }
                        }
                        else if (relation.IsProcedureLink)
                        {
                            // プロシージャフローが選択されているので。
                            processFlowAssassinationList.Add(link);
                        }
                    }
                }

                // The option dialog appears only when both lists are non-empty. For example, one
                // selected data flow with an unselected process flow gives counts 1 and 1, so the
                // user is asked. A lone selected process flow gives 1 and 0 and is deleted at once
                // through deleteAction.
                if (processFlowAssassinationList.Count > 0 && dataFlowAssassinationList.Count > 0)
                {
                    string message = string.Format(ScriptStrings.DeleteFlowConfirmMessage, processFlowAssassinationList.Count, dataFlowAssassinationList.Count);

                    ShowDeleteLinkConfirmDialog(ScriptStrings.DeleteFlowDialogTitle, message, dataFlowAssassinationList.ToArray(), processFlowAssassinationList.ToArray());
                }
                else
                {
                    deleteAction();
                }
            }
        }

        /// <summary>
        /// Scans all links and returns the first whose relation is a procedure link with the same
        /// FromID and ToID, or null if none matches. Direction matters: a procedure link drawn from
        /// target to source is not matched.
        /// </summary>
        private LinkViewModel GetAssociatedProcessFlow(RelationModel relation)
        {
            foreach (LinkViewModel l in Links)
            {
                RelationModel r = l.RelatedModel as RelationModel;

                if (r != null)
                {
                    if (relation.ToID == r.ToID && relation.FromID == r.FromID && r.IsProcedureLink)
                    {
                        return l;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The script's ChildModelRemoved event is handled by OnComponentsRemoved, which removes
        /// the matching icon if one still exists.
        /// </summary>
        protected override void RemoveIconModel(DataModel model)
        {
            Script.Components.Remove((ComponentModel)model);
        }

        /// <summary>
        /// Refreshes the breakpoint commands after an icon leaves, because it may have held the
        /// only breakpoint or been the only selected icon that supports breakpoints.
        /// </summary>
        protected override void AfterRemoveIcon(IconViewModel icon)
        {
            RefreshBreakpointMenus();
        }

        /// <summary>
        /// Removal from the relations container reaches OnRelationsRemoved, which removes the link
        /// view model wrapping this relation if there is one.
        /// </summary>
        protected override void RemoveLinkModel(DataModel model)
        {
            Script.Relations.Remove((RelationModel)model);
        }

        /// <summary>
        /// Pastes by cloning models into this script. Script.IsCopying is true for the whole
        /// sequence and is reset in finally, even if a step throws. The order matters: clones need
        /// CopySourceId for InitComponents, CopyLinks and PostProcessCopying, and
        /// ResetCopySourceIds runs only after all three.
        /// </summary>
        protected override IconViewModel[] DoPasteItems(IconViewModel[] icons)
        {
            Script.IsCopying = true;

            try
            {
                var components = icons.OfType<ComponentIconViewModel>().Where(icon => icon.IsCopyale).Select(icon => icon.ComponentModel).ToArray<ComponentModel>();

                // Widens the copyable selection so related components, and the contents of
                // collapsed brackets, are cloned along with it.
                ComponentModel[] relatedComponents = GetRelatedComponents(components);

                ComponentModel[] clonedComponents = CopyComponents(relatedComponents);

                InitComponents(relatedComponents, clonedComponents);

                MoveComponents(clonedComponents);

                CopyLinks(relatedComponents);

                PostProcessCopying(relatedComponents, clonedComponents);

                // Clones are made visible only after their links and post-processing have been set
                // up.
                foreach (ComponentModel component in clonedComponents)
                {
                    component.IsVisible = true;
                }

                // Collapsed clones are expanded, then folded again starting from the last one
                // expanded. Only clones that were collapsed are recorded, so expanded clones stay
                // expanded.
                var foldingList = new List<ComponentModel>();

                foreach (ComponentModel clonedComponent in clonedComponents)
                {
                    if (!clonedComponent.IsExpanded)
                    {
                        clonedComponent.IsExpanded = true;
                        foldingList.Add(clonedComponent);
                    }
                }

                foldingList.Reverse();

                foreach (ComponentModel foldingComponent in foldingList)
                {
                    foldingComponent.IsExpanded = false;
                }

                ResetCopySourceIds();

                var result = new List<IconViewModel>();

                // CopyComponents added each clone to the script, and OnComponentsAdded created its
                // icon. First throws if an icon is missing. The result follows clone order, not
                // the order of the pasted icons.
                foreach (ComponentModel clonedComponent in clonedComponents)
                {
                    result.Add(Icons.First(icon => icon.RelatedModel == clonedComponent));
                }

                return result.ToArray();
            }
            finally
            {
                Script.IsCopying = false;
            }
        }

        /// <summary>
        /// Only operation palette items create components; any other item is ignored. The model
        /// gets the drop position, is added to the script (which creates its icon through
        /// OnComponentsAdded) and is then initialized by the palette item. For components with
        /// new-item configuration these steps run in the dialog's finished callback.
        /// </summary>
        public override void CreateNewIcon(PaletteItemViewModel paletteItem, Point position)
        {
            var operationPaletteItem = paletteItem as OperationPaletteItem;
            if (operationPaletteItem == null) return;

            ComponentModel model = operationPaletteItem.CreateComponentModel(Script);

            if (model.SupportsNewDialogConfiguration)
            {
                ShowPropertyConfigDialog(Script, model, true, () =>
                    {
                        model.X = position.X;
                        model.Y = position.Y;

                        Script.Components.Add(model);

                        operationPaletteItem.InitComponentModel(Script, model);
                    });
            }
            else
            {
                model.X = position.X;
                model.Y = position.Y;

                Script.Components.Add(model);

                operationPaletteItem.InitComponentModel(Script, model);
            }
        }

        /// <summary>
        /// Ignores links between components of different scripts. When no flow selection dialog is
        /// needed, only a process flow is added. Otherwise the user chooses a process flow, a data
        /// flow or both, with an optional mapper placed between the two components.
        /// </summary>
        public override void CreateLink(IconViewModel from, IconViewModel to)
        {
            var source = from.RelatedModel as ComponentModel;
            var target = to.RelatedModel as ComponentModel;

            if (source.Script != target.Script)
            {
                return;
            }

            if (NeedToShowFlowSelectionDialog(source, target))
            {
                var dialog = new AddFlowSelectionDialog();

                // Port keys can be chosen only when one side has several XML ports. In every other
                // case the default output and input keys are used.
                bool hasMultipleKeys = (source.HasMultipleXmlOutput && target.HasXmlInput)
                    || (source.HasXmlOutput && target.HasMultipleXmlInput);

                if (hasMultipleKeys)
                {
                    dialog.ShowKeyList(source.XmlOutputKeys, target.XmlInputKeys);
                }

                dialog.Applied += (s, a) =>
                    {
                        bool processFlow = dialog.ProcessFlow.IsChecked ?? false;
                        bool dataFlow = dialog.DataFlow.IsChecked ?? false;
                        bool processAndDataFlow = dialog.ProcessAndDataFlow.IsChecked ?? false;
                        // An indeterminate (null) check box counts as unchecked, the same as the
                        // other three options.
                        bool addMapping = dialog.AddMapping.IsChecked != null && dialog.AddMapping.IsChecked.GetValueOrDefault();

                        // If keys were offered but none was picked on a side, that side falls back
                        // to its default key.
                        string sourceKey = hasMultipleKeys && dialog.SelectedSourceOutputKey != null ? dialog.SelectedSourceOutputKey : source.DefaultXmlOutput.Key;
                        string targetKey = hasMultipleKeys && dialog.SelectedTargetInputKey != null ? dialog.SelectedTargetInputKey : target.DefaultXmlInput.Key;

                        VariableProcessingComponentModel mapper = null;

                        // A mapper is created only when a data flow is chosen; with a process flow
                        // alone, the mapping option is ignored. The mapper sits at the midpoint: a
                        // source at (100, 40) and a target at (300, 120) put it at (200, 80).
                        if (addMapping)
                        {
                            if (dataFlow || processAndDataFlow)
                            {
                                mapper = CreateMapperComponent();
                                mapper.X = (source.X + target.X) / 2;
                                mapper.Y = (source.Y + target.Y) / 2;
                                Script.Components.Add(mapper);
                            }
                        }

                        // With a mapper, each requested flow is split into two legs, source to
                        // mapper and mapper to target. The data legs use the mapper's default
                        // input and output keys.
                        if (processFlow || processAndDataFlow)
                        {
                            if (mapper == null)
                            {
                                Script.AddProcessFlow(source, target);
                            }
                            else
                            {
                                Script.AddProcessFlow(source, mapper);
                                Script.AddProcessFlow(mapper, target);
                            }
                        }

                        if (dataFlow || processAndDataFlow)
                        {
                            if (mapper == null)
                            {
                                Script.AddDataFlow(source, target, sourceKey, targetKey);
                            }
                            else
                            {
                                Script.AddDataFlow(source, mapper, sourceKey, mapper.DefaultXmlInput.Key);
                                Script.AddDataFlow(mapper, target, mapper.DefaultXmlOutput.Key, targetKey);
                            }
                        }

                    };

                // The dialog is modal over the main content panel, and flows are added only from
                // its Applied handler.
                WebStudio.Views.Controls.DialogUtil.ShowModalDialog(MainContentPanel, dialog);
            }
            else
            {
                Script.AddProcessFlow(source, target);
            }
        }

        /// <summary>
        /// Returns true only when the source has an XML output, the target has an XML input and no
        /// data flow already runs from this source to this target. If such a data flow exists,
        /// CreateLink adds just a process flow.
        /// </summary>
        private bool NeedToShowFlowSelectionDialog(ComponentModel source, ComponentModel target)
        {
            // どちらかの xml input or xml output がない場合は何もしない
            if (!source.HasXmlOutput || !target.HasXmlInput)
            {
                return false;
            }

            foreach (var dataflow in source.OutputDataFlows)
            {
                if (dataflow.ToModel == target)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Components without an editor open their configuration dialog only when they support edit
        /// configuration; otherwise nothing happens. The doubleClicked argument is not read here.
        /// </summary>
        public override void OpenIconProperty(IconViewModel icon, bool doubleClicked)
        {
            var componentModel = icon.RelatedModel as ComponentModel;

            // A step with an editor (the mapper, the HTML builder) opens in the selection service
            // rather than in a configuration dialog. componentModel is assumed to be non-null here.
            if (componentModel.GetAdapter<IEditorViewModelFactory>() != null)
            {
                var selectionService = DesignerContext.GetService<ISelectionService>();
                selectionService.Activate(componentModel);
            }
            else if (componentModel.SupportsEditDialogConfiguration)
            {
                ShowPropertyConfigDialog(Script, componentModel, false, () => {});
            }
        }

        /// <summary>
        /// Passes the help lookup to the document manager, which reports the help path through the
        /// callback.
        /// </summary>
        protected override void GetHelpPath(IconViewModel context, Action<string> callback)
        {
            DocumentManager.Instance.GetScriptHelpPath(context, callback);
        }

        /// <summary>
        /// Marks the running component's icon as executing and highlights the links it reports for
        /// its start. A component ID with no icon on this canvas is ignored.
        /// </summary>
        private void OnExecutionServiceComponentStarted(object sender, ComponentStartEventArgs args)
        {
            string componentId = args.ComponentId;
            ComponentIconViewModel icon = GetComponentIcon(componentId);

            if (icon == null)
            {
                return;
            }

            icon.IsExecuting = true;

            ComponentModel component = icon.ComponentModel;

            // Relations that have no FlowLinkViewModel on this canvas are skipped.
            foreach (RelationModel relatedLink in component.GetExecutionHighlightLinks_ComponentStart())
            {
                FlowLinkViewModel flowLink = Links.OfType<FlowLinkViewModel>().FirstOrDefault(link => link.RelatedModel == relatedLink);

                if (flowLink != null)
                {
                    flowLink.IsExecuted = true;
                }
            }
        }

        /// <summary>
        /// Clears the executing mark and passes args.FailureInfo to the component, which returns
        /// the links to highlight. IsExecuted is only ever set to true in these handlers, so
        /// highlights build up until ResetExecutionProperties runs.
        /// </summary>
        private void OnExecutionServiceComponentEnded(object sender, ComponentEndEventArgs args)
        {
            string componentId = args.ComponentId;
            ComponentIconViewModel icon = GetComponentIcon(componentId);

            if (icon == null)
            {
                return;
            }

            icon.IsExecuting = false;

            ComponentModel component = icon.ComponentModel;

            foreach (RelationModel relatedLink in component.GetExecutionHighlightLinks_ComponentEnd(args.FailureInfo))
            {
                FlowLinkViewModel flowLink = Links.OfType<FlowLinkViewModel>().FirstOrDefault(link => link.RelatedModel == relatedLink);

                if (flowLink != null)
                {
                    flowLink.IsExecuted = true;
                }
            }
        }

        /// <summary>
        /// Only the canvas whose script is currently being edited shows the result dialog, but
        /// every canvas clears its execution marks.
        /// </summary>
        private void OnExecutionServiceExecutionEnded(object sender, ExecutionEndEventArgs args)
        {
            if (contextService.EditingScript == Script)
            {
                ShowExecutionResultDialog(args.Result);
            }

            ResetExecutionProperties();
        }

        private void ShowExecutionResultDialog(Models.Services.ScriptRunResult result)
        {
            // A non-negative exit status counts as success and shows a plain message. A negative
            // status shows the error dialog, built from two joined resource strings filled with
            // the exit status display name and the failure's message code.
            if (result.ExitStatus >= 0)
            {
                StudioUiService.ShowMessageDialog(
                    ExecLogStrings.ExecLogExecutionEndedDialogTitle,
                    ExecLogStrings.ExecLogExecutionEndedDialogMessage,
                    null);
            }
            else
            {
                FailureInfo failureInfo = result.FailureInfo;

                string message = string.Format(ExecLogStrings.ExecLogExecutionErrorDialogMessage0 + "\n\n" + ExecLogStrings.ExecLogExecutionErrorDialogMessage1 + "\n", result.ExitStatusDisplayName, failureInfo.MessageCode);
                StudioUiService.ShowErrorDialog(
                    ExecLogStrings.ExecLogExecutionErrorDialogTitle,
                    message,
                    failureInfo.Message,
                    null);
            }
        }

        /// <summary>
        /// Writes the chosen grid size into the script. If this changes the grid-size field,
        /// OnScriptGridSizeChanged then updates the canvas interval.
        /// </summary>
        private void OnGridCommandExecuted(object sender, EventArgs<int> eventArgs)
        {
            Script.GridSize = eventArgs.Arg;
        }

        /// <summary>
        /// Clears the executing and executed marks on all icons and links after a run.
        /// </summary>
        private void ResetExecutionProperties()
        {
            foreach (ComponentIconViewModel icon in Icons)
            {
                icon.IsExecuting = false;
            }

            foreach (FlowLinkViewModel link in Links)
            {
                link.IsExecuted = false;
            }
        }

        /// <summary>
        /// Checks componentMap first, then scans Icons by model ID. A found icon is cached, but a
        /// miss is not, so an unknown ID is scanned again on every call.
        /// </summary>
        private ComponentIconViewModel GetComponentIcon(string componentId)
        {
            if (componentMap.ContainsKey(componentId))
            {
                return componentMap[componentId];
            }

            ComponentIconViewModel icon = Icons.OfType<ComponentIconViewModel>().FirstOrDefault(ico => ico.ComponentModel.ID == componentId);
            if (icon != null)
            {
                componentMap[componentId] = icon;
            }

            return icon;
        }

        /// <summary>
        /// Both overloads link a memo to a component. The casts throw if the source model is not a
        /// memo or the target model is not a component.
        /// </summary>
        public void CreateMemoLink(IconViewModel from, IconViewModel to)
        {
            Script.AddMemoLink((MemoModel)from.RelatedModel, (ComponentModel)to.RelatedModel);
        }

        public void CreateMemoLink(ExpandedMemoViewModel from, IconViewModel to)
        {
            Script.AddMemoLink(from.RelatedModel, (ComponentModel)to.RelatedModel);
        }

        /// <summary>
        /// Toggle is enabled when any selected component icon supports breakpoints. Delete-all is
        /// enabled when any component icon has a breakpoint, whether selected or not.
        /// </summary>
        private void RefreshBreakpointMenus()
        {
            bool breakpointSettable = false;
            bool doesAnyBreakpointExist = false;

            foreach (ComponentIconViewModel icon in Icons.OfType<ComponentIconViewModel>())
            {
                if (icon.Breakpoint)
                {
                    doesAnyBreakpointExist = true;
                }

                if (icon.IsSelected && icon.SupportsBreakpoint)
                {
                    breakpointSettable = true;
                }
            }

            toggleBreakpointCommand.IsEnabled = breakpointSettable;
            deleteAllBreakpointsCommand.IsEnabled = doesAnyBreakpointExist;
        }

        /// <summary>
        /// Each selected icon is toggled on its own, so a mixed selection flips every icon rather
        /// than setting them all to one state. For example, one icon with a breakpoint and one
        /// without end up swapped.
        /// </summary>
        public void ToggleBreakpoint()
        {
            foreach (ComponentIconViewModel icon in Icons.OfType<ComponentIconViewModel>().Where(icon => icon.IsSelected))
            {
                icon.ToggleBreakpoint();
            }

            RefreshBreakpointMenus();
        }

        /// <summary>
        /// Calls DeleteBreakpoint on every component icon, selected or not, then refreshes both
        /// commands.
        /// </summary>
        private void DeleteAllBreakpoints()
        {
            foreach (ComponentIconViewModel icon in Icons.OfType<ComponentIconViewModel>())
            {
                icon.DeleteBreakpoint();
            }

            RefreshBreakpointMenus();
        }

        /// <summary>
        /// Builds the copy set: each component, its RelatedComponents and, for a collapsed bracket,
        /// every component between the bracket and its end model. The HashSet keeps a component
        /// reached twice from being cloned twice, and the result order is not the input order.
        /// </summary>
        private ComponentModel[] GetRelatedComponents(ComponentModel[] components)
        {
            HashSet<ComponentModel> relatedSet = new HashSet<ComponentModel>();

            foreach (var component in components)
            {
                relatedSet.Add(component);

                foreach (ComponentModel relatedComponent in component.RelatedComponents)
                {
                    relatedSet.Add(relatedComponent);
                }

                var bracketComponent = component as BracketComponentModel;
                if (bracketComponent != null)
                {
                    if (!bracketComponent.IsExpanded)
                    {
                        foreach (ComponentModel innerComponent in ComponentModelUtil.GetAllComponentsBetween(bracketComponent, bracketComponent.EndModel))
                        {
                            relatedSet.Add(innerComponent);
                        }
                    }
                }
            }

            return relatedSet.ToArray();
        }

        /// <summary>
        /// Bracket ends and control logic models are skipped. Each other component is copied into
        /// this script under a new unique name, gets CopySourceId set to its original's ID, and is
        /// added to the script, which creates its icon. Because each clone is added before the next
        /// name is made, two clones of one name still get different names.
        /// </summary>
        private ComponentModel[] CopyComponents(ComponentModel[] components)
        {
            var clonedComponents = new List<ComponentModel>();

            foreach (var component in components)
            {
                if (component is BracketEndModel || component is ControlLogicModel)
                {
                    continue;
                }

                var clonedComponent = component.Copy(Script);
                clonedComponent.Name = new NamingManager(Script.GetComponentNames()).NewName(clonedComponent.Name);
                clonedComponent.CopySourceId = component.ID;

                // In a parallel-streaming script, each clone starts outside any PSP block.
                if (Script.IsParallelStreaming)
                {
                    clonedComponent.Fields[ComponentModel.KeyInPspBlock].Value = false;
                }
                
                Script.Components.Add(clonedComponent);

                clonedComponents.Add(clonedComponent);
            }

            return clonedComponents.ToArray();
        }

        /// <summary>
        /// Returns the script shared by all originals and throws InvalidOperationException if two
        /// differ. An empty array returns null.
        /// </summary>
        private ScriptContent GetOriginalScript(ComponentModel[] originalComponents)
        {
            ScriptContent result = null;

            foreach (ComponentModel original in originalComponents)
            {
                if (result == null)
                {
                    result = original.Script;
                }
                else if (result != original.Script)
                {
                    throw new InvalidOperationException("CopySource components' script does not match. " +
                        "script1=" + result.ScriptModel.Name + ", " +
                        "script2=" + original.Script.ScriptModel.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// For each clone that has a configurator, finds its original by CopySourceId, copies its
        /// settings with InitForCopy and initializes the clone under its own ID. Components that
        /// support PSP input or output are always taken out of a PSP block afterwards.
        /// </summary>
        private void InitComponents(ComponentModel[] originalComponents, ComponentModel[] clonedComponents)
        {
            ScriptContent originalScript = GetOriginalScript(originalComponents);

            foreach (ComponentModel component in clonedComponents)
            {
                ComponentConfigurator config = configuratorService.GetComponentConfig(component.ComponentName);

                if (config != null)
                {
                    // First throws if no original has the clone's CopySourceId. CopyComponents set
                    // it for every clone, and it stays set until ResetCopySourceIds runs.
                    ComponentModel original = originalComponents.First(comp => comp.ID == component.CopySourceId);

                    config.InitForCopy(originalScript, Script, original, component);

                    config.InitComponentModel(Script, component, component.ID);
                }

                if (component.IsInputPspSupported || component.IsOutputPspSupported)
                {
                    component.IsInPspBlock = false;
                }
            }
        }

        /// <summary>
        /// Each clone is checked for a location clash, and so is every component it reports as
        /// related.
        /// </summary>
        private void MoveComponents(ComponentModel[] components)
        {
            foreach (ComponentModel component in components)
            {
                MoveComponent(component);

                foreach (ComponentModel relatedComponent in component.RelatedComponents)
                {
                    MoveComponent(relatedComponent);
                }
            }
        }

        /// <summary>
        /// A component is shifted only when a different component sits exactly at its coordinates.
        /// The new spot comes from GetIconLocation with the default X and Y offsets.
        /// </summary>
        private void MoveComponent(ComponentModel component)
        {
            ComponentModel sameLocationIcon = Script.LookupComponentByLocation(component.X, component.Y);

            if (sameLocationIcon != null && sameLocationIcon != component)
            {
                Point newLocation = ComponentModelUtil.GetIconLocation(Script, component.X, component.Y, ComponentModel.DefaultXDiff, ComponentModel.DefaultYDiff);

                component.X = newLocation.X;
                component.Y = newLocation.Y;
            }
        }

        /// <summary>
        /// Clears CopySourceId on every component in the script, not only the new clones, so a
        /// later LookupComponentByCopySourceId cannot match IDs from this paste.
        /// </summary>
        private void ResetCopySourceIds()
        {
            foreach (ComponentModel component in Script.Components)
            {
                component.CopySourceId = null;
            }
        }

        /// <summary>
        /// For each link of the originals, both ends are mapped to their clones through
        /// CopySourceId. A link is skipped when either end has no clone, for example a bracket end
        /// or control logic model that CopyComponents leaves out.
        /// </summary>
        private void CopyLinks(ComponentModel[] components)
        {
            RelationModel[] links = ComponentModelUtil.GetEnclosingLinks(components);

            foreach (RelationModel link in links)
            {
                ComponentModel fromModel = Script.LookupComponentByCopySourceId(link.FromID);
                ComponentModel toModel = Script.LookupComponentByCopySourceId(link.ToID);

                if (fromModel != null && toModel != null)
                {
                    // Data flows keep their port names and PSP flag. Memo links are rebuilt with
                    // the memo as the source, whichever end it was on. Any other relation type
                    // becomes a process flow added with false as the third argument.
                    switch (link.RelationType)
                    {
                        case RelationType.DataFlow:
                            RelationModel relation = Script.AddDataFlow(fromModel, toModel, link.FromName, link.ToName);
                            relation.IsInPspBlock = link.IsInPspBlock;
                            break;

                        case RelationType.BracketLink:
                        case RelationType.ConditionalLoopFlow:
                        case RelationType.SubprocedureFlow:
                            // これは Add するより自動で生成される。
                            break;

                        case RelationType.MemoLink:
                            if (fromModel is MemoModel)
                            {
                                Script.AddMemoLink((MemoModel)fromModel, toModel);
                            }
                            else if (toModel is MemoModel)
                            {
                                Script.AddMemoLink((MemoModel)toModel, fromModel);
                            }
                            break;

                        default:
                            Script.AddProcessFlow(fromModel, toModel, false);
                            break;
                    }
                }
            }
        }

        private void PostProcessCopying(ComponentModel[] originalComponents, ComponentModel[] clonedComponents)
        {
            ScriptContent originalScript = GetOriginalScript(originalComponents);
            // Creating the lock locks the designer straight away. It is unlocked only after
            // ProcessFinished has been called once for every clone, either by the configurator
            // callback or directly when there is no configurator. If clonedComponents is empty,
            // no lock is created.
            if (clonedComponents.Length == 0)
            {
                return;
            }

            var postProcessLock = new PostProcessCopyingLock(DesignerContext, clonedComponents);

            foreach (ComponentModel component in clonedComponents)
            {
                ComponentConfigurator config = configuratorService.GetComponentConfig(component.ComponentName);

                if (config != null)
                {
                    // The original is looked up in its own script by the clone's CopySourceId. The
                    // configurator receives ProcessFinished as its callback, which releases the
                    // lock.
                    config.PostProcessCopying(originalScript, Script, originalScript.LookupComponent(component.CopySourceId), component, postProcessLock.ProcessFinished);
                }
                else
                {
                    postProcessLock.ProcessFinished(component);
                }
            }
        }

        /// <summary>
        /// Tracks the clones still being post-processed. ProcessFinished locks the list, so calls
        /// from several threads do not interleave. Removing a component that is not in the list
        /// changes nothing, but if the list is already empty the unlock call runs again.
        /// </summary>
        private class PostProcessCopyingLock
        {
            private readonly DesignerContext context;
            private readonly List<ComponentModel> processTargetList;

            public PostProcessCopyingLock(DesignerContext context, IEnumerable<ComponentModel> clonedComponents)
            {
                this.context = context;
                this.context.GetUiService<IDesignerUiService>().LockDesigner(true);

                this.processTargetList = new List<ComponentModel>(clonedComponents);
            }

            public void ProcessFinished(ComponentModel component)
            {
                lock (processTargetList)
                {
                    processTargetList.Remove(component);

                    if (processTargetList.Count == 0)
                    {
                        context.GetUiService<IDesignerUiService>().LockDesigner(false);
                    }
                }
            }
        }

        /// <summary>
        /// The new component gets its icon first, and only then is the link resolver told about it.
        /// </summary>
        private void OnComponentsAdded(object sender, ContainerModelEventArgs<ComponentModel> e)
        {
            AddComponent(e.Target);
            linkResolver.ComponentAdded(e.Target);
        }

        private void OnComponentsRemoved(object sender, ContainerModelEventArgs<ComponentModel> e)
        {
            RemoveComponent(e.Target);
        }

        private void OnRelationsAdded(object sender, ContainerModelEventArgs<RelationModel> e)
        {
            AddRelation(e.Target);
        }

        private void OnRelationsRemoved(object sender, ContainerModelEventArgs<RelationModel> e)
        {
            RemoveRelation(e.Target);
        }

        /// <summary>
        /// The new value is cast to int, so the grid-size field must hold an int or the cast
        /// throws.
        /// </summary>
        private void OnScriptGridSizeChanged(IField field, FieldValueChangedEventArgs args)
        {
            var newValue = (int)args.NewValue;
            GridCanvasViewModel.GridInterval = newValue;
        }

        /// <summary>
        /// 線を追加する
        /// </summary>
        public void AddRelation(RelationModel relation)
        {
            linkResolver.AddLink(relation);
        }

        /// <summary>
        /// 線を削除する
        /// </summary>
        public void RemoveRelation(RelationModel relation)
        {
            // Does nothing when no link view model wraps the relation, for example when it was
            // already removed.
            LinkViewModel target = Links.FirstOrDefault(link => link.RelatedModel == relation);

            if (target == null)
            {
                return;
            }

            RemoveLink(target);
        }

        /// <summary>
        /// コンポーネントを追加する
        /// </summary>
        public void AddComponent(ComponentModel componentModel)
        {
            // IconViewModelの中でModelを参照するので、ここで二重登録はしない
            var viewModel = new ComponentIconViewModel(DesignerContext, componentModel, this);
            // This runs both for components present in Initialize and for later additions through
            // OnComponentsAdded.
            AddIcon(viewModel);
        }

        /// <summary>
        /// コンポーネントを削除する
        /// </summary>
        public void RemoveComponent(ComponentModel componentModel)
        {
            // Does nothing when no icon wraps the component.
            IconViewModel target = Icons.FirstOrDefault(icon => icon.RelatedModel == componentModel);

            if (target == null)
            {
                return;
            }

            RemoveIcon(target);
        }

        /// <summary>
        /// Creates the data mapper component through its configurator and gives it a script-unique
        /// name based on "mapping". It is not added to the script here; CreateLink adds it.
        /// </summary>
        private VariableProcessingComponentModel CreateMapperComponent()
        {
            var config = configuratorService.GetComponentConfig("VariableProcessingComponent.dataMapper");
            var model = (VariableProcessingComponentModel) config.CreateComponentModel(Script, null);
            model.Name = Script.NewComponentName("mapping");

            return model;
        }

        /// <summary>
        /// Returns without showing a dialog when the component has no component name. The finished
        /// callback is passed to the component configuration dialog and is called from the dialog's
        /// completion callback.
        /// </summary>
        public void ShowPropertyConfigDialog(ScriptContent script, ComponentModel component, bool newItem, Action finished)
        {
            if (string.IsNullOrEmpty(component.ComponentName))
            {
                return;
            }

            if ((newItem && !component.SupportsNewDialogConfiguration)
                || ((!newItem && !component.SupportsEditDialogConfiguration)))
            {
                if (finished != null)
                {
                    finished();
                }
            }

            DesignerUiService.ShowComponentConfigDialog(
                script,
                component,
                newItem,
                () =>
                    {
                        if (finished != null)
                        {
                            finished();
                        }
                    },
                null);
        }

        /// <summary>
        /// The delete action runs only when the dialog closes with Yes; any other option leaves
        /// everything in place.
        /// </summary>
        private void ShowDeleteConfirmDialog(string header, string message, Action deleteAction)
        {
            var dialog = new ConfirmDialog(header, message);
            dialog.Closed += (s, e) =>
                {
                    if (e.Option == ConfirmDialogOption.Yes)
                    {
                        if (deleteAction != null)
                        {
                            deleteAction();
                        }
                    }
                };
            dialog.Show(MainContentPanel);
        }

        /// <summary>
        /// An option panel in the dialog lets the user remove the process flows, the data flows or
        /// both. When both are chosen, process flows are removed before data flows.
        /// </summary>
        private void ShowDeleteLinkConfirmDialog(string header, string message, LinkViewModel[] dataFlowLinks, LinkViewModel[] processFlowLinks)
        {
            var dialog = new ConfirmDialog(header, message);
            var optionPanel = new DeleteOptionPanel();

            dialog.CustomArea.Children.Add(optionPanel);
            dialog.Closed += (s, e) =>
                {
                    if (e.Option == ConfirmDialogOption.Yes)
                    {
                        if (optionPanel.Option == DeleteOption.ProcessAndDataFlow || optionPanel.Option == DeleteOption.ProcessFlow)
                        {
                            foreach (LinkViewModel removablelink in processFlowLinks)
                            {
                                RemoveLink(removablelink);
                            }
                        }

                        if (optionPanel.Option == DeleteOption.ProcessAndDataFlow || optionPanel.Option == DeleteOption.DataFlow)
                        {
                            foreach (LinkViewModel removableLink in dataFlowLinks)
                            {
                                RemoveLink(removableLink);
                            }
                        }
                    }
                };
            dialog.Show(MainContentPanel);
        }
    }
}
