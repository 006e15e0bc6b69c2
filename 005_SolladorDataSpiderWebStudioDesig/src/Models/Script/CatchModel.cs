/*
 * Models the catch branch of a try-catch-finally bracket in the script designer. Its state is not
 * serialized with the model itself: it is mirrored into the CatchFlow relation whose ToID is this
 * model's ID. Setup attaches listeners so each later change to a mapped model field is copied into
 * the relation, and adding a CatchFlow input relation copies the whole set in one direction or the
 * other depending on whether the script is loading. Renames of identifiable names are applied to
 * the list of catch targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class CatchModel : NumberedControlLogicModel
    {
        /// <summary>
        /// Keys for the field collections. The index and targets keys name fields on both this
        /// model and the relation; the comment and location keys are only used on the relation
        /// side, where they hold the model's description and location.
        /// </summary>
        public static readonly string KeyCatchIndex = "catchIndex";
        public static readonly string KeyCatchTargets = "targets";
        public static readonly string KeyCatchLocationX = "catchLocationX";
        public static readonly string KeyCatchLocationY = "catchLocationY";
        public static readonly string KeyComment = "comment";

        public CatchModel(DesignerContext context, ScriptContent script, BracketComponentModel bracketComp)
            : this(context, script, null, bracketComp) { }

        public CatchModel(DesignerContext context, ScriptContent script, string id, BracketComponentModel bracketComp)
            : base(context, script, id, bracketComp) { }
        
        public override string ComponentName
        {
            get
            {
                return "TryCatchFinallyComponent.catch";
            }
        }

        public override Uri IconUri
        {
            get
            {
                return new Uri("/images/designer/CatchModel.png", UriKind.RelativeOrAbsolute);
            }
        }

        public override String Tooltip
        {
            get { return Resources.Designer.Script.ScriptStrings.CatchTooltip; }
            set { base.Tooltip = value; }
        }

        public override bool IsNameRequired
        {
            get { return false; }
        }

        public override bool SupportsPropertyConfigurator
        {
            get { return false; }
        }


        /// <summary>
        /// Setting the same value again does nothing. A changed value marks the model modified and
        /// raises the index notification. The change also triggers the catchIndex listener from
        /// Setup, which copies it to the CatchFlow relation.
        /// </summary>
        public override int ControlLogicIndex
        {
            get
            {
                IntField f = (IntField)this.Fields[KeyCatchIndex];
                return f.TypedValue;
            }
            set
            {
                IntField f = (IntField)this.Fields[KeyCatchIndex];

                if (f.TypedValue != value)
                {
                    f.TypedValue = value;
                    this.IsModified = true;

                    this.NotifyControlLogicIndexChanged();
                }
            }
        }

        //NOTE: try-catch-finallyには入力フローを一つしか設定できないため、この要素には入力フローを付与しない
        public override bool SupportsInputProcessFlow
        {
            get { return false; }
        }

        /// <summary>
        /// DesignerDocumentに格納する対象か否か。
        /// 
        /// CatchModelはDesignerDocumentには格納しません。<br/>
        /// 情報はRelationModelに格納しています。
        /// </summary>
        public override bool IsSerializeTarget
        {
            get { return false; }
        }

        /// <summary>
        /// try-catch-finally制御ロジックの実装か否かを返します。
        /// </summary>
        public override bool IsControlLogic
        {
            get { return true; }
        }

        public override bool IsCopyable
        {
            get { return false; }
        }

        /// <summary>
        /// 例外補足が可能な要素か否かを返します。
        /// 
        /// 常にfalseです。try-catch-finally配下に置くことはできません。
        /// </summary>
        public override bool CanCatch
        {
            get { return false; }
        }

        /// <summary>
        /// ブレークポイント追加操作が可能な要素か否かを返します。
        /// 
        /// 常にfalseです。<br/>
        /// 強制的に停止してしまいます。
        /// </summary>
        public override bool SupportsBreakpoint
        {
            get { return false; }
        }

        /// <summary>
        /// Assumes the bracket is a TryCatchComponentModel whose TryFlow ends at a TryModel; if
        /// either is another type, the cast throws InvalidCastException.
        /// </summary>
        public TryModel Try
        {
            get
            {
                TryCatchComponentModel bracket = (TryCatchComponentModel)this.BracketComponent;
                return (TryModel)bracket.TryFlow.ToModel;
            }
        }

        /// <summary>
        /// Looks up the relation on each call instead of caching it. It is null when the model has
        /// no script or no CatchFlow relation targets this ID yet, and the listeners then skip the
        /// write.
        /// </summary>
        public RelationModel CatchFlow
        {
            get
            {
                if (this.Script == null)
                {
                    return null;
                }
                return this.Script.Relations.Children.FirstOrDefault(relation => relation.ToID == this.ID
                    && relation.RelationType == RelationType.CatchFlow);
            }
        }

        /// <summary>
        /// The getter returns a fresh array, so editing it leaves the field unchanged. Changes must
        /// go through the setter, which replaces the whole list, as ReplaceIdentifiableName does.
        /// </summary>
        public string[] Target
        {
            get
            {
                StringListField f = (StringListField)this.Fields[KeyCatchTargets];
                return f.TypedValue.ToArray();
            }
            set
            {
                StringListField f = (StringListField)this.Fields[KeyCatchTargets];
                f.TypedValue = ArrayUtil.AsList(value);
            }
        }

        public override String HelpContentId
        {
            get { return "adapter.basic.try_catch"; }
        }

        /// <summary>
        /// Adds catchIndex (default 0) and an empty targets list to the base fields. Setup looks
        /// these up by key, so they must exist before it runs.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.AddField(new IntField(KeyCatchIndex, 0));
            this.AddField(new StringListField(KeyCatchTargets));
        }

        /// <summary>
        /// Pairs each model field with a relation field. Note the shift: the model's name goes to
        /// the relation's description and the model's description goes to the relation's comment.
        /// Index and targets keep the same key on both sides.
        /// </summary>
        protected override void Setup(ScriptContent script)
        {
            base.Setup(script);

            this.SetupModelFieldListener(ComponentModel.KeyName, ComponentModel.KeyDescription);
            this.SetupModelFieldListener(ComponentModel.KeyDescription, CatchModel.KeyComment);
            this.SetupModelFieldListener(ComponentModel.KeyLocationX, CatchModel.KeyCatchLocationX);
            this.SetupModelFieldListener(ComponentModel.KeyLocationY, CatchModel.KeyCatchLocationY);
            this.SetupModelFieldListener(CatchModel.KeyCatchIndex, KeyCatchIndex);
            this.SetupModelFieldListener(CatchModel.KeyCatchTargets, KeyCatchTargets);
        }

        /// <summary>
        /// During loading the relation holds the persisted values, because this model is not
        /// serialized, so the model is filled from it. A relation added while editing is instead
        /// filled from the model's current values. Relations of other types get only the base
        /// handling.
        /// </summary>
        public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation)
        {
            base.OnInputRelationAdded(parentScript, relation);

            if (relation.RelationType == RelationType.CatchFlow)
            {
                if (parentScript.IsLoading)
                {
                    UpdateModelFields(relation);
                }
                else
                {
                    UpdateRelationFields(relation);
                }
            }
        }

        /// <summary>
        /// Only identifiable-name change events are handled here; every other event is ignored.
        /// </summary>
        protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e)
        {
            if (e is IdentifiableNameChangeEventArgs)
            {
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
            }
        }

        /// <summary>
        /// Only targets exactly equal to the old name are replaced, unlike
        /// ComponentModelUtil.IsIdentifiableName, which also accepts a "name:" prefix. For example,
        /// targets ["db", "db:t"] with db renamed to y become ["y", "db:t"]. The list is written
        /// back even when nothing matched.
        /// </summary>
        private void ReplaceIdentifiableName(DataModel sender, IdentifiableNameChangeEventArgs e)
        {
            if (!CheckSameScriptNonEmptyIdentifiableNameChange(e))
            {
                return;
            }

            List<string> newTargets = new List<string>();

            // プロバイダー名を置換する
            foreach (string target in this.Target)
            {
                if (target == e.OldName)
                {
                    newTargets.Add(e.NewName);
                }
                else
                {
                    newTargets.Add(target);
                }
            }

            this.Target = newTargets.ToArray();
        }

        /// <summary>
        /// Reverses the key mapping of UpdateRelationFields: the relation's description becomes the
        /// name, its comment becomes the description, and the catch location fields become
        /// LocationX/Y. The assertion rejects a null relation.
        /// </summary>
        public void UpdateModelFields(RelationModel relation)
        {
            Framework.Assertion.Assert.NotNull(relation, "CatchFlow");

            this.Fields[ComponentModel.KeyName].Value = relation.Fields[ComponentModel.KeyDescription].Value;
            this.Fields[ComponentModel.KeyDescription].Value = relation.Fields[CatchModel.KeyComment].Value;
            this.Fields[CatchModel.KeyCatchIndex].Value = relation.Fields[CatchModel.KeyCatchIndex].Value;
            this.Fields[CatchModel.KeyCatchTargets].Value = relation.Fields[CatchModel.KeyCatchTargets].Value;
            this.Fields[ComponentModel.KeyLocationX].Value = relation.Fields[CatchModel.KeyCatchLocationX].Value;
            this.Fields[ComponentModel.KeyLocationY].Value = relation.Fields[CatchModel.KeyCatchLocationY].Value;
        }

        /// <summary>
        /// Copies the model's current values into the relation so that a relation created while
        /// editing starts in step with the model.
        /// </summary>
        public void UpdateRelationFields(RelationModel relation)
        {
            Framework.Assertion.Assert.NotNull(relation, "CatchFlow");

            relation.Fields[ComponentModel.KeyDescription].Value = this.Fields[ComponentModel.KeyName].Value;
            relation.Fields[CatchModel.KeyComment].Value = this.Fields[ComponentModel.KeyDescription].Value;
            relation.Fields[CatchModel.KeyCatchIndex].Value = this.Fields[CatchModel.KeyCatchIndex].Value;
            relation.Fields[CatchModel.KeyCatchTargets].Value = this.Fields[CatchModel.KeyCatchTargets].Value;
            relation.Fields[CatchModel.KeyCatchLocationX].Value = this.Fields[ComponentModel.KeyLocationX].Value;
            relation.Fields[CatchModel.KeyCatchLocationY].Value = this.Fields[ComponentModel.KeyLocationY].Value;
        }

        /// <summary>
        /// Registered once per key pair. Changes made while no CatchFlow exists are not stored on
        /// any relation; they reach it only through UpdateRelationFields when the relation is later
        /// added outside loading.
        /// </summary>
        private void SetupModelFieldListener(string modelFieldKey, string relationFieldKey)
        {
            this.Fields[modelFieldKey].FieldValueChanged += (sender, e) =>
            {
                RelationModel relation = this.CatchFlow;
                if (relation != null)
                {
                    relation.Fields[relationFieldKey].Value = e.NewValue;
                }
            };
        }
    }
}
