/*
 * Registers the Continue component in the designer: the configurator installs the default
 * component fields, and its factory creates ContinueComponentModel instances carrying the continue
 * name and icon.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class ContinueComponentConfigurator : DefaultComponentConfigurator {
        const String IconImage = "/images/designer/ContinueModel.png";
        readonly DesignerContext context;

        public ContinueComponentConfigurator(DesignerContext context):base(context.StudioContext) {
            Assert.NotNull(context, "DesignerContext");

            this.context = context;
            
            ComponentModelUtil.InstallComponentDefaultFields(this);

            ComponentName = ComponentNames.Continue;
            IconUri = new Uri(IconImage, UriKind.Relative);
        }

        /// <summary>
        /// Sets the icon and the name on every new model so that they match the values the
        /// configurator advertises.
        /// </summary>
        public override ComponentModel CreateComponentModel(ScriptContent script, String id) {
            var model = new ContinueComponentModel(context, script, id) {
                IconUri = new Uri(IconImage, UriKind.Relative),
            };
            model.ComponentName = ComponentNames.Continue;
            return model;
        }
    }
}
