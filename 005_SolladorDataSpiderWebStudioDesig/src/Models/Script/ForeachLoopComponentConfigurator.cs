using System;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// Configures the foreach loop component. It adds module/operation base fields plus loop-type
    /// and PSP-block extension fields, and names the start and end components. Each model it
    /// creates is paired with a bracket end model, and both get their icon URIs. PSP support lookup
    /// starts as each model is created.
    /// </summary>
    public class ForeachLoopComponentConfigurator : LoopComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/ForeachLoopStartModel.png";
        private static readonly string EndIconImage = "/images/designer/ForeachLoopEndModel.png";

        public ForeachLoopComponentConfigurator(DesignerContext context)
            : base(context)
        {
            // Same "moduleName" and "operationName" keys as the data-processing call component,
            // written here as literals.
            this.AddBaseAttribute(new StringField("moduleName", ""));
            this.AddBaseAttribute(new StringField("operationName", ""));
            this.AddExtensionAttribute(new StringField(LoopComponentModel.KeyLoopType, ""));
            this.AddExtensionAttribute(new BooleanField(ComponentModel.KeyInPspBlock, false));
            this.ComponentName = "ForeachDataProcessingCallComponent";
            this.EndComponentName = "ForeachDataProcessingCallComponent.end";
            this.IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute); // Toolboxの中でのIcon画像
        }

        public override string EndIcon 
        {
            get { return EndIconImage; }
        }
        public override ComponentModel CreateComponentModel(ScriptContent script, String id)
        {
            // id is passed on as given, including null.
            var model = 
                new ForeachLoopComponentModel(this.DesignerContext, script, id)
                {
                    IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute),
                    EndModel = new BracketEndModel(this.DesignerContext, script)
                    { 
                        IconUri = new Uri(EndIconImage, UriKind.RelativeOrAbsolute) 
                    }
                };

            // The callback is empty, so nothing here waits for the PSP-support flags before the
            // model is returned.
            model.UpdateSupportsPspInfoAsync(() => { });
           
            return model; 
        }
    }
}
