namespace Sollador.DataSpider.Framework.ExtensionObject
{
    /// <summary>
    /// Marks an object that hands out adapters of other types for itself (see DataModel's
    /// HasAdapter and GetAdapter).
    /// </summary>
    public interface IAdaptable
    {
    }
}
