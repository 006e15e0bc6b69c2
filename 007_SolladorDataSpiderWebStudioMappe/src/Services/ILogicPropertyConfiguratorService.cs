/*
 * Registers a LogicPropertyConfigurator built from a LogicModel, looks one up by operation name,
 * and unregisters one by a string key.
 */
using Sollador.DataSpider.WebStudio.Mapper.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Services {
	public interface ILogicPropertyConfiguratorService {
        LogicPropertyConfigurator GetPropertyConfigurator(string operationName);

        LogicPropertyConfigurator RegisterPropertyConfigurator(LogicModel model);

        void UnregisterPropertyConfigurator(string key);
    }
}
