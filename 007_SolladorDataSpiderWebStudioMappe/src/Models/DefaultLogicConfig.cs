/*
 * Holds the configuration of one logic icon, identified by its icon class name, and builds
 * LogicModel instances from it. Until loaded, the instance keeps its defaults: one String input
 * handler and every flag false. One of the static Initialize methods sends a getLogicConfigurator
 * command per config to the designerService; SetupConfiguration copies each result into its
 * config, then IsLoading is set false and Loaded fires. CreateLogicModel then copies the loaded
 * values onto each new logic, deriving merge-logic inputs from the mapping's input count.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class DefaultLogicConfig : LogicConfigurator
    {
        private readonly string iconClassName;
        private readonly Uri imageUri;
        private string displayName;
        private string description;
        private bool isMergeLogic;
        private bool isCollectionLogic;
        private bool isExpressionLogic;
        private bool isBasedOnFirstHandler;
        private bool pspSupported;
        /// <summary>
        /// Starts as a no-op delegate, so it can be invoked without a null check; removing
        /// subscribed handlers leaves that no-op in place.
        /// </summary>
        private EventHandler loaded = (sender, e) => {};

        private readonly System.Collections.Generic.List<IField> baseAttributes = new System.Collections.Generic.List<IField>();
        /// <summary>
        /// Default used until SetupConfiguration replaces the array with the server's list.
        /// </summary>
        private HandlerType[] inputHandlerTypes = new [] { HandlerType.String };
        private readonly System.Collections.Generic.List<Property> properties = new System.Collections.Generic.List<Property>();
        private readonly System.Collections.Generic.Dictionary<string, string> fieldClassNames = new System.Collections.Generic.Dictionary<string, string>();
        
        public DefaultLogicConfig(string iconClassName)
        {
            this.iconClassName = iconClassName;
            this.imageUri = LogicConfiguratorFactory.CreateImageUri(iconClassName);
        }

        public System.Uri ImageUri
        {
            get { return this.imageUri; }
        }

        public string ClassName
        {
            get { return this.iconClassName; }
        }

        public IField[] BaseAttributes
        {
            get { return this.baseAttributes.ToArray(); }
        }

        public IField[] ExtensionAttributes { get; set; }
        
        public HandlerType[] InputHandlerTypes
        {
            get { return this.inputHandlerTypes; }
            set { this.inputHandlerTypes = value; }
        }

        public HandlerType OutputHandlerType { get; set; }

        /// <summary>
        /// ローディングが終了した時の通知を受け取る。
        /// </summary>
        public event System.EventHandler Loaded
        {
            add { this.loaded += value; }
            remove { this.loaded -= value; }
        }

        public bool IsLoading { get; set; }

        public LogicModel CreateLogicModel(MappingDocumentModel mapping, string id)
        {
            // A null id uses the constructor without an id; otherwise the given id is kept.
            LogicModel logic = id == null ? new LogicModel(mapping, this.isMergeLogic) : new LogicModel(mapping, id, this.isMergeLogic);
            logic.ImageUri = this.imageUri;
            logic.ClassName = this.iconClassName;
            logic.DisplayName = this.displayName;
            logic.Description = this.description;
            // Merge logics do not use InputHandlerTypes; their inputs are rebuilt from the
            // mapping's current InputCount, so for example an InputCount of 2 gives four slots.
            if (this.isMergeLogic)
            {
                logic.InputTypes = CreateMergeInputHandlerTypes(mapping.InputCount, this.isBasedOnFirstHandler);
            }
            else
            {
                logic.InputTypes = this.InputHandlerTypes;
            }
            logic.IsBasedOnFirstHandler = this.isBasedOnFirstHandler;
            logic.IsCollectionLogic = this.isCollectionLogic;
            logic.IsExpressionLogic = this.isExpressionLogic;
            logic.IsPspSupported = this.pspSupported;
            logic.OutputType = OutputHandlerType;
            // Each property goes through Clone, so every logic gets its own Property objects,
            // while the fieldClassNames dictionary below is assigned as the same instance to every
            // logic.
            logic.Properties = ArrayUtil.Convert(this.properties.ToArray(), prop => prop.Clone());
            logic.FieldClassNames = this.fieldClassNames;
            return logic;
        }

        public static void Initialize(MapperContext mapperContext, DefaultLogicConfig config, string mappingType)
        {
            Initialize(mapperContext, config, mappingType, null);
        }

        /// <summary>
        /// Loads a single config asynchronously; the callback reads only the first result, sets up
        /// the config, clears IsLoading, raises Loaded and then calls finished if one was given.
        /// </summary>
        public static void Initialize(MapperContext mapperContext, DefaultLogicConfig config, string mappingType, Action finished)
        {
            Request request = Request.CreateCommand("getLogicConfigurator").Param("logicIcon")
                .Attr("mapperType", mappingType)
                .Attr("className", config.iconClassName)
                .Request;
            mapperContext.StudioContext.PostCommandAsync("designerService", request, response =>
            {
                Result result = response.Results[0];

                SetupConfiguration(config, result);

                config.IsLoading = false;
                config.loaded(config, EventArgs.Empty);

                if (finished != null)
                {
                    finished();
                }
            }, true, true);
        }

        /// <summary>
        /// Sends one request carrying a command per config, so results are paired with configList
        /// by position; the callback calls finished once, after all configs are set up and their
        /// Loaded events raised.
        /// </summary>
        public static void InitializePluralAsync(MapperContext mapperContext, DefaultLogicConfig[] configList, string mappingType, Action finished)
        {
            Request request = new Request();
            foreach (DefaultLogicConfig config in configList)
            {
                request.AddCommand(
                    new Command("getLogicConfigurator").Param("logicIcon")
                        .Attr("mapperType", mappingType)
                        .Attr("className", config.iconClassName)
                );
            }
            mapperContext.StudioContext.PostCommandAsync("designerService", request, response =>
            {
                int count = 0;
                foreach (Result result in response.Results)
                {
                    // Pairs the n-th result with configList[n].
                    DefaultLogicConfig config = configList[count++];
                    SetupConfiguration(config, result);

                    config.IsLoading = false;
                    config.loaded(config, EventArgs.Empty);
                }

                if (finished != null)
                {
                    finished();
                }
            }, true, true);
        }

        /// <summary>
        /// Blocking variant of InitializePluralAsync: PostCommandSync returns the response, and
        /// each config is set up and its Loaded raised inside this method before it returns; there
        /// is no finished callback.
        /// </summary>
        public static void InitializePlural(MapperContext mapperContext, DefaultLogicConfig[] configList, string mappingType)
        {
            Request request = new Request();
            foreach (DefaultLogicConfig config in configList)
            {
                request.AddCommand(
                    new Command("getLogicConfigurator").Param("logicIcon")
                        .Attr("mapperType", mappingType)
                        .Attr("className", config.iconClassName)
                );
            }
            Response response = mapperContext.StudioContext.PostCommandSync("designerService", request, true, true);
            int count = 0;
            foreach (Result result in response.Results)
            {
                DefaultLogicConfig config = configList[count++];
                SetupConfiguration(config, result);

                config.IsLoading = false;
                config.loaded(config, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Copies one getLogicConfigurator result into config: logicInfo texts and flags, handler
        /// types, properties and field class names. An unknown handler type name throws from
        /// HandlerTypes.GetHandlerType.
        /// </summary>
        private static void SetupConfiguration(DefaultLogicConfig config, Result result)
        {
            Param logicIconConfiguration = result.GetParam("logicIconConfiguration");
            Param logicInfoParam = logicIconConfiguration.GetParam("logicInfo");
            config.displayName = logicInfoParam["displayName"];
            config.description = logicInfoParam["description"];

            Param[] inputHandlerTypesParam = logicIconConfiguration.GetParam("inputHandlerTypes").GetParams("handlerType");
            // Replaces the array instead of filling the old one, so its length always matches the
            // number of handlerType entries; zero entries give an empty array.
            config.InputHandlerTypes = new HandlerType[inputHandlerTypesParam.Length];
            for (int i = 0; i < config.InputHandlerTypes.Length; i++)
            {
                config.InputHandlerTypes[i] = HandlerTypes.GetHandlerType(inputHandlerTypesParam[i]["type"]);
            }
            Param outputHandlerTypeParam = logicIconConfiguration.GetParam("outputHandlerType");
            config.OutputHandlerType = HandlerTypes.GetHandlerType(outputHandlerTypeParam["type"]);

            Param propertiesParam = logicIconConfiguration.GetParam("properties");

            // Each flag is true only when the attribute exists and equals "true" ignoring case,
            // e.g. "TRUE" gives true and a missing attribute gives false.
            config.isMergeLogic = logicInfoParam.ContainsAttribute("isMergeLogic") && logicInfoParam["isMergeLogic"].ToLower() == "true";
            if (config.isMergeLogic)
            {
                // Read only for merge logics; otherwise isBasedOnFirstHandler keeps its previous
                // value.
                config.isBasedOnFirstHandler = logicInfoParam["isBasedOnFirstHandler"].ToLower() == "true";
            }
            config.isCollectionLogic = logicInfoParam.ContainsAttribute("isCollectionLogic") && logicInfoParam["isCollectionLogic"].ToLower() == "true";
            config.isExpressionLogic = logicInfoParam.ContainsAttribute("isExpressionLogic") && logicInfoParam["isExpressionLogic"].ToLower() == "true";
            config.pspSupported = logicInfoParam.ContainsAttribute("supportsPSP") && logicInfoParam["supportsPSP"].ToLower() == "true";

            // Groups property entries by KeyName, each group mapping AttributeName to its
            // PropertyField; two entries with the same key and attribute make Dictionary.Add throw
            // ArgumentException.
            var map = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PropertyField>>();
            // 辞書型にいれる。
            foreach (Param param in propertiesParam.GetParams("property"))
            {
                var field = new PropertyField(param["key"], param.Text);
                if (!map.ContainsKey(field.KeyName))
                {
                    map.Add(field.KeyName, new System.Collections.Generic.Dictionary<string, PropertyField>());
                }
                map[field.KeyName].Add(field.AttributeName, field);
            }
            foreach (var fields in map.Values)
            {
                // Each key group becomes one Property appended to config.properties.
                config.properties.Add(PropertyUtil.CreateProperty(fields));
            }
            {
                Param fieldClassesParam = logicIconConfiguration.GetParam("fields");
                foreach (Param fieldParam in fieldClassesParam.GetParams("field"))
                {
                    // Dictionary.Add throws ArgumentException if a field name is already present.
                    config.fieldClassNames.Add(fieldParam["name"], fieldParam["className"]);
                }
            }
        }

        /// <summary>
        /// Builds two slots per key, a loop slot followed by a key slot; the first loop slot is
        /// LoopBase when isBasedOnFirstHandler is set, every other loop slot is Loop. For example
        /// keyCount 3 with isBasedOnFirstHandler true gives LoopBase, Key, Loop, Key, Loop, Key,
        /// and keyCount 0 gives an empty array.
        /// </summary>
        public static HandlerType[] CreateMergeInputHandlerTypes(int keyCount, bool isBasedOnFirstHandler)
        {
            HandlerType[] inputHandlerTypes = new HandlerType[(keyCount) * 2];
            for (int i = 0; i < keyCount; i++)
            {
                if (i == 0 && isBasedOnFirstHandler)
                {
                    inputHandlerTypes[i * 2] = HandlerType.LoopBase;
                }
                else
                {
                    inputHandlerTypes[i * 2] = HandlerType.Loop;
                }
                inputHandlerTypes[i * 2 + 1] = HandlerType.Key;
            }
            return inputHandlerTypes;
        }
    }
}
