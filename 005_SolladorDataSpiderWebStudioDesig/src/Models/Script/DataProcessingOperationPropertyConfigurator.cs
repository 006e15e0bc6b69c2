/*
 * Supplies the create, update, release and validate commands that the base configurators send to
 * the designer service for one data-processing module operation. Each command carries the
 * parameter "DataProcessingOperation". The module name, operation name and initialization flag are
 * fixed at construction. A new GUID per instance ties all four commands to the same configurator.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// データ処理モジュールのオペレーションに関する<see cref="PropertyConfigurator"/>です。
    /// </summary>
    public class DataProcessingOperationPropertyConfigurator : OperationPropertyConfigurator
    {
        private readonly string moduleName;
        private readonly string operationName;
        private readonly bool initializeReferredResource;
        /// <summary>
        /// This is random per instance, so two configurators for the same operation stay distinct.
        /// It is the only identifier the release command carries.
        /// </summary>
        private readonly string configuratorId;

        /// <summary>
        /// DataProcessingOperationPropertyConfiguratorの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="context">StudioContext</param>
        /// <param name="moduleName">モジュール名</param>
        /// <param name="operationName">オペレーション名</param>
        /// <param name="initializeReferredResource">リソース初期化フラグ</param>
        public DataProcessingOperationPropertyConfigurator(StudioContext context, string moduleName, string operationName, bool initializeReferredResource)
            : base(context)
        {
            this.moduleName = moduleName;
            this.operationName = operationName;
            // Sent only with the create command.
            this.initializeReferredResource = initializeReferredResource;
            this.configuratorId = Guid.NewGuid().ToString();
        }

        protected override bool SendOldProperties { get { return false; } }

        protected override Command NewCreateCommand()
        {
            // bool.ToString writes this flag as "True" or "False", with a capital first letter.
            return new Command("createOperationConfigurator")
                .Param("DataProcessingOperation")
                .Attr("moduleName", moduleName)
                .Attr("operationName", operationName)
                .Attr("initializeReferredResource", initializeReferredResource.ToString())
                .Attr("configuratorId", configuratorId);
        }

        protected override Command NewUpdateCommand()
        {
            return new Command("updateOperationProperty")
                .Param("DataProcessingOperation")
                .Attr("moduleName", moduleName)
                .Attr("operationName", operationName)
                .Attr("configuratorId", configuratorId);
        }

        protected override Command NewReleaseCommand()
        {
            // Only the configurator id says what to release; module and operation names are not
            // sent.
            return new Command("releaseOperationProperty")
                .Param("DataProcessingOperation")
                .Attr("configuratorId", configuratorId);
        }

        protected override Command NewValidateCommand()
        {
            // Because this returns a command instead of the base default of null, validation in
            // OperationPropertyConfigurator posts a request.
            return new Command("validateOperationProperty")
                .Param("DataProcessingOperation")
                .Attr("moduleName", moduleName)
                .Attr("operationName", operationName)
                .Attr("configuratorId", configuratorId);
        }

        protected override string Uri
        {
            // Relative service path that the base uses when posting, including the validate
            // request.
            get { return "designerService"; }
        }
    }
}
