/*
 * Builds and caches the designer's component configurators, which describe each component type and
 * create its model. The constructor fills fixed configurators for structural components and a
 * table of model creators. Initialize then, on a background executor, loads an XML component
 * description from the studio server for each name in ServerManagedComponentNames and turns it
 * into a DefaultComponentConfigurator. That configurator carries fields, parameters and property
 * mappings, plus a function that builds models. GetComponentConfig serves both kinds from one
 * table keyed by component name.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public class ComponentConfiguratorService : DesignerBaseService, IComponentConfiguratorService
    {
        /// <summary>
        /// Components whose configurators Initialize builds from server XML; Launch, Sleep and
        /// Logging have no creatorTable entry, so their models are plain ComponentModel instances.
        /// </summary>
        private static readonly string[] ServerManagedComponentNames = {
            "ScriptOriginComponent",
            "ReturnComponent",
            "LaunchComponent",
            "ScriptCallComponent",
            "SleepComponent",
            "GCComponent",
            "ThrowExceptionComponent",
            "LoggingComponent",
            "AggregateConverterComponent", 
            "JoinConverterComponent",
            "SortConverterComponent"
        };

        /// <summary>
        /// Lookup for GetComponentConfig; keys may carry a variant suffix after a dot, and
        /// Initialize adds entries to it from a background thread.
        /// </summary>
        private readonly Dictionary<String, ComponentConfigurator> configTable = 
            new Dictionary<string, ComponentConfigurator>();

        /// <summary>
        /// Constructors for ComponentModel subclasses, keyed by the componentName read from the
        /// XML; the model function looks them up only when a model is created.
        /// </summary>
        private readonly Dictionary<String, Func<ScriptContent, String, ComponentModel>> creatorTable = 
            new Dictionary<string, Func<ScriptContent, String, ComponentModel>>();

        /// <summary>
        /// Both tables are filled here, before Initialize, so a server name already present in
        /// configTable is not loaded again.
        /// </summary>
        public ComponentConfiguratorService(DesignerContext context)
            :base(context)
        {
            InitializeConfigTable();
            InitializeCreatorTable();
        }

        /// <summary>
        /// Set only after every server-managed component has loaded and the callback has returned.
        /// </summary>
        public Boolean IsInitialized { get; private set; }

        private void InitializeConfigTable()
        {
            configTable["BreakComponent"] = new BreakComponentConfigurator(DesignerContext);
            configTable["ContinueComponent"] = new ContinueComponentConfigurator(DesignerContext);
            configTable["ConditionalLoopComponent.simple"] = new SimpleLoopComponentConfigurator(DesignerContext);
            configTable["ConditionalLoopComponent.conditional"] = new ConditionalLoopComponentConfigurator(DesignerContext);
            configTable["ForeachDataProcessingCallComponent"] = new ForeachLoopComponentConfigurator(DesignerContext);
            configTable["BranchComponent"] = new BranchComponentConfigurator(DesignerContext);
            configTable["BranchComopnent.condition"] = new ConditionConfigurator(DesignerContext);
            configTable["TryCatchFinallyComponent"] = new TryCatchComponentConfigurator(DesignerContext);
            configTable["TryCatchFinallyComponent.try"] = new TryConfigurator(DesignerContext);
            configTable["TryCatchFinallyComponent.catch"] = new CatchConfigurator(DesignerContext);
            configTable["ConcurrentComponent"] = new ThreadComponentConfigurator(DesignerContext);
            configTable["SubprocedureComponent.transaction"] = new TransactionalGroupComponentConfigurator(DesignerContext);
            configTable["SubprocedureComponent.simple"] = new SimpleGroupComponentConfigurator(DesignerContext);
            configTable["DataProcessingCallComponent"] = new DataProcessingCallComponentConfigurator(DesignerContext);
            configTable["VariableProcessingComponent.dataMapper"] = 
                new VariableProcessingComponentConfigurator(DesignerContext, MappingType.Document, "/images/designer/DataMapperModel.png");
            configTable["VariableProcessingComponent.variableMapper"] = 
                new VariableProcessingComponentConfigurator(DesignerContext, MappingType.Variable, "/images/designer/VariableMapperModel.png");
            configTable["VariableProcessingComponent.mergeMapper"] = 
                new VariableProcessingComponentConfigurator(DesignerContext, MappingType.Merge, "/images/designer/MergeMapperModel.png");
            configTable["CommentComponent"] = new MemoConfigurator(DesignerContext);
        }

        private void InitializeCreatorTable()
        {
            creatorTable["ScriptOriginComponent"] = (script, id) => new ScriptOriginComponentModel(DesignerContext, script, id);
            creatorTable["ReturnComponent"] = (script, id) => new ReturnComponentModel(DesignerContext, script, id);
            creatorTable["ThrowExceptionComponent"] = (script, id) => new ThrowExceptionComponentModel(DesignerContext, script, id);
            creatorTable["GCComponent"] = (script, id) => new GCComponentModel(DesignerContext, script, id);
            creatorTable["ScriptCallComponent"] = (script, id) => new ScriptCallComponentModel(DesignerContext, script, id);
            creatorTable["AggregateConverterComponent"] = (script, id) => new AggregateConverterModel(DesignerContext, script, id);
            creatorTable["JoinConverterComponent"] = (script, id) => new JoinConverterModel(DesignerContext, script, id);
            creatorTable["SortConverterComponent"] = (script, id) => new SortConverterModel(DesignerContext, script, id);
        }

        /// <summary>
        /// Returns at once on later calls after a success. The callback gets null on success or the
        /// exception on failure, and a failure leaves IsInitialized false so the work can be run
        /// again.
        /// </summary>
        public void Initialize(Action<Exception> callback = null)
        {
            if (IsInitialized) return;
            ExecutorFactory.Get().BeginInvoke(new Action(() =>
            {
                // The configuration xml files of the component listed in the array below are not exist.
                // So these files has to make on studio server.
                foreach (var componentName in ServerManagedComponentNames)
                {
                    CreateComponentConfig(DesignerContext, componentName);
                }
                // The callback runs before IsInitialized turns true, so code inside it still sees
                // false, and an exception it throws keeps the flag false.
                if (callback != null)
                    callback(null);
                IsInitialized = true;
            }), new Action<Exception>(exception =>
            {
                if (callback != null)
                    callback(exception);
            }));
        }

        /// <summary>
        /// Returns null for a null name or one not in configTable, for example a server name that
        /// Initialize has not loaded yet.
        /// </summary>
        public ComponentConfigurator GetComponentConfig(String componentName)
        {
            if (componentName != null && configTable.ContainsKey(componentName))
                return configTable[componentName];
            else
                return null;
        }

        /// <summary>
        /// Does nothing when a configurator already exists; otherwise it fetches the XML
        /// synchronously, checks it, fills it and caches it under the requested name.
        /// </summary>
        private void CreateComponentConfig(DesignerContext context, String componentName)
        {
            var config = GetComponentConfig(componentName);
            if (config == null)
            {
                config = new DefaultComponentConfigurator(context.StudioContext) { ComponentName = componentName };
                var document = CommandUtil.GetXmlResourceSync(string.Format("designerService/componentModel/{0}", componentName));
                Assert.NotNull(document, "document: " + componentName);
                Assert.Equals(document.Root.Name.LocalName, "componentModel", "LocalName");
                // Passes an empty action because the configurator is ready once this call returns.
                InitComponentConfig(context, (DefaultComponentConfigurator)config, document, () => { });
                configTable[componentName] = config;
            }
        }
        
        /// <summary>
        /// The root must contain attributes, baseAttributes, extensionAttributes and
        /// configurationParams elements, because each is enumerated without a null check.
        /// propertyMappings may be missing.
        /// </summary>
        private void InitComponentConfig(DesignerContext context, DefaultComponentConfigurator config, XDocument doc, Action initialized)
        {
            if (!doc.Root.Name.LocalName.Equals("componentModel"))
                return;

            String type = doc.Root.Attribute("type").Value;
            // Overwrites the name set in CreateComponentConfig with the document's own value;
            // creatorTable and new models use this value.
            config.ComponentName = doc.Root.Attribute("componentName").Value;
            // RelativeOrAbsolute accepts a site path such as "/images/x.png" as well as a full
            // URI.
            config.IconUri = new Uri(doc.Root.Attribute("iconUri").Value, UriKind.RelativeOrAbsolute);

            var attributes = doc.Root.Element("attributes");
            foreach (var attribute in attributes.Elements("attribute"))
            {
                config.AddAttribute(
                    CreateField(
                        attribute.Attribute("type").Value,
                        attribute.Attribute("name").Value,
                        attribute));
            }

            var baseAttributes = doc.Root.Element("baseAttributes");
            foreach (var attribute in baseAttributes.Elements("attribute"))
            {
                config.AddBaseAttribute(
                    CreateField(
                        attribute.Attribute("type").Value,
                        attribute.Attribute("name").Value,
                        attribute));
            }

            var extensionAttributes = doc.Root.Element("extensionAttributes");
            foreach (var attribute in extensionAttributes.Elements("attribute"))
            {
                config.AddExtensionAttribute(
                    CreateField(
                        attribute.Attribute("type").Value,
                        attribute.Attribute("name").Value,
                        attribute));
            }

            var configurationParams = doc.Root.Element("configurationParams");
            foreach (var param in configurationParams.Elements("param"))
            {
                // A key repeated in the XML keeps the last value.
                config.ConfigurationParam[param.Attribute("key").Value] = param.Attribute("value").Value;
            }

            SetPropertyMappings(config, doc.Root.Element("propertyMappings"));

            // This closure captures config and context and runs every time a model is created, not
            // during initialization.
            config.CreateComponentModelFunction = (script, id) => {
                ComponentModel model = null;
                // Without a matching creator the model is a base ComponentModel.
                if (creatorTable.ContainsKey(config.ComponentName))
                    model = creatorTable[config.ComponentName](script, id);
                else
                    model = new ComponentModel(context, script, id);
                
                model.ComponentName = config.ComponentName;
                model.IconUri = config.IconUri;
                // The settings taken from the configurator are applied after construction, so they
                // replace anything the creator's constructor set.
                model.SetPropertyMappings(config.PropertyMappings);
                
                foreach (var attribute in config.Attributes)
                {
                    // Fields the model already defined are kept; each missing one is added from
                    // Copy() on the configured attribute.
                    if (!model.Fields.ContainsKey(attribute.Name))
                        model.AddField(attribute.Copy());
                }
                
                return model;
            };

            // Called only after CreateComponentModelFunction is assigned.
            initialized();

        }

        /// <summary>
        /// Each mapping element becomes a Simple, Table or Tree PropertyMapping, chosen by its type
        /// attribute, and is added to config in document order.
        /// </summary>
        private void SetPropertyMappings(DefaultComponentConfigurator config, XElement propertyMappings)
        {
            if (propertyMappings == null)
                return;

            foreach (var mapping in propertyMappings.Elements("mapping"))
            {
                PropertyMapping propertyMapping = null;
                switch (mapping.Attribute("type").Value)
                {
                    // The nested field is optional; with none the mapping gets a null field.
                    case "simple": {
                        var field = mapping.Element("field");
                        IField fieldInstance = null;
                        if (field != null)
                        {
                            fieldInstance = CreateField(
                                            field.Attribute("type").Value,
                                            field.Attribute("name").Value,
                                            field);
                        }

                        propertyMapping = new SimplePropertyMapping(
                                        mapping.Attribute("name").Value,
                                        fieldInstance);
                        break;
                    }
                    // Every field child is converted, in order, into the mapping's field
                    // collection.
                    case "table": {
                        propertyMapping = new TablePropertyMapping(
                                        mapping.Attribute("name").Value,
                                        ArrayUtil.Convert<XElement, IField>(mapping.Elements("field"), @field => CreateField(
                                            @field.Attribute("type").Value,
                                            @field.Attribute("name").Value,
                                            @field)));
                        break;
                    }
                    case "tree": {
                        propertyMapping = new TreePropertyMapping(
                                        mapping.Attribute("name").Value,
                                        ArrayUtil.Convert<XElement, IField>(mapping.Elements("field"), @field => CreateField(
                                            @field.Attribute("type").Value,
                                            @field.Attribute("name").Value,
                                            @field)));
                        break;
                    }
                    // Any other type, for example "list", throws and skips the remaining mappings,
                    // and the exception travels up to Initialize.
                    default:
                        throw new NotSupportedException();
                }

                // Converter is optional and is set only when the attribute exists.
                if (mapping.Attribute("converter") != null)
                    propertyMapping.Converter = mapping.Attribute("converter").Value;

                config.AddPropertyMappings(propertyMapping);
            }
        }

        /// <summary>
        /// Builds one field from its type name and optional initialValue child. Without that child
        /// a string is "", an int 0 and a boolean false.
        /// </summary>
        private IField CreateField(String type, String name, XElement element)
        {
            String value = null;
            var initalValue = element.Element("initialValue");
            if (initalValue != null)
                value = initalValue.Value;

            switch (type)
            {
                case "string":
                    return new StringField(name, value ?? "");
                case "int":
                    int intValue = 0;
                    // TryParse leaves 0 when parsing fails, so "42" gives 42 while "abc" or a
                    // missing value gives 0.
                    Int32.TryParse(value, out intValue);
                    return new IntField(name, intValue);
                case "boolean":
                    bool booleanValue = false;
                    // Parsing ignores case, so "True" and "true" give true; "yes" gives false.
                    Boolean.TryParse(value, out booleanValue);
                    return new BooleanField(name, booleanValue);
                case "string_list":
                    // Any initialValue is ignored for lists.
                    return new StringListField(name);
                default:
                    // An unknown type such as "double" stops loading of the whole component.
                    throw new InvalidOperationException("attribute field is not support type " + type);
            }
        }
    }
}
