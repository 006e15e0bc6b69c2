namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// Untyped view of a list field, so serializers can read and fill its entries as text.
    /// </summary>
    public interface IListField
    {
        int Count { get; }

        string[] GetEntryExpressions();

        void AddEntryExpression(string expression);
    }
}
