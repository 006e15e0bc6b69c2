using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// 컴포넌트, Connector, Cleanser와 같은 모든 일반적인 스크립트 팔레트 항목
    /// </summary>
    public class ScriptComponentPaletteItemViewModel : PaletteItemViewModel, OperationPaletteItem
    {
        /// <summary>
        /// 컴포넌트 기본 이름
        /// </summary>
        private readonly string baseName;

        /// <summary>
        /// 컴포넌트 모델 설정기
        /// </summary>
        private readonly ComponentConfigurator config;

        /// <summary>
        /// Initializes a new instance of the ScriptComponentPaletteItemViewModel class.
        /// </summary>
        /// <param name="services">서비스 모음</param>
        /// <param name="name">스크립트 컴포넌트 명</param>
        /// <param name="label">라벨</param>
        /// <param name="baseName">기본 이름</param>
        public ScriptComponentPaletteItemViewModel(IServices services, string name, string label, string baseName)
        {
            // Only services is checked; name, label and baseName are used as given.
            Assert.NotNull(services, "services");
            this.Label = label;
            this.baseName = baseName;
            IComponentConfiguratorService compConfSvc = services.GetService<IComponentConfiguratorService>();
            // Looked up once by name. CreateComponentModel, InitComponentModel and ImageUri all
            // use this configurator.
            this.config = compConfSvc.GetComponentConfig(name);
        }

        /// <summary>
        /// Comonent 기본 이름
        /// </summary>
        public string BaseName
        {
            get
            {
                return this.baseName;
            }
        }

        /// <summary>
        /// 아이콘
        /// </summary>
        public override Uri ImageUri
        {
            get
            {
                return this.config.IconUri;
            }
        }

        /// <summary>
        /// 컴포넌트 모델 생성
        /// </summary>
        /// <param name="script">스크립트</param>
        /// <returns>컴포넌트 모델</returns>
        public ComponentModel CreateComponentModel(ScriptContent script)
        {
            ComponentModel ret = this.config.CreateComponentModel(script, null);
            // Only models that have a Name field get a generated name. Others are returned as the
            // configurator built them.
            if (ret.Fields.ContainsKey(ComponentModel.KeyName))
            {
                // baseName is passed to the script, which produces the component's name from it.
                ret.Name = script.NewComponentName(this.baseName);
            }

            return ret;
        }

        /// <summary>
        /// 컴포넌트 모델 초기화
        /// </summary>
        /// <param name="script">스크립트</param>
        /// <param name="model">컴포넌트 모델</param>
        public void InitComponentModel(ScriptContent script, ComponentModel model)
        {
            // Passes null as the last argument, matching the call in CreateComponentModel.
            this.config.InitComponentModel(script, model, null);
        }
    }
}
