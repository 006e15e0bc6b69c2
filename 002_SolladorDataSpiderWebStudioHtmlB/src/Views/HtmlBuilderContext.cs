/*
 * Bundles what the HTML builder views share: the designer context, the HTML adapter component
 * being edited, and a mapper UI service. Service lookups go through the designer context on every
 * call. The mapper UI service is created once per context instance and shared by everything that
 * holds that instance.
 */
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Views;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    public class HtmlBuilderContext
    {
        private readonly DesignerContext designerContext;
        private readonly DataProcessingCallComponentModel htmlAdapterComponent;
        private readonly MapperUiService mapperUiService;

        public HtmlBuilderContext(DesignerContext designerContext,
                                  DataProcessingCallComponentModel htmlAdapterComponent)
        {
            this.designerContext = designerContext;
            this.htmlAdapterComponent = htmlAdapterComponent;
            
            // Built here rather than taken from the designer context, so each HtmlBuilderContext
            // has its own MapperUiService.
            mapperUiService = new MapperUiService();
        }

        public DataProcessingCallComponentModel HtmlAdapterComponent
        {
            get { return htmlAdapterComponent; }
        }

        public DesignerContext DesignerContext
        {
            get { return designerContext; }
        }

        public ServiceContainer ServiceContainer
        {
            get { return designerContext.ServiceContainer; }
        }

        public IHtmlBuilderUiService HtmlBuilderUiService
        {
            // Looked up from the designer context on every read rather than cached.
            get { return designerContext.GetUiService<IHtmlBuilderUiService>(); }
        }

        public TType GetUiService<TType>() where TType : IUiService
        {
            return designerContext.GetUiService<TType>();
        }

        public IMapperUiService MapperUiService
        {
            get { return mapperUiService; }
        }
    }
}
