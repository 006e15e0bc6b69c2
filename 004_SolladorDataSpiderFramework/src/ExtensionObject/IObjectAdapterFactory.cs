namespace Sollador.DataSpider.Framework.ExtensionObject
{
    /// <summary>
    /// A factory attached to one model that hands out adapters for it before AdapterManager's
    /// shared factories are asked.
    /// </summary>
    public interface IObjectAdapterFactory
    {
        bool HasAdapter<TType>() where TType : class;

        TType GetAdapter<TType>() where TType : class;
    }
}
