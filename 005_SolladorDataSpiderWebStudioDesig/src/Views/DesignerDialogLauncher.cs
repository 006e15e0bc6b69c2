/*
 * Shows the new-project wizard and, when it closes without cancel, creates the project, opens it
 * in the designer and optionally creates a first script. Of the three pages, only the project page
 * is appended to the wizard; the sharing and script pages, the sharing view model and the wizard
 * itself are handed to its view model. After the wizard closes, work runs through nested
 * callbacks: project creation yields metadata, whose repository path opens the designer, and the
 * tool passed back is cast to Designer to reach that designer's own services.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Resources.Designer;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    public static class DesignerDialogLauncher
    {
        public static void ShowCreateNewProjectDialog(StudioContext studioContext)
        {
            var wizard = new WizardDialog(DesignerStrings.NewProjectTitle) {Width = 450, Height = 400};

            var sharingProjectPage = new SharingProjectPage();
            var sharingProjectViewModel = new SharingProjectPageViewModel(sharingProjectPage);
            sharingProjectPage.DataContext = sharingProjectViewModel;

            var createScriptPage = new CreateScriptPage();
            var createScriptViewModel = new CreateScriptPageViewModel(studioContext, createScriptPage, new string[0]);
            createScriptPage.DataContext = createScriptViewModel;

            var createProjectPage = new CreateProjectPage();
            // The sharing and script pages are not appended here; they are only passed to this
            // view model together with the wizard.
            var createProjectViewModel = new CreateProjectPageViewModel(wizard, createProjectPage, sharingProjectPage, createScriptPage, sharingProjectViewModel);
            createProjectPage.DataContext = createProjectViewModel;

            wizard.Append(createProjectPage);
            wizard.Closed += (s, e) =>
                           {
                               // Cancel ends the flow; any other result goes on to create the
                               // project.
                               if (e.Result == WizardDialogResult.Cancel)
                                   return;

                               IProjectService projectService = studioContext.GetService<IProjectService>();
                               // The name and share flag come from the project page and the access
                               // list from the sharing page; the lambda receives the metadata of
                               // the created project.
                               projectService.CreateNewProject(createProjectViewModel.ProjectName, createProjectViewModel.ShareProject, sharingProjectViewModel.Acl,
                                   // created
                                   projectMetaData => 
                                   {
                                       IStudioUiService studioUiService = studioContext.GetUiService<IStudioUiService>();
                                       studioUiService.OpenDesigner(projectMetaData.RepositoryPath, studioTool =>
                                       {
                                           // The opened tool is cast directly, so a tool that is
                                           // not a Designer throws InvalidCastException.
                                           var designer = (Designer)studioTool;
                                           if (createProjectViewModel.CreateScript)
                                           {
                                               var designerPane = designer.DesignerPane;
                                               var viewModel = (DesignerViewModel)designerPane.DataContext; 
                                               DesignerContext designerContext = viewModel.DesignerContext;
                                               var selectionService = designerContext.GetService<ISelectionService>();
                                               var workspaceService = designerContext.GetService<IWorkspaceService>();
                                               var contextService = designerContext.GetService<IContextService>();
                                               WorkspaceModel workspace = contextService.Workspace;
                                               // The project is found in the designer's workspace
                                               // by the same repository path that was used to open
                                               // the designer.
                                               ProjectModel project = workspace.GetProject(projectMetaData.RepositoryPath);
                                               // The script is created asynchronously with the name
                                               // and PSP flag from the script page, and the
                                               // container that results is then activated through
                                               // the designer's selection service.
                                               workspaceService.CreateNewScriptAsync(project, createScriptViewModel.ScriptName, createScriptViewModel.UsePsp, 
                                                   scriptContainer => selectionService.Activate(scriptContainer)); // when created, Select it
                                           }
                                       });
                                   });
                           };

            // The wizard is shown over the studio's main content panel, and everything after this
            // point happens in the Closed handler.
            wizard.Show(Sollador.DataSpider.WebStudio.Views.Studio.MainContentPanel);
        }
    }
}
