/*
 * Exposes the configured control panel tool names as a property.
 */
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IWebStudioConfigService : IService
    {
        string[] ControlPanelToolNames { get; }
    }
}
