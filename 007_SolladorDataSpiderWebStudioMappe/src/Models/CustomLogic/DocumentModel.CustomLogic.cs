/*
 * Models a custom-logic mapping shown in the mapper: one output handler plus a container of input
 * handlers, tied to a project. The constructor stores the project, creates the output handler in
 * the field that Initialize registers, and builds a MapperContext from the project's designer
 * context. Input handlers are added and removed through AddInputHandler and RemoveInputHandler,
 * which keep the container and the base class's mapping I/O registration in step.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    /// <summary>
    /// カスタムロジック・マッピング(表示用)のためのデータモデルです。
    /// </summary>
    public class CustomLogicMappingDocumentModel : MappingDocumentModel
    {
        public static readonly string KeyOutputHandler = "outputHandler";

        private readonly ProjectModel project;
        private readonly MapperContext mapperContext;
        /// <summary>
        /// C# runs field initializers before any base constructor, so this container already exists
        /// whenever Initialize adds it.
        /// </summary>
        private readonly ContainerModel<CustomLogicHandlerModel> inputHandlers = new ContainerModel<CustomLogicHandlerModel>();

        public CustomLogicMappingDocumentModel(ProjectModel project) : base(null)
        {
            Assert.NotNull(project, "Project");
            this.project = project;
            // The setter writes into the field registered under KeyOutputHandler by Initialize, so
            // that field must exist by the time this line runs.
            OutputHandler = new CustomLogicHandlerModel(MappingIOModel.InputOutput.Output)
            {
                Name = Resources.Mapper.CustomLogicStrings.OutputHandlerLabel,
            };
            this.mapperContext = new MapperContext(project.DesignerContext);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AddField(new ModelReferenceField<CustomLogicHandlerModel>(KeyOutputHandler));
            Add(this.inputHandlers);
        }

        public override ProjectModel Project
        {
            get { return this.project; }
        }

        public override MappingType MappingType
        {
            get { return MappingType.CustomLogic; }
        }

        public override MapperContext MapperContext
        {
            get { return this.mapperContext; }
        }

        public void AddInputHandler(CustomLogicHandlerModel handler)
        {
            // Adding to the container and registering with the base stay paired here;
            // RemoveInputHandler undoes both in the same order.
            this.inputHandlers.Add(handler);
            RegisterMappingIO(handler);
        }

        public void RemoveInputHandler(CustomLogicHandlerModel handler)
        {
            this.inputHandlers.Remove(handler);
            UnregisterMappingIO(handler);
        }

        public ContainerModel<CustomLogicHandlerModel> InputHandlers
        {
            get { return this.inputHandlers; }
        }

        public CustomLogicHandlerModel OutputHandler
        {
            get { return (CustomLogicHandlerModel) Fields[KeyOutputHandler].Value; }
            set { Fields[KeyOutputHandler].Value = value; }
        }
    }
}
