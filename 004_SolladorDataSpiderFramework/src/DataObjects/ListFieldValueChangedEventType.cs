namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// What happened to the entry of a list field: raised by Added, Removed and Updated.
    /// </summary>
    public enum ListFieldValueChangedEventType
    {
        Added,
        Removed,
        Updated
    }
}
