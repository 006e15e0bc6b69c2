// Built once WebStudio.Designer.dll holds the designer's models: DesignerContext waits for views
// that are not built yet (README, files left out). The test project then defines DESIGNER_MODELS.
#if DESIGNER_MODELS
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using WebStudio.Tests.Models;

namespace WebStudio.Tests.Designer
{
    /// <summary>
    /// A designer as the studio opens one, on a session logged in to the test server, and scripts
    /// as the designer holds them once open.
    /// </summary>
    internal static class DesignerFixture
    {
        public static DesignerContext NewContext(StudioServer server)
        {
            return new DesignerContext(server.Login(), e => { });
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
#endif
