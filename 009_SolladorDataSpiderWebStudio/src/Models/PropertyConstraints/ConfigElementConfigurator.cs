/*
 * Contract that groups configuration element fields under group keys, gives each group a label,
 * and also exposes the element's properties.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public interface ConfigElementConfigurator
    {
        string[] GetGroupKeys();

        string GetLabel(string groupKey);

        Property[] GetProperties();

        ConfigElementField[] GetConfigElementFields(string groupKey);
    }
}
