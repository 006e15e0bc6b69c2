using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using WebStudio.Tests.Designer;
using WebStudio.Tests.Models;

namespace WebStudio.Tests.HtmlBuilder
{
    /// <summary>
    /// An HTML builder step in a script, with an XML argument of the script flowing into it, and the
    /// input tree and snippet command its editor makes. The editor view model itself cannot be made
    /// here (its UI service colours the text with WPF colours), so its parts are made as it makes them.
    /// </summary>
    internal sealed class HtmlBuilderFixture
    {
        public const string Schema = "<rows><row id='1'><name/></row></rows>";

        public readonly ScriptContent Script;
        public readonly DataProcessingCallComponentModel Step;
        public readonly RelationModel Input;
        public readonly HtmlBuilderContext Context;

        public HtmlBuilderFixture(StudioServer server)
        {
            DesignerContext designer = DesignerFixture.NewContext(server);
            var project = new ProjectModel(designer) { RepositoryPath = "/repo/p1", Name = "p1" };
            var scriptModel = new ScriptModel(designer) { Name = "main", Project = project };
            project.Scripts.Add(scriptModel);
            Script = scriptModel.NewScript();
            // The start and the step, as their configurators (defined on the server) make them.
            Script.Components.Add(new ScriptOriginComponentModel(designer, Script, null)
            {
                ComponentName = "ScriptOriginComponent", Name = "start", IconUri = new Uri("/start.png", UriKind.Relative)
            });
            scriptModel.IsLoading = false;
            Script.ContainerModelsLoaded = true;
            Script.Variables.Add(new VariableModel(Script) { Name = "in1", ValueType = IoType.Xml, InputParam = true });
            Script.ScriptOriginComponentModel.OutputValueConstraints.Single().Schema = Schema;
            Step = new DataProcessingCallComponentModel(designer, Script) { ComponentName = "html", Name = "html1", ModuleName = "html_adapter" };
            Script.Components.Add(Step);
            Input = Script.AddDataFlow(Script.ScriptOriginComponentModel, Step, "in1", "KEY_COMPONENT_INPUTDATA_in1");
            Context = new HtmlBuilderContext(designer, Step);
        }

        /// <summary>The input tree as the editor view model makes it.</summary>
        public HtmlBuilderTreeViewModel NewTree()
        {
            return new HtmlBuilderTreeViewModel(Context, Step,
                new Clipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel>());
        }

        public static MappingTreeNodeViewModel Find(MappingTreeNodeViewModel node, string label)
        {
            if (node.Label == label) return node;
            return node.Children.Select(child => Find(child, label)).FirstOrDefault(found => found != null);
        }
    }
}
