/*
 * Opens the designer's dialogs and wizards and turns the user's answers into calls on workspace,
 * script, project and global-schema services taken from the designer context. Most public methods
 * marshal to the UI thread with ThreadUtil.InvokeInMainThread, build a dialog and its view model,
 * and wire the dialog's Closed, Applied or Finished events to those services. Dialogs appear over
 * the LayoutRoot of the DesignerPane found under Studio.MainContentPanel. Longer service work is
 * bracketed by IContextService.IsLocked, set to true before the call and back to false in its
 * callback or on a synchronous exception. Results reach callers only through the Action callbacks
 * they pass in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Designer.Views.Option;
using Sollador.DataSpider.WebStudio.Designer.Views.Schema;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Chooser;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    /// <summary>
    /// UI service for one designer. The constructor passes the context to DesignerBaseService. The
    /// studio field is used only to find the designer tab to close, and designerPane only to lock
    /// the designer. GetDesignerLayoutRoot is static, so every dialog is owned by whatever
    /// DesignerPane it finds under Studio.MainContentPanel, not by this instance's pane.
    /// </summary>
    public class DesignerUiService : DesignerBaseService, IDesignerUiService
    {
        /// <summary>
        /// Studio whose ContentTabItems CloseDesignerTab scans for the Designer to close. The
        /// constructor asserts it is non-null, so CloseDesignerTab can use it without a check.
        /// </summary>
        private readonly Studio studio;
        /// <summary>
        /// Pane whose view model LockDesigner updates. It is not asserted, so it may be null;
        /// LockDesigner checks for null and then does nothing.
        /// </summary>
        private readonly DesignerPane designerPane;

        public DesignerUiService(DesignerContext context, Studio studio, DesignerPane designerPane) : base(context)
        {
            // Only studio is checked here. A null designerPane is accepted and just turns
            // LockDesigner into a no-op.
            Assert.NotNull(studio, "Studio");
            this.studio = studio;
            this.designerPane = designerPane;
        }

        #region Close Designer

        /// <summary>
        /// Closes the content tab holding a Designer. The search and the close both run inside one
        /// UI-thread action, so the tab list cannot change between them on that thread. If no tab
        /// holds a Designer, nothing is closed and no error is raised.
        /// </summary>
        public void CloseDesignerTab()
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              Designer designer = null;
                                              // The foreach casts each item to
                                              // CloseableImageTabItem, so an item of another type
                                              // would throw InvalidCastException. The loop has no
                                              // break: when several tabs hold a Designer, designer
                                              // ends up as the last one in ContentTabItems, and
                                              // only that one is closed.
                                              foreach (CloseableImageTabItem tabItem in studio.ContentTabItems)
                                              {
                                                  if (tabItem.Content is Designer)
                                                  {
                                                      designer = (Designer)tabItem.Content;
                                                  }
                                              }

                                              if (designer != null)
                                              {
                                                  // CloseContentTab receives the Designer content, not
                                                  // the tab item that was found.
                                                  studio.CloseContentTab(designer);
                                              }
                                          });
        }

        #endregion

        #region ShowDialog

        /// <summary>
        /// Forwards to DesignerDialogLauncher on the UI thread with StudioContext. This method adds
        /// no callback or result handling of its own.
        /// </summary>
        public void ShowCreateNewProjectDialog()
        {
            ThreadUtil.InvokeInMainThread(() => DesignerDialogLauncher.ShowCreateNewProjectDialog(StudioContext));
        }

        /// <summary>
        /// Asks for a folder name in a one-page wizard, then creates the folder asynchronously,
        /// either under parentFolder or at the project level when parentFolder is null. created
        /// receives the new FolderModel if it is non-null. Cancelling makes no service call. The
        /// service call is made in the Closed handler, so nothing is created while the wizard is
        /// still open.
        /// </summary>
        public void ShowCreateNewFolderDialog(ProjectModel projectModel, FolderModel parentFolder, Action<FolderModel> created)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // The fixed 450 by 400 size matches the script wizard below; both show a single
                // page.
                WizardDialog wizardDialog = new WizardDialog(DesignerStrings.CreateFolderTitle)
                {
                    Width = 450,
                    Height = 400
                };

                // Back and Next are collapsed, and IsBackEnabled is set to false below, because
                // this page is the only one in the wizard. The wizard can therefore end only
                // through its own close and finish controls.
                CreateFolderPage page = new CreateFolderPage
                {
                    BackButtonVisibility = Visibility.Collapsed,
                    NextButtonVisibility = Visibility.Collapsed,
                };

                // The names already present in parentFolder, or in the project when parentFolder
                // is null, go to the view model with the page. The folder name the user types is
                // read back from the view model when the wizard closes.
                var names = ProjectModelUtil.GetChildNames(projectModel, parentFolder);
                CreateFolderPageViewModel createFolderViewModel = new CreateFolderPageViewModel(page, names);
                page.DataContext = createFolderViewModel;
                page.IsBackEnabled = false;
                wizardDialog.Append(page);

                // The check is against Cancel only. Any other WizardDialogResult goes on to create
                // the folder with whatever FolderName the view model holds at that moment.
                wizardDialog.Closed += (s, e) =>
                {
                    if (e.Result == WizardDialogResult.Cancel)
                    {
                        return;
                    }

                    var folderName = createFolderViewModel.FolderName;
                    // Builds the path the service receives. For example, a parentFolder.Path of
                    // "data" and the name "in" give "data/in"; with no parent, the bare name "in"
                    // is sent. The forward slash is the separator in both branches.
                    var path = null == parentFolder ? folderName : parentFolder.Path + "/" + folderName;

                    var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                    // The lambda wraps created so that a null callback is tolerated; the folder is
                    // still created and the result is simply dropped.
                    workspaceService.CreateNewFolderAsync(projectModel, path, folderModel =>
                                                                              {
                                                                                  if (null != created)
                                                                                  {
                                                                                      created(folderModel);
                                                                                  }
                                                                              });
                };

                // Show is called only after the page, the view model and the Closed handler are
                // all in place, so no close can be missed.
                wizardDialog.Show(GetDesignerLayoutRoot());
            });
        }

        /// <summary>
        /// Same one-page wizard flow as the folder dialog, but for a script. It also reads the
        /// UsePsp choice. Unlike the folder dialog, created is passed straight to
        /// CreateNewScriptAsync without a null wrapper, so how null is treated is up to the
        /// service.
        /// </summary>
        public void ShowCreateNewScriptDialog(ProjectModel project, FolderModel parentFolder,
                                              Action<ScriptModel> created)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              WizardDialog wizardDialog = new WizardDialog(DesignerStrings.CreateScriptTitle)
                                                                          {
                                                                              Width = 450,
                                                                              Height = 400
                                                                          };

                                              CreateScriptPage page = new CreateScriptPage
                                                                      {
                                                                          BackButtonVisibility = Visibility.Collapsed,
                                                                          NextButtonVisibility = Visibility.Collapsed
                                                                      };

                                              var names = ProjectModelUtil.GetChildNames(project, parentFolder);
                                              // This view model also receives StudioContext, which
                                              // the folder page's view model does not.
                                              CreateScriptPageViewModel createScriptViewModel = new CreateScriptPageViewModel(StudioContext, page, names);
                                              page.DataContext = createScriptViewModel;
                                              page.IsBackEnabled = false;
                                              wizardDialog.Append(page);

                                              wizardDialog.Closed += (s, e) =>
                                                                     {
                                                                         // As with the folder wizard, only Cancel stops here;
                                                                         // any other result creates the script.
                                                                         if (e.Result == WizardDialogResult.Cancel)
                                                                         {
                                                                             return;
                                                                         }

                                                                         // Both values are read after the wizard has closed,
                                                                         // so they are the last values the page left in the
                                                                         // view model.
                                                                         var scriptName = createScriptViewModel.ScriptName;
                                                                         var usePsp = createScriptViewModel.UsePsp;
                                                                         // The folder path is put into the script name
                                                                         // itself, since CreateNewScriptAsync gets no
                                                                         // separate folder argument. For example, parent
                                                                         // "lib" and name "parse" become "lib/parse"; at the
                                                                         // top level the name stays "parse".
                                                                         if (null != parentFolder)
                                                                         {
                                                                             scriptName = parentFolder.Path + "/" + scriptName;
                                                                         }

                                                                         var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                                                         workspaceService.CreateNewScriptAsync(project, scriptName, usePsp, created);
                                                                     };

                                              wizardDialog.Show(GetDesignerLayoutRoot());
                                          });
        }

        /// <summary>
        /// Edits a new variable in a modal property dialog. On Apply, the edited properties are
        /// written into variableModel, and the variable is added to scriptContent.Variables. The
        /// server is called only when the script's container models are not yet loaded.
        /// </summary>
        public void ShowNewVariableDialog(ScriptContent scriptContent, VariableModel variableModel, string name)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                var dialog = new VariablePropertyConfigDialog();
                var viewModel = new VariablePropertyConfigViewModel(variableModel, name, true);
                dialog.DataContext = viewModel;

                // The OK button follows the view model's CanApplyChanged argument. A validation
                // error moves keyboard focus back to the variable-name box in the dialog's panel.
                viewModel.CanApplyChanged += (s, e) => dialog.OKButton.IsEnabled = e.Arg;
                viewModel.ValidationErrorOccured += (s, e) => dialog.Panel.VariableName.Focus();
                // Every edit in the name box goes to the view model's OnTextChanged, so name
                // validation runs while the user types.
                dialog.Panel.VariableName.TextChanged += viewModel.OnTextChanged;

                dialog.Applied += (s, e) =>
                {
                    // Properties are set before the add, so anything watching Variables sees the
                    // model with its final properties.
                    variableModel.SetProperties(viewModel.Properties);
                    scriptContent.Variables.Add(variableModel);
                    // When the container models are already loaded, adding to Variables is the
                    // whole job here. Otherwise CreateVariableAsync is called with a null
                    // callback, so its outcome is not reported to this dialog.
                    if (!variableModel.Script.ContainerModelsLoaded)
                    {
                        DesignerContext.GetService<IScriptService>().CreateVariableAsync(scriptContent.ScriptModel, variableModel, null);
                    }
                };
                // ShowModalDialog gets the layout root as owner. The Applied handler above must be
                // attached before this call, because the user can apply as soon as the dialog
                // appears.
                DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
            });
        }

        #endregion

        #region Show dialogs about projects.

        /// <summary>
        /// Lets the user pick a project. On OK, a designer is opened for the selected project's
        /// RepositoryPath through StudioUiService; any other result leaves things as they are.
        /// </summary>
        public void ShowOpenProjectChooser()
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var projectChooser = new ProjectChooser();

                                              projectChooser.Closed += (s, e) =>
                                                                       {
                                                                           if (ProjectChooserResult.OK == e.Result)
                                                                           {
                                                                               // The project is identified only by its repository
                                                                               // path when it is passed on.
                                                                               StudioUiService.OpenDesigner(e.SelectedProject.RepositoryPath);
                                                                           }
                                                                       };

                                              projectChooser.Show(GetDesignerLayoutRoot());
                                          });
        }

        /// <summary>
        /// Reports a failed project save. The detail text is the server's stack trace when
        /// ExceptionUtil classifies the exception as a server error; otherwise it is
        /// exception.ToString(), which contains the local stack trace. dialogClosed, if given, runs
        /// when the dialog is hidden.
        /// </summary>
        public void ShowSaveProjectErrorDialog(Exception exception, Action dialogClosed)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // Starts empty; both branches below overwrite it
                                              // before it is used.
                                              var serverStackTrace = "";

                                              if (ExceptionUtil.IsServerError(exception))
                                              {
                                                  // The cast needs every exception that IsServerError
                                                  // accepts to be a WebStudioException; another type
                                                  // would throw InvalidCastException inside the
                                                  // UI-thread action.
                                                  serverStackTrace = ((WebStudioException)exception).ServerStackTrace;
                                              }
                                              else
                                              {
                                                  serverStackTrace = exception.ToString();
                                              }

                                              var dialog = new ErrorDialog(DesignerStrings.SaveProjectErrorTitle,
                                                                           DesignerStrings.SaveProjectErrorMessage,
                                                                           serverStackTrace);
                                              // Closing is detected as a change of window state to
                                              // Hidden. Each change to Hidden runs dialogClosed;
                                              // other state changes are ignored. With a null
                                              // dialogClosed no handler is attached at all.
                                              if (null != dialogClosed)
                                              {
                                                  dialog.WindowStateChanged += (s, e) =>
                                                                               {
                                                                                   if (e.NewWindowState == WindowState.Hidden)
                                                                                   {
                                                                                       dialogClosed();
                                                                                   }
                                                                               };
                                              }
                                              // ShowError opens the dialog itself, with no owner
                                              // panel passed here.
                                              dialog.ShowError();
                                          });
        }

        /// <summary>
        /// Renames a project through a modal dialog. The view model receives the designer context,
        /// the dialog and the project. This method does nothing once the rename finishes, since its
        /// RenameCompleted handler is empty.
        /// </summary>
        public void ShowProjectRenameDialog(ProjectModel project)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new ProjectRenameDialog();
                                              var viewModel = new ProjectRenameDialogViewModel(DesignerContext, dialog, project);
                                              dialog.DataContext = viewModel;
                                              viewModel.RenameCompleted += delegate { };
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                          });
        }

        #region IDesignerUiService Members

        /// <summary>
        /// Runs a two-page deploy wizard. The first page asks for a service name, and the second
        /// compares local scripts with those already deployed under that name. callback, if given,
        /// gets the wizard's Closed arguments and the final service name, whatever the result, so
        /// it has to check the result itself.
        /// </summary>
        public void ShowDeployWizard(ProjectModel project, Action<WizardDialogEventArgs, string> callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // The wizard is 600 wide, wider than the single-page
                                              // create wizards, to fit the comparison view.
                                              WizardDialog wide = new WizardDialog(DesignerStrings.DeployProjectTitle)
                                                                  {
                                                                      Height = 400,
                                                                      Width = 600
                                                                  };
                                              // The name page starts from the project's
                                              // ServiceName. The user may change it, and the value
                                              // left here is used both to fetch server scripts and
                                              // in the callback.
                                              var serviceNameViewModel = new DeployProjectPage_ServiceNameViewModel()
                                                                         {
                                                                             Name = project.ServiceName
                                                                         };
                                              DeployProjectPage_ServiceName serviceName =
                                                  new DeployProjectPage_ServiceName(serviceNameViewModel)
                                                      {DataContext = serviceNameViewModel};
                                              wide.Append(serviceName);

                                              // The compare view model exposes separate local and
                                              // server script lists. They are captured here so the
                                              // Next handler can refill them.
                                              DeployProjectPage_Compare comparePage = new DeployProjectPage_Compare();
                                              var compareViewModel = new DeployProjectPage_CompareViewModel(StudioContext);
                                              comparePage.DataContext = compareViewModel;
                                              var localScriptInfoViewModel = compareViewModel.LocalScriptInfoViewModel;
                                              var serverScriptInfoViewModel = compareViewModel.ServerScriptInfoViewModel;
                                              // Runs each time the user leaves the name page, so
                                              // going back and changing the name rebuilds the
                                              // comparison. The compare page stays locked, with
                                              // both selections cleared to index -1, until the
                                              // server list and the build result have both
                                              // arrived.
                                              serviceName.NextClicked += delegate(object o, System.ComponentModel.CancelEventArgs e)
                                                                         {
                                                                             comparePage.IsLocked = true;
                                                                             localScriptInfoViewModel.Index = -1;
                                                                             serverScriptInfoViewModel.Index = -1;
                                                                             var service = DesignerContext.GetService<IServiceService>();
                                                                             // Server scripts are fetched first and the project
                                                                             // is built second, nested in that order. The
                                                                             // comparison below needs the server list before it
                                                                             // can classify local scripts.
                                                                             service.GetScriptInfos(serviceNameViewModel.Name,
                                                                                                    infos =>
                                                                                                    {
                                                                                                        // ToArray fixes the server view models once, so the
                                                                                                        // status changes made during matching below stay on
                                                                                                        // the same objects that are displayed later.
                                                                                                        var serverScripts = infos.Select(scriptInfo => new ScriptViewModel(scriptInfo)).ToArray();
                                                                                                        foreach (var source in serverScripts)
                                                                                                        {
                                                                                                            // Every server script starts as Deleted. Only a
                                                                                                            // local script with the same name turns it back to
                                                                                                            // Normal, so server-only scripts remain Deleted.
                                                                                                            source.Status = Status.Deleted;
                                                                                                        }
                                                                                                        var scriptExecutionService = DesignerContext.GetService<IScriptExecutionService>();
                                                                                                        // The build response is handled inside
                                                                                                        // InvokeInMainThread, because it fills view models
                                                                                                        // that the compare page displays.
                                                                                                        scriptExecutionService.BuildProject(project, response =>
                                                                                                                                                     ThreadUtil.InvokeInMainThread(delegate
                                                                                                                                                                                   {
                                                                                                                                                                                       // Only the first result of the response is read. Its
                                                                                                                                                                                       // "failedScript" parameters are compared by Text
                                                                                                                                                                                       // with each script's ID below.
                                                                                                                                                                                       Result result = response.Results[0];
                                                                                                                                                                                       Param[] failedScripts = result.GetParams("failedScript");
                                                                                                                                                                                       var localScripts = new List<ScriptViewModel>();
                                                                                                                                                                                       foreach (var scriptModel in project.Scripts)
                                                                                                                                                                                       {
                                                                                                                                                                                           // The local LastModified value is converted with
                                                                                                                                                                                           // DateTimeUtil.ToJavaTime and turned into a string,
                                                                                                                                                                                           // the form in which the ScriptInfo below receives
                                                                                                                                                                                           // it. Modified values are then compared through
                                                                                                                                                                                           // their Value.
                                                                                                                                                                                           var lastModified = DateTimeUtil.ToJavaTime(scriptModel.LastModified).ToString();
                                                                                                                                                                                           // Each local script starts as Added, which stays if
                                                                                                                                                                                           // no server script has the same name.
                                                                                                                                                                                           ScriptViewModel localScript = new ScriptViewModel(ScriptInfo.Create().Name(scriptModel.Name).Version(scriptModel.Version).Modified(lastModified).Info) { Status = Status.Added };
                                                                                                                                                                                           // On a name match, the server entry becomes Normal.
                                                                                                                                                                                           // The local entry becomes Normal when Version and
                                                                                                                                                                                           // Modified both match, otherwise Updated. For
                                                                                                                                                                                           // example, local version 3 against server version 2
                                                                                                                                                                                           // marks the local script Updated, while the server
                                                                                                                                                                                           // copy shows Normal.
                                                                                                                                                                                           foreach (var serverScript in serverScripts)
                                                                                                                                                                                           {
                                                                                                                                                                                               if (serverScript.Name == localScript.Name)
                                                                                                                                                                                               {
                                                                                                                                                                                                   serverScript.Status = Status.Normal;
                                                                                                                                                                                                   if (serverScript.Version == localScript.Version && serverScript.Modified.Value.Equals(localScript.Modified.Value))
                                                                                                                                                                                                   {
                                                                                                                                                                                                       localScript.Status = Status.Normal;
                                                                                                                                                                                                   }
                                                                                                                                                                                                   else
                                                                                                                                                                                                   {
                                                                                                                                                                                                       localScript.Status = Status.Updated;
                                                                                                                                                                                                   }
                                                                                                                                                                                               }
                                                                                                                                                                                           }


                                                                                                                                                                                           // expected failed scripts
                                                                                                                                                                                           if (failedScripts.Any(param => param.Text == scriptModel.ID))
                                                                                                                                                                                           {
                                                                                                                                                                                               // A script that failed to build always ends as
                                                                                                                                                                                               // Warning. If it was found on the server (status
                                                                                                                                                                                               // Normal or Updated), its server entry is set back
                                                                                                                                                                                               // to Deleted, so the deployed copy of that name is
                                                                                                                                                                                               // shown as going away.
                                                                                                                                                                                               if (localScript.Status != Status.Added)
                                                                                                                                                                                               {
                                                                                                                                                                                                   var item = serverScripts.FirstOrDefault(i => i.Name == localScript.Name);
                                                                                                                                                                                                   if(null != item)
                                                                                                                                                                                                    {
                                                                                                                                                                                                       item.Status = Status.Deleted;
                                                                                                                                                                                                   }
                                                                                                                                                                                               }
                                                                                                                                                                                               localScript.Status = Status.Warning;
                                                                                                                                                                                           }
                                                                                                                                                                                           localScripts.Add(localScript);
                                                                                                                                                                                       }

                                                                                                                                                                                       // Both lists are sorted by name before they are
                                                                                                                                                                                       // assigned. The page is unlocked only after both
                                                                                                                                                                                       // assignments, so it never shows one updated list
                                                                                                                                                                                       // beside a stale one.
                                                                                                                                                                                       serverScriptInfoViewModel.Scripts = serverScripts.OrderBy(item => item.Name).ToArray();
                                                                                                                                                                                       localScriptInfoViewModel.Scripts = localScripts.OrderBy(item => item.Name).ToArray();
                                                                                                                                                                                       comparePage.IsLocked = false;
                                                                                                                                                                                   }));
                                                                                                    });
                                                                         };
                                              // The compare page is appended after the Next
                                              // handler is wired. Its content depends entirely on
                                              // that handler having run.
                                              wide.Append(comparePage);
                                              wide.Show(GetDesignerLayoutRoot());
                                              // Closed is attached after Show. It reports
                                              // serviceNameViewModel.Name, which holds what was
                                              // typed even if the wizard was cancelled.
                                              wide.Closed += (s, e) =>
                                                             {
                                                                 if (null != callback)
                                                                 {
                                                                     callback(e, serviceNameViewModel.Name);
                                                                 }
                                                             };
                                          });
        }

        /// <summary>
        /// Shows the outcome of a deploy in which scripts failed to compile. The dialog takes the
        /// deploy title, DeployProjectSuccessMessage formatted with serviceName, the compile-error
        /// message, and detail as extra text. It is shown with Show over the layout root, not with
        /// ShowModalDialog.
        /// </summary>
        public void ShowDeployProjectFailedDialog(string serviceName, string detail)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              DeployProjectFailedDialog dialog = new DeployProjectFailedDialog(
                                                  DesignerStrings.DeployProjectTitle,
                                                  string.Format(DesignerStrings.DeployProjectSuccessMessage, serviceName),
                                                  DesignerStrings.DeployProjectScriptCompileErrorMessage,
                                                  detail);
                                              dialog.Show(GetDesignerLayoutRoot());
                                          });
        }

        #endregion

        /// <summary>
        /// Runs a save-file dialog filtered to all files and XML files. action receives the
        /// nullable result of ShowDialog, which is true only when the user confirmed, and a stream
        /// provider built over the dialog. action is called on cancel as well, so it must check the
        /// result before writing. A null action means the dialog is shown and its result discarded.
        /// </summary>
        public void ShowExportScriptSaveDialog(Action<bool?, IOutputStreamProvider> action)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // The type is fully qualified as
                                              // System.Windows.Controls.SaveFileDialog.
                                              var saveFileDialog = new System.Windows.Controls.SaveFileDialog
                                                                   {
                                                                       Filter = Filters.ToFilterString(Filter.AllFiles, Filter.XmlFiles)
                                                                   };
                                              var result = saveFileDialog.ShowDialog();

                                              if (null != action)
                                              {
                                                  action(result, new SaveFileDialogStreamProvider(saveFileDialog));
                                              }
                                          });
        }


        /// <summary>
        /// Lets the user pick one of the given script versions. After a Yes confirmation,
        /// versionSelected, if given, receives the view model's SelectedVersion string. The dialog
        /// is closed whether the answer is Yes or not.
        /// </summary>
        public void ShowScriptRestoreDialog(VersionInfo[] versionInfos, Action<string> versionSelected)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // The title string is passed twice, for the first
                                              // two view-model arguments, and the script image
                                              // path identifies this as the script variant of the
                                              // shared restore dialog.
                                              var viewModel = new RestoreDialogViewModel(
                                                  DesignerStrings.RestoreScriptTitle,
                                                  DesignerStrings.RestoreScriptTitle,
                                                  DesignerStrings.RestoreScriptDescription,
                                                  "/WebStudio.Designer;component/Images/Script_large.png");

                                              // versionInfos must not be null, because foreach
                                              // over null throws. An empty array gives an empty
                                              // list.
                                              foreach (var versionInfo in versionInfos)
                                                  viewModel.AddVersionInfo(versionInfo);

                                              var dialog = new RestoreDialog(viewModel);
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);

                                              // CompleteCommand is assigned after the dialog has
                                              // been shown and starts disabled; nothing in this
                                              // method enables it.
                                              viewModel.CompleteCommand = new SimpleCommand
                                                                          {
                                                                              IsEnabled = false,
                                                                              ExecuteAction = delegate
                                                                                              {
                                                                                                  // A second confirmation comes before the restore.
                                                                                                  // The restore dialog is closed first in the answer
                                                                                                  // handler, so any answer, including No, ends the
                                                                                                  // dialog.
                                                                                                  StudioUiService.ShowConfirmDialog(DesignerStrings.RestoreScriptTitle, DesignerStrings.RestoreScriptConfirmMessage, e =>
                                                                                                                                                                                                       {
                                                                                                                                                                                                           dialog.Close();

                                                                                                                                                                                                           if (e.Option != ConfirmDialogOption.Yes)
                                                                                                                                                                                                           {
                                                                                                                                                                                                               return;
                                                                                                                                                                                                           }

                                                                                                                                                                                                           if (null != versionSelected)
                                                                                                                                                                                                           {
                                                                                                                                                                                                               versionSelected(viewModel.SelectedVersion);
                                                                                                                                                                                                           }
                                                                                                                                                                                                       });

                                                                                              }
                                                                          };
                                          });
        }

        /// <summary>
        /// Restores a whole project to a chosen version. The context is locked while the history
        /// loads, the dialog is shown once the history is in, and after a confirmed restore the
        /// project is restored and refreshed. The context is unlocked when the refresh reports
        /// back.
        /// </summary>
        public void ShowProjectRestoreDialog(ProjectModel project)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // The context service holds the lock flag, which is
                                              // set and cleared at several points below.
                                              var contextService = DesignerContext.GetService<IContextService>();
                                              var viewModel = new RestoreDialogViewModel(
                                                  DesignerStrings.RestoreProjectTitle,
                                                  DesignerStrings.RestoreProjectTitle,
                                                  DesignerStrings.RestoreProjectDescription,
                                                  "/WebStudio.Designer;component/Images/OpenProject_large.png");
                                              var dialog = new RestoreDialog(viewModel);

                                              // The lock is normally released inside the history
                                              // callback, just before the dialog opens. The catch
                                              // below covers only exceptions thrown synchronously
                                              // by GetVersionHistory; it releases the lock and
                                              // rethrows.
                                              contextService.IsLocked = true;

                                              try
                                              {
                                                  var projectService = DesignerContext.GetService<IProjectService>();
                                                  // The history is looked up by the project's
                                                  // RepositoryPath, so the versions listed are those
                                                  // of the repository copy.
                                                  projectService.GetVersionHistory(project.RepositoryPath, versionInfos =>
                                                                                                         {
                                                                                                             foreach (var versionInfo in versionInfos)
                                                                                                             {
                                                                                                                 viewModel.AddVersionInfo(versionInfo);
                                                                                                             }
                                                                                                             contextService.IsLocked = false;
                                                                                                             // The dialog opens only after every version has been
                                                                                                             // added, so it never appears empty while loading.
                                                                                                             DialogUtil.ShowModalDialog(
                                                                                                                 GetDesignerLayoutRoot(), dialog);
                                                                                                         });

                                              }
                                              catch (Exception)
                                              {
                                                  contextService.IsLocked = false;
                                                  throw;
                                              }


                                              // The workspace service is taken before the command
                                              // is built, and the same instance is used for both
                                              // restore and refresh.
                                              var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                              // RestoreProjectCommand asks for confirmation,
                                              // refuses when other users hold script locks, and
                                              // clears a copied item from this project. Only then
                                              // does it run the delegate given here.
                                              viewModel.CompleteCommand = new RestoreProjectCommand(
                                                  StudioUiService,
                                                  workspaceService,
                                                  contextService,
                                                  project,
                                                  delegate
                                                  {
                                                      // The context is locked again for restore plus
                                                      // refresh. It is unlocked only when
                                                      // RefreshProjectAsync reports back, and a refresh
                                                      // error is shown with
                                                      // StudioUiService.ShowErrorDialog. The ProjectModel
                                                      // given to the restore callback is not used; the
                                                      // original project is refreshed.
                                                      contextService.IsLocked = true;

                                                      try
                                                      {
                                                          workspaceService.RestoreProjectAsync(project, viewModel.SelectedVersion, delegate(ProjectModel prj)
                                                                                                                                    {                                                                                                          
                                                                                                                                        workspaceService.RefreshProjectAsync(project, error =>
                                                                                                                                                                                      {
                                                                                                                                                                                          contextService.IsLocked = false;
                                                                                                                                                                                          if (error != null)
                                                                                                                                                                                          {
                                                                                                                                                                                              StudioUiService.ShowErrorDialog(error, null);
                                                                                                                                                                                          }
                                                                                                                                                                                      });
                                                                                                                                    });

                                                          // The dialog closes right after the restore has been
                                                          // started, not when it ends; the lock stays on until
                                                          // the refresh callback.
                                                          dialog.Close();
                                                      }
                                                      catch (Exception)
                                                      {
                                                          // As above, only a synchronous throw from
                                                          // RestoreProjectAsync lands here; the lock is
                                                          // released and the exception rethrown.
                                                          contextService.IsLocked = false;
                                                          throw;
                                                      }

                                                  });
                                          });
        }

        /// <summary>
        /// Project restore for the team-development dialog. It differs from
        /// ShowProjectRestoreDialog in three ways: the dialog is shown first and its list fills as
        /// the history arrives, no context lock is taken, and the refresh after restore passes no
        /// error callback.
        /// </summary>
        public void ShowTeamDevProjectRestoreDialog(ProjectModel project)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var viewModel = new TeamDevProjectRestoreDialogViewModel();
                                              var dialog = new TeamDevProjectRestoreDialog(viewModel);

                                              // Shown before GetVersionHistory is called, so the
                                              // user may briefly see an empty version list.
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                              var service = DesignerContext.GetService<IProjectService>();
                                              service.GetVersionHistory(project.RepositoryPath,
                                                                        versionInfos =>
                                                                        {
                                                                            foreach (var versionInfo in versionInfos)
                                                                            {
                                                                                // Each VersionInfo is wrapped in a
                                                                                // DisplayProjectVersionInfo and added to the model's
                                                                                // collection, rather than passed through
                                                                                // AddVersionInfo as in the other restore dialogs.
                                                                                viewModel.Model.VersionInfos.Add(new DisplayProjectVersionInfo(versionInfo));
                                                                            }
                                                                        });

                                              var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                              var contextService = DesignerContext.GetService<IContextService>();
                                              viewModel.CompleteCommand = new RestoreProjectCommand(
                                                  StudioUiService,
                                                  workspaceService,
                                                  contextService,
                                                  project,
                                                  delegate
                                                  {
                                                      // Restores the version selected in this view model.
                                                      // The restore callback again ignores its
                                                      // ProjectModel argument and refreshes the original
                                                      // project, with a null callback.
                                                      workspaceService.RestoreProjectAsync(project, viewModel.SelectedVersion, delegate(ProjectModel prj)
                                                                                                                                {
                                                                                                                                    workspaceService.RefreshProjectAsync(project, null);
                                                                                                                                });

                                                      // As in the other restore dialog, the dialog closes
                                                      // as soon as the restore has been started.
                                                      dialog.Close();
                                                  });
                                          });
        }

        /// <summary>
        /// On Apply, the dialog's spec company, project and author names are copied into the
        /// project model. If the project is then modified, the user is asked to save first, and the
        /// document is generated only after a save that succeeds. An unmodified project goes
        /// straight to generateAction.
        /// </summary>
        public void ShowGenerateProjectDocumentDialog(ProjectModel projectModel, Action<ProjectModel, bool, bool, IOutputStreamProvider> generateAction)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new GenerateDocumentDialog();
                                              var viewModel = new GenerateProjectDocumentDialogViewModel(projectModel);
                                              dialog.DataContext = viewModel;
                                              dialog.Applied += (s, e) =>
                                                                {
                                                                    // These assignments happen before the save question,
                                                                    // so answering No still leaves the new spec values
                                                                    // in the model, unsaved.
                                                                    projectModel.SpecCompanyName = viewModel.SpecCompanyName;
                                                                    projectModel.SpecProjectName = viewModel.SpecProjectName;
                                                                    projectModel.SpecAuthorName = viewModel.SpecAuthorName;

                                                                    if (projectModel.IsModified)
                                                                    {
                                                                        StudioUiService.ShowConfirmDialog(
                                                                            DesignerStrings.SaveProject,
                                                                            null,
                                                                            DesignerStrings.GenerateProjectDocumentSaveProjectMessage,
                                                                            ConfirmDialogType.YesNo,
                                                                            args =>
                                                                            {
                                                                                // Any answer other than Yes ends here, with no save
                                                                                // and no document.
                                                                                if (args.Option != ConfirmDialogOption.Yes)
                                                                                {
                                                                                    return;
                                                                                }

                                                                                var contextService = DesignerContext.GetService<IContextService>();
                                                                                contextService.IsLocked = true;

                                                                                var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                                                                // The save runs with the context locked and receives
                                                                                // StudioContext.IsTeamDevelopmentEnabled as its
                                                                                // second argument.
                                                                                workspaceService.SaveProjectAsync(
                                                                                    projectModel,
                                                                                    StudioContext.IsTeamDevelopmentEnabled,
                                                                                    error =>
                                                                                        {
                                                                                            // The lock is released before the error check, so a
                                                                                            // failed save does not leave the designer locked.
                                                                                            contextService.IsLocked = false;

                                                                                            if (null != error)
                                                                                            {
                                                                                                // A save error is rethrown from inside the
                                                                                                // completion callback, and generateAction is
                                                                                                // skipped. What becomes of the exception is decided
                                                                                                // by whatever invokes this callback.
                                                                                                throw error;
                                                                                            }

                                                                                            if (null != generateAction)
                                                                                            {
                                                                                                // generateAction receives the model and the dialog's
                                                                                                // choices: IsPspDataFlowVisible,
                                                                                                // IsToExpandNodesWithoutMappingLink and the
                                                                                                // OutputStreamProvider the user set up.
                                                                                                generateAction(projectModel, viewModel.IsPspDataFlowVisible, viewModel.IsToExpandNodesWithoutMappingLink, viewModel.OutputStreamProvider);
                                                                                            }
                                                                                        });
                                                                            });
                                                                    }
                                                                    else if (null != generateAction)
                                                                    {
                                                                        // Unmodified project: the document is generated at
                                                                        // once, with the same arguments as after a save.
                                                                        generateAction(projectModel, viewModel.IsPspDataFlowVisible, viewModel.IsToExpandNodesWithoutMappingLink, viewModel.OutputStreamProvider);
                                                                    }
                                                                };

                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                          });
        }

        /// <summary>
        /// Same flow as the project-document dialog, but for one script. The view model is built
        /// from the script, the spec names are still stored on the owning project, and it is the
        /// whole project that is saved before generateAction receives the script.
        /// </summary>
        public void ShowGenerateScriptDocumentDialog(ScriptModel scriptModel, Action<ScriptModel, bool, bool, IOutputStreamProvider> generateAction)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // The owning project is read once here; its spec
                                              // fields and IsModified flag are what the Applied
                                              // handler uses.
                                              ProjectModel projectModel = scriptModel.Project;
                                              var dialog = new GenerateDocumentDialog();
                                              var viewModel = new GenerateScriptDocumentDialogViewModel(scriptModel);
                                              dialog.DataContext = viewModel;
                                              dialog.Applied += (s, e) =>
                                                                {
                                                                    projectModel.SpecCompanyName = viewModel.SpecCompanyName;
                                                                    projectModel.SpecProjectName = viewModel.SpecProjectName;
                                                                    projectModel.SpecAuthorName = viewModel.SpecAuthorName;

                                                                    // The modified check is made on the whole project,
                                                                    // so unsaved changes in any of its scripts also
                                                                    // bring up the save question.
                                                                    if (projectModel.IsModified)
                                                                    {
                                                                        StudioUiService.ShowConfirmDialog(
                                                                            DesignerStrings.SaveScript,
                                                                            null,
                                                                            DesignerStrings.GenerateScriptDocumentSaveScriptMessage,
                                                                            ConfirmDialogType.YesNo,
                                                                            args =>
                                                                            {
                                                                                if (args.Option != ConfirmDialogOption.Yes)
                                                                                {
                                                                                    return;
                                                                                }

                                                                                var contextService = DesignerContext.GetService<IContextService>();
                                                                                contextService.IsLocked = true;

                                                                                var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                                                                // Saves the entire project, not just this script,
                                                                                // with the same team-development flag as the project
                                                                                // variant.
                                                                                workspaceService.SaveProjectAsync(
                                                                                    projectModel,
                                                                                    StudioContext.IsTeamDevelopmentEnabled,
                                                                                    error =>
                                                                                        {
                                                                                            contextService.IsLocked = false;

                                                                                            if (null != error)
                                                                                            {
                                                                                                throw error;
                                                                                            }

                                                                                            if (null != generateAction)
                                                                                            {
                                                                                                generateAction(scriptModel, viewModel.IsPspDataFlowVisible, viewModel.IsToExpandNodesWithoutMappingLink, viewModel.OutputStreamProvider);
                                                                                            }
                                                                                        });
                                                                            });
                                                                    }
                                                                    else if (null != generateAction)
                                                                    {
                                                                        generateAction(scriptModel, viewModel.IsPspDataFlowVisible, viewModel.IsToExpandNodesWithoutMappingLink, viewModel.OutputStreamProvider);
                                                                    }
                                                                };

                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                          });
        }

        #endregion

        #region Show Project Conflict Dialog
        /// <summary>
        /// Shows the project conflict dialog for a finished update. The view model receives the
        /// designer context, the dialog, the local and remote projects and the conflict info from
        /// updateResult, along with the conflicting scripts. This method does nothing after showing
        /// the dialog.
        /// </summary>
        public void ShowProjectConflictDialog(UpdateResult updateResult, ScriptModel[] projectConflictScripts)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new ProjectConflictDialog();
                                              // ToArray gives the view model its own array, so
                                              // later changes to the caller's array do not reach
                                              // it.
                                              var viewModel = new ProjectConflictDialogViewModel(DesignerContext, dialog, updateResult.LocalProject, updateResult.RemoteProject, projectConflictScripts.ToArray(), updateResult.ConflictInfo);
                                              dialog.DataContext = viewModel;
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                          });
        }
        #endregion

        #region Show Script Conflict Dialog
        /// <summary>
        /// Reports scripts in conflict. Three fixed messages are followed by the script names, one
        /// per line, in an error dialog at least 600 wide. The name list is built on the calling
        /// thread before the switch to the UI thread.
        /// </summary>
        public void ShowScriptConflictDialog(ScriptModel[] scriptConflictScripts)
        {
            string detail = "";

            // Puts a line break before every name except the first. For example, scripts named a
            // and b give "a\nb"; an empty array gives an empty detail, and only the messages are
            // shown.
            for (int i = 0; i < scriptConflictScripts.Length; i++)
            {
                if (i != 0)
                {
                    detail += "\n";
                }
                detail += scriptConflictScripts[i].Name;
            }

            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              // Messages 1 and 2 are separated by a blank line,
                                              // messages 2 and 3 by a single line break, and
                                              // another blank line comes before the names.
                                              var dialog = new ErrorDialog(DesignerStrings.ScriptConflictTitle, DesignerStrings.ScriptConflictMessage1 + "\n\n" + DesignerStrings.ScriptConflictMessage2 + "\n" + DesignerStrings.ScriptConflictMessage3 + "\n\n" + detail);
                                              dialog.MinWidth = 600;
                                              dialog.ShowError();
                                          });

        }

        #endregion

        /// <summary>
        /// Builds the list of changes a commit will carry and shows the commit dialog. Once the
        /// view model reports CommitCompleted, confirmed receives a CommitInfo built from the
        /// model's Label and Comment.
        /// </summary>
        public void ShowConfirmCommitDialog(ProjectModel project, string[] removedScripts, Action<CommitInfo> confirmed)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new ProjectCommitDialog();
                                              var viewModel = new ProjectCommitDialogViewModel(DesignerContext, project);

                                              foreach (var script in project.Scripts)
                                              {
                                                  // Only scripts flagged IsNotCommitted are listed. An
                                                  // empty Version marks a script as NEW and any other
                                                  // version as UPDATED; for example, Version "" gives
                                                  // NEW and Version "4" gives UPDATED.
                                                  if (script.IsNotCommitted)
                                                  {
                                                      var scriptOperation = ScriptOperation.UPDATED;
                                                      if (script.Version == "")
                                                      {
                                                          scriptOperation = ScriptOperation.NEW;
                                                      }
                                                      viewModel.Model.Scripts.Add(new Project.Script(script.Name, scriptOperation));
                                                  }
                                              }

                                              // Removed scripts are known only by name and are
                                              // appended after the project's scripts as DELETED.
                                              // removedScripts must not be null; an empty array
                                              // adds nothing.
                                              foreach (var scriptName in removedScripts)
                                              {
                                                  viewModel.Model.Scripts.Add(new Project.Script(scriptName, ScriptOperation.DELETED));
                                              }


                                              dialog.DataContext = viewModel;
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                              // The handler is attached after the dialog has been
                                              // shown. confirmed is called directly, so it must be
                                              // non-null by the time a commit completes.
                                              viewModel.CommitCompleted += (s, e) => confirmed(new CommitInfo(viewModel.Model.Label, viewModel.Model.Comment));
                                          });
        }

        #region Restore Scrip from Local History
        /// <summary>
        /// Restores a script from its local history. The dialog is shown first, then the saved
        /// timestamps are loaded by the project's repository path and the script's ID, and each
        /// becomes a version entry. After a restore, the owning project is refreshed with no error
        /// callback.
        /// </summary>
        public void ShowScriptRestoreFromLocalHistoryDialog(ScriptModel script)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new ScriptRestoreFromLocalHistoryDialog();
                                              var scriptRestoreDialogViewModel = new ScriptRestoreFromLocalHistoryDialogViewModel(DesignerContext, dialog, script);
                                              dialog.DataContext = scriptRestoreDialogViewModel;
                                              DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);

                                              var scriptService = DesignerContext.GetService<IScriptService>();
                                              scriptService.GetLocalHistory(script.Project.RepositoryPath, script.ID, histories =>
                                                                                                                                {
                                                                                                                                    // Each history entry is a DateTime used only as the
                                                                                                                                    // Modified value of a display entry; no other
                                                                                                                                    // version data is shown.
                                                                                                                                    foreach (DateTime history in histories)
                                                                                                                                    {
                                                                                                                                        scriptRestoreDialogViewModel.Model.VersionInfos.Add(new ScriptFromLocalHistoryDisplayVersionInfo() { Modified = history });
                                                                                                                                    }
                                                                                                                                });
                                              var workspaceService = DesignerContext.GetService<IWorkspaceService>();
                                              // Refreshing the whole project after a restore
                                              // reloads the restored script together with the rest
                                              // of the workspace tree.
                                              scriptRestoreDialogViewModel.RestoreCompleted += delegate
                                                                                               {
                                                                                                   workspaceService.RefreshProjectAsync(script.Project, null);
                                                                                               };


                                          });

        }
        #endregion

        #region Script Configuration Dialog

        /// <summary>
        /// Chooses how to configure a component, on the UI thread. A component that adapts to
        /// ICustomConfigDialogFactory gets the dialog its factory builds; any other component gets
        /// the generic property dialog. finished and cancelled are passed on unchanged.
        /// </summary>
        public void ShowComponentConfigDialog(ScriptContent script, ComponentModel model, bool newItem, Action finished, Action cancelled)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              if (model.HasAdapter<ICustomConfigDialogFactory>())
                                              {
                                                  ShowCustomConfigDialog(script, model, newItem, finished, cancelled);
                                              }
                                              else
                                              {
                                                  ShowDefaultPropertyConfigDialog(script, model, newItem, finished, cancelled);
                                              }
                                          });
        }

        /// <summary>
        /// Runs on the UI thread, since it is reached only from ShowComponentConfigDialog. The
        /// factory receives the designer context, the script, the model and the new-item flag. Both
        /// callbacks may be null.
        /// </summary>
        private void ShowCustomConfigDialog(ScriptContent script, ComponentModel model, bool newItem, Action finished, Action cancelled)
        {
            var dialogFactory = model.GetAdapter<ICustomConfigDialogFactory>();
            var dialog = dialogFactory.CreateDialog(DesignerContext, script, model, newItem);
            dialog.Finished += delegate { if (null != finished) finished(); };
            dialog.Cancelled += (sender, args) => { if (null != cancelled) cancelled(); };
            DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
        }

        /// <summary>
        /// Loads an operation property configurator asynchronously, with the context locked, and
        /// then shows the generic dialog for it. A component without property-configurator support
        /// returns at once, and neither finished nor cancelled is called.
        /// </summary>
        private void ShowDefaultPropertyConfigDialog(ScriptContent script, ComponentModel component, bool newItem, Action finished, Action cancelled)
        {
            if (!component.SupportsPropertyConfigurator)
            {
                return;
            }

            var scriptService = DesignerContext.GetService<IScriptService>();
            var selectionService = DesignerContext.GetService<ISelectionService>();
            var contextService = DesignerContext.GetService<IContextService>();
            // The studio UI service comes from the context's GetUiService, not from the inherited
            // StudioUiService, so this method depends only on DesignerContext.
            var studioUiService = DesignerContext.GetUiService<IStudioUiService>();

            // The finally block in the callback releases this lock on every path through it,
            // including the early returns and an exception thrown while the dialog is built.
            contextService.IsLocked = true;
            scriptService.CreatePropertyConfigurator(component, delegate(OperationPropertyConfigurator configurator, Exception exception)
                                                                {
                                                                    try
                                                                    {
                                                                        // With no configurator, the callback ends silently,
                                                                        // even if an exception was also supplied. An
                                                                        // exception that comes with a configurator shows the
                                                                        // load-module error dialog instead of the
                                                                        // configuration dialog.
                                                                        if (configurator == null)
                                                                        {
                                                                            return;
                                                                        }
                                                                        if (exception != null)
                                                                        {
                                                                            studioUiService.ShowErrorDialog(DesignerStrings.LoadModuleErrorTitle, DesignerStrings.LoadModuleErrorMessage, exception, null);
                                                                            return;
                                                                        }
                                                                        // The two boolean arguments are newItem, as
                                                                        // received, and a fixed false.
                                                                        var dialogModel = new ComponentPropertyConfigViewModel(script, component, configurator, newItem, false);
                                                                        ComponentPropertyConfigDialog dialog = new ComponentPropertyConfigDialog(dialogModel);
                                                                        // The configurator is released when the dialog's
                                                                        // window state becomes Hidden, which happens on both
                                                                        // finish and cancel. It is not released on the error
                                                                        // path above.
                                                                        dialog.WindowStateChanged += (s, a) => { if (a.NewWindowState == WindowState.Hidden && null != configurator) { configurator.Release(null); } };
                                                                        // On finish, finished runs first. Then the
                                                                        // component's incoming data flow is made to match
                                                                        // the dialog's input choice, and finally the
                                                                        // component is selected.
                                                                        dialog.Finished += (sender, e) =>
                                                                                           {
                                                                                               if (null != finished) { finished(); }

                                                                                               // With no input data selected, every DataFlow
                                                                                               // relation whose ToID is this component is removed.
                                                                                               // Matches are collected in a separate list first, so
                                                                                               // Relations is not changed while it is being
                                                                                               // enumerated.
                                                                                               if (null == dialogModel.SelectedInputData)
                                                                                               {
                                                                                                   var removeTarget = new List<RelationModel>();
                                                                                                   foreach (var model in script.Relations)
                                                                                                   {
                                                                                                       if (model.RelationType == RelationType.DataFlow && model.ToID == component.ID)
                                                                                                       {
                                                                                                           removeTarget.Add(model);
                                                                                                       }
                                                                                                   }
                                                                                                   foreach (var restore in removeTarget)
                                                                                                   {
                                                                                                       script.Relations.Remove(restore);
                                                                                                   }
                                                                                               }
                                                                                               else
                                                                                               {
                                                                                                   // With an input selected, AddDataFlow links it to
                                                                                                   // the component. Existing DataFlow relations into
                                                                                                   // the component are not removed on this path.
                                                                                                   script.AddDataFlow(dialogModel.SelectedInputData, component);
                                                                                               }
                                                                                               selectionService.Select(component);
                                                                                           };
                                                                        // cancelled runs only from the dialog's Cancelled
                                                                        // event; nothing changes in the script.
                                                                        dialog.Cancelled += delegate { if (null != cancelled) cancelled(); };
                                                                        DialogUtil.ShowModalDialog(GetDesignerLayoutRoot(), dialog);
                                                                    }
                                                                    finally
                                                                    {
                                                                        contextService.IsLocked = false;
                                                                    }
                                                                });
        }

        #endregion

        /// <summary>
        /// Chooses the component's default XML input or output schema by the input flag and asserts
        /// that it is neither null nor blank. Both happen on the calling thread, before the static
        /// wizard is started on the UI thread with no finished callback.
        /// </summary>
        public void ShowGlobalSchemaRegisterDialog(ComponentModel component, bool input)
        {
            var schema = input ? component.DefaultXmlInput.Schema : component.DefaultXmlOutput.Schema;
            Assert.NotNullNorBlank(schema, "schema");

            // The static overload receives the layout root as owner and the inherited
            // StudioUiService, so it needs no instance state.
            ThreadUtil.InvokeInMainThread(() => ShowGlobalSchemaRegisterDialog(DesignerContext, component, input, schema, GetDesignerLayoutRoot(), StudioUiService));
        }

        /// <summary>
        /// Registers a component's schema as a global schema. First it makes sure every modified
        /// project in the workspace is saved. Then it runs a three-page wizard: name, comparison
        /// with the server schema, and update of referrers. On Finish it upserts the schema,
        /// refreshes the projects saved on the referrer page and sets the schema name. finished, if
        /// given, runs after that.
        /// </summary>
        public static void ShowGlobalSchemaRegisterDialog(DesignerContext context, ComponentModel component, bool input, string schema, Panel owner, IStudioUiService studioUiService, Action finished = null)
        {
            var contextService = context.GetService<IContextService>();
            // The projects are read once here and reused both for the save check and for the
            // refresh after registration.
            var projectsInWorkspace = contextService.Workspace.Projects.Children;

            var workspaceService = context.GetService<IWorkspaceService>();
            MakeSureAllTheProjectsSaved(projectsInWorkspace, component, studioUiService, workspaceService, saved =>
                                                                                                           {
                                                                                                               // false means the user did not answer Yes or a save
                                                                                                               // failed; in either case no wizard is shown.
                                                                                                               if (!saved)
                                                                                                               {
                                                                                                                   return;
                                                                                                               }

                                                                                                               var wizard = new WizardDialog(DesignerStrings.GlobalSchemaRegisterTitle)
                                                                                                                            {
                                                                                                                                Height = 600,
                                                                                                                                Width = 900
                                                                                                                            };
                                                                                                               // The name page starts from the global schema name
                                                                                                               // last stored on the component for this direction.
                                                                                                               var lastName = input ? component.InputGlobalSchemaName : component.OutputGlobalSchemaName;
                                                                                                               var nameViewModel = new RegisterGlobalSchemaPage_NameViewModel(context, component, lastName);
                                                                                                               var name = new RegisterGlobalSchemaPage_Name(nameViewModel, input) { DataContext = nameViewModel };
                                                                                                               wizard.Append(name);

                                                                                                               var comparePage = new RegisterGlobalSchemaPage_Compare(context, schema);
                                                                                                               wizard.Append(comparePage);

                                                                                                               var refererIdentifier = new RefererIdentifier(input, component);
                                                                                                               var updateReferersPage = new RegisterGlobalSchemaPage_UpdateReferers(context, schema, refererIdentifier);
                                                                                                               wizard.Append(updateReferersPage);

                                                                                                               // Leaving the name page loads the server schema of
                                                                                                               // the chosen name into the compare page. Going back
                                                                                                               // and changing the name reloads it.
                                                                                                               name.NextClicked += (o, e) => comparePage.ConfigureServerSchema(nameViewModel.Name);

                                                                                                               // Leaving the compare page disables its Back button,
                                                                                                               // prepares the referrer page for the chosen name and
                                                                                                               // hides the wizard's close button. Going back from
                                                                                                               // the referrer page only brings the close button
                                                                                                               // back.
                                                                                                               comparePage.NextClicked += (o, e) =>
                                                                                                                                          {
                                                                                                                                              comparePage.DisableBack();
                                                                                                                                              updateReferersPage.SetUpPage(nameViewModel.Name);
                                                                                                                                              wizard.CloseButtonVisibility = Visibility.Collapsed;
                                                                                                                                          };

                                                                                                               updateReferersPage.BackClicked += (o, e) => { wizard.CloseButtonVisibility = Visibility.Visible; };

                                                                                                               // Only Finish registers the schema. Any other result
                                                                                                               // leaves the server, the component and the projects
                                                                                                               // untouched.
                                                                                                               wizard.Closed += (s, e) =>
                                                                                                                                {
                                                                                                                                    if (e.Result != WizardDialogResult.Finish)
                                                                                                                                    {
                                                                                                                                        return;
                                                                                                                                    }

                                                                                                                                    // The script and project are read from the component
                                                                                                                                    // at close time; their names and the project's owner
                                                                                                                                    // and shared flag go into the upsert.
                                                                                                                                    var script = component.Script.ScriptModel;
                                                                                                                                    var project = script.Project;
                                                                                                                                    var schemaName = nameViewModel.Name;

                                                                                                                                    var globalSchemaService = context.GetService<IGlobalSchemaService>();
                                                                                                                                    // The upsert receives the schema name and text, the
                                                                                                                                    // project's name, owner and IsShared flag, the
                                                                                                                                    // script name, the component name and the direction.
                                                                                                                                    // Its completion callback does the refresh and sets
                                                                                                                                    // the name.
                                                                                                                                    globalSchemaService.UpsertGlobalSchema(
                                                                                                                                        schemaName, schema, project.Name, project.Owner, project.IsShared,
                                                                                                                                        script.Name, component.Name, input,
                                                                                                                                        () => RefreshSavedProjectsAndSetGlobalSchemaName(updateReferersPage, projectsInWorkspace, context, project, script, component, input, schemaName, finished));
                                                                                                                                };
                                                                                                               wizard.Show(owner);
                                                                                                           });
        }

        /// <summary>
        /// Runs after a successful upsert. Each workspace project whose repository path is in the
        /// referrer page's SavedProjectPaths is refreshed, the new name is set on the original
        /// component, and finished is called. For the project that owns the component, the name is
        /// also set again on the matching component of the refreshed script.
        /// </summary>
        private static void RefreshSavedProjectsAndSetGlobalSchemaName(RegisterGlobalSchemaPage_UpdateReferers updateReferersPage, IEnumerable<ProjectModel> projects, DesignerContext context, ProjectModel project, ScriptModel script, ComponentModel component, bool input, string name, Action finished)
        {
            var workspaceService = context.GetService<IWorkspaceService>();
            var scriptService = context.GetService<IScriptService>();
            var savedProjectPaths = updateReferersPage.ViewModel.SavedProjectPaths;
            // Where is lazy; the filter is evaluated once, when the foreach below enumerates it.
            var processedProjects = projects.Where(projectInWs => savedProjectPaths.Contains(projectInWs.RepositoryPath));
            foreach (var current in processedProjects)
            {
                // A failed refresh is skipped without a message. Projects other than the one
                // owning the component are only refreshed.
                workspaceService.RefreshProjectAsync(current, exception =>
                {
                    if (null != exception)
                    {
                        return;
                    }

                    if (current.RepositoryPath != project.RepositoryPath)
                    {
                        return;
                    }

                    // The refreshed script is matched by name only; if no script of that name
                    // exists after the refresh, the name is not set on it.
                    var refreshedScript = current.Scripts.Children.
                        FirstOrDefault(savedScript => savedScript.Name == script.Name);

                    if (null == refreshedScript)
                    {
                        return;
                    }

                    // OpenScriptSync is run on the executor from ExecutorFactory rather than
                    // inside the refresh callback. The component lookup by name and the name
                    // assignment follow in the same queued action.
                    ExecutorFactory.Get().BeginInvoke(() =>
                                                      {
                                                          scriptService.OpenScriptSync(refreshedScript);
                                                          var refreshedComponent = refreshedScript.ScriptContent.Components.Children.
                                                                          FirstOrDefault(savedComponent => savedComponent.Name == component.Name);
                                                          if (null == refreshedComponent)
                                                          {
                                                              return;
                                                          }

                                                          SetGlobalSchemaName(refreshedComponent, input, name);
                                                      }, null);
                });
            }
            // Runs right after the refreshes have been started, not after they finish. finished is
            // likewise called without waiting for the refresh callbacks or the queued script
            // opens.
            SetGlobalSchemaName(component, input, name);

            if (null != finished)
            {
                finished();
            }
        }

        /// <summary>
        /// Reports through callback whether work may go on with every project saved. With no
        /// modified project, callback(true) runs at once. Otherwise the user is asked, and on Yes
        /// every modified project is saved; callback gets true only if none of the saves reported
        /// an error. No or Cancel gives false.
        /// </summary>
        private static void MakeSureAllTheProjectsSaved(IEnumerable<ProjectModel> projects, ComponentModel component, IStudioUiService studioUiService, IWorkspaceService workspaceService, Action<bool> callback)
        {
            // ToList fixes the set of modified projects, so the count compared below and the
            // projects being saved are the same ones.
            var modifiedProjects = projects.Where(project => project.IsModified).ToList();
            if (!modifiedProjects.Any())
            {
                callback(true);
                return;
            }

            var modifiedProjectNames = ToNames(modifiedProjects);
            var currentProject = component.Script.ScriptModel.Project;
            // The message names only the current project when it is the one and only modified
            // project; otherwise the other-projects message is used. For example, A modified
            // alone, with A current, gives the first message with "A"; A and B modified gives the
            // second with "A,B".
            var isCurrentProject = modifiedProjects.Count == 1 && modifiedProjects[0].Equals(currentProject);
            var message = isCurrentProject
                              ? string.Format(DesignerStrings.SaveProjectBeforeGlobalSchemaRegisterMessage, modifiedProjectNames)
                              : string.Format(DesignerStrings.SaveOtherProjectsBeforeGlobalSchemaRegisterMessage, modifiedProjectNames);

            studioUiService.ShowConfirmDialog(DesignerStrings.SaveProject2, null, message, ConfirmDialogType.YesNoCancel, args =>
                                                                                                                        {
                                                                                                                            // Both No and Cancel of the YesNoCancel dialog give
                                                                                                                            // false, and nothing is saved.
                                                                                                                            if (args.Option != ConfirmDialogOption.Yes)
                                                                                                                            {
                                                                                                                                callback(false);
                                                                                                                                return;
                                                                                                                            }

                                                                                                                            // The blocking WaitOne runs inside the action queued
                                                                                                                            // on the ExecutorFactory executor. The final
                                                                                                                            // callback is sent back with InvokeInMainThread.
                                                                                                                            ExecutorFactory.Get().BeginInvoke(() =>
                                                                                                                                                              {
                                                                                                                                                                  // result starts true and is set to false by any
                                                                                                                                                                  // failed save; the callback reads it only after all
                                                                                                                                                                  // saves have reported.
                                                                                                                                                                  var result = true;
                                                                                                                                                                  // count is a one-element array shared by all the
                                                                                                                                                                  // save callbacks. The event is set when count equals
                                                                                                                                                                  // the number of modified projects; for example, with
                                                                                                                                                                  // three projects it is set on the third completion,
                                                                                                                                                                  // whether that save succeeded or failed.
                                                                                                                                                                  var count = new[]
                                                                                                                                                                              {
                                                                                                                                                                                  0
                                                                                                                                                                              };
                                                                                                                                                                  var wait = new AutoResetEvent(false);

                                                                                                                                                                  foreach (var current in modifiedProjects)
                                                                                                                                                                  {
                                                                                                                                                                      // Every save is started in this loop before the
                                                                                                                                                                      // thread waits. These saves pass false as the second
                                                                                                                                                                      // argument, where the document dialogs pass the
                                                                                                                                                                      // team-development flag.
                                                                                                                                                                      workspaceService.SaveProjectAsync(current, false, exception =>
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            try
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                if (null != exception)
                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                    // The failing project's name is put into the error
                                                                                                                                                                                                                                    // message, and the remaining saves go on.
                                                                                                                                                                                                                                    studioUiService.ShowErrorDialog(DesignerStrings.SaveProjectErrorTitle, string.Format(DesignerStrings.SaveProjectErrorMessageWithName, current.Name), exception, null);
                                                                                                                                                                                                                                    result = false;
                                                                                                                                                                                                                                }
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                            finally
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                // Counting in finally makes every completion count,
                                                                                                                                                                                                                                // even when showing the error dialog throws, so the
                                                                                                                                                                                                                                // wait below can end.
                                                                                                                                                                                                                                count[0]++;
                                                                                                                                                                                                                                if (count[0] == modifiedProjects.Count)
                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                    wait.Set();
                                                                                                                                                                                                                                }
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                        });
                                                                                                                                                                  }

                                                                                                                                                                  // Returns once every save callback has run. A save
                                                                                                                                                                  // that never calls back leaves this executor action
                                                                                                                                                                  // waiting, and callback is never called.
                                                                                                                                                                  wait.WaitOne();
                                                                                                                                                                  ThreadUtil.InvokeInMainThread(() => callback(result));
                                                                                                                                                              }, null);
                                                                                                                        });
        }

        /// <summary>
        /// Joins project names with a comma and no space. For example, "A" and "B" give "A,B", and
        /// an empty sequence gives an empty string.
        /// </summary>
        private static string ToNames(IEnumerable<ProjectModel> modifiedProjects)
        {
            return string.Join(",", modifiedProjects.Select(project => project.Name));
        }

        /// <summary>
        /// The input flag picks which of the component's two global schema names receives name; the
        /// other is left unchanged.
        /// </summary>
        private static void SetGlobalSchemaName(ComponentModel component, bool input, string name)
        {
            if (input)
            {
                component.InputGlobalSchemaName = name;
            }
            else
            {
                component.OutputGlobalSchemaName = name;
            }
        }

        #region Show Option Dialog

        /// <summary>
        /// Opens the option dialog on the UI thread with Show, not DialogUtil.ShowModalDialog, and
        /// attaches no handlers.
        /// </summary>
        public void ShowOptionDialog()
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              var dialog = new OptionDialog();
                                              dialog.Show(GetDesignerLayoutRoot());
                                          });
        }

        #endregion

        #region Lock designer.

        /// <summary>
        /// Sets the designer pane's lock flag on the UI thread. The request is ignored when no pane
        /// was given or when the pane's view model reports a project still loading, so a lock or
        /// unlock made during loading has no effect.
        /// </summary>
        public void LockDesigner(bool toLock)
        {
            ThreadUtil.InvokeInMainThread(() =>
                                          {
                                              if (null != designerPane && !designerPane.ViewModel.HasLoadingProject)
                                              {
                                                  designerPane.ViewModel.IsLocked = toLock;
                                              }

                                          });
        }

        #endregion

        #region IDesignerUiService Members

        /// <summary>
        /// Looks for a DesignerPane under Studio.MainContentPanel with ControlUtil.FindChild and
        /// returns its LayoutRoot. Because it is static, it does not use this instance's
        /// designerPane, and a pane must be present there for any dialog in this class to be shown.
        /// </summary>
        private static Panel GetDesignerLayoutRoot()
        {
            var designer = ControlUtil.FindChild<DesignerPane>(Studio.MainContentPanel);
            return designer.LayoutRoot;
        }

        /// <summary>
        /// Command shared by both project-restore dialogs. It starts disabled. When executed, it
        /// asks for confirmation, stops if other users hold locks on the project's scripts, clears
        /// a copied workspace item that belongs to this project, and then runs restoreAction. A No
        /// answer or any lock held by others means restoreAction never runs.
        /// </summary>
        private class RestoreProjectCommand : SimpleCommand
        {
            public RestoreProjectCommand(IStudioUiService studioUiService, IWorkspaceService workspaceService, IContextService contextService, ProjectModel project, Action restoreAction)
            {
                ExecuteAction = delegate
                                {
                                    studioUiService.ShowConfirmDialog(DesignerStrings.RestoreProjectTitle, DesignerStrings.RestoreProjectConfirmMessage, delegate(ConfirmDialogResult e)
                                    {
                                        if (e.Option != ConfirmDialogOption.Yes)
                                        {
                                            return;
                                        }

                                        // The lock check runs after the Yes answer, so locks taken
                                        // while the confirmation was open are still seen.
                                        workspaceService.GetScriptLockInfosByOthers(project, infos =>
                                        {
                                            // Builds one line per lock from LockInfoMessage, using
                                            // the script path, the user name and the lock date,
                                            // with lines joined by line breaks. The lines follow
                                            // the locked-project message after a blank line, and
                                            // the restore is not started.
                                            if (infos.Length > 0)
                                            {
                                                var message = "";
                                                for (int i = 0, length = infos.Length; i < length; i++)
                                                {
                                                    if (i != 0)
                                                    {
                                                        message += "\n";
                                                    }

                                                    var infoMessage = string.Format(DesignerStrings.LockInfoMessage, infos[i].ScriptPath, infos[i].UserName, infos[i].LockedDate);
                                                    message += infoMessage;
                                                }

                                                studioUiService.ShowMessageDialog(DesignerStrings.RestoreProjectErrorTitle, DesignerStrings.RestoreProjectProjectIsLockedMessage + "\n\n" + message, null);
                                                return;
                                            }

                                            // The copied item is cleared only when its parent
                                            // project is the one being restored; items copied from
                                            // other projects are kept.
                                            var namedObject = contextService.CopiedWorkspaceItem;
                                            if (null != namedObject)
                                            {
                                                var parentProject = ProjectModelUtil.GetParentProject(namedObject);
                                                if (project == parentProject)
                                                {
                                                    contextService.CopiedWorkspaceItem = null;
                                                }
                                            }

                                            // Runs only after confirmation, with no locks held by
                                            // others; the restore itself and any context locking
                                            // are done by the delegate the dialog supplies.
                                            restoreAction();
                                        });
                                    });
                                };
                // IsEnabled starts false; nothing in this class enables the command.
                IsEnabled = false;
            }
        }

        #endregion
    }
}
