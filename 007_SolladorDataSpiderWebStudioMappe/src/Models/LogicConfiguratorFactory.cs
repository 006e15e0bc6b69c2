/*
 * Caches logic configurators per mapping type and class name, creating and loading them on first
 * request. The constructor seeds four tables keyed by mapping-type expression. The single and
 * batch lookups insert a DefaultLogicConfig marked IsLoading before loading starts. Later callers
 * therefore find the entry and either wait on its Loaded event or join the batch, rather than
 * starting a second load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class LogicConfiguratorFactory : ILogicConfiguratorService
    {
        private readonly MapperContext mapperContext;
        /// <summary>
        /// Outer key is a mapping-type expression, inner key a class name. Lookups index the outer
        /// table directly, so a mapping type other than the four seeded in the constructor throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, LogicConfigurator>> configTable = new Dictionary<string, Dictionary<string, LogicConfigurator>>();

        public LogicConfiguratorFactory(MapperContext mapperContext)
        {
            this.mapperContext = mapperContext;

            // Document and variable tables start with a CustomLogicConfigurator already present,
            // so custom logic is never loaded through DefaultLogicConfig for those kinds.
            var expr = new Dictionary<string, LogicConfigurator>();
            expr.Add(CustomLogicConfigurator.CustomLogicClassName, new CustomLogicConfigurator());

            var script = new Dictionary<string, LogicConfigurator>();
            script.Add(CustomLogicConfigurator.CustomLogicClassName, new CustomLogicConfigurator());

            var option = new Dictionary<string, LogicConfigurator>();
            var persist = new Dictionary<string, LogicConfigurator>();

            configTable.Add(Designer.Models.Script.MappingType.Document.Expression(), expr);
            configTable.Add(Designer.Models.Script.MappingType.Variable.Expression(), script);
            configTable.Add(Designer.Models.Script.MappingType.Merge.Expression(), option);
            configTable.Add(Designer.Models.Script.MappingType.CustomLogic.Expression(), persist);
        }

        /// <summary>
        /// Keeps only the text after the last dot: "A.B.Sum" gives "/images/mapper/Sum.png", and a
        /// name without dots is used whole.
        /// </summary>
        public static Uri CreateImageUri(string className)
        {
            var stacks = className.Split('.');
            return new Uri(string.Format("/images/mapper/{0}.png", stacks[stacks.Length - 1]), UriKind.Relative);
        }

        #region ILogicConfiguratorService Members

        /// <summary>
        /// Also true while an entry is still loading, because entries are stored before their load
        /// completes.
        /// </summary>
        public bool IsLogicConfigLoaded(string className, string mappingType)
        {
            return configTable[mappingType].ContainsKey(className);
        }

        public LogicConfigurator GetLogicConfigrator(string className, string mappingType)
        {
            if (IsLogicConfigLoaded(className, mappingType))
            {
                return configTable[mappingType][className];
            }

            return null;
        }

        /// <summary>
        /// Three outcomes: a loaded entry calls back at once, a loading entry calls back when it
        /// raises Loaded, and a missing entry is created and loaded.
        /// </summary>
        public void GetLogicConfiguratorAsync(string className, string mappingType, Action<LogicConfigurator> callback)
        {
            if (IsLogicConfigLoaded(className, mappingType))
            {
                var config = configTable[mappingType][className];

                if (config.IsLoading)
                {
                    // Declared as null first so the lambda can refer to itself and unsubscribe,
                    // making the callback fire once per request.
                    EventHandler handler = null;
                    handler = (s, e) =>
                        {
                            // 같은 타입이 많을 경우에
                            callback(config);
                            config.Loaded -= handler;
                        };

                    config.Loaded += handler;
                }
                else
                    callback(configTable[mappingType][className]);
            }
            else
                InitalizeConfigurator(className, mappingType, callback);
        }

        public void GetLogicConfiguratorsAsync(string[] classNames, string mappingType, Action<LogicConfigurator[]> finished)
        {
            // Collects entries this call must report: new ones and ones still loading. Entries
            // already loaded are left out of the result.
            var list = new List<DefaultLogicConfig>();

            foreach (string className in classNames)
            {
                if (className == CustomLogicConfigurator.CustomLogicClassName)
                    Console.Write(className);

                // A class name repeated in classNames is added twice: the first pass stores it
                // with IsLoading true, so the second pass takes the else branch.
                if (!configTable[mappingType].ContainsKey(className))
                {
                    var config = new DefaultLogicConfig(className) { IsLoading = true };
                    configTable[mappingType].Add(className, config);
                    list.Add(config);
                }
                else if (configTable[mappingType][className].IsLoading)
                    list.Add((DefaultLogicConfig)configTable[mappingType][className]);
            }

            // The loading methods below receive only the new and still-loading entries.
            if (list.Count > 0)
                DefaultLogicConfig.InitializePluralAsync(mapperContext, list.ToArray(), mappingType, () =>
                    {
                        if (finished != null)
                            finished(list.ToArray());
                    });
            else
                if (finished != null) Deployment.Current.Dispatcher.BeginInvoke(() => finished(new LogicConfigurator[] { }));
        }

        /// <summary>
        /// Synchronous counterpart of GetLogicConfiguratorsAsync with the same selection rules. It
        /// returns after InitializePlural, and an all-loaded request yields an empty array.
        /// </summary>
        public LogicConfigurator[] GetLogicConfigurators(string[] classNames, string mappingType)
        {
            var list = new List<DefaultLogicConfig>();

            foreach (string className in classNames)
            {
                if (className == CustomLogicConfigurator.CustomLogicClassName)
                    Console.Write(className);

                if (!configTable[mappingType].ContainsKey(className))
                {
                    var config = new DefaultLogicConfig(className) { IsLoading = true };
                    configTable[mappingType].Add(className, config);
                    list.Add(config);
                }
                else if (configTable[mappingType][className].IsLoading)
                    list.Add((DefaultLogicConfig)configTable[mappingType][className]);
            }

            if (list.Count > 0)
            {
                DefaultLogicConfig.InitializePlural(mapperContext, list.ToArray(), mappingType);
                return list.ToArray();
            }
            else
                return new LogicConfigurator[] { };
        }

        #endregion

        #region Private Methods


        private void InitalizeConfigurator(string className, string mappingType, Action<LogicConfigurator> finished)
        {
            if (className == CustomLogicConfigurator.CustomLogicClassName)
                Console.Write(className);

            // Stored before Initialize runs so that concurrent GetLogicConfiguratorAsync calls see
            // IsLoading and subscribe to Loaded instead of adding a duplicate key, which
            // Dictionary.Add would reject.
            var config = new DefaultLogicConfig(className) { IsLoading = true };
            configTable[mappingType].Add(className, config);

            DefaultLogicConfig.Initialize(mapperContext, config, mappingType, () =>
                {
                    finished(config);
                });
        }
        #endregion
    }
}
