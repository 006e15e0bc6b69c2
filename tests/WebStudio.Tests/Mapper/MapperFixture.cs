using System.Runtime.CompilerServices;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Models.IO;
using WebStudio.Tests.Designer;
using WebStudio.Tests.Models;

namespace WebStudio.Tests.Mapper
{
    /// <summary>
    /// A designer on a session logged in to the test server, a script as the designer holds one,
    /// and mappings on it. Logic icons are described by the server; only its answers to
    /// asynchronous calls are used, since the blocking calls check the WPF dispatcher.
    /// </summary>
    internal static class MapperFixture
    {
        public const string Concat = "com.sollador.ds.mapper.model.ConcatIcon";
        public const string Loop = "com.sollador.ds.mapper.model.SimpleLoopIcon";

        /// <summary>
        /// The designer's context (see DesignerFixture), with the server's answers about logic icons
        /// and custom logic definitions.
        /// </summary>
        public static DesignerContext NewContext(StudioServer server)
        {
            server.Answer("designerService/getLogicConfigurator", command =>
            {
                string className = (string)command.Element("logicIcon").Attribute("className");
                string inputs = className == Loop ? "<handlerType type='loop'/>" : "<handlerType type='string'/><handlerType type='string'/>";
                string output = className == Loop ? "loop" : "string";
                return "<logicIconConfiguration><logicInfo displayName='" + className + "' description='' supportsPSP='true'/>" +
                       "<inputHandlerTypes>" + inputs + "</inputHandlerTypes><outputHandlerType type='" + output + "'/>" +
                       "<properties/><fields/></logicIconConfiguration>";
            });

            // Saving or removing a custom logic definition tells which scripts it touched.
            foreach (string command in new[] { "updateCustomLogicDefinition", "removeCustomLogicDefinition", "addCustomLogicDefinitionInputHandler", "removeCustomLogicDefinitionInputHandler" })
            {
                server.Answer("designerService/" + command, c => "<modified/>");
            }

            return DesignerFixture.NewContext(server);
        }

        /// <summary>
        /// A new script, in a new project unless one is given.
        /// </summary>
        public static ScriptContent NewScript(DesignerContext context, ProjectModel project = null, string name = "main")
        {
            project = project ?? new ProjectModel(context) { RepositoryPath = "/repo/p1", Name = "p1" };
            var script = new ScriptModel(context) { Name = name, Project = project };
            project.Scripts.Add(script);
            ScriptContent content = script.NewScript();
            // Its start, as the start's configurator (defined on the server) makes it.
            content.Components.Add(new ScriptOriginComponentModel(context, content, null) { ComponentName = "ScriptOriginComponent", Name = "start" });
            script.IsLoading = false;
            content.ContainerModelsLoaded = true;
            return content;
        }

        /// <summary>
        /// A mapping as a mapper step holds one (the step makes it through this same constructor).
        /// The step itself cannot be made here: its constructor queues work on the WPF dispatcher.
        /// The mapping only keeps a reference to it, so an unconstructed step stands for it.
        /// </summary>
        public static MappingModel NewMapping(ScriptContent script, MappingType type)
        {
            var step = (VariableProcessingComponentModel)RuntimeHelpers.GetUninitializedObject(typeof(VariableProcessingComponentModel));
            return new MappingModel(script.DesignerContext, type, script, step);
        }

        /// <summary>
        /// An XML input variable of the script: the script's start hands it on as a document.
        /// </summary>
        public static VariableModel AddXmlArgument(ScriptContent script, string name)
        {
            var variable = new VariableModel(script) { Name = name, ValueType = IoType.Xml, InputParam = true };
            script.Variables.Add(variable);
            return variable;
        }

        /// <summary>
        /// The data flow from the script's start (one of its XML arguments) into a mapping, as the
        /// step hands it to the mapping when the flow is drawn or loaded.
        /// </summary>
        public static RelationModel AddInput(MappingModel mapping, string argument)
        {
            ScriptContent script = mapping.Script;
            var relation = new RelationModel(script.DesignerContext, script, RelationType.DataFlow)
            {
                FromID = script.ScriptOriginComponentModel.ID,
                FromName = argument
            };
            mapping.AddInput(relation);
            return relation;
        }

        /// <summary>
        /// Reads a mapping's saved text into a new mapping on the same script, in the order the
        /// script's loading does it: data flows first, then the document, then the schemas' binding.
        /// </summary>
        public static MappingModel Read(ScriptContent script, MappingType type, string text, params string[] arguments)
        {
            MappingModel mapping = NewMapping(script, type);
            script.ScriptModel.IsLoading = true;
            foreach (string argument in arguments)
            {
                AddInput(mapping, argument);
            }
            mapping.Deserialize(text);
            mapping.SynchronizeSchema();
            script.ScriptModel.IsLoading = false;
            return mapping;
        }

        /// <summary>
        /// A logic made by the configurator the server describes, placed on the document as the
        /// palette places one.
        /// </summary>
        public static LogicModel AddLogic(MappingDocumentModel document, string className)
        {
            var service = document.MapperContext.GetService<ILogicConfiguratorService>();
            LogicConfigurator configurator = StudioServer.Await<LogicConfigurator>(done =>
                service.GetLogicConfiguratorAsync(className, MappingTypeUtil.Expression(document.MappingType), done));
            LogicModel logic = configurator.CreateLogicModel(document, null);
            document.Logics.Add(logic);
            return logic;
        }
    }
}
