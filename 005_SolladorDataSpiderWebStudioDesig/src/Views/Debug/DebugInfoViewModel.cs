/*
 * Mirrors the scripts and variables of a running or snapshotted script execution for a debug view.
 * A debug-mode execution start clears everything. Each script start either resets the variables of
 * a listed script to their initial values or adds the script from the workspace. Variable-set
 * events update the shown entry through a map keyed by variable ID. The IDs set during one
 * component run are raised as ChangedVariablesDetected when that component ends. Snapshots drop
 * scripts they do not relate to, add the related ones and write the stored values. Dispose removes
 * the handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Resources.Designer.Debug;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Debug
{
    public class DebugInfoViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable
    {
        private readonly IScriptExecutionService executionService;
        private readonly IContextService contextService;
        private readonly IDebugInfoService debugInfoService;
        private readonly ObservableCollection<ScriptInfo> scripts = new ObservableCollection<ScriptInfo>();
        /// <summary>
        /// Holds the same VariableInfo objects that sit inside the ScriptInfo entries, so writing
        /// Value here changes what the view shows; AddScript and RemoveScript keep it in step with
        /// scripts, and Clear empties both together.
        /// </summary>
        private readonly Dictionary<string, VariableInfo> variableInfoMap = new Dictionary<string, VariableInfo>();

        private System.Collections.IEnumerable commandItems;
        private VariableInfo currentVariable;
        private bool isLocked;

        /// <summary>
        /// IDs set since the last ComponentStarted, in order; a variable set twice within one
        /// component appears twice.
        /// </summary>
        private List<string> changedVariableIds = new List<string>();

        /// <summary>
        /// Both backing delegates start with an empty lambda that outside code cannot unsubscribe,
        /// so they can be invoked without a null check even when nobody has subscribed.
        /// </summary>
        event EventHandler<ChangedVariablesDetectedEventArgs> eventHandler
             = (sender, e) => { };
        event EventHandler executionEvent = (sender, e) => { }; 

        public event EventHandler<ChangedVariablesDetectedEventArgs> ChangedVariablesDetected
        {
            add { eventHandler += value; }
            remove { eventHandler -= value; }
        }

        public event EventHandler ExecutionEnded
        {
            add { executionEvent += value; }
            remove { executionEvent -= value; }
        }

        /// <summary>
        /// Services come from the designer context, and this instance is then subscribed to them;
        /// until Dispose runs, those services hold references to it through the delegates.
        /// </summary>
        public DebugInfoViewModel(DesignerContext context) : base(context)
        {
            executionService = context.GetService<IScriptExecutionService>();
            contextService = context.GetService<IContextService>();
            debugInfoService = context.GetService<IDebugInfoService>();

            SetUpContextMenu();

            executionService.ExecutionStarted += OnExecutionStarted;
            executionService.ScriptStarted += OnScriptStarted;
            executionService.VariableSet += OnVariableSet;
            executionService.ComponentStarted += OnComponentStarted;
            executionService.ComponentEnded += OnComponentEnded;
            executionService.ExecutionEnded += OnExecutionEnded;

            debugInfoService.VariableSnapshotSet += OnVariableSnapshotSet;
            contextService.LockStateChanged += OnContextServiceLockStateChanged;
        }

        public void Dispose()
        {
            executionService.ExecutionStarted -= OnExecutionStarted;
            executionService.ScriptStarted -= OnScriptStarted;
            executionService.VariableSet -= OnVariableSet;
            executionService.ComponentStarted -= OnComponentStarted;
            executionService.ComponentEnded -= OnComponentEnded;
            executionService.ExecutionEnded -= OnExecutionEnded;

            debugInfoService.VariableSnapshotSet -= OnVariableSnapshotSet;
            contextService.LockStateChanged -= OnContextServiceLockStateChanged;
        }

        public ObservableCollection<ScriptInfo> ScriptInfos
        {
            get { return scripts; }
        }

        public System.Collections.IEnumerable CommandItems
        {
            get
            {
                return commandItems;
            }
            set
            {
                commandItems = value;
                NotifyPropertyChanged("CommandItems");
            }
        }

        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
            set
            {
                isLocked = value;
                NotifyPropertyChanged("IsLocked");
            }
        }

        public void SetupCommands(IMenuProvider provider)
        {
        }

        /// <summary>
        /// Runs that are not in debug mode leave the previous scripts and values in place.
        /// </summary>
        private void OnExecutionStarted(object sender, ExecutionStartEventArgs args)
        {
            if (!args.IsDebugMode)
            {
                return;
            }

            Clear();
        }

        private void OnScriptStarted(object sender, ScriptStartEventArgs args)
        {
            var scriptId = args.ScriptId;
            // A script already listed keeps its entries and only has its values reset; a script
            // not yet listed is looked up in the workspace, and an ID found in no project is
            // ignored.
            var scriptInfo = scripts.FirstOrDefault(script => script.GetScriptId() == scriptId);
            if (scriptInfo != null)
            {
                foreach (var variableInfo in scriptInfo.VariableInfos)
                {
                    variableInfo.ResetToInitialValue();
                }

                return;
            }
            
            var scriptModel = GetScript(scriptId);
            if (scriptModel == null)
            {
                return;
            }

            AddScript(scriptModel);
        }

        /// <summary>
        /// Only IDs registered through AddScript are updated and recorded; events for any other
        /// variable are dropped and are not reported as changed.
        /// </summary>
        private void OnVariableSet(object sender, VariableSetEventArgs args)
        {
            if (!variableInfoMap.ContainsKey(args.VariableId))
            {
                return;
            }

            changedVariableIds.Add(args.VariableId);
            
            var variableInfo = variableInfoMap[args.VariableId];
            variableInfo.Value = args.VariableValue;
        }
        
        private void OnComponentStarted(object sender, ComponentStartEventArgs args)
        {
            // Each component starts with an empty record, so the event raised at its end covers
            // only that component's assignments.
            changedVariableIds = new List<string>();
        }

        private void OnComponentEnded(object sender, ComponentEndEventArgs args)
        {
            // The event is raised only when at least one listed variable was set during the
            // component; for example, assignments to A and then B give the array ["A", "B"].
            if(changedVariableIds.Count > 0)
            {
                eventHandler(this, new ChangedVariablesDetectedEventArgs(changedVariableIds.ToArray()));
            }
        }
        
        private void OnExecutionEnded(object sender, ExecutionEndEventArgs args)
        {
            // Forwarded for every execution end, whether or not the run was in debug mode.
            executionEvent(this, EventArgs.Empty);
        }

        private void OnVariableSnapshotSet(object sender, VariableSnapshotEventArgs args)
        {
            VariableSnapshot variableSnapshot = args.VariableSnapshot;
            // A snapshot event without a snapshot leaves the current state untouched.
            if(variableSnapshot == null)
            {
                return;
            }

            //snapshot에 소속되지 않은 script info 지우기
            ScriptInfo[] scriptInfoArr = scripts.ToArray();
            // The loop walks an array copy, because removing from the observable collection while
            // enumerating it would throw InvalidOperationException.
            foreach (ScriptInfo scriptInfo in scriptInfoArr)
            {
                if (!variableSnapshot.RelatedScriptIDs.Contains(scriptInfo.GetScriptId()))
                    RemoveScript(scriptInfo);
            }
          
            // Every script of every workspace project whose ID is in RelatedScriptIDs goes through
            // AddScript, so scripts already listed keep their entries but are reset to initial
            // values before the snapshot values are written.
            WorkspaceModel workspace = contextService.Workspace;

            // script info 추가하기
            foreach (ProjectModel proj in workspace.Projects)
            {
                foreach(ScriptModel script in proj.Scripts)
                {
                    foreach(string relScriptId in variableSnapshot.RelatedScriptIDs)
                    {
                        if (script.ID == relScriptId)
                            AddScript(script);
                    }
                }
            }

            //변수 값 갱신
            foreach (var variableId in variableSnapshot.VariableIDs)
            {
                // Values go through SetVariableValue, which skips IDs without an entry in the map;
                // the second loop writes the ChangedVariables IDs with the same GetValue lookup.
                SetVariableValue(variableId, variableSnapshot.GetValue(variableId));
            }

            foreach(var variableId in variableSnapshot.ChangedVariables)
            {
                SetVariableValue(variableId, variableSnapshot.GetValue(variableId));
            }
        }

        private void OnContextServiceLockStateChanged(object sender, ValueChangedEventArgs<bool> valueChangedEventArgs)
        {
            IsLocked = valueChangedEventArgs.NewValue;
        }

        public void Clear()
        {
            scripts.Clear();
            variableInfoMap.Clear();
        }

        public void SetCurrentVariable(VariableInfo variableInfo)
        {
            currentVariable = variableInfo;
        }

        /// <summary>
        /// Builds a ScriptInfo with one VariableInfo per script variable and registers each one by
        /// ID; variable IDs must be unique across all listed scripts, because Dictionary.Add throws
        /// on a duplicate key.
        /// </summary>
        private void AddScript(ScriptModel script)
        {
            var scriptInfo = scripts.FirstOrDefault(info => info.GetScriptId() == script.ID);
            if (scriptInfo == null)
            {
                scriptInfo = new ScriptInfo(script.ID, script.Name);

                foreach (var variable in script.ScriptContent.Variables)
                {
                    var variableInfo = new VariableInfo(variable.ID, variable.Name, variable.ValueType, variable.InitialValue);
                    scriptInfo.AddVariable(variableInfo);
                    variableInfoMap.Add(variable.ID, variableInfo);
                }
                scripts.Add(scriptInfo);
            }

            // This runs for new and existing entries alike, setting each variable by name to its
            // initial value, so re-adding a script discards its current values.
            foreach (var variable in script.ScriptContent.Variables)
            {
                scriptInfo.SetVariableValue(variable.Name, variable.InitialValue);
            }
        }

        /// <summary>
        /// The map entries go first, so that no ID is left pointing at a variable whose script is
        /// no longer shown.
        /// </summary>
        private void RemoveScript(ScriptInfo script)
        {
            foreach (var variableInfo in script.VariableInfos)
            {
                variableInfoMap.Remove(variableInfo.Id);
            }

            scripts.Remove(script);
        }

        private void SetVariableValue(string variableId, string variableValue)
        {
            if (!variableInfoMap.ContainsKey(variableId))
            {
                return;
            }

            VariableInfo variableInfo = variableInfoMap[variableId];
            variableInfo.Value = variableValue;
        }

        /// <summary>
        /// Copies the variable last passed to SetCurrentVariable and does nothing when none has
        /// been selected.
        /// </summary>
        private void CopyVariableValue()
        {
            if (currentVariable == null)
            {
                return;
            }

            Clipboard.SetText(currentVariable.Value);
        }

        private void CopyAllVariables()
        {
            var sb = new StringBuilder();

            // Produces one block per script, for example a script Main with x set to 1 gives
            // "Main\n\tx= 1\n\n".
            foreach (ScriptInfo scriptInfo in scripts)
            {
                sb.Append(scriptInfo.ScriptName).Append("\n");

                foreach (VariableInfo info in scriptInfo.VariableInfos)
                {
                    sb.Append("\t");
                    sb.Append(info.Name);
                    sb.Append("= ");
                    sb.Append(info.Value);
                    sb.Append("\n");
                }
                sb.Append("\n");
            }

            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Returns the first script whose ID matches, searching the Children of each project's
        /// Scripts in workspace order, and returns null when there is no match.
        /// </summary>
        private ScriptModel GetScript(string scriptId)
        {
            WorkspaceModel workspace = contextService.Workspace;

            foreach (ProjectModel project in workspace.Projects)
            {
                foreach (ScriptModel scriptModel in project.Scripts.Children)
                {
                    if (scriptModel.ID != scriptId)
                    {
                        continue;
                    }

                    return scriptModel;
                }
            }

            return null;
        }

        private void SetUpContextMenu()
        {
            // Both commands ignore their parameter and act on the view model's current state.
            var copyCommand = new SimpleCommand
                                  {
                                      ExecuteAction = param => CopyVariableValue()
                                  };

            var copyAllCommand = new SimpleCommand
                                     {
                                         ExecuteAction = param => CopyAllVariables()
                                     };

            IList<IMenuItemViewModel> commandItems = new List<IMenuItemViewModel>();
            commandItems.Add(new CommandMenuItemViewModel(DebugStrings.DebugInfoViewModelCopyCommandMenuLabel, copyCommand, null));
            commandItems.Add(new CommandMenuItemViewModel(DebugStrings.DebugInfoViewModelCopyAllCommandMenuLabel, copyAllCommand, null));

            // The CommandItems setter is used so that bindings are notified of the menu list.
            CommandItems = commandItems;
        }        
    }

    /// <summary>
    /// Carries the array given to the constructor without copying it.
    /// </summary>
    public class ChangedVariablesDetectedEventArgs : EventArgs
    {
        private readonly string[] variableIds;

        public ChangedVariablesDetectedEventArgs(string[] variableIds)
        {
            this.variableIds = variableIds;
        }

        public string[] VariableIds
        {
            get { return variableIds; }
        }
    }
}
