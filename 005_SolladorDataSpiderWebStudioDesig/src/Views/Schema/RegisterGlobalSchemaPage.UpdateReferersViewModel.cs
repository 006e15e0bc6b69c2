/*
 * Finds the components that use a global schema as input, output or both, and then rewrites their
 * schema settings and saves each affected project. ConfigureReferers asks for the repository paths
 * of referring projects, refreshes the project list and hands the paths to DoConfigureReferers.
 * AddRefererIfReferring records each qualifying component in components and adds a row to referers
 * on the main thread. UpdateReferers runs on a background executor in three steps: apply the
 * schema, raise SavingStarted, then save projects one at a time. Each step blocks on an
 * AutoResetEvent until the main-thread work or the save callback finishes. When every component
 * has a result, UpdateCompleted reports whether any component lost links, along with one log entry
 * per component.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Services;
using Infragistics.Controls.Editors;
using EventArgs = System.EventArgs;
using SchemaStrings = Sollador.DataSpider.WebStudio.Resources.Designer.Schema.SchemaStrings;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    public partial class RegisterGlobalSchemaPage_UpdateReferersViewModel : DesignerBaseViewModel
    {
        #region Event Members

        public event EventHandler<EventArgs> LoadingStarted = delegate { };
        public event EventHandler<EventArgs> LoadingCompleted = delegate { };
        public event EventHandler<EventArgs> SavingStarted = delegate { };
        public event EventHandler<EventArgs<bool, List<LogData>>> UpdateCompleted = delegate { };

        #endregion Event Members

        #region Instance Fields

        private readonly DesignerContext context;
        /// <summary>
        /// Schema value written into InputSchema and/or OutputSchema of each referring component
        /// during the update.
        /// </summary>
        private readonly string schema;
        /// <summary>
        /// Identifies a component that AddRefererIfReferring never records, whatever its category.
        /// </summary>
        private readonly RefererIdentifier self;
        private readonly IGlobalSchemaService globalSchemaService;
        private readonly IProjectService projectService;
        private readonly IWorkspaceService workspaceService;
        private readonly IScriptService scriptService;
        /// <summary>
        /// Referring components with how they use the schema (In, Out or Both); its count is the
        /// total that drives progress units and completion.
        /// </summary>
        private readonly Dictionary<VariableProcessingComponentModel, RefererUtil.Category> components;
        /// <summary>
        /// Held only while adding to components.
        /// </summary>
        private readonly object componentsLock;
        /// <summary>
        /// Per component, whether it was still modified after the schema was applied; components
        /// mapped to false are reported as not modified and are never saved.
        /// </summary>
        private readonly Dictionary<ComponentModel, bool> componentUpdates;
        /// <summary>
        /// True for a component whose link count dropped when the schema was applied; reported as
        /// broken in the log and in UpdateCompleted.
        /// </summary>
        private readonly Dictionary<ComponentModel, bool> componentBrokenness;
        /// <summary>
        /// Save result per project, so a project holding several modified components is saved once
        /// and later components reuse its result.
        /// </summary>
        private readonly Dictionary<ProjectModel, string> projectResults;
        /// <summary>
        /// Result text per component, converted to LogData once the last component is counted.
        /// </summary>
        private readonly Dictionary<ComponentModel, string> componentResults;
        private readonly ObservableCollection<RefererForUpdate> referers;
        /// <summary>
        /// Last configured name; ConfigureReferers ignores a call that repeats it.
        /// </summary>
        private string schemaName;
        private string statusLabel;
        private double progress;
        private double savingProgress;

        /// <summary>
        /// Result shown for components that needed no save.
        /// </summary>
        private readonly string NotModified = SchemaStrings.NotMofidied;

        #endregion Instance Fields

        #region Constructors

        public RegisterGlobalSchemaPage_UpdateReferersViewModel(DesignerContext context, string schema, RefererIdentifier self)
            : base(context)
        {
            this.context = context;
            this.schema = schema;
            this.self = self;

            globalSchemaService = context.GetService<IGlobalSchemaService>();
            projectService = context.GetService<IProjectService>();
            workspaceService = context.GetService<IWorkspaceService>();
            scriptService = context.GetService<IScriptService>();

            components = new Dictionary<VariableProcessingComponentModel, RefererUtil.Category>();
            componentsLock = new object();
            componentUpdates = new Dictionary<ComponentModel, bool>();
            componentBrokenness = new Dictionary<ComponentModel, bool>();
            projectResults = new Dictionary<ProjectModel, string>();
            componentResults = new Dictionary<ComponentModel, string>();

            SavedProjectPaths = new List<string>();

            referers = new ObservableCollection<RefererForUpdate>();
        }

        #endregion Constructors

        #region Instance Properties

        public IEnumerable<RefererForUpdate> Referers
        {
            get { return referers; }
        }

        public bool IsAllTheReferringProjectsLoaded { get; private set; }

        public string StatusLabel
        {
            get { return statusLabel; }
            private set
            {
                statusLabel = value;
                NotifyPropertyChanged("StatusLabel");
            }
        }

        public double Progress
        {
            get { return progress; }
            internal set
            {
                progress = value;
                NotifyPropertyChanged("Progress");
            }
        }

        public double SavingProgress
        {
            get { return savingProgress; }
            private set
            {
                savingProgress = value;
                NotifyPropertyChanged("SavingProgress");
            }
        }

        /// <summary>
        /// Repository paths of projects whose save succeeded, in the order they were saved.
        /// </summary>
        public List<string> SavedProjectPaths { get; private set; }

        #endregion Instance Properties

        #region Instance Methods

        /// <summary>
        /// An empty name, or the name already configured, returns at once without reloading.
        /// </summary>
        public void ConfigureReferers(string schemaName)
        {
            if (schemaName.Length == 0 || schemaName.Equals(this.schemaName)) return;

            this.schemaName = schemaName;

            StatusLabel = SchemaStrings.Loading;
            LoadingStarted(this, System.EventArgs.Empty);

            // The path lookup is asynchronous; once paths arrive, the project list is refreshed
            // first, and only after that does DoConfigureReferers receive them.
            globalSchemaService.GetReferringProjectRepositoryPaths(
                schemaName,
                (paths) => projectService.RefreshProjectList(
                               () => DoConfigureReferers(paths))
                );
        }

        /// <summary>
        /// Skips components that are not VariableProcessingComponentModel and those whose category
        /// for schemaName is None.
        /// </summary>
        private void AddRefererIfReferring(ProjectModel project, ScriptModel script, ComponentModel component)
        {
            var vpc = component as VariableProcessingComponentModel;
            if (vpc == null) return;

            var category = RefererUtil.GetCategoty(schemaName, vpc);
            if (category == RefererUtil.Category.None) return;

            if (self.Is(vpc, category)) return; // 同一コンポーネントに対する二重登録の防止

            // Dictionary.Add throws if the same component is recorded twice.
            lock (componentsLock) components.Add(vpc, category);

            // An unlocked script gets an empty lock owner; a locked one first fetches its lock
            // info asynchronously. The row is added on the main thread in both cases, because
            // referers is the collection exposed as Referers.
            if (!script.IsLocked)
            {
                ThreadUtil.InvokeInMainThread(() => AddReferer(project, vpc, "", script.Name, category));
                return;
            }

            scriptService.GetScriptLockInfoAsync(script, (LockStatus, lockInfo) => ThreadUtil.InvokeInMainThread(
                () => AddReferer(project, vpc, lockInfo.UserName, script.Name, category)
            ));
        }

        /// <summary>
        /// IsLocked is true only when a lock owner exists and is not the logged-in user; an empty
        /// owner or the user's own lock gives false.
        /// </summary>
        private void AddReferer(ProjectModel project, ComponentModel component, string lockOwner, string scriptName, RefererUtil.Category category)
        {
            referers.Add(new RefererForUpdate
            {
                Component = component,
                Project = GlobalSchemaUtil.ToProjectExpression(project.Name, project.Owner, project.IsShared),
                Writable = GetWritableLabel(project.IsWritable),
                ScriptName = scriptName,
                Lock = lockOwner,
                IsLocked = !String.IsNullOrEmpty(lockOwner) && context.StudioContext.LoginUser.Name != lockOwner,
                Io = RefererUtil.ToLabel(category)
            });
        }

        private static string GetWritableLabel(bool writable)
        {
            return writable ? SchemaStrings.Writable : SchemaStrings.Unwritable;
        }

        /// <summary>
        /// Each component is worth 100/total, so Progress and SavingProgress each reach 100; e.g. 4
        /// components give 25 per step. With no components the unit is infinite but never applied,
        /// and UpdateCompleted is not raised because no result is ever counted.
        /// </summary>
        public void UpdateReferers()
        {
            StatusLabel = SchemaStrings.Updating;

            var total = components.Count;
            var progressUnit = 100 / (double)total;

            // Runs off the main thread, in a fixed order: schema changes must finish before saving
            // starts, since saving reads componentUpdates.
            ExecutorFactory.Get().BeginInvoke(
                () =>
                {
                    UpdateReferringProjects(progressUnit);
                    StartSaving();
                    SaveModifiedProjects(total, progressUnit);
                },
                (Action<Exception>)null
                );
        }

        /// <summary>
        /// The link count is captured before the schema change; a lower count afterwards marks the
        /// component broken, e.g. 3 links before and 2 after gives true.
        /// </summary>
        private void UpdateReferringProjects(double progressUnit)
        {
            foreach (var entry in components)
            {
                var component = entry.Key;
                var countOfLinks = component.CountOfLinks;
                var category = entry.Value;

                switch (category)
                {
                    case RefererUtil.Category.In:
                        component.InputSchema = schema;
                        break;
                    case RefererUtil.Category.Out:
                        component.OutputSchema = schema;
                        break;
                    case RefererUtil.Category.Both:
                        component.InputSchema = schema;
                        component.OutputSchema = schema;
                        break;
                }

                // IsModified is read after the assignment, so a component the new schema did not
                // change is not saved.
                componentUpdates.Add(component, component.IsModified);
                componentBrokenness.Add(component, component.CountOfLinks < countOfLinks);

                // Waits for the main thread to apply the progress step before moving to the next
                // component.
                var wait = new AutoResetEvent(false);
                ThreadUtil.InvokeInMainThread(() =>
                                                  {
                                                      Progress += progressUnit;
                                                      wait.Set();
                                                  });
                wait.WaitOne();
            }
        }

        /// <summary>
        /// Blocks the worker until the status label and SavingStarted have run on the main thread;
        /// the finally releases it even if a handler throws.
        /// </summary>
        private void StartSaving()
        {
            var wait = new AutoResetEvent(false);

            ThreadUtil.InvokeInMainThread(()=>
                                          {
                                              try
                                              {
                                                  StatusLabel = SchemaStrings.Saving;
                                                  SavingStarted(this, System.EventArgs.Empty);
                                              }
                                              finally
                                              {
                                                  wait.Set();
                                              }
                                          });
            wait.WaitOne();
        }

        /// <summary>
        /// count is a one-element array shared by the loop and the save callbacks; each
        /// SetResultAndTryComplete call increments it. A component is either unmodified, covered by
        /// an earlier save of its project, or triggers a save; the method returns once the last
        /// component is counted.
        /// </summary>
        private void SaveModifiedProjects(int total, double progressUnit)
        {
            var count = new[] {0};

            foreach (var component in components.Keys)
            {
                bool modified;

                componentUpdates.TryGetValue(component, out modified);

                if (!modified)
                {
                    componentResults.Add(component, NotModified);

                    if (SetResultAndTryComplete(component, NotModified, progressUnit, ref count[0], total)) return;
                    else continue;
                }

                var project = component.Script.ScriptModel.Project;
                string result;

                // E.g. two modified components in one project: the first triggers the save, and
                // the second takes the stored result without saving again.
                if (projectResults.TryGetValue(project, out result))
                {
                    componentResults.Add(component, result);
                    if (SetResultAndTryComplete(component, result, progressUnit, ref count[0], total)) return;
                    else continue;
                }

                var wait = new AutoResetEvent(false);  // プロジェクトをすべて順次保存する。
                var cComponent = component;

                workspaceService.SaveProjectAsync(project, false, (exception) =>
                                                                      {
                                                                          try
                                                                          {
                                                                              // A failed save stores the label plus the exception
                                                                              // message for both the project and the component, so
                                                                              // later components of that project show the same
                                                                              // failure and skip the save.
                                                                              var _result = GetResult(exception);

                                                                              if (_result == SchemaStrings.Success)
                                                                              {
                                                                                  projectResults.Add(project, _result);
                                                                                  componentResults.Add(cComponent, _result);
                                                                                  SavedProjectPaths.Add(project.RepositoryPath);
                                                                              }
                                                                              else // 保存に失敗した場合、保存対象のプロジェクト、コンポーネント双方をスキップ
                                                                              {
                                                                                  var message = _result + "," + exception.Message;

                                                                                  projectResults.Add(project, message);
                                                                                  componentResults.Add(cComponent, message);
                                                                              }

                                                                              // The return value is not needed here; if this was
                                                                              // the last component, completion has already been
                                                                              // raised and the loop has no keys left.
                                                                              SetResultAndTryComplete(cComponent, _result, progressUnit, ref count[0], total);
                                                                          }
                                                                          finally
                                                                          {
                                                                              wait.Set();
                                                                          }
                                                                      });
                wait.WaitOne();
            }
        }

        // 保存結果を進捗状況に反映させる
        private bool SetResultAndTryComplete(ComponentModel component, string result, double progressUnit, ref int count, int total)
        {
            // Counts this component before its row is updated; e.g. with total 3, the third call
            // goes on to raise completion and returns true.
            count++;

            // The row is matched by component reference to the one AddReferer created.
            var referer = ArrayUtil.Find(referers, element => element.Component == component);
            var wait = new AutoResetEvent(false);

            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              try
                                              {
                                                  SavingProgress += progressUnit;
                                                  referer.Result = result;
                                              }
                                              finally
                                              {
                                                  wait.Set();
                                              }
                                          });
            wait.WaitOne();

            if (count != total) return false;

            // True if any component lost links during the schema change.
            var broken = componentBrokenness.ContainsValue(true);
            var logData = componentResults
                            .Select(entry => ToLogData(entry, componentBrokenness))
                            .ToList();

            ThreadUtil.InvokeInMainThread(() =>
                                              {
                                                  StatusLabel = SchemaStrings.Completed;
                                                  UpdateCompleted(this, new EventArgs<bool, List<LogData>>(broken, logData));
                                              });
            return true;
        }

        /// <summary>
        /// Builds a log row from the component's script and project; a component missing from
        /// componentBrokenness is logged as not broken.
        /// </summary>
        private static LogData ToLogData(KeyValuePair<ComponentModel, string> entry, IDictionary<ComponentModel, bool> componentBrokenness)
        {
            var component = entry.Key;
            var script = component.Script.ScriptModel;
            var project = script.Project;
            var result = entry.Value;
            bool broken;

            componentBrokenness.TryGetValue(component, out broken);

            return new LogData(project.Name, project.Owner, project.IsShared, script.Name, component.Name, result, broken);
        }

        /// <summary>
        /// A null exception means success. A WebStudioException is classified by the ending of its
        /// JavaClassName: prohibited operation maps to unwritable, and locked entry maps to locked.
        /// Anything else is a failure.
        /// </summary>
        private static string GetResult(Exception exception)
        {
            if (exception == null) return SchemaStrings.Success;

            var webStudioException = exception as WebStudioException;

            if (webStudioException == null) return SchemaStrings.Failure;
            if (webStudioException.JavaClassName.EndsWith("ProhibitedOperationException")) return SchemaStrings.UnwritableResult;
            if (webStudioException.JavaClassName.EndsWith("EntryIsLockedException")) return SchemaStrings.LockedResult;

            return SchemaStrings.Failure;
        }

        /// <summary>
        /// True when no referring component was recorded.
        /// </summary>
        public bool IsEmpty()
        {
            return components.Count == 0;
        }

        #endregion Instance Methods
    }
}
