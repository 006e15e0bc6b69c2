/*
 * Configures the concurrent block. The constructor sets the start and end component names and the
 * icon. CreateComponentModel pairs a ThreadComponentModel with a BracketEndModel that accepts
 * several inputs. InitForCopy adds nothing beyond the base copy step.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ThreadComponentConfigurator : BracketComponentConfigurator
    {
        private static readonly string IconImage = "/images/designer/ThreadModel.png";
        private static readonly string EndIconImage = "/images/designer/ThreadEndModel.png";

        public ThreadComponentConfigurator(DesignerContext context)
            : base(context)
        {
            ComponentName = "ConcurrentComponent";
            EndComponentName = "ConcurrentComponent.end";

            IconUri = new System.Uri(IconImage, System.UriKind.Relative);
        }

        public override ComponentModel CreateComponentModel(ScriptContent script, string id)
        {
            ThreadComponentModel model = new ThreadComponentModel(DesignerContext, script, id);
            model.IconUri = new System.Uri(IconImage, System.UriKind.Relative);
            model.EndModel = new BracketEndModel(DesignerContext, script);
            model.EndModel.IconUri = new System.Uri(EndIconImage, System.UriKind.Relative);
            // Allows more than one flow to enter the end, matching the start model's support for
            // several outgoing flows.
            model.EndModel.SupportsMultipleInput = true;
            return model;
        }

	    public override void InitForCopy(
                    ScriptContent sourceScript, ScriptContent targetScript, 
                    ComponentModel originalModel, ComponentModel clonedModel)
        {
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);
        }

    }
}
