/*
 * Carries a group component's sub-procedure flow across when the component is copied into another
 * script. After the base copy, any group flow of the original is copied, attached to the target
 * script and made to start at the cloned component. Both models must be GroupComponentModel or the
 * casts throw.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Communication;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public abstract class GroupComponentConfigurator : BracketComponentConfigurator {
        public GroupComponentConfigurator(DesignerContext context) : base(context) { }

        public override void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel) {
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);
            GroupComponentModel original = (GroupComponentModel)originalModel;
            GroupComponentModel cloned = (GroupComponentModel)clonedModel;

            // Copy a group flow
            if(original.GroupFlow != null) {
                RelationModel clonedGroupFlow = (RelationModel)original.GroupFlow.Copy();
                clonedGroupFlow.Script = targetScript;
                clonedGroupFlow.FromID = cloned.ID;
                // The target is remapped to whichever component was copied from the original
                // target, found by copy source id. If the original had no target, or its target
                // was not part of the copy, ToID becomes empty.
                if(original.GroupFlow.ToID != null && targetScript.LookupComponentByCopySourceId(original.GroupFlow.ToID) != null) {
                    clonedGroupFlow.ToID = targetScript.LookupComponentByCopySourceId(original.GroupFlow.ToID).ID;
                }
                else {
                    clonedGroupFlow.ToID = "";
                }

                targetScript.Relations.Add(clonedGroupFlow);
            }
        }
    }
}
