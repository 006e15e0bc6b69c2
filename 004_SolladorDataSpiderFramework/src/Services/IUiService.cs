namespace Sollador.DataSpider.Framework.Services
{
    /// <summary>
    /// Marks a service that shows screens; ServiceContainer keeps these apart from plain services.
    /// </summary>
    public interface IUiService
    {
    }
}
