/*
 * Base configurator that holds a component's descriptive settings and creates and initialises its
 * models. Attributes live in three separate lists (base, plain and extension), and property
 * mappings in a fourth. Each list is appended to in call order and read back as a fresh array.
 * Models are built by CreateComponentModelFunction, which must be assigned before
 * CreateComponentModel is called. InitComponentModel only checks that the model is already
 * attached to a script; subclasses such as BracketComponentConfigurator call it before their own
 * steps. InitForCopy does nothing here, and PostProcessCopying just hands the clone to the
 * finished callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class DefaultComponentConfigurator : ComponentConfigurator
    {
        /// <summary>
        /// Used only to build the property configurator in CreatePropertyConfigurator.
        /// </summary>
        private readonly StudioContext context;
        private string componentName;
        private string componentType;
        private Uri iconUri;

        #region Constructors

        public DefaultComponentConfigurator(StudioContext context)
        {
            Framework.Assertion.Assert.NotNull(context, "StudioContext");

            this.context = context;
        }

        #endregion
        #region Attributes

        /// <summary>
        /// None of these lists rejects nulls or duplicates. Each keeps insertion order.
        /// </summary>
        private readonly List<Framework.DataObjects.IField> baseAttributes = new List<Framework.DataObjects.IField>();
        private readonly List<Framework.DataObjects.IField> attributes = new List<Framework.DataObjects.IField>();
        private readonly List<Framework.DataObjects.IField> extensionAttributes = new List<Framework.DataObjects.IField>();

        public Framework.DataObjects.IField[] Attributes
        {
            // ToArray builds a new array on each call, so editing the returned array leaves the
            // stored list unchanged.
            get { return this.attributes.ToArray(); }
        }

        public Framework.DataObjects.IField[] BaseAttributes
        {
            get { return this.baseAttributes.ToArray(); }
        }

        public Framework.DataObjects.IField[] ExtensionAttributes
        {
            get { return this.extensionAttributes.ToArray(); }
        }

        public void AddAttribute(Framework.DataObjects.IField attribute)
        {
            this.attributes.Add(attribute);
        }

        public void AddBaseAttribute(Framework.DataObjects.IField attribute)
        {
            this.baseAttributes.Add(attribute);
        }

        public void AddExtensionAttribute(Framework.DataObjects.IField attribute)
        {
            this.extensionAttributes.Add(attribute);
        }

        #endregion

        private readonly List<PropertyMapping> propertyMappings = new List<PropertyMapping>();

        public PropertyMapping[] PropertyMappings
        {
            get { return this.propertyMappings.ToArray(); }
        }

        /// <summary>
        /// Calling with no arguments adds nothing. Passing a null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public void AddPropertyMappings(params PropertyMapping[] mappings)
        {
            this.propertyMappings.AddRange(mappings);
        }

        public string ComponentName
        {
            get { return this.componentName; }
            set { this.componentName = value; }
        }

        public string ComponentType
        {
            get { return this.componentType; }
            set { this.componentType = value; }
        }

        public Uri IconUri
        {
            get { return this.iconUri; }
            set { this.iconUri = value; }
        }

        private readonly Dictionary<string, string> configurationParam = new Dictionary<string, string>();

        /// <summary>
        /// Unlike the attribute and mapping properties, this returns the live dictionary, so
        /// callers add and change entries in place.
        /// </summary>
        public Dictionary<string, string> ConfigurationParam
        {
            get
            {
                return this.configurationParam;
            }
        }

        public Func<ScriptContent, string, ComponentModel> CreateComponentModelFunction
        {
            get; 
            set;
        }

        public virtual ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            // The component name is used only to label the assertion. If it is null, the label is
            // just ".CreateComponentModelFunction".
            Framework.Assertion.Assert.NotNull(this.CreateComponentModelFunction, this.componentName + ".CreateComponentModelFunction");
            var model = this.CreateComponentModelFunction(script, id);
            // A creation function that returns null is rejected here rather than passed on to
            // callers.
            Framework.Assertion.Assert.NotNull(model, "model");
            return model;
        }

        public virtual void InitComponentModel(ScriptContent script, ComponentModel model, string id)
        {
            // Precondition: the model must already be attached to a script before initialisation
            // runs.
            if (model.Script == null)
            {
                throw new InvalidOperationException("ComponentModel is not yet added to ScriptModel. Failed to process InitComponentModel().");
            }
        }

        public virtual void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel)
        {
        }

        public virtual void PostProcessCopying(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel, Action<ComponentModel> finished)
        {
            // A null callback is allowed and simply skipped. Otherwise the callback runs
            // synchronously before this method returns.
            if(finished != null)
            {
                finished(clonedModel);
            }
        }

        public virtual OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel model, bool initializeReferredResource = true)
        {
            // Returns null for models that do not support a property configurator, so callers must
            // handle a null result.
            return model.SupportsPropertyConfigurator ? new ScriptComponentOperationPropertyConfigurator(this.context, model.ComponentName) : null;
        }
    }
}
