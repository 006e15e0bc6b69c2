/*
 * Fetches component information and the list of patches, each delivered through a callback.
 */
using Sollador.DataSpider.WebStudio.Models.Version;
using Sollador.DataSpider.Framework.Services;
using System;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IVersionService : IService
    {
        void GetComponentInfo(Action<ComponentInfo> callback);
        void GetPatchList(Action<PatchInfo[]> callback);
    }
}
