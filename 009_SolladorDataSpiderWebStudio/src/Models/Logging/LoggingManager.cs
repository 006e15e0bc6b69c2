/*
 * Singleton client for the loggingManager service, covering the log retention settings and the
 * list of loggers. Each public method builds one command, posts it asynchronously through
 * StudioContext and calls the optional callback from the response handler. Readers parse the first
 * result, while writers ignore the response. GetLoggerType resolves logger types, GetProperties
 * rebuilds properties from flat property elements, and ToLoggerParam does the reverse when a
 * logger is added or updated.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Models.Logging {
    public class LoggingManager {
        private static readonly LoggingManager instance = new LoggingManager();
        /// <summary>
        /// Searched by type name in GetLoggerType. An entry found here is reused, and its
        /// description or base name is filled in if still null.
        /// </summary>
        private readonly IDictionary<string, LoggerType> loggerList = new Dictionary<string, LoggerType>();

        private LoggingManager() {
        }

        public static LoggingManager Instance {
            get { return instance; }
        }

        /// <summary>
        /// All four attributes must parse. A non-numeric period or a non-boolean flag makes
        /// Int32.Parse or Boolean.Parse throw inside the handler, and the callback is then not
        /// called.
        /// </summary>
        public void GetDSLogConfig(Action<DSLogConfig> callback) {
            var request = Request.CreateCommand("getDSLogConfig").Request;
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate(Response response) {
                    Param dsLogConfigParam = response.Results[0].GetParam("dsLogConfig");
                    DSLogConfig dsLogConfig = new DSLogConfig {
                        LogRetentionPeriod = Int32.Parse(dsLogConfigParam["logRetentionPeriod"]),
                        IsLogDeleteEnabled = Boolean.Parse(dsLogConfigParam["logDeleteEnabled"]),
                        ArchiveRetentionPeriod = Int32.Parse(dsLogConfigParam["archiveRetentionPeriod"]),
                        IsLogArchiveEnabled = Boolean.Parse(dsLogConfigParam["logArchiveEnabled"]),
                    };
                    if (callback != null) {
                        callback(dsLogConfig);
                    }
                });
        }

        /// <summary>
        /// Values are sent through ToString, so booleans go out as "True" or "False" and periods as
        /// digits, for example 30 becomes "30".
        /// </summary>
        public void UpdateDSLogConfig(DSLogConfig config, Action callback) {
            Request request = Request.CreateCommand("updateDSLogConfig").Param("dsLogConfig").
                Attr("logRetentionPeriod", config.LogRetentionPeriod.ToString()).
                Attr("logDeleteEnabled", config.IsLogDeleteEnabled.ToString()).
                Attr("archiveRetentionPeriod", config.ArchiveRetentionPeriod.ToString()).
                Attr("logArchiveEnabled", config.IsLogArchiveEnabled.ToString()).Request;
            // The response is ignored; the callback only signals that a reply arrived.
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate {
                    if (callback != null) {
                        callback();
                    }
                });
        }

        public void GetLoggerTypes(Action<LoggerType[]> callback) {
            var request = Request.CreateCommand("getLoggerTypes").Request;
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate(Response response) {
                    var loggerTypes = new List<LoggerType>();
                    foreach (Param typeParam in response.Results[0].GetParams("type")) {
                        loggerTypes.Add(GetLoggerType(typeParam));
                    }
                    if (callback != null) {
                        callback(loggerTypes.ToArray());
                    }
                });
        }
        /// <summary>
        /// Each logger element supplies name and owner attributes, a type child resolved by
        /// GetLoggerType, and property children grouped by GetProperties.
        /// </summary>
        public void GetLoggerList(Action<Logger[]> callback) {
            var request = Request.CreateCommand("getLoggerList").Request;
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate(Response response) {
                    var loggers = new List<Logger>();
                    foreach (Param loggerParam in response.Results[0].GetParams("logger")) {
                        var logger = new Logger {
                            Name = loggerParam["name"],
                            Type = GetLoggerType(loggerParam.GetParam("type")),
                            Owner = loggerParam["owner"],
                            Properties = GetProperties(loggerParam.GetParams("property"))
                        };
                        loggers.Add(logger);
                    }
                    if (callback != null) {
                        callback(loggers.ToArray());
                    }
                });
        }

        public void AddLogger(Logger logger, Action callback) {
            Command cmd = new Command("addLogger").Param(ToLoggerParam(logger));
            Request request = new Request().Command(cmd);
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate {
                    if (callback != null) {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The name param is sent separately from the logger element, whose own name attribute
        /// comes from logger.Name, so the two values may differ.
        /// </summary>
        public void UpdateLogger(string name, Logger logger, Action callback) {
            Command cmd = new Command("updateLogger").Param("name", name).Param(ToLoggerParam(logger));
            Request request = new Request().Command(cmd);
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate {
                    if (callback != null) {
                        callback();
                    }
                });
        }

        public void RemoveLogger(String name, Action callback) {
            var request = Request.CreateCommand("removeLogger").Param("name", name).Request;
            StudioContext.PostCommandAsync("loggingManager", request,
                delegate {
                    if (callback != null) {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Reuses a LoggerType already in loggerList under the same name, otherwise creates one
        /// from the name and label attributes. desc and baseName are copied only when the attribute
        /// exists and the field is still null, so a value set earlier is kept.
        /// </summary>
        private LoggerType GetLoggerType(Param typeParam) {
            LoggerType loggerType;
            var typeName = typeParam["name"];
            if (loggerList.ContainsKey(typeName)) {
                loggerType = loggerList[typeName];
            } else {
                loggerType = new LoggerType(typeName, typeParam["label"]);
            }
            if (typeParam.ContainsAttribute("desc") && loggerType.Description == null) {
                loggerType.Description = typeParam["desc"];
            }
            if (typeParam.ContainsAttribute("baseName") && loggerType.BaseName == null) {
                loggerType.BaseName = typeParam["baseName"];
            }
            return loggerType;
        }

        /// <summary>
        /// Each property element becomes a PropertyField built from its key attribute and text,
        /// grouped first by KeyName and then by AttributeName. Every group must hold "type" and
        /// "value" entries, which together form one SimpleProperty; a missing one throws
        /// KeyNotFoundException. A repeated attribute within one key makes Dictionary.Add throw
        /// ArgumentException, and zero elements give an empty array.
        /// </summary>
        private static Property[] GetProperties(Param[] propParams) {
            var simpleProperties = new List<SimpleProperty>();
            var propertyValues = new Dictionary<String, Dictionary<String, PropertyField>>();
            foreach (Param propParam in propParams) {
                var prop = new PropertyField(propParam["key"], propParam.Text);
                if (!propertyValues.ContainsKey(prop.KeyName)) {
                    propertyValues.Add(prop.KeyName, new Dictionary<String, PropertyField>());
                }
                propertyValues[prop.KeyName].Add(prop.AttributeName, prop);
            }
            foreach (string propKey in propertyValues.Keys) {
                Dictionary<String, PropertyField> values = propertyValues[propKey];
                simpleProperties.Add(new SimpleProperty(values["type"], values["value"]));
            }
            return simpleProperties.ToArray();
        }

        /// <summary>
        /// Flattens a logger into a logger element with name and type-name attributes. It adds one
        /// property child per field of each property, keyed by the field name and carrying its
        /// TypedValue. logger.Properties must not be null, or the loop throws.
        /// </summary>
        private static Param ToLoggerParam(Logger logger) {
            var loggerParam = new Param("logger").Attr("name", logger.Name).Attr("type", logger.Type.Name);
            foreach (Property prop in logger.Properties) {
                foreach (PropertyField propField in prop.GetFields()) {
                    loggerParam.AddParam(new Param("property", propField.TypedValue).Attr("key", propField.Name));
                }
            }
            return loggerParam;
        }
    }
}
