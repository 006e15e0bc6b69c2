/*
 * Defines loop components that keep their loop condition on a dedicated outgoing relation.
 * LoopComponentConfigurator copies that relation when a loop is copied, and the conditional
 * configurator creates start and end models with their icons. LoopComponentModel finds the
 * relation, creates one before saving if none exists, and chooses the copy direction when the
 * relation is attached. ConditionalLoopComponentModel adds the condition fields, mirrors their
 * edits onto the relation, and recompiles the condition when a variable is renamed.
 */
using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public abstract class LoopComponentConfigurator : BracketComponentConfigurator {

        public LoopComponentConfigurator(DesignerContext context):base(context) {
        }

        /// <summary>
        /// After the base copy, clones the source loop's LoopFlow relation so that it starts at the
        /// cloned loop. Its target is remapped to the copy of the original target if that component
        /// was copied into the target script, and set to an empty string otherwise. For example,
        /// loop A with a flow to B, copied together with B as A' and B', gets a flow from A' to B';
        /// A copied alone gets a flow from A' with an empty target.
        /// </summary>
        public override void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel) {
            base.InitForCopy(sourceScript, targetScript, originalModel, clonedModel);

            var source = (LoopComponentModel)originalModel;
            var target = (LoopComponentModel)clonedModel;

            if (source.LoopFlow != null) {
                var relation = (RelationModel)source.LoopFlow.Copy();
                relation.Script = targetScript;
                relation.FromID = target.ID;
                if (source.LoopFlow.ToID != null && targetScript.LookupComponentByCopySourceId(source.LoopFlow.ToID) != null) {
                    relation.ToID = targetScript.LookupComponentByCopySourceId(source.LoopFlow.ToID).ID;
                } else {
                    relation.ToID = "";
                }
                targetScript.Relations.Add(relation);
            }

        }
    }
    /// <summary>
    /// Configurator of the conditional loop, using separate icons for the start and end markers.
    /// </summary>
    public class ConditionalLoopComponentConfigurator : LoopComponentConfigurator {
        private static readonly String IconImage = "/images/designer/ConditionalLoopStartModel.png";
        private static readonly String EndIconImage = "/images/designer/ConditionalLoopEndModel.png";

        public ConditionalLoopComponentConfigurator(DesignerContext context):base(context) {

            // Declares loopType as an extension attribute with an empty default; the model itself
            // initializes the field to "conditional".
            AddExtensionAttribute(new StringField(LoopComponentModel.KeyLoopType, ""));

            ComponentName = ComponentNames.ConditionalLoop;
            EndComponentName = ComponentNames.ConditionalLoopEnd;
            IconUri = new Uri(IconImage, UriKind.Relative);
        }

        public override String EndIcon {
            get {
                return EndIconImage;
            }
        }

        /// <summary>
        /// Every new start model gets its own BracketEndModel with the end icon, so both halves of
        /// the bracket are created together; no id is passed to the end model here.
        /// </summary>
        public override ComponentModel CreateComponentModel(ScriptContent script, String id) {
            var model = new ConditionalLoopComponentModel(this.DesignerContext, script, id) {
                IconUri = new Uri(IconImage, UriKind.Relative),
                EndModel = new BracketEndModel(this.DesignerContext, script) {
                    IconUri = new Uri(EndIconImage, UriKind.Relative)
                }
            };
            return model;
        }
    }

    /// <summary>
    /// Base of loop models. Subclasses choose the relation type that carries their loop data
    /// through GetLoopRelationType.
    /// </summary>
    public abstract class LoopComponentModel : BracketComponentModel {

        /*
         * These keys must be same with server side model's properties.
         */
        public static readonly String KeyImplementation = "implementation";
        public static readonly String KeyModel = "model";
        public static readonly String KeyArgumentKey = "argKey";
        public static readonly String KeyArgumentValue = "argValue";

        public static readonly String KeyLoopType = "loopType";

        /// <summary>
        /// Keys of the loop's logging properties.
        /// </summary>
        public static readonly String KeyChangeLogConfig = "changeLogConfig";
        public static readonly String KeyOutputLog = "outputLog";
        public static readonly String KeyLogLevel = "logLevel";

        public LoopComponentModel(DesignerContext context, ScriptContent script, String id, String componentName):base(context, script, id, componentName) {
        }

        public override void OnDispose() {
            // NOOP
        }

        public abstract RelationType GetLoopRelationType();

        /// <summary>
        /// Returns the first relation that leaves this loop (FromID equals ID) and has the
        /// subclass's loop relation type, or null when there is no script or no match. Unlike a
        /// branch condition, which looks for an incoming relation, the loop uses an outgoing one.
        /// </summary>
        public RelationModel LoopFlow {
            get {
                if (Script == null) {
                    return null;
                }
                return Script.Relations.Children.FirstOrDefault(relation => relation.FromID == ID && relation.RelationType == GetLoopRelationType());
            }
        }

        /// <summary>
        /// The logging settings are stored as string properties: change-log configuration off,
        /// output on, level INFO.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            AddProperty(new SimpleProperty(KeyChangeLogConfig, "false"));
            AddProperty(new SimpleProperty(KeyOutputLog, "true"));
            AddProperty(new SimpleProperty(KeyLogLevel, "INFO"));
        }


        /// <summary>
        /// Declares a single integer output value named "count".
        /// </summary>
        protected override void Setup(ScriptContent script) {
            base.Setup(script);
            OutputValueConstraints = new IOValueConstraint[] { 
                new IOValueConstraint(
                    "count",
                    Sollador.DataSpider.WebStudio.Models.IO.IoType.Integer
                )
            };
        }

        /// <summary>
        /// Before saving, ensures that a loop relation exists by adding one of the loop relation
        /// type that starts at this loop; its ToID is not assigned here.
        /// </summary>
        public override void PreProcessScriptSaving() {
            base.PreProcessScriptSaving();

            if (LoopFlow == null) {
                var relation = new RelationModel(this.DesignerContext, this.Script, GetLoopRelationType());
                relation.FromID = this.ID;
                this.Script.Relations.Add(relation);
            }
        }

        /// <summary>
        /// Only relations of the loop relation type are handled. During loading the relation's
        /// values are copied into the model, and at any other time the model's values are written
        /// onto the relation.
        /// </summary>
        public override void OnOutputRelationAdded(ScriptContent parentScript, RelationModel relation) {
            base.OnOutputRelationAdded(parentScript, relation);

            if (relation.RelationType == GetLoopRelationType()) {
                if (parentScript.IsLoading) {
                    UpdateModelFields(relation);
                }
                else {
                    UpdateRelationFields(relation);
                }
            }

        }

        /// <summary>
        /// Both hooks do nothing here, so subclasses decide which fields travel between the loop
        /// and its relation.
        /// </summary>
        public virtual void UpdateModelFields(RelationModel relation) {
        }

        public virtual void UpdateRelationFields(RelationModel relation) {
        }
    }

    public class ConditionalLoopComponentModel : LoopComponentModel {

        public static readonly String LoopTypeConditional = "conditional";

        public ConditionalLoopComponentModel(DesignerContext context, ScriptContent script, String id):base(context, script, id, ComponentNames.ConditionalLoop) {
        }

        public override String Tooltip {
            get {
                return ScriptStrings.ConditionalLoopTooltip;
            }
            set {
                base.Tooltip = value;
            }
        }

        public override String HelpContentId {
            get {
                return "adapter.basic.conditional_loop";
            }
        }

        /// <summary>
        /// Conditional loops keep their condition on a ConditionalLoopFlow relation.
        /// </summary>
        public override RelationType GetLoopRelationType() {
            return RelationType.ConditionalLoopFlow;
        }

        /// <summary>
        /// The loop type is fixed to "conditional", and the condition fields start empty, just as
        /// they do for a branch condition.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            AddField(new StringField(KeyLoopType, LoopTypeConditional));
            AddField(new StringField(KeyModel, ""));
            AddField(new StringField(KeyImplementation, ""));
            AddField(new StringListField(KeyArgumentKey));
            AddField(new StringListField(KeyArgumentValue));
        }

        /// <summary>
        /// Mirrors only the four condition fields onto LoopFlow under the same keys; the loop type
        /// and logging settings are not mirrored.
        /// </summary>
        protected override void Setup(ScriptContent script) {
            base.Setup(script);

            SetupModelFieldListener(KeyModel, KeyModel);
            SetupModelFieldListener(KeyImplementation, KeyImplementation);
            SetupModelFieldListener(KeyArgumentKey, KeyArgumentKey);
            SetupModelFieldListener(KeyArgumentValue, KeyArgumentValue);
        }

        /// <summary>
        /// Copies the same four fields from the relation; a null relation fails the assertion.
        /// </summary>
        public override void UpdateModelFields(RelationModel relation) {
            base.UpdateModelFields(relation);

            Assert.NotNull(relation, "LoopFlow");
            this.Fields[KeyModel].Value = relation.Fields[KeyModel].Value;
            this.Fields[KeyImplementation].Value = relation.Fields[KeyImplementation].Value;
            this.Fields[KeyArgumentKey].Value = relation.Fields[KeyArgumentKey].Value;
            this.Fields[KeyArgumentValue].Value = relation.Fields[KeyArgumentValue].Value;
        }

        public override void UpdateRelationFields(RelationModel relation) {
            base.UpdateRelationFields(relation);

            Assert.NotNull(relation, "LoopFlow");
            relation.Fields[KeyModel].Value = this.Fields[KeyModel].Value;
            relation.Fields[KeyImplementation].Value = this.Fields[KeyImplementation].Value;
            relation.Fields[KeyArgumentKey].Value = this.Fields[KeyArgumentKey].Value;
            relation.Fields[KeyArgumentValue].Value = this.Fields[KeyArgumentValue].Value;
        }

        protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e) {
            if (e is IdentifiableNameChangeEventArgs) {
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
            }
        }

        /// <summary>
        /// Follows the same steps as a branch condition: rewrite the argument values, then
        /// deserialize the stored model, rename it and recompile it in the callback.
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
        /// Ignores a null condition without calling the callback; otherwise CompileCondition fills
        /// the model, implementation and argument fields of this loop.
        /// </summary>
        public void ApplyCondition(Condition condition, Action callback = null) {
            if (condition == null) {
                return;
            }

            ComponentModelUtil.CompileCondition(this, condition, KeyModel, KeyImplementation, KeyArgumentKey, KeyArgumentValue, callback);
        }

        /// <summary>
        /// Looks up LoopFlow on each change, so edits made before the relation exists stay only on
        /// the model until UpdateRelationFields copies them.
        /// </summary>
        private void SetupModelFieldListener(String modelFieldKey, String relationFieldKey) {
            this.Fields[modelFieldKey].FieldValueChanged += (s, a) => {
                var relation = LoopFlow;
                if (relation != null) {
                    relation.Fields[relationFieldKey].Value = a.NewValue;
                }
            };
        }
    }
}
