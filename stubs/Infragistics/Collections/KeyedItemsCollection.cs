// Stands in for Infragistics' KeyedItemsCollection<T>: an observable collection of keyed items.
using System.Collections.ObjectModel;

namespace Infragistics.Collections
{
    public class KeyedItemsCollection<T> : ObservableCollection<T> where T : IKeyedItem
    {
    }
}
