namespace Sollador.DataSpider.Framework.Services
{
    /// <summary>
    /// Marks a service that ServiceContainer registers and hands out by its interface type.
    /// </summary>
    public interface IService
    {
    }
}
