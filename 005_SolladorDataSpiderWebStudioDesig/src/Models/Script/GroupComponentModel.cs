using System.Linq;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class GroupComponentModel : BracketComponentModel {
        public const string GroupType = "groupType";

        public GroupComponentModel(DesignerContext context, ScriptContent script, string id, string componentName) : base(context, script, id, componentName) { }

        /// <summary>
        /// First sub-procedure flow starting at this component. Null when the model has no script
        /// or no such flow exists; if several exist, only the first is seen.
        /// </summary>
        public RelationModel GroupFlow {
            get {
                if(Script == null) {
                    return null;
                }

                return Script.Relations.Children.FirstOrDefault(relation => relation.FromID == ID && relation.RelationType == RelationType.SubprocedureFlow);
            }
        }

        public override void PreProcessScriptSaving() {
            base.PreProcessScriptSaving();

            // When a script is saved, we check if this component has its sub-procedure flow
            // We should add this because a user can delete a sub-procedure flow
            if(GroupFlow == null) {
                // After this step the saved script always holds a sub-procedure flow from this
                // group. The new flow has no target yet.
                RelationModel subprocedureFlow = new RelationModel(DesignerContext, Script, RelationType.SubprocedureFlow) { FromID = ID, };

                Script.Relations.Add(subprocedureFlow);
            }
        }
    }
}
