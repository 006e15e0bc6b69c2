/*
 * Keeps a LogicPropertyConfigurator per string key in a dictionary. Registering builds a
 * configurator for a logic model, has its Created event copy the configurator's properties back
 * into the model, creates its constraints and stores it under the model's ID. A lookup returns
 * null when nothing is stored under the key, and unregistering drops the entry.
 */
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class LogicPropertyConfiguratorServiceImpl : ILogicPropertyConfiguratorService
    {
        private readonly MapperContext mapperContext;
        /// <summary>
        /// Registration uses LogicModel.ID as the key, and lookups and removals use the same
        /// dictionary.
        /// </summary>
        private readonly Dictionary<string, LogicPropertyConfigurator> propertyConfigurators = new Dictionary<string, LogicPropertyConfigurator>();

        public LogicPropertyConfiguratorServiceImpl(MapperContext mapperContext)
        {
            this.mapperContext = mapperContext;
        }

        public LogicPropertyConfigurator GetPropertyConfigurator(string operationName)
        {
            LogicPropertyConfigurator configurator = null;
            // On a miss, TryGetValue sets configurator to null, and that null is returned.
            this.propertyConfigurators.TryGetValue(operationName, out configurator);
            return configurator;
        }

        public LogicPropertyConfigurator RegisterPropertyConfigurator(LogicModel model)
        {
            var configurator = new LogicPropertyConfigurator(this.mapperContext.StudioContext, model);
            if (configurator != null)
            {
                if (this.propertyConfigurators.ContainsKey(model.ID))
                {
                    this.propertyConfigurators[model.ID] = configurator;
                }
                // When the configurator raises Created, the model's Properties are replaced with
                // configurator.GetProperties().
                configurator.Created += (s, e) =>
                {
                    model.Properties = configurator.GetProperties();
                };

                configurator.CreateConstraints();
                // Assigning through the indexer adds the entry or overwrites it, so registering
                // the same ID again replaces the configurator.
                this.propertyConfigurators[model.ID] = configurator;
            }
            return configurator;
        }

        public void UnregisterPropertyConfigurator(string key)
        {
            // Removing a key that is absent does nothing; a null key throws ArgumentNullException.
            this.propertyConfigurators.Remove(key);
        }
    }
}
