/*
 * Configurator that only keeps the designer context and passes its studio context to the default
 * configurator; it sets no component name, icon or model factory itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class CatchConfigurator : DefaultComponentConfigurator {

        private readonly DesignerContext context;

        public CatchConfigurator(DesignerContext context)
            : base(context.StudioContext) {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
        }
    }
}
