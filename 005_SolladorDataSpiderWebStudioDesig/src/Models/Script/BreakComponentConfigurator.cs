/*
 * Sets up the break component: it installs the default component fields, sets the name and icon,
 * and creates BreakComponentModel instances with the same icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class BreakComponentConfigurator : DefaultComponentConfigurator {

        private const string IconImage = "/images/designer/BreakModel.png";

        private readonly DesignerContext context;

        public BreakComponentConfigurator(DesignerContext context)
            : base(context.StudioContext) {
            Assert.NotNull(context, "DesignerContext");

            this.context = context;

            // Default component fields are installed on this configurator before its name and icon
            // are set.
            ComponentModelUtil.InstallComponentDefaultFields(this);

            ComponentName = "BreakComponent";
            IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute);
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id) {
            var model = new BreakComponentModel(context, script, id) {
                IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute)
            };
            return model;
        }
    }
}
