/*
 * Builds and drives a tree view of script runs: each run becomes a root ScriptNode, and the
 * components it executes are nested under it as ComponentNodes, each holding its log messages and
 * variable snapshots. The nested HistoryTreeNodeBuilder subscribes to the script execution
 * service's events and keeps a list of open nodes plus a stack of logging targets. Log messages go
 * to the top of that stack, or to the running thread node while one is set. The outer view model
 * owns the root collection and the selection. It offers context-menu commands to expand, collapse,
 * remove, copy logs and jump between nodes flagged with errors.
 */
using System;
using System.Runtime.CompilerServices;
namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Designer.Models;
    using Sollador.DataSpider.WebStudio.Designer.Models.Project;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;
    using Sollador.DataSpider.WebStudio.Designer.Models.Services;
    using Sollador.DataSpider.WebStudio.Designer.Services;
    using Sollador.DataSpider.WebStudio.Resources.Designer.History;
    using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Disposing matters: it detaches the builder from the execution service, which otherwise keeps
    /// routing run events into this tree.
    /// </summary>
    public class HistoryTreeViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable
    {
        /// <summary>
        /// Created in the constructor and bound to this view model for its whole life; every node
        /// added during a run comes through it.
        /// </summary>
        private readonly HistoryTreeNodeBuilder builder;
        private IEnumerable commandItems;
        private HistoryTreeNode selectedNode;
        /// <summary>
        /// Root nodes only; each entry is a ScriptNode, because AddScriptNode is the only code that
        /// adds to it, and RemoveAll relies on that when it casts.
        /// </summary>
        private readonly ObservableCollection<HistoryTreeNode> historyTreeNodes = new ObservableCollection<HistoryTreeNode>();
        /// <summary>
        /// Filled once by SetUpContextMenu, so lookups such as the Remove key in
        /// IsRemoveCommandEnabled and SetSelectedNode always find an entry.
        /// </summary>
        private readonly IDictionary<CommandKey, SimpleCommand> commands = new Dictionary<CommandKey, SimpleCommand>();

        /// <summary>
        /// The base constructor runs first, which the builder needs because its constructor reads
        /// DesignerContext to fetch the execution and context services.
        /// </summary>
        public HistoryTreeViewModel(DesignerContext context) : base(context)
        {
            this.builder = new HistoryTreeNodeBuilder(this);
            this.SetUpContextMenu();
        }

        public void Dispose()
        {
            // Unsubscribes the builder from every execution-service event; without this the
            // service keeps a reference to the builder and, through it, to this view model.
            this.Builder.Dispose();
            GC.SuppressFinalize(this);
        }

        public IEnumerable<HistoryTreeNode> HistoryTreeNodes
        {
            get
            {
                return this.historyTreeNodes;
            }
        }

        /// <summary>
        /// Assigning through this setter raises SelectedNodeChanged, unlike SetSelectedNode and
        /// RemoveScriptNode, which write the field directly and raise nothing.
        /// </summary>
        public HistoryTreeNode SelectedNode
        {
            get
            {
                return this.selectedNode;
            }
            set
            {
                this.selectedNode = value;
                // SelectedNodeChanged is initialised to an empty handler, so it is never null here
                // and needs no check.
                this.SelectedNodeChanged(this, new Framework.Util.EventArgs<HistoryTreeNode>(this.selectedNode));
            }
        }

        public HistoryTreeNodeBuilder Builder
        {
            get
            {
                return this.builder;
            }
        }

        public IEnumerable CommandItems
        {
            get
            {
                return this.commandItems;
            }
            set
            {
                this.commandItems = value;
                this.NotifyPropertyChanged("CommandItems");
            }
        }

        /// <summary>
        /// Reads and writes the Remove command's enabled flag directly; SetSelectedNode also sets
        /// this flag from whether a node is selected.
        /// </summary>
        public bool IsRemoveCommandEnabled
        {
            get
            {
                return this.commands[CommandKey.Remove].IsEnabled;
            }
            set
            {
                this.commands[CommandKey.Remove].IsEnabled = value;
            }
        }

        public void SetupCommands(IMenuProvider provider)
        {
        }

        /// <summary>
        /// Called by the builder when a run starts; the added event lets listeners react to the new
        /// root.
        /// </summary>
        public void AddScriptNode(ScriptNode scriptNode)
        {
            this.historyTreeNodes.Add(scriptNode);
            this.OnHistoryTreeNodeAdded(scriptNode);
        }

        /// <summary>
        /// Drops the selection field without raising SelectedNodeChanged, even when the removed run
        /// was not the selected one.
        /// </summary>
        public void RemoveScriptNode(ScriptNode scriptNode)
        {
            this.historyTreeNodes.Remove(scriptNode);
            this.selectedNode = null;
        }

        /// <summary>
        /// Updates selection quietly and ties the Remove command's availability to it: a null node
        /// disables Remove, any node enables it.
        /// </summary>
        public void SetSelectedNode(HistoryTreeNode selectedNode)
        {
            this.selectedNode = selectedNode;
            this.commands[CommandKey.Remove].IsEnabled = selectedNode != null;
        }

        /// <summary>
        /// Gathers the node's own messages and then, recursively, those of every descendant, and
        /// sorts the result with LogMessage's default ordering. A null node yields an empty array,
        /// so CopyLog copes with no selection.
        /// </summary>
        public LogMessage[] GetSelectionLogMessages(HistoryTreeNode targetNode)
        {
            List<LogMessage> logMessageList = new List<LogMessage>();
            if (targetNode != null)
            {
                logMessageList.AddRange(targetNode.GetLogMessages());
                if (targetNode.Children.Count > 0)
                {
                    foreach (HistoryTreeNode child in targetNode.Children)
                    {
                        LogMessage[] childMessages = this.GetSelectionLogMessages(child);
                        logMessageList.AddRange(childMessages);
                    }
                }
            }
            // Sorting after the merge puts parent and child messages back into one sequence
            // instead of grouping them by node.
            logMessageList.Sort();
            return logMessageList.ToArray();
        }

        /// <summary>
        /// Each command's action closes over this view model and reads selectedNode when it runs,
        /// not when the menu is built, so the commands always act on the current selection.
        /// </summary>
        private void SetUpContextMenu()
        {
            SimpleCommand expandOneCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.Expand(this.selectedNode);
                }
            };
            SimpleCommand collapseOneCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.Collapse(this.selectedNode);
                }
            };
            SimpleCommand expandAllCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.ExpandAll();
                }
            };
            SimpleCommand collapseAllCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.CollapseAll();
                }
            };
            SimpleCommand removeCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.Remove();
                }
            };
            SimpleCommand removeAllCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.RemoveAll();
                }
            };
            SimpleCommand copyCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.CopyLog();
                }
            };
            SimpleCommand prevErrorCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.JumpToPrevError();
                }
            };
            SimpleCommand nextErrorCommand = new SimpleCommand  { 
                ExecuteAction = param => 
                {  
                    this.JumpToNextError();
                }
            };
            // The dictionary keeps the commands reachable by key after the menu is built, for
            // example to toggle Remove's enabled state.
            this.commands[CommandKey.Expand] = expandOneCommand;
            this.commands[CommandKey.Collapse] = collapseOneCommand;
            this.commands[CommandKey.CollapseAll] = expandAllCommand;
            this.commands[CommandKey.ExpandAll] = collapseAllCommand;
            this.commands[CommandKey.Remove] = removeCommand;
            this.commands[CommandKey.RemoveAll] = removeAllCommand;
            this.commands[CommandKey.CopyLog] = copyCommand;
            this.commands[CommandKey.JumpToPrevError] = prevErrorCommand;
            this.commands[CommandKey.JumpToNextError] = nextErrorCommand;
            // Menu order is expand/collapse one, expand/collapse all, remove one/all, copy log,
            // then previous/next error, with separators between the groups.
            IList<IMenuItemViewModel> contextMenuItems = new List<IMenuItemViewModel>();
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModeExpandMenuLabel, expandOneCommand, null));
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelFoldMenuLabel, collapseOneCommand, null));
            contextMenuItems.Add(new MenuSeparatorViewModel());
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelExpandAllMenuLabel, expandAllCommand, null));
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelFoldAllMenuLabel, collapseAllCommand, null));
            contextMenuItems.Add(new MenuSeparatorViewModel());
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelDeleteMenuLabel, removeCommand, null));
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelDeleteAllMenuLabel, removeAllCommand, null));
            contextMenuItems.Add(new MenuSeparatorViewModel());
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelCopyLogMenuLabel, copyCommand, null));
            contextMenuItems.Add(new MenuSeparatorViewModel());
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelJumpToPrevErrorMenuLabel, prevErrorCommand, null));
            contextMenuItems.Add(new CommandMenuItemViewModel(HistoryStrings.HistoryTreeViewModelJumpToNextErrorMenuLabel, nextErrorCommand, null));
            // Assigning through the property raises a change notification so a bound menu picks up
            // the items.
            this.CommandItems = contextMenuItems;
        }

        /// <summary>
        /// Expands the node and, recursively, its whole subtree, so one command opens every level
        /// beneath the selection.
        /// </summary>
        private void Expand(HistoryTreeNode targetNode)
        {
            if (targetNode != null)
            {
                targetNode.IsExpanded = true;
                if (targetNode.Children.Count > 0)
                {
                    foreach (HistoryTreeNode child in targetNode.Children)
                    {
                        this.Expand(child);
                    }
                }
            }
        }

        /// <summary>
        /// Collapses only the given node; descendants keep their own IsExpanded flags and reappear
        /// as they were when it is reopened.
        /// </summary>
        private void Collapse(HistoryTreeNode targetNode)
        {
            if (targetNode != null)
            {
                targetNode.IsExpanded = false;
            }
        }

        private void ExpandAll()
        {
            foreach (HistoryTreeNode node in this.HistoryTreeNodes)
            {
                this.Expand(node);
            }
        }

        /// <summary>
        /// Collapses only the roots; deeper nodes keep their expanded state.
        /// </summary>
        private void CollapseAll()
        {
            foreach (HistoryTreeNode node in this.HistoryTreeNodes)
            {
                this.Collapse(node);
            }
        }

        /// <summary>
        /// Removes the whole run that the selection belongs to. A selected component resolves to
        /// its ParentScriptNode, so choosing any component deletes its entire script run. Other
        /// node kinds, and no selection, do nothing.
        /// </summary>
        private void Remove()
        {
            if (this.selectedNode != null)
            {
                if (this.selectedNode is ScriptNode)
                {
                    this.RemoveScriptNode((ScriptNode) this.selectedNode);
                }
                else
                {
                    if (this.selectedNode is ComponentNode)
                    {
                        ScriptNode scriptNode = ((ComponentNode) this.selectedNode).ParentScriptNode;
                        this.RemoveScriptNode(scriptNode);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the roots into a separate list first, because removing from the
        /// ObservableCollection while enumerating it would throw.
        /// </summary>
        private void RemoveAll()
        {
            List<HistoryTreeNode> removeList = new List<HistoryTreeNode>();
            foreach (HistoryTreeNode node in this.HistoryTreeNodes)
            {
                removeList.Add(node);
            }
            foreach (HistoryTreeNode root in removeList)
            {
                this.RemoveScriptNode((ScriptNode) root);
            }
        }

        /// <summary>
        /// Each line holds the message text followed directly by the failure message, if any, with
        /// no separator between them. With no selection the clipboard receives an empty string.
        /// </summary>
        private void CopyLog()
        {
            LogMessage[] logMessages = this.GetSelectionLogMessages(this.selectedNode);
            StringBuilder buf = new StringBuilder();
            foreach (LogMessage logMessage in logMessages)
            {
                buf.Append(logMessage.Message);
                if (logMessage.FailureInfo != null)
                {
                    buf.Append(logMessage.FailureInfo.Message);
                }
                buf.Append(Environment.NewLine);
            }
            Clipboard.SetText(buf.ToString());
        }

        /// <summary>
        /// Walks the flattened tree backwards from the selection and selects the nearest earlier
        /// node with HasError. With no selection the search starts at the last node. If no error
        /// node is found, the selection stays unchanged and nothing wraps around.
        /// </summary>
        private void JumpToPrevError()
        {
            bool beforeSelection = true;
            if (this.selectedNode != null)
            {
                beforeSelection = true;
            }
            else
            {
                beforeSelection = false;
            }
            // GetAllNodes returns pre-order, parent before children; reversing it makes the scan
            // run from the bottom of the tree upwards.
            HistoryTreeNode[] nodes = this.GetAllNodes(this.HistoryTreeNodes);
            Array.Reverse(nodes);
            foreach (HistoryTreeNode node in nodes)
            {
                if (!beforeSelection)
                {
                    if (!node.HasError)
                    {
                        continue;
                    }
                    this.SelectedNode = node;
                    break;
                }
                // Only nodes after the selected one in the reversed order are tested; the selected
                // node itself is skipped because the flag flips only after it has been checked.
                if (node == this.SelectedNode)
                {
                    beforeSelection = false;
                }
            }
        }

        /// <summary>
        /// Same scan as JumpToPrevError in forward pre-order. For example, with nodes A,
        /// B(selected), C, D(error), the walk skips A and B, then tests C and selects D.
        /// </summary>
        private void JumpToNextError()
        {
            bool beforeSelection = true;
            if (this.selectedNode != null)
            {
                beforeSelection = true;
            }
            else
            {
                beforeSelection = false;
            }
            foreach (HistoryTreeNode node in this.GetAllNodes(this.HistoryTreeNodes))
            {
                if (!beforeSelection)
                {
                    if (!node.HasError)
                    {
                        continue;
                    }
                    this.SelectedNode = node;
                    break;
                }
                if (node == this.selectedNode)
                {
                    beforeSelection = false;
                }
            }
        }

        /// <summary>
        /// Flattens the tree depth-first with each parent listed before its children, giving the
        /// order the error jumps walk.
        /// </summary>
        private HistoryTreeNode[] GetAllNodes(IEnumerable<HistoryTreeNode> nodes)
        {
            List<HistoryTreeNode> nodeList = new List<HistoryTreeNode>();
            foreach (HistoryTreeNode node in nodes)
            {
                nodeList.Add(node);
                if (node.Children.Count > 0)
                {
                    HistoryTreeNode[] childNodes = this.GetAllNodes(node.Children);
                    nodeList.AddRange(childNodes);
                }
            }
            return nodeList.ToArray();
        }

        /// <summary>
        /// Raised from OnComponentStarted with the parent node rather than the new child, so
        /// listeners learn which node gained children.
        /// </summary>
        private void OnHistoryTreeNodeAdded(HistoryTreeNode targetNode)
        {
            if (this.HistoryTreeNodeAdded != null)
            {
                this.HistoryTreeNodeAdded(this, new Framework.Util.EventArgs<HistoryTreeNode>(targetNode));
            }
        }

        /// <summary>
        /// Both events start with an empty handler so they can be invoked without a null check.
        /// </summary>
        public event EventHandler<Framework.Util.EventArgs<HistoryTreeNode>> SelectedNodeChanged = (sender, e) => 
        {

        };
        public event EventHandler<Framework.Util.EventArgs<HistoryTreeNode>> HistoryTreeNodeAdded = (sender, e) => 
        {

        };

        /// <summary>
        /// Turns the execution service's event stream into tree nodes. Start events create nodes,
        /// push them and mark them open; end events close them and pop. Messages attach to
        /// whichever node is on top of the logging stack.
        /// </summary>
        public class HistoryTreeNodeBuilder
        {
            /// <summary>
            /// Cap on children recorded per loop node; CheckAndCreateOmittedNodes folds further
            /// iterations into a counter.
            /// </summary>
            public static readonly int DefaultLogEndIndex = 100;
            /// <summary>
            /// Nodes that have started but not ended, in start order; GetParentNode searches it
            /// newest first, and GetOpeningNodeByComponentModel oldest first.
            /// </summary>
            private readonly IList<HistoryTreeNode> executingNodeList = new List<HistoryTreeNode>();
            /// <summary>
            /// The current log target: the script node at the bottom, then each open component node
            /// above it.
            /// </summary>
            private readonly Stack<HistoryTreeNode> loggingTargetNodeStack = new Stack<HistoryTreeNode>();
            /// <summary>
            /// Cache of component lookups by id, cleared at each run start so models from an
            /// earlier run are not reused.
            /// </summary>
            private readonly Dictionary<string, ComponentModel> componentMap = new Dictionary<string, ComponentModel>();
            private readonly HistoryTreeViewModel viewModel;
            private readonly IScriptExecutionService executionService;
            private readonly IContextService contextService;
            /// <summary>
            /// Running variable values for the whole run; nodes receive copies of it when they end.
            /// </summary>
            private VariableSnapshot variableSnapshot;
            private ScriptNode currentScriptNode;
            /// <summary>
            /// While set, all messages go to this node instead of the stack top; only the first
            /// thread component started fills it, until that thread ends.
            /// </summary>
            private ComponentNode executingThreadNode;

            /// <summary>
            /// Subscribes to all 14 execution-service events; Dispose removes the same 14, which
            /// works because delegate equality compares target and method.
            /// </summary>
            public HistoryTreeNodeBuilder(HistoryTreeViewModel viewModel)
            {
                this.viewModel = viewModel;
                this.executionService = viewModel.DesignerContext.GetService<IScriptExecutionService>();
                this.contextService = viewModel.DesignerContext.GetService<IContextService>();
                this.executionService.ExecutionStarted += new EventHandler<ExecutionStartEventArgs>(this.OnExecutionStarted);
                this.executionService.ExecutionEnded += new EventHandler<ExecutionEndEventArgs>(this.OnExecutionEnded);
                this.executionService.ComponentStarted += new EventHandler<ComponentStartEventArgs>(this.OnComponentStarted);
                this.executionService.ComponentEnded += new EventHandler<ComponentEndEventArgs>(this.OnComponentEnded);
                this.executionService.ErrorMessageReceived += new EventHandler<MessageEventArgs>(this.OnErrorMessageReceived);
                this.executionService.NoticeMessageReceived += new EventHandler<MessageEventArgs>(this.OnNoticeMessageReceived);
                this.executionService.WarnMessageReceived += new EventHandler<MessageEventArgs>(this.OnWarnMessageReceived);
                this.executionService.FwarnMessageReceived += new EventHandler<MessageEventArgs>(this.OnFwarnMessageReceived);
                this.executionService.InfoMessageReceived += new EventHandler<MessageEventArgs>(this.OnInfoMessageReceived);
                this.executionService.FinfoMessageReceived += new EventHandler<MessageEventArgs>(this.OnFinfoMessageReceived);
                this.executionService.FinestMessageReceived += new EventHandler<MessageEventArgs>(this.OnFinestMessageReceived);
                this.executionService.DebugMessageReceived += new EventHandler<MessageEventArgs>(this.OnDebugMessageReceived);
                this.executionService.DevMessageReceived += new EventHandler<MessageEventArgs>(this.OnDevMessageReceived);
                this.executionService.VariableSet += new EventHandler<VariableSetEventArgs>(this.OnVariableSet);
            }

            public void Dispose()
            {
                this.executionService.ExecutionEnded -= new EventHandler<ExecutionEndEventArgs>(this.OnExecutionEnded);
                this.executionService.ExecutionStarted -= new EventHandler<ExecutionStartEventArgs>(this.OnExecutionStarted);
                this.executionService.ComponentStarted -= new EventHandler<ComponentStartEventArgs>(this.OnComponentStarted);
                this.executionService.ComponentEnded -= new EventHandler<ComponentEndEventArgs>(this.OnComponentEnded);
                this.executionService.ErrorMessageReceived -= new EventHandler<MessageEventArgs>(this.OnErrorMessageReceived);
                this.executionService.NoticeMessageReceived -= new EventHandler<MessageEventArgs>(this.OnNoticeMessageReceived);
                this.executionService.WarnMessageReceived -= new EventHandler<MessageEventArgs>(this.OnWarnMessageReceived);
                this.executionService.FwarnMessageReceived -= new EventHandler<MessageEventArgs>(this.OnFwarnMessageReceived);
                this.executionService.InfoMessageReceived -= new EventHandler<MessageEventArgs>(this.OnInfoMessageReceived);
                this.executionService.FinfoMessageReceived -= new EventHandler<MessageEventArgs>(this.OnFinfoMessageReceived);
                this.executionService.FinestMessageReceived -= new EventHandler<MessageEventArgs>(this.OnFinestMessageReceived);
                this.executionService.DebugMessageReceived -= new EventHandler<MessageEventArgs>(this.OnDebugMessageReceived);
                this.executionService.DevMessageReceived -= new EventHandler<MessageEventArgs>(this.OnDevMessageReceived);
                this.executionService.VariableSet -= new EventHandler<VariableSetEventArgs>(this.OnVariableSet);
            }

            /// <summary>
            /// Setting a script node also pushes it as the bottom log target and adds it to the
            /// view model as a new root, so it must be set once per run, before any component
            /// events arrive.
            /// </summary>
            public ScriptNode CurrentScriptNode
            {
                get
                {
                    return this.currentScriptNode;
                }
                set
                {
                    this.currentScriptNode = value;
                    this.loggingTargetNodeStack.Push(this.currentScriptNode);
                    this.viewModel.AddScriptNode(this.currentScriptNode);
                }
            }

            public ComponentNode ExecutingThreadNode
            {
                get
                {
                    return this.executingThreadNode;
                }
                set
                {
                    this.executingThreadNode = value;
                }
            }

            /// <summary>
            /// Starts a new run: empties the component cache, creates the root node from the run's
            /// timestamp, model and debug flag, and starts an empty variable snapshot.
            /// </summary>
            private void OnExecutionStarted(object sender, ExecutionStartEventArgs args)
            {
                this.componentMap.Clear();
                ScriptModel scriptModel = args.ScriptModel;
                long timestamp = args.Timestamp;
                bool isDebugMode = args.IsDebugMode;
                ScriptNode node = new ScriptNode(timestamp, scriptModel, isDebugMode);
                this.CurrentScriptNode = node;
                this.variableSnapshot = new VariableSnapshot();
            }

            /// <summary>
            /// An error is flagged only when the exit status is negative and failure information is
            /// present. The root then gets its end time and the final snapshot. Clear empties the
            /// open list and stack, while CurrentScriptNode keeps pointing at the finished node.
            /// </summary>
            private void OnExecutionEnded(object sender, ExecutionEndEventArgs args)
            {
                ScriptRunResult result = args.Result;
                FailureInfo failureInfo = result.FailureInfo;
                if ((result.ExitStatus < 0) && (failureInfo != null))
                {
                    this.CurrentScriptNode.HasError = true;
                }
                ScriptNode targetNode = this.CurrentScriptNode;
                targetNode.EndTime = args.Timestamp;
                this.SetVariableSnapshot(targetNode);
                this.Clear();
            }

            /// <summary>
            /// Unknown component ids are ignored. A start inside a loop past the child cap is
            /// counted in an OmittedNode, and nothing is pushed, so the matching end finds no open
            /// node unless the same component is still open elsewhere.
            /// </summary>
            private void OnComponentStarted(object sender, ComponentStartEventArgs args)
            {
                ComponentModel component = this.GetComponentById(args.ComponentId);
                if (component != null)
                {
                    HistoryTreeNode parentNode = this.GetParentNode(component);
                    if (!this.CheckAndCreateOmittedNodes(parentNode))
                    {
                        ComponentNode componentNode = new ComponentNode(args.Timestamp, parentNode, component) {
                            ParentScriptNode = this.CurrentScriptNode
                        };
                        // Attaches the node to the tree and then marks it open, so it becomes the
                        // log target and a candidate parent for later starts.
                        parentNode.Add(componentNode);
                        this.Add(componentNode);
                        parentNode.IsExpanded = true;
                        this.viewModel.OnHistoryTreeNodeAdded(parentNode);
                        if ((component is ThreadComponentModel) && (this.ExecutingThreadNode == null))
                        {
                            this.ExecutingThreadNode = componentNode;
                        }
                        // A bracket component also gets one child node per control logic model,
                        // each with timestamp 0, all pushed as open. The last one pushed becomes
                        // the log target, and the bracket's end event closes them.
                        if (component is BracketComponentModel)
                        {
                            BracketComponentModel bracketComponentModel = (BracketComponentModel) component;
                            foreach (ControlLogicModel controlLogic in bracketComponentModel.ControlLogicModels)
                            {
                                ComponentNode childNode = new ComponentNode(0L, componentNode, controlLogic) {
                                    ParentScriptNode = this.CurrentScriptNode
                                };
                                componentNode.Add(childNode);
                                this.Add(childNode);
                                componentNode.IsExpanded = true;
                                this.viewModel.OnHistoryTreeNodeAdded(componentNode);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sets end time and a variable snapshot on the open node for this component. A failure
            /// adds a red message holding the failure info to the current target and flags the
            /// node. The node is then popped.
            /// </summary>
            private void OnComponentEnded(object sender, ComponentEndEventArgs args)
            {
                ComponentModel component = this.GetComponentById(args.ComponentId);
                if (component != null)
                {
                    ComponentNode componentNode = this.GetOpeningNodeByComponentModel(component);
                    if (componentNode != null)
                    {
                        long timestamp = args.Timestamp;
                        componentNode.EndTime = timestamp;
                        this.SetVariableSnapshot(componentNode);
                        FailureInfo failureInfo = args.FailureInfo;
                        if (failureInfo != null)
                        {
                            // Logged before any pop, so the failure message lands on this
                            // component's node or on the thread node if one is executing.
                            this.AppendMessage(Colors.Red, "", failureInfo);
                            componentNode.HasError = true;
                        }
                        // Closes the open node of each control logic model reached by the
                        // bracket's output flows, giving it the bracket's end time and popping it.
                        if (component is BracketComponentModel)
                        {
                            BracketComponentModel comp = (BracketComponentModel) component;
                            foreach (RelationModel relation in comp.OutputFlows)
                            {
                                if (relation.ToModel is ControlLogicModel)
                                {
                                    ControlLogicModel controlLogicModel = (ControlLogicModel) relation.ToModel;
                                    this.GetParentNode(controlLogicModel);
                                    ComponentNode controlLogicNode = this.GetOpeningNodeByComponentModel(controlLogicModel);
                                    controlLogicNode.EndTime = timestamp;
                                    this.Remove(controlLogicNode);
                                }
                            }
                        }
                        // When the ending component is the tracked thread, that node records end
                        // time, error state and a snapshot, and the thread routing stops, so
                        // messages go back to the stack top.
                        if ((this.ExecutingThreadNode != null) && (this.ExecutingThreadNode.Component == component))
                        {
                            this.ExecutingThreadNode.EndTime = timestamp;
                            this.ExecutingThreadNode.HasError = failureInfo != null;
                            this.SetVariableSnapshot(this.ExecutingThreadNode);
                            this.ExecutingThreadNode = null;
                        }
                        // Pops the stack top rather than searching for componentNode, so ends must
                        // arrive in reverse order of starts for the stack to stay aligned with the
                        // open list.
                        this.Remove(componentNode);
                    }
                }
            }

            /// <summary>
            /// Each message level maps to a fixed text color; notice and info share black.
            /// </summary>
            private void OnErrorMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Colors.Red, args.Message);
            }

            private void OnWarnMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0x80, 0, 0), args.Message);
            }

            private void OnFwarnMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0xc6, 0x60, 0), args.Message);
            }

            private void OnNoticeMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Colors.Black, args.Message);
            }

            private void OnInfoMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Colors.Black, args.Message);
            }

            private void OnFinfoMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0x40, 0x40, 0x40), args.Message);
            }

            private void OnFinestMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0x80, 0x80, 0x80), args.Message);
            }

            private void OnDebugMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0xa8, 0xa8, 0xa8), args.Message);
            }

            private void OnDevMessageReceived(object sender, MessageEventArgs args)
            {
                this.AppendMessage(Color.FromArgb(0xff, 0, 0x80, 0x40), args.Message);
            }

            /// <summary>
            /// Records the new value and marks the variable as changed; if the variable exists in
            /// the workspace, the id of its owning script is added to the snapshot's related
            /// scripts.
            /// </summary>
            private void OnVariableSet(object sender, VariableSetEventArgs args)
            {
                string id = args.VariableId;
                string value = args.VariableValue;
                this.variableSnapshot.SetValue(id, value);
                this.variableSnapshot.AddChangedVariable(id);
                VariableModel variable = this.GetVariableById(id);
                if (variable != null)
                {
                    this.variableSnapshot.AddRelatedScript(variable.Script.ScriptModel.ID);
                }
            }

            /// <summary>
            /// Linear search over every variable of every script in every project, returning the
            /// first id match or null; unlike components, results are not cached.
            /// </summary>
            private VariableModel GetVariableById(string variableId)
            {
                WorkspaceModel workspace = this.contextService.Workspace;
                foreach (ProjectModel project in workspace.Projects)
                {
                    foreach (ScriptModel script in project.Scripts)
                    {
                        foreach (VariableModel variable in script.ScriptContent.Variables)
                        {
                            if (variable.ID == variableId)
                            {
                                return variable;
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Add and Remove must be called in matched pairs: Remove takes the given node out of
            /// the open list but pops whatever is on top of the stack.
            /// </summary>
            public void Add(HistoryTreeNode node)
            {
                this.executingNodeList.Add(node);
                this.loggingTargetNodeStack.Push(node);
            }

            public void Remove(HistoryTreeNode node)
            {
                this.executingNodeList.Remove(node);
                this.loggingTargetNodeStack.Pop();
            }

            /// <summary>
            /// Throws InvalidOperationException on an empty stack, as Stack.Peek does;
            /// AppendMessage relies on that to drop messages that have no target.
            /// </summary>
            public HistoryTreeNode Peek()
            {
                return this.loggingTargetNodeStack.Peek();
            }

            public void Clear()
            {
                this.executingNodeList.Clear();
                this.loggingTargetNodeStack.Clear();
            }

            /// <summary>
            /// Returns the first open ComponentNode whose model is the given component, or null;
            /// the script node is never matched.
            /// </summary>
            public ComponentNode GetOpeningNodeByComponentModel(ComponentModel component)
            {
                foreach (HistoryTreeNode node in this.executingNodeList)
                {
                    ComponentNode componentNode = node as ComponentNode;
                    if ((componentNode != null) && (componentNode.Component == component))
                    {
                        return componentNode;
                    }
                }
                return null;
            }

            /// <summary>
            /// Picks the parent for a starting component. The scan walks open component nodes
            /// newest first and returns the first one whose model appears in
            /// ComponentModelUtil.GetComponentsBefore for this component. It also accepts an open
            /// script-call node whose target script owns the component. When nothing matches, the
            /// run's root node is used.
            /// </summary>
            public HistoryTreeNode GetParentNode(ComponentModel component)
            {
                List<HistoryTreeNode> reversedList = new List<HistoryTreeNode>(this.executingNodeList);
                reversedList.Reverse();
                foreach (HistoryTreeNode openingNode in reversedList)
                {
                    if (openingNode is ComponentNode)
                    {
                        ComponentNode componentNode = (ComponentNode) openingNode;
                        ComponentModel openingComponent = componentNode.Component;
                        foreach (ComponentModel before in ComponentModelUtil.GetComponentsBefore(component))
                        {
                            if (openingComponent == before)
                            {
                                return componentNode;
                            }
                        }
                        if (openingComponent is ScriptCallComponentModel)
                        {
                            ScriptCallComponentModel scriptCallComponent = (ScriptCallComponentModel) openingComponent;
                            ScriptContent targetScript = this.GetTargetScriptOfScriptCall(scriptCallComponent);
                            if (component.Script == targetScript)
                            {
                                return componentNode;
                            }
                        }
                    }
                }
                return this.CurrentScriptNode;
            }

            /// <summary>
            /// Resolves a script-call component to the script content it calls. Same-project calls
            /// look up the script name in the caller's project. Other calls find the project whose
            /// ServiceName matches. Null is returned if either the project or a script with that
            /// exact name is missing.
            /// </summary>
            private ScriptContent GetTargetScriptOfScriptCall(ScriptCallComponentModel scriptCall)
            {
                ProjectModel targetProject = null;
                string scriptName = null;
                if (scriptCall.SameProject)
                {
                    targetProject = scriptCall.Script.ScriptModel.Project;
                    scriptName = scriptCall.ScriptNameInProject;
                }
                else
                {
                    targetProject = this.contextService.Workspace.Projects.Children.FirstOrDefault<ProjectModel>(prj => prj.ServiceName == scriptCall.ServiceName);
                    scriptName = scriptCall.ScriptNameInService;
                }
                if (targetProject == null)
                {
                    return null;
                }
                ScriptModel targetScript = targetProject.Scripts.Children.FirstOrDefault<ScriptModel>(script => script.Name.Equals(scriptName));
                return ((targetScript != null) ? targetScript.ScriptContent : null);
            }

            private void AppendMessage(Color color, string message)
            {
                this.AppendMessage(color, message, null);
            }

            /// <summary>
            /// Does nothing before a run has a script node. Each message takes the script's next
            /// serial number, so messages in one run can be ordered across all nodes. An empty
            /// stack makes Peek throw, and the catch drops the message silently.
            /// </summary>
            private void AppendMessage(Color color, string message, FailureInfo failureInfo)
            {
                if (this.CurrentScriptNode != null)
                {
                    LogMessage logMessage = new LogMessage(color, message, this.CurrentScriptNode.NextLogSerialNumber, failureInfo);
                    if (this.ExecutingThreadNode == null)
                    {
                        try
                        {
                            HistoryTreeNode scope = this.Peek();
                            scope.AddLogMessage(logMessage);
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                    else
                    {
                        this.ExecutingThreadNode.AddLogMessage(logMessage);
                    }
                }
            }

            /// <summary>
            /// Serves repeat lookups from the per-run cache. On a miss it scans every component of
            /// every script in the workspace, caching only hits, so a missing id is searched again
            /// each time.
            /// </summary>
            private ComponentModel GetComponentById(string id)
            {
                if (this.componentMap.ContainsKey(id))
                {
                    return this.componentMap[id];
                }
                foreach (ProjectModel project in this.contextService.Workspace.Projects)
                {
                    foreach (ScriptModel script in project.Scripts)
                    {
                        foreach (ComponentModel component in script.ScriptContent.Components)
                        {
                            if (component.ID == id)
                            {
                                this.componentMap.Add(id, component);
                                return component;
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns true when the start was absorbed into an omitted-count node instead of
            /// getting its own node. With the default cap of 100, a loop node whose TotalChildCount
            /// is 99 or less still gets a real child. At 100 or more, the latest OmittedNode child
            /// is reused, or one is created, and its count goes up by one.
            /// </summary>
            private bool CheckAndCreateOmittedNodes(HistoryTreeNode parentNode)
            {
                ComponentNode componentNode = parentNode as ComponentNode;
                if (componentNode != null)
                {
                    LoopComponentModel loopComponent = componentNode.Component as LoopComponentModel;
                    if (loopComponent != null)
                    {
                        if ((DefaultLogEndIndex - 1) >= componentNode.TotalChildCount)
                        {
                            return false;
                        }
                        OmittedNode omittedNode = GetOmittedNode(componentNode);
                        if (omittedNode == null)
                        {
                            omittedNode = new OmittedNode(0L, parentNode);
                            componentNode.Add(omittedNode);
                        }
                        omittedNode.IncrementOmittedLogCount();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Searches children from last to first, so the most recently added OmittedNode is
            /// returned; null if there is none.
            /// </summary>
            private static OmittedNode GetOmittedNode(HistoryTreeNode historyNode)
            {
                List<HistoryTreeNode> list = new List<HistoryTreeNode>();
                foreach (HistoryTreeNode node in historyNode.Children)
                {
                    list.Add(node);
                }
                HistoryTreeNode[] array = list.ToArray();
                Array.Reverse(array);
                foreach (HistoryTreeNode child in array)
                {
                    if (child is OmittedNode)
                    {
                        return (OmittedNode) child;
                    }
                }
                return null;
            }

            /// <summary>
            /// Gives the node a copy of the current values, then clears only the changed-variable
            /// list. For example, if x changes, component A ends, then y changes and B ends, A's
            /// snapshot lists x as changed while B's lists only y, though both carry x's current
            /// value.
            /// </summary>
            private void SetVariableSnapshot(HistoryTreeNode targetNode)
            {
                VariableSnapshot variableSnapshot = this.variableSnapshot.Copy();
                targetNode.SetVariableSnapshot(variableSnapshot);
                this.variableSnapshot.ClearChangedVariables();
            }
        }

        /// <summary>
        /// Keys of the commands dictionary filled in SetUpContextMenu.
        /// </summary>
        public enum CommandKey
        {
            Expand,
            Collapse,
            ExpandAll,
            CollapseAll,
            Remove,
            RemoveAll,
            CopyLog,
            JumpToPrevError,
            JumpToNextError
        }
    }
}
