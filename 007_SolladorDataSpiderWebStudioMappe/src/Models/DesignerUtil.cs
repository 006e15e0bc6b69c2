/*
 * Extension methods that cast designer-level properties to the mapper's own MappingModel and
 * CustomLogicDefinitions types; a value of another type throws InvalidCastException, while null
 * passes through as null.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public static class DesignerUtil
    {
        public static MappingModel GetMappingModel(this VariableProcessingComponentModel model)
        {
            return (MappingModel) model.MappingModel;
        }

        public static CustomLogicDefinitions GetCustomLogicDefinitions(this ProjectModel project)
        {
            return (CustomLogicDefinitions) project.CustomLogicDefinitions;
        }
    }
}
