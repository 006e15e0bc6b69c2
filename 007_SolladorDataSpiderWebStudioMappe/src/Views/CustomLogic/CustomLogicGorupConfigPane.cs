/*
 * Declares a class whose only member is a parameterless constructor with an empty body, so
 * creating one sets up no fields, state or behaviour.
 */
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using DSResources = Sollador.DataSpider.WebStudio.Resources.Mapper.CustomLogicStrings;


namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
    public class CustomLogicGorupConfigPane
    {
        public CustomLogicGorupConfigPane() {
        }
    }
}
