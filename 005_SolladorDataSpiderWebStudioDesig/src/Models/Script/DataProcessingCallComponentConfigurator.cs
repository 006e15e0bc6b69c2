/*
 * Builds the data-processing call component for the designer. It creates the component's models,
 * builds the property configurator that talks to the designer service for the model's module and
 * operation pair, and lists the default fields in three groups: attributes, base attributes and
 * extension attributes. CreateComponentModel stamps ComponentName on each new model.
 * CreatePropertyConfigurator reads the module and operation names back from that model. Each field
 * property builds a new array of new field instances on every read, so callers never share field
 * objects. Copying adds no work beyond handing the clone to the finished callback.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class DataProcessingCallComponentConfigurator : ComponentConfigurator
    {
        /// <summary>
        /// Passed to every model created here; its StudioContext goes to each property
        /// configurator.
        /// </summary>
        private readonly DesignerContext context;

        public DataProcessingCallComponentConfigurator(DesignerContext context)
        {
            // Checked here because CreatePropertyConfigurator dereferences context.StudioContext
            // on every call.
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
        }

        public Uri IconUri
        {
            // No icon is given at configurator level; the model's own IconUri builds one from its
            // module and operation names.
            get { return null; }
        }

        public OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel model, bool initializeReferredResource = true)
        {
            // The cast throws InvalidCastException for any other model type.
            var component = (DataProcessingCallComponentModel)model;
            // initializeReferredResource is passed on unchanged and defaults to true when the
            // caller omits it.
            return new DataProcessingOperationPropertyConfigurator(context.StudioContext, component.ModuleName, component.OperationName, initializeReferredResource);
        }

        public ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            // When id is null, the model constructor's optional id (also null) is used; otherwise
            // the given id is passed on.
            var model =
                id == null ?
                    new DataProcessingCallComponentModel(context, script) :
                    new DataProcessingCallComponentModel(context, script, id);

            model.ComponentName = ComponentName;

            return model;
        }

        public void InitComponentModel(ScriptContent script, ComponentModel model, string id)
        {
            ((DataProcessingCallComponentModel)model).InitializeForHtmlBuilder();
        }

        public void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel)
        {
        }

        public void PostProcessCopying(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel, Action<ComponentModel> finished)
        {
            // Hands the clone straight to finished when a callback is given; a null callback is
            // ignored.
            if (finished != null) finished.Invoke(clonedModel);
        }

        public IField[] Attributes
        {
            get
            {
                // Name and description both default to empty strings.
                return new IField[] 
                { 
                    new StringField(ComponentModel.KeyName, String.Empty),
                    new StringField(ComponentModel.KeyDescription, String.Empty)
                };
            }
        }

        public IField[] BaseAttributes
        {
            get
            {
                // Uses the same keys as the two fields that DataProcessingCallComponentModel adds
                // in Initialize.
                return new IField[] 
                { 
                    new StringField(DataProcessingCallComponentModel.KeyModuleName, String.Empty),
                    new StringField(DataProcessingCallComponentModel.KeyOperationName, String.Empty)
                };
            }
        }

        public IField[] ExtensionAttributes
        {
            get
            {
                // Designer layout and state defaults: location and index start at 0, breakpoint
                // and PSP-block flags start false, visible starts true, and the global schema
                // names start empty.
                return new IField[] 
                { 
                    new IntField(ComponentModel.KeyLocationX, 0), 
                    new IntField(ComponentModel.KeyLocationY, 0),
                    new IntField(ComponentModel.KeyIndex, 0), 
                    new BooleanField(ComponentModel.KeyBreakpoint, false),
                    new BooleanField(ComponentModel.KeyInPspBlock, false),
                    new BooleanField(ComponentModel.KeyVisible, true),
                    new StringField(ComponentModel.KeyInputGlobalSchemaName, ""),
                    new StringField(ComponentModel.KeyOutputGlobalSchemaName, "")
                };
            }
        }

        public string ComponentName
        {
            // This is the same string that CreateComponentModel writes onto each model.
            get { return "DataProcessingCallComponent"; }
        }
    } 
}
