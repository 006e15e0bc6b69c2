/*
 * Models a script component that calls one operation of a data-processing module. The module and
 * operation names are kept in two string fields added during Initialize, and the icon URI and help
 * id are both built from them. PSP support comes from IDataProcessingCallComponentService. The
 * async path chains two callbacks; the sync path makes two blocking calls.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class DataProcessingCallComponentModel : ComponentModel, PropertyHolder
    {
        /// <summary>
        /// These keys are shared with the configurator's BaseAttributes.
        /// </summary>
        public static readonly string KeyModuleName = "moduleName";
        public static readonly string KeyOperationName = "operationName";

        public DataProcessingCallComponentModel(DesignerContext context, ScriptContent script, string id = null)
            : base(context, script, id)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Both names start empty. Until they are set, HelpContentId reads "adapter.." and the
            // icon path has two empty segments.
            AddField(new StringField(KeyModuleName, String.Empty));
            AddField(new StringField(KeyOperationName, String.Empty));
        }

        public void InitializeForHtmlBuilder()
        {
        }

        public override bool IsPropertySerializeTarget
        {
            get { return true; }
        }

        public override Uri IconUri
        {
            // For example, module "db" and operation "query" give
            // "/designerService/adapter/db/query/icon". The setter discards its value, so the URI
            // always follows the current names.
            get { return new Uri(string.Format("/designerService/adapter/{0}/{1}/icon", ModuleName, OperationName), UriKind.RelativeOrAbsolute); }
            set { }
        }

        public string ModuleName
        {
            get { return (string)Fields[KeyModuleName].Value; }
            set { Fields[KeyModuleName].Value = value; }
        }

        public string OperationName
        {
            get { return (string) Fields[KeyOperationName].Value; }
            set { Fields[KeyOperationName].Value = value; }
        }

        public override string HelpContentId
        {
            // Module "db" and operation "query" yield "adapter.db.query".
            get { return string.Format("adapter.{0}.{1}", ModuleName, OperationName); }
        }

        public override void UpdateSupportsPspInfoAsync(Action callback)
        {
            var dpcService = DesignerContext.GetService<IDataProcessingCallComponentService>();
            // Output support is queried only after the input answer arrives. The callback runs
            // last, once both flags are set.
            dpcService.IsInputPspSupportedAsync(ModuleName, OperationName, inputPspSupported =>
            {
                IsInputPspSupported = inputPspSupported;
                dpcService.IsOutputPspSupportedAsync(ModuleName, OperationName, outputPspSupported =>
                {
                    IsOutputPspSupported = outputPspSupported;
                    if (callback != null) callback.Invoke();
                });
            });
        }

        public override void UpdateSupportsPspInfoSync()
        {
            var dpcService = DesignerContext.GetService<IDataProcessingCallComponentService>();
            // Two blocking service calls run in sequence, using the names as they are at call
            // time.
            IsInputPspSupported = dpcService.IsInputPspSupportedSync(ModuleName, OperationName);
            IsOutputPspSupported = dpcService.IsOutputPspSupportedSync(ModuleName, OperationName);
        }
    }
}
