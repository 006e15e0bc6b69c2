/*
 * Builds branch components and their end models with the start and end icons, and gives each newly
 * created branch its first condition. When a branch is copied to another script, it recreates the
 * conditions, the BranchFlow relations and the else flow there. Every ID in the copies is rewired
 * to point at the copied components.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class BranchComponentConfigurator : BracketComponentConfigurator {

        private static readonly string IconImage = "/images/designer/BranchStartModel.png";
        private static readonly string EndIconImage = "/images/designer/BranchEndModel.png";


        public BranchComponentConfigurator(DesignerContext context)
            : base(context) {
            ComponentName = "BranchComponent";
            EndComponentName = "BranchComponent.end";
            IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute);
        }

        public override string EndIcon {
            get {
                return EndIconImage;
            }
        }

        /// <summary>
        /// EndModel is assigned in the object initializer, after the constructor has run, so
        /// SetupEndModel sees the script and ID. The end is set to accept multiple inputs, unlike
        /// the BracketEndModel default.
        /// </summary>
        public override ComponentModel CreateComponentModel(ScriptContent script, string id) {
            var component = new BranchComponentModel(DesignerContext, script, id) {
                IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute),
                EndModel = new BracketEndModel(DesignerContext, script) {
                    IconUri = new Uri(EndIconImage, UriKind.RelativeOrAbsolute),
                    SupportsMultipleInput = true
                }
            };
            return component;
        }

        public override void InitComponentModel(ScriptContent script, ComponentModel model, string id) {
            base.InitComponentModel(script, model, id);

            // A null id marks a newly created component rather than one built with an existing id.
            // A new branch must have no BranchFlow relations yet, otherwise this throws before the
            // default condition is created.
            var isNew = id == null;
            if (isNew) {
                var branchModel = (BranchComponentModel)model;
                if (branchModel.BranchFlows.Length > 0) {
                    throw new InvalidOperationException("BranchComponent is already initialized.");
                }
                branchModel.CreateDefaultCondition(script);
            }
        }

        public override void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel) {
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);

            var branchModel = (BranchComponentModel)originalModel;
            var clonedComponent = (BranchComponentModel)clonedModel;
            // Each original condition is copied into the target script, attached to the cloned
            // branch and registered both in the branch's list and in the script's components. Its
            // BranchFlow relation is then copied and rewired from the cloned branch to the cloned
            // condition.
            foreach (var branchFlow in branchModel.BranchFlows) {
                var condition = (ConditionModel)branchFlow.ToModel;
                var clonedCondition = (ConditionModel)condition.Copy(targetScript);
                clonedCondition.Script = targetScript;
                clonedCondition.BracketComponent = clonedComponent;
                clonedComponent.AddConditionModel(clonedCondition);
                targetScript.Components.Add(clonedCondition);

                var clonedBranchFlow = (RelationModel)branchFlow.Copy();
                clonedBranchFlow.Script = targetScript;
                clonedBranchFlow.FromID = clonedComponent.ID;
                clonedBranchFlow.ToID = clonedCondition.ID;
                targetScript.Relations.Add(clonedBranchFlow);

                // The condition's outgoing process flow is re-created only when its destination
                // was copied into the target script as well, as found by
                // LookupComponentByCopySourceId.
                if (condition.OutputProcessFlow != null && condition.OutputProcessFlow.ToID != null && targetScript.LookupComponentByCopySourceId(condition.OutputProcessFlow.ToID) != null) {
                    targetScript.AddProcessFlow(clonedCondition, targetScript.LookupComponentByCopySourceId(condition.OutputProcessFlow.ToID));
                }
            }
            var elseFlow = branchModel.ElseFlow;
            if (elseFlow != null) {
                var clonedElseFlow = (RelationModel)elseFlow.Copy();
                clonedElseFlow.Script = targetScript;
                clonedElseFlow.FromID = clonedComponent.ID;
                // The copied else flow points at the copy of its original destination when one
                // exists; otherwise its ToID is set to an empty string.
                if (elseFlow.ToID != null && targetScript.LookupComponentByCopySourceId(elseFlow.ToID) != null) {
                    clonedElseFlow.ToID = targetScript.LookupComponentByCopySourceId(elseFlow.ToID).ID;
                } else {
                    clonedElseFlow.ToID = "";
                }
                targetScript.Relations.Add(clonedElseFlow);
            }
        }

    }
}
