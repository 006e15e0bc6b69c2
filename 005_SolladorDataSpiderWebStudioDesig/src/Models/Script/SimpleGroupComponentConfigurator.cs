/*
 * Configures the simple group block for the designer. The constructor registers the group-type
 * extension attribute and the start and end component names. CreateComponentModel builds a
 * SimpleGroupComponentModel paired with a new BracketEndModel, and gives each of them its own
 * relative icon URI.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class SimpleGroupComponentConfigurator : GroupComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/SimpleGroupModel.png";
        private static readonly string EndIconImage = "/images/designer/SimpleGroupEndModel.png";

        public SimpleGroupComponentConfigurator(DesignerContext context)
            : base(context)
        { 
            // The group type starts empty here, while the model's Initialize sets it to "simple".
            AddExtensionAttribute(new StringField(GroupComponentModel.GroupType, ""));
            ComponentName = "SubprocedureComponent.simple";
            EndComponentName = "SubprocedureComponent.simple.end";

            IconUri = new System.Uri(IconImage, System.UriKind.Relative);
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            SimpleGroupComponentModel model = new SimpleGroupComponentModel(DesignerContext, script, id);
            model.IconUri = new System.Uri(IconImage, System.UriKind.Relative);
            // Each start model gets its own new end model, linked through EndModel.
            model.EndModel = new BracketEndModel(DesignerContext, script);
            model.EndModel.IconUri = new System.Uri(EndIconImage, System.UriKind.Relative);
            return model;
        }
    }
}
