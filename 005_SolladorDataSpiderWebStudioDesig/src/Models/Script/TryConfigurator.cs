/*
 * Configures the try part: it passes the studio context to the default configurator and keeps the
 * designer context after checking that it is not null.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class TryConfigurator : DefaultComponentConfigurator
    {
        private readonly DesignerContext context;

        public TryConfigurator(DesignerContext context)
            : base(context.StudioContext)
        {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
        }
    }
}
