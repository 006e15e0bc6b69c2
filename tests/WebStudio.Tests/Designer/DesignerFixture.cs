using System.Reflection;
using System.Runtime.CompilerServices;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using WebStudio.Tests.Models;

namespace WebStudio.Tests.Designer
{
    /// <summary>
    /// A designer as the studio opens one, on a session logged in to the test server, and scripts
    /// as the designer holds them once open.
    /// </summary>
    internal static class DesignerFixture
    {
        /// <summary>
        /// DesignerContext's constructor also makes the clipboard service, whose clipboards hold the
        /// editor's icon view models (WPF points), the execution log and command services, which
        /// colour log lines and open dialogs, and registers the canvas adapters: none of these run
        /// on Linux. The context is built here as that constructor builds it, with the other services.
        /// The components defined on the server are not fetched (CommandUtil's blocking calls check
        /// the WPF dispatcher): the scripts use the components configured in the designer itself.
        /// </summary>
        public static DesignerContext NewContext(StudioServer server)
        {
            StudioContext studio = server.Login();
            var context = (DesignerContext)RuntimeHelpers.GetUninitializedObject(typeof(DesignerContext));
            var services = new ServiceContainer(studio.Services);
            typeof(DesignerContext).GetField("studioContext", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, studio);
            typeof(DesignerContext).GetField("services", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context, services);

            var selection = new SelectionService(context);
            var scripts = new ScriptService(context);
            var components = new ComponentConfiguratorService(context);
            var contextService = new ContextService(context, selection);
            var workspace = new WorkspaceService(context, studio.GetService<IProjectService>(), scripts, contextService);
            var execution = new ScriptExecutionService(context, workspace, contextService);
            services.RegisterService<ISelectionService>(selection);
            services.RegisterService<IWorkspaceService>(workspace);
            services.RegisterService<IScriptExecutionService>(execution);
            services.RegisterService<IScriptService>(scripts);
            services.RegisterService<IDataProcessingCallComponentService>(new DataProcessingCallComponentService(context));
            services.RegisterService<IComponentConfiguratorService>(components);
            services.RegisterService<IRelationConfiguratorService>(new RelationConfiguratorService(context));
            services.RegisterService<IErrorDetailLogService>(new ErrorDetailLogService(context, execution));
            services.RegisterService<IContextService>(contextService);
            services.RegisterService<IDebugInfoService>(new DebugInfoService(context));
            // The command service opens dialogs (WPF): it is only held, never called, by what is tested.
            services.RegisterService<ICommandService>((CommandService)RuntimeHelpers.GetUninitializedObject(typeof(CommandService)));
            return context;
        }

        public static ScriptContent NewScript(DesignerContext context, string name = "main")
        {
            var project = new ProjectModel(context) { RepositoryPath = "/repo/p1", Name = "p1" };
            var script = new ScriptModel(context) { Name = name, Project = project };
            project.Scripts.Add(script);
            ScriptContent content = script.NewScript();
            script.IsLoading = false;
            content.ContainerModelsLoaded = true;
            return content;
        }

        /// <summary>
        /// Loads a script's XML as the script service opens one: marked loading meanwhile.
        /// </summary>
        public static void Load(ScriptContent script, string xml)
        {
            script.ScriptModel.IsLoading = true;
            new ScriptDeserializer(script.DesignerContext).DeserializeSync(script, xml);
            script.ScriptModel.IsLoading = false;
        }

        /// <summary>
        /// Adds a component as the tool palette does: made by its configurator, named, added, then
        /// initialised.
        /// </summary>
        public static ComponentModel Add(ScriptContent script, string componentName, string baseName)
        {
            var config = script.DesignerContext.GetService<IComponentConfiguratorService>().GetComponentConfig(componentName);
            ComponentModel model = config.CreateComponentModel(script, null);
            model.Name = script.NewComponentName(baseName);
            script.Components.Add(model);
            config.InitComponentModel(script, model, null);
            return model;
        }
    }
}
