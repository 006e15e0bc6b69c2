/*
 * Wraps a DesignerContext for the mapper, giving the mapper its own ServiceContainer built from
 * the designer's services. The container holds a logic configurator factory, a help service and a
 * mapper UI service. All fields are set once in the constructor and only read afterwards.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Mapper.Views;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class MapperContext
	{
		private readonly DesignerContext designerContext;
		private readonly ServiceContainer services;
        private readonly IMapperUiService mapperUiService;

        public MapperContext(DesignerContext designerContext)
		{
            // Checked first, because the very next steps read designerContext.Services.
            Assert.NotNull(designerContext, "DesignerContext");
			this.designerContext = designerContext;
            // The mapper's container is built with the designer's container passed in.
            this.services = new ServiceContainer(designerContext.Services);
            this.mapperUiService = new MapperUiService();

            // The factory and the help service get this context before the constructor has
            // finished, though services and mapperUiService are already set by then.
            this.services.RegisterService<ILogicConfiguratorService>(new LogicConfiguratorFactory(this));
            this.services.RegisterService<IMapperHelpService>(new MapperHelpServiceImpl(this));
            this.services.RegisterUiService<IMapperUiService>(this.mapperUiService);
		}

		public DesignerContext DesignerContext
		{
			get {return designerContext;}
		}

		/// <summary>
		/// Read through the designer context on each call, not cached here.
		/// </summary>
		public StudioContext StudioContext
		{
			get {return designerContext.StudioContext;}
		}

		public ServiceContainer Services
		{
			get {return services;}
		}

        public IMapperUiService MapperUiService
        {
            get { return this.mapperUiService; }
        }

		/// <summary>
		/// Resolves through the mapper's own container rather than the designer's.
		/// </summary>
		public TType GetService<TType>() where TType : IService
		{
			return this.services.GetService<TType>();
		}
	}
}
