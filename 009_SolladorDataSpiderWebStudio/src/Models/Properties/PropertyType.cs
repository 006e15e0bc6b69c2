namespace Sollador.DataSpider.WebStudio.Models.Properties
{
    /// <summary>
    /// Datatype of a <see cref="Property"/> object.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// Keep numbering stable.
        /// </summary>
        Simple    = 0,
        Table     = 1,
        Tree      = 2
    }
}
