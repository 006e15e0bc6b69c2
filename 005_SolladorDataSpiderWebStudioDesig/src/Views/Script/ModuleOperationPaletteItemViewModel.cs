using System;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// Module adpater 당 하나씩 만들어 지는 팔레트 항목
    /// </summary>
    public class ModuleOperationPaletteItemViewModel : PaletteItemViewModel, OperationPaletteItem
    {
        /// <summary>
        /// Module 명
        /// </summary>
        private readonly string moduleName;

        /// <summary>
        /// operation 명
        /// </summary>
        private readonly string operationName;

        /// <summary>
        /// 컴포넌트 기본 이름
        /// </summary>
        private readonly string baseName;

        /// <summary>
        /// 컴포넌트 설정기
        /// </summary>
        private readonly DataProcessingCallComponentConfigurator config;

        /// <summary>
        /// Initializes a new instance of the ModuleOperationPaletteItemViewModel class.
        /// </summary>
        /// <param name="services">서비스 모음</param>
        /// <param name="moduleName">모듈 명</param>
        /// <param name="operationName">operation 명</param>
        /// <param name="label">라벨</param>
        /// <param name="pspSupported">Psp 지원 여부</param>
        /// <param name="baseName">컴포넌트 기본 이름</param>
        public ModuleOperationPaletteItemViewModel(IServices services, string moduleName, string operationName, string label, bool pspSupported, string baseName)
        {
            this.moduleName = moduleName;
            this.operationName = operationName;
            this.Label = label;
            // Stored inverted: pspSupported true gives IsPspNotSupported false.
            this.IsPspNotSupported = !pspSupported;
            this.baseName = baseName;
            IComponentConfiguratorService compConfSvc = services.GetService<IComponentConfiguratorService>();
            // The configurator is fetched once and shared by every component this item creates.
            // The cast throws if the registered configurator has another type.
            this.config = (DataProcessingCallComponentConfigurator)compConfSvc.GetComponentConfig("DataProcessingCallComponent");
        }

        /// <summary>
        /// 컴포넌트 기본 이름
        /// </summary>
        public string BaseName
        {
            get
            {
                return this.baseName;
            }
        }

        /// <summary>
        /// 해당 Operation의 아이콘을 그대로 사용
        /// </summary>
        public override Uri ImageUri
        {
            get
            {
                // Built on each call from the raw names. A moduleName of "db" and an operationName
                // of "query" give "/designerService/adapter/db/query/icon". The names are inserted
                // unescaped.
                return new Uri(string.Format("/designerService/adapter/{0}/{1}/icon", this.moduleName, this.operationName), UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// 편집 중인 경우가 아니다.
        /// </summary>
        public override bool IsEditing
        {
            get
            {
                // Always false, so StartEditing has no visible effect through this property.
                return false;
            }
        }

        /// <summary>
        /// 컴포넌트 모델 생성
        /// </summary>
        /// <param name="script">스크립트</param>
        /// <returns>컴포넌트 모델</returns>
        public ComponentModel CreateComponentModel(ScriptContent script)
        {
            var model = (DataProcessingCallComponentModel)this.config.CreateComponentModel(script, null);
            model.ModuleName = this.moduleName;
            model.OperationName = this.operationName;
            // The name is derived from baseName through the script, as for the other palette
            // items.
            model.Name = script.NewComponentName(this.baseName);

            // Started with an empty callback and not awaited, so the model is returned before its
            // PSP support info is updated.
            model.UpdateSupportsPspInfoAsync(() => { });
            return model;
        }

        /// <summary>
        /// 컴포넌트 모델 초기화
        /// </summary>
        /// <param name="script">스크립트</param>
        /// <param name="model">컴포넌트 모델</param>
        public void InitComponentModel(ScriptContent script, ComponentModel model)
        {
            this.config.InitComponentModel(script, model, null);
        }
    }
}
