/*
 * Contract for an object that keeps a collection of properties, which can be removed by name or
 * all at once.
 */
namespace Sollador.DataSpider.WebStudio.Models.Properties
{
    public interface PropertyHolder
    {
        void AddProperty(Property property);

        void RemoveProperty(string name);

        void ClearProperty();

        Property[] Properties
        {
            get;
            set;
        }
    }
}
