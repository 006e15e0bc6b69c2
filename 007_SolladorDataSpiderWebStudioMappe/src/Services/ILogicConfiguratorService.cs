/*
 * Service that resolves LogicConfigurator objects by class name and mapping type, one at a time or
 * in batches. Each form either returns the result directly or passes it to a callback, and the
 * batch callback receives one array.
 */
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Services {
    using System;

    public interface ILogicConfiguratorService : IService {
        LogicConfigurator GetLogicConfigrator(string className, string mappingType);

        void GetLogicConfiguratorAsync(string className, string mappingType, Action<LogicConfigurator> callback);

        LogicConfigurator[] GetLogicConfigurators(string[] classNames, string mappingType);

        void GetLogicConfiguratorsAsync(string[] classNames, string mappingType, Action<LogicConfigurator[]> finished);

    }
}
