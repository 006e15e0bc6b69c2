// Stands in for Infragistics' IKeyedItem: an item that a KeyedItemsCollection finds by its key.
namespace Infragistics.Collections
{
    public interface IKeyedItem
    {
        string Key { get; }
    }
}
