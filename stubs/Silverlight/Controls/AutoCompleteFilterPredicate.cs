// Stands in for the Silverlight runtime: System.Windows.Controls.AutoCompleteFilterPredicate<T>.
namespace System.Windows.Controls
{
    /// <summary>Whether the item is offered for the text typed so far.</summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);
}
