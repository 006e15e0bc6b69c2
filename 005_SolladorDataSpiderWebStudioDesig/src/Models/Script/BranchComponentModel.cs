/*
 * Branch bracket whose control logic models are its conditions. The conditions are kept in a
 * private list in the order they were added. BranchFlows and ElseFlow are not stored; each access
 * queries the script's relations for those leaving this component's ID. CreateCondition adds a
 * condition to the list, the script's components and a BranchFlow relation in one step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class BranchComponentModel : BracketComponentModel {

        public BranchComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id, "BranchComponent") {
        }

        public override bool SupportsNewDialogConfiguration {
            get {
                return true;
            }
        }

        public override bool SupportsEditDialogConfiguration {
            get {
                return false;
            }
        }

        public override ControlLogicModel[] ControlLogicModels {
            get {
                return ConditionModels;
            }
        }

        public override bool SupportsMultipleOutput {
            get {
                return true;
            }
        }

        public override string HelpContentId {
            get {
                return "adapter.basic.condition";
            }
        }

        /// <summary>
        /// The first condition in the list counts as the default; null when there are no
        /// conditions.
        /// </summary>
        public ConditionModel DefaultConditionModel {
            get {
                if (ConditionModels.Length == 0) {
                    return null;
                }

                return ConditionModels[0];
            }
        }

        public ConditionModel[] ConditionModels {
            get {
                return conditionList.ToArray();
            }
        }

        /// <summary>
        /// Recomputed on every access by scanning all relations in the script; an empty array when
        /// the component has no script.
        /// </summary>
        public RelationModel[] BranchFlows {
            get {
                if (Script == null) {
                    return new RelationModel[0];
                }

                return Script.Relations.Children.Where(relation => relation.FromID == ID && relation.RelationType == RelationType.BranchFlow).ToArray();
            }
        }

        public RelationModel ElseFlow {
            get {
                if (Script == null) {
                    return null;
                }

                return Script.Relations.Children.FirstOrDefault(relation => relation.FromID == ID && relation.RelationType == RelationType.ElseFlow);
            }
        }

        public override string Tooltip {
            get {
                return ScriptStrings.BranchTooltip;
            }
            set {
                base.Tooltip = value;
            }
        }

        private List<ConditionModel> conditionList = new List<ConditionModel>();
        public override ComponentModel Copy(ScriptContent script) {
            // The clone gets its own empty condition list instead of the original's;
            // BranchComponentConfigurator.InitForCopy then adds the copied conditions.
            var model = (BranchComponentModel)base.Copy(script);
            model.conditionList = new List<ConditionModel>();
            return model;
        }


        public void AddConditionModel(ConditionModel condition) {
            Assert.NotNull(condition, "Condition");

            // Adding the same condition twice throws, as decided by List.Contains;
            // RemoveConditionModel does nothing when the condition is absent.
            if (conditionList.Contains(condition)) {
                throw new ArgumentException("Condition is already added. condition=" + condition);
            }
            conditionList.Add(condition);
        }

        public void RemoveConditionModel(ConditionModel condition) {
            Assert.NotNull(condition, "Condition");

            conditionList.Remove(condition);
        }

        public ConditionModel CreateDefaultCondition(ScriptContent script) {
            // The branch's current name passes to the first condition, and the branch takes a new
            // name generated from "if". A branch named "X" thus yields a condition "X".
            var conditionName = Name;
            Name = script.NewComponentName("if");
            return CreateCondition(script, conditionName);
        }

        public ConditionModel CreateCondition(ScriptContent script, string conditionName = null) {
            // The icon position starts at (X + 64, Y + 32) relative to the branch and goes through
            // GetIconLocation. The index is the lowest free one that GetNewControlLogicIndex finds
            // for this branch.
            var location = ComponentModelUtil.GetIconLocation(script, X + KeyLogicDefaultPositionX, Y + KeyLogicDefaultPositionY, KeyLogicHorizontalInterval, KeyLogicVerticalInterval);

            // Null or empty names fall back to a new script-unique name generated from
            // "condition".
            if (string.IsNullOrEmpty(conditionName)) {
                conditionName = script.NewComponentName("condition");
            }

            var condition = new ConditionModel(DesignerContext, script, this) {
                Name = conditionName,
                X = location.X,
                Y = location.Y,
                ControlLogicIndex = NumberedControlLogicModel.GetNewControlLogicIndex(this)
            };
            AddConditionModel(condition);
            script.Components.Add(condition);

            var relation = new RelationModel(DesignerContext, script, RelationType.BranchFlow) {
                FromID = ID,
                ToID = condition.ID
            };
            // The BranchFlow relation from this branch to the condition is what BranchFlows later
            // finds by querying the script.
            script.Relations.Add(relation);
            return condition;
        }

    }
}
