// Stands in for Infragistics' CollectionBase<T>: the list base of the controls' collections (the
// grid's rows among them).
using System.Collections.ObjectModel;

namespace Infragistics.Collections
{
    public class CollectionBase<T> : Collection<T>
    {
    }
}
