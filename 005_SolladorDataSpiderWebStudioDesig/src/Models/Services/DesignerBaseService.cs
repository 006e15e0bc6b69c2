/*
 * Base for designer services: it hands the studio context to BaseService, keeps the
 * DesignerContext for subclasses, and exposes the designer UI service.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public class DesignerBaseService : BaseService
    {
        private readonly DesignerContext context;

        public DesignerBaseService(DesignerContext context)
            : base(context.StudioContext)
        {
            Assert.NotNull(context, "DesignerContext");

            this.context = context;
        }

        protected DesignerContext DesignerContext
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Looked up from the context on every access rather than cached.
        /// </summary>
        protected IDesignerUiService DesignerUiService
        {
            get
            {
                return context.GetUiService<IDesignerUiService>();
            }
        }
    }
}
