/*
 * Exposes the available charset names and the default one as plain properties, without callbacks.
 */
using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface ICharsetInfoService : IService
    {
        string[] CharsetNames { get; }
        string DefaultCharsetName { get; }
    }
}
