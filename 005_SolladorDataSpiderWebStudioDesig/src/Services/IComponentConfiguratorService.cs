/*
 * Declares a service that returns a ComponentConfigurator for a component name; it is set up
 * through Initialize, which takes an optional Exception callback, and reports this through
 * IsInitialized.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    public interface IComponentConfiguratorService : Framework.Services.IService
    {
        bool IsInitialized { get; }
        void Initialize(Action<Exception> callback = null);
        ComponentConfigurator GetComponentConfig(string componentName);
    }
}
