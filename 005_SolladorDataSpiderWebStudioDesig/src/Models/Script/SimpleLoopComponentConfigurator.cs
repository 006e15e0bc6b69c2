/*
 * Configures the simple loop block. The constructor registers the loop-type extension attribute as
 * "simple" and sets the start and end component names. EndIcon exposes the end icon path.
 * CreateComponentModel builds a SimpleLoopComponentModel joined to a new BracketEndModel, with the
 * start and end icons set.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class SimpleLoopComponentConfigurator : LoopComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/SimpleLoopStartModel.png";
        private static readonly string EndIconImage = "/images/designer/SimpleLoopEndModel.png";

        public SimpleLoopComponentConfigurator(DesignerContext context)
            : base(context)
        { 
            // Unlike the simple group configurator, the loop type is filled in here, with the same
            // constant the model's Initialize uses.
            AddExtensionAttribute(new StringField(LoopComponentModel.KeyLoopType, SimpleLoopComponentModel.LoopTypeSimple));
            ComponentName = "ConditionalLoopComponent.simple";
            EndComponentName = "ConditionalLoopComponent.simple.end";

            IconUri = new System.Uri(IconImage, System.UriKind.Relative);
        }

        public override string EndIcon
        {
            get { return EndIconImage; }
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            SimpleLoopComponentModel model = new SimpleLoopComponentModel(DesignerContext, script, id);
            model.IconUri = new System.Uri(IconImage, System.UriKind.Relative);
            model.EndModel = new BracketEndModel(DesignerContext, script);
            model.EndModel.IconUri = new System.Uri(EndIconImage, System.UriKind.Relative);
            return model;
        }

    }
}
