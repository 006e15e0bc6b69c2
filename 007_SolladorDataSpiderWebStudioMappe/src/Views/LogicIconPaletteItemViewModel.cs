/*
 * Base palette item that turns a drop onto a mapping into a LogicModel for one logic class and
 * mapping type. On first use, the configurator for that class is fetched asynchronously from the
 * ILogicConfiguratorService and cached in config, so later calls create the model synchronously.
 * In both paths the model is handed to the callback instead of being returned.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;


namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
	public class LogicIconPaletteItemViewModel : PaletteItemViewModel, IDisposable
	{
		#region 変数

		private readonly string className;
		private readonly string mappingType;
		private readonly ILogicConfiguratorService factory;
		private LogicConfigurator config;
		#endregion


		#region 初期化

		public LogicIconPaletteItemViewModel(IServices services, string label, string className, string mappingType, bool pspSupported)
		{
			this.className = className;
			this.mappingType = mappingType;
			this.Label = label;
			IsPspNotSupported = !pspSupported;
			this.factory = services.GetService<ILogicConfiguratorService>();
		}

		#endregion

		#region 破棄

		public virtual void Dispose()
		{
		}
		#endregion



		public override Uri ImageUri { get { return LogicConfiguratorFactory.CreateImageUri(className); } }

		
		#region パブリック メソッド
		

		public virtual void CreateLogicModelAsync(MappingDocumentModel mapping, Action<LogicModel> callback)
		{
			Assert.NotNull(callback, "callback");
			//指定されたマッピングタイプと違うタイプのマッピングファイルであれば置かない
			if(MappingTypeUtil.Expression(mapping.MappingType) != mappingType) return;

			if(config == null){
				factory.GetLogicConfiguratorAsync(className, mappingType, conf =>
				{
					config = conf;
					callback(config.CreateLogicModel(mapping, null));
				});
			}else{
				callback(config.CreateLogicModel(mapping, null));
			}
		}
		#endregion
	}
}
