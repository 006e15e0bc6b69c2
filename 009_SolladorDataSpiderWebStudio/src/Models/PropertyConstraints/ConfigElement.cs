/*
 * Exposes a key and the field constraint for one config element.
 */
namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public interface ConfigElement
    {
        string Key { get; }

        FieldConstraint FieldConstraint { get; }

    }
}
