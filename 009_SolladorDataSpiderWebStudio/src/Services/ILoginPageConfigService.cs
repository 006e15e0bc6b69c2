/*
 * Returns a login page configuration value by name, synchronously.
 */
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface ILoginPageConfigService : IService
    {
        string GetProperty(string name);
    }
}
