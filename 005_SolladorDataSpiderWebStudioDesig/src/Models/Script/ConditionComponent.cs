/*
 * Models the condition attached to one branch of a branch component, together with a plain
 * configurator for it. The condition model is not serialized itself. Instead, its settings are
 * kept in step with the BranchFlow relation that ends at it. While the script is loading, the
 * relation's fields are copied into the model. When the relation is added at any other time, the
 * model's fields are copied onto the relation. After that, field-change listeners push each edit
 * to the relation. On a variable rename, the argument values are rewritten, and the stored
 * condition is deserialized, renamed and recompiled into the model, implementation and argument
 * fields.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Assertion;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    /// <summary>
    /// Adds nothing to the default configurator except keeping the designer context; the base
    /// receives only the studio context taken from it.
    /// </summary>
    public class ConditionConfigurator : DefaultComponentConfigurator {

        readonly DesignerContext context;

        public ConditionConfigurator(DesignerContext context)
            : base(context.StudioContext) {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;
        }
    }

    /// <summary>
    /// Condition of a single branch. It is a numbered control-logic element owned by the
    /// BranchComponentModel passed to its constructor.
    /// </summary>
    public class ConditionModel : NumberedControlLogicModel {

        /// <summary>
        /// Field key of the branch's position; it is read and written through ControlLogicIndex.
        /// </summary>
        public static readonly String KeyBranchIndex = "branchIndex";

        /*
         * These two variables must be same with server side model's properties.
         */
        public static readonly String KeyImplementation = "implementation";
        public static readonly String KeyModel = "model";

        public static readonly String KeyArgumentKey = "argKey";
        public static readonly String KeyArgumentValue = "argValue";

        /// <summary>
        /// Keys on the relation side that hold this model's locationX and locationY values.
        /// </summary>
        public static readonly String KeyConditionLocationX = "conditionLocationX";
        public static readonly String KeyConditionLocationY = "conditionLocationY";
        /// <summary>
        /// Key on the relation side that receives the model's description, while the model's name
        /// goes to the relation's description key.
        /// </summary>
        public static readonly String KeyComment = "comment";

        /// <summary>
        /// Passes a null id, so the choice of id is left to the base constructor.
        /// </summary>
        public ConditionModel(DesignerContext context, ScriptContent script, BranchComponentModel branchComp)
            : this(context, script, null, branchComp) {
        }

        public ConditionModel(DesignerContext context, ScriptContent script, String id, BranchComponentModel branchComp)
            : base(context, script, id, branchComp) {
        }

        /// <summary>
        /// Adds nothing to the base copy apart from casting the result to ConditionModel.
        /// </summary>
        public override ComponentModel Copy(ScriptContent script) {
            var model = (ConditionModel)base.Copy(script);
            return model;
        }

        public override string ComponentName {
            get {
                return ComponentNames.BranchCondition;
            }
        }

        public override Uri IconUri {
            get {
                return new Uri("/images/designer/ConditionModel.png", UriKind.Relative);
            }
        }

        public override String Tooltip {
            get {
                return ScriptStrings.ConditionTooltip;
            }
            set {
                base.Tooltip = value;
            }
        }

        /// <summary>
        /// A condition needs no name, offers no property configurator, accepts no incoming process
        /// flow, and cannot be copied, caught or given a breakpoint.
        /// </summary>
        public override bool IsNameRequired {
            get { return false; }
        }

        public override bool SupportsPropertyConfigurator {
            get { return false; }
        }

        public override bool SupportsInputProcessFlow {
            get { return false; }
        }

        /// <summary>
        /// Backed by the integer branchIndex field. The setter marks the model modified and raises
        /// the index-change notification only when the value actually differs, so assigning the
        /// current index does nothing.
        /// </summary>
        public override int ControlLogicIndex {
            get {
                return ((IntField)Fields[KeyBranchIndex]).TypedValue;
            }
            set {
                var @field = (IntField)Fields[KeyBranchIndex];
                if (@field.TypedValue != value) {
                    @field.TypedValue = value;
                    IsModified = true;
                    NotifyControlLogicIndexChanged();
                }
            }
        }

        /// <summary>
        /// The model itself is not written out. Its state survives through the BranchFlow relation,
        /// which UpdateRelationFields fills and UpdateModelFields reads back during loading.
        /// </summary>
        public override bool IsSerializeTarget {
            get { return false; }
        }

        public override Boolean IsControlLogic {
            get { return true; }
        }

        public override Boolean IsCopyable {
            get { return false; }
        }

        public override Boolean CanCatch {
            get { return false; }
        }

        public override Boolean SupportsBreakpoint {
            get { return false; }
        }

        /// <summary>
        /// Returns the first relation that ends at this condition (its ToID equals ID) and has type
        /// BranchFlow. It is looked up on every read, and it is null when there is no script or no
        /// such relation.
        /// </summary>
        public RelationModel BranchFlow {
            get {
                if (Script == null) {
                    return null;
                }
                return Script.Relations.Children.FirstOrDefault(relation => relation.ToID == ID && relation.RelationType == RelationType.BranchFlow);
            }
        }

        public override String HelpContentId {
            get {
                return "adapter.basic.condition";
            }
        }

        /// <summary>
        /// The branch index starts at 0, the model and implementation start as empty strings, and
        /// both argument fields start as empty lists.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            AddField(new IntField(KeyBranchIndex, 0));

            AddField(new StringField(KeyModel, ""));
            AddField(new StringField(KeyImplementation, ""));
            AddField(new StringListField(KeyArgumentKey));
            AddField(new StringListField(KeyArgumentValue));
        }

        /// <summary>
        /// Each call links a field of this model to a field of the relation. Most keys are the same
        /// on both sides, but name goes to the relation's description, description goes to comment,
        /// and locationX and locationY go to conditionLocationX and conditionLocationY. For
        /// example, renaming the condition to "ok" sets the relation's description to "ok".
        /// </summary>
        protected override void Setup(ScriptContent script) {
            base.Setup(script);

            SetupModelFieldListener(ComponentModel.KeyName, KeyDescription);
            SetupModelFieldListener(ComponentModel.KeyDescription, ConditionModel.KeyComment);
            SetupModelFieldListener(ComponentModel.KeyLocationX, KeyConditionLocationX);
            SetupModelFieldListener(ComponentModel.KeyLocationY, KeyConditionLocationY);
            SetupModelFieldListener(KeyBranchIndex, KeyBranchIndex);
            SetupModelFieldListener(KeyModel, KeyModel);
            SetupModelFieldListener(KeyImplementation, KeyImplementation);
            SetupModelFieldListener(KeyArgumentKey, KeyArgumentKey);
            SetupModelFieldListener(KeyArgumentValue, KeyArgumentValue);
        }

        /// <summary>
        /// Only BranchFlow relations are handled, and the copy direction depends on loading: a
        /// script being loaded already holds the values on the relation, while a relation drawn in
        /// the editor takes them from the model.
        /// </summary>
        public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            base.OnInputRelationAdded(parentScript, relation);

            if (relation.RelationType == RelationType.BranchFlow) {
                if (parentScript.IsLoading) {
                    UpdateModelFields(relation);
                }
                else {
                    UpdateRelationFields(relation);
                }
            }

        }

        /// <summary>
        /// Only rename events are handled; every other designer event is ignored here.
        /// </summary>
        protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e) {
            if (e is IdentifiableNameChangeEventArgs) {
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
            }
        }

        /// <summary>
        /// Nothing happens unless CheckSameScriptNonEmptyIdentifiableNameChange accepts the event.
        /// The argument values are rewritten immediately. The stored model string is then
        /// deserialized, and the renamed condition is recompiled inside the callback passed to
        /// DeserializeCondition.
        /// </summary>
        private void ReplaceIdentifiableName(DataModel sender, IdentifiableNameChangeEventArgs e) {
            if (!CheckSameScriptNonEmptyIdentifiableNameChange(e)) {
                return;
            }

            var argValueField = (StringListField)Fields[KeyArgumentValue];
            argValueField.TypedValue = argValueField.TypedValue.Select(argValue => ComponentModelUtil.ReplaceIdentifiableName(argValue, e.OldName, e.NewName)).ToList();

            var scriptService = this.DesignerContext.GetService<IScriptService>();
            scriptService.DeserializeCondition(Script, (string)Fields[KeyModel].Value, condition => {
                condition.ReplaceIdentifiableName(e.OldName, e.NewName);
                ApplyCondition(condition);
            });
        }

        /// <summary>
        /// This is the inverse of UpdateRelationFields and uses the same key mapping as Setup. A
        /// null relation fails the assertion before any field is touched.
        /// </summary>
        public void UpdateModelFields(RelationModel relation) {
            Assert.NotNull(relation, "BranchFlow");

            Fields[KeyName].Value = relation.Fields[KeyDescription].Value;
            Fields[KeyDescription].Value = relation.Fields[KeyComment].Value;
            Fields[KeyBranchIndex].Value = relation.Fields[KeyBranchIndex].Value;
            Fields[KeyModel].Value = relation.Fields[KeyModel].Value;
            Fields[KeyImplementation].Value = relation.Fields[KeyImplementation].Value;
            Fields[KeyArgumentKey].Value = relation.Fields[KeyArgumentKey].Value;
            Fields[KeyArgumentValue].Value = relation.Fields[KeyArgumentValue].Value;
            Fields[KeyLocationX].Value = relation.Fields[ConditionModel.KeyConditionLocationX].Value;
            Fields[KeyLocationY].Value = relation.Fields[ConditionModel.KeyConditionLocationY].Value;
        }

        /// <summary>
        /// Writes every mirrored model field onto the relation, using the key mapping listed in
        /// Setup.
        /// </summary>
        public void UpdateRelationFields(RelationModel relation) {
            Assert.NotNull(relation, "BranchFlow");

            relation.Fields[KeyDescription].Value = Fields[KeyName].Value;
            relation.Fields[ConditionModel.KeyComment].Value = Fields[KeyDescription].Value;
            relation.Fields[KeyBranchIndex].Value = Fields[KeyBranchIndex].Value;
            relation.Fields[KeyModel].Value = Fields[KeyModel].Value;
            relation.Fields[KeyImplementation].Value = Fields[KeyImplementation].Value;
            relation.Fields[KeyArgumentKey].Value = Fields[KeyArgumentKey].Value;
            relation.Fields[KeyArgumentValue].Value = Fields[KeyArgumentValue].Value;
            relation.Fields[KeyConditionLocationX].Value = Fields[KeyLocationX].Value;
            relation.Fields[KeyConditionLocationY].Value = Fields[KeyLocationY].Value;
        }

        /// <summary>
        /// A null condition returns at once, and the callback is not invoked in that case.
        /// Otherwise CompileCondition writes the model, implementation and argument fields of this
        /// condition.
        /// </summary>
        public void ApplyCondition(Condition condition, Action callback = null) {
            if (condition == null) {
                return;
            }

            ComponentModelUtil.CompileCondition(this, condition, KeyModel, KeyImplementation, KeyArgumentKey, KeyArgumentValue, callback);
        }

        /// <summary>
        /// The relation is resolved when each change happens rather than being cached, so edits
        /// follow whichever BranchFlow relation currently ends here. If there is none, the new
        /// value stays only on the model.
        /// </summary>
        private void SetupModelFieldListener(String modelFieldKey, String relationFieldKey) {
            this.Fields[modelFieldKey].FieldValueChanged += (s, a) => {
                var relation = BranchFlow;
                if (relation != null) {
                    relation.Fields[relationFieldKey].Value = a.NewValue;
                }
            };
        }
    }
}
