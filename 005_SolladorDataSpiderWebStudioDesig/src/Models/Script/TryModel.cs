/*
 * Models the try node of a try/catch/finally block in the script designer as a control-logic
 * component that cannot be copied, removed, named or commented. Its position is kept in step with
 * the TryFlow relation that points into it. Setup attaches listeners that copy later edits of the
 * model's name and X/Y fields onto that relation: the name goes into the relation's description
 * field and the location into its try-location fields. When a TryFlow relation is attached, the
 * copy runs from relation to model while the script is loading and from model to relation
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
	public class TryModel : ControlLogicModel 
	{
		public TryModel(DesignerContext context, ScriptContent script, BracketComponentModel bracketComp) : this( context, script,null, bracketComp) {
		}

		public TryModel(DesignerContext context, ScriptContent script, string id, BracketComponentModel bracketComp) : base( context, script, id, bracketComp )
		{}

		public override string Tooltip{
	        get { return "Try"; }
			set { base.Tooltip = value; }
		}


		public override bool SupportsName {
			get {
				return false;	
			}
		}

		public override bool SupportsComment {
			get {
				return false;	
			}
		}

		public override bool SupportsBreakpoint {
			get {
				return false;	
			}
		}
	
		
		/// <summary>
		/// Looked up again on every access: the first relation whose target ID is this node and
		/// whose type is TryFlow, or null when there is none. No reference is cached, so the result
		/// follows relations added or removed since the last call.
		/// </summary>
		public RelationModel TryFlow
		{
			get {
				return Script.Relations.Children.FirstOrDefault<RelationModel>(relation => relation.ToID == this.ID && relation.RelationType == RelationType.TryFlow);
			}
		}
		
		/// <summary>
		/// These keys name relation fields, not fields of this model, so the try position can be
		/// saved with the TryFlow relation and restored from it.
		/// </summary>
		public static readonly string KeyTryLocationX = "tryLocationX";
		
		public static readonly string KeyTryLocationY = "tryLocationY";
		
		public override bool SupportsNewDialogConfiguration {
			get {
				return false;
			}
		}
		public override bool SupportsPropertyConfigurator {
			get {
				return false;
			}
		}

		public override Uri IconUri {
			get {
				return new Uri("/images/designer/TryModel.png", UriKind.Relative);
			}
		}
		public override string ComponentName {
			get {
				return "TryCatchFinallyComponent.try" ;
			}
		}

		public override bool CanCatch {
			get {
				return false;
			}
		}

		/// <summary>
		/// Walks the one-way path from this node to the bracket's end model and keeps each name
		/// once, only if it is non-empty and its component reports CanCatch. For catching
		/// components named A, A and "" the result is ["A"]. This node itself reports CanCatch as
		/// false.
		/// </summary>
		public string[] ChildComponentNames {
			get {
				List<string> names = new List<string>();
				foreach (ComponentModel component in ComponentModelUtil.GetAllComponentsBetweenOneWay(this, BracketComponent.EndModel)) {
					if (component.CanCatch) {
						if (!names.Contains(component.Name) && !string.IsNullOrEmpty(component.Name)) {
							names.Add(component.Name);
						}
					}
				}
				return names.ToArray();
			}
		}
		public override bool IsSerializeTarget {
			get {
				return false;
			}
		}
		public override bool IsControlLogic {
			get {
				return true;
			}
		}
		public override bool IsCopyable {
			get {
				return false;
			}
		}
		public override bool IsRemovable {
			get {
				return false;
			}
		}

		public override bool SupportsInputProcessFlow {
			get {
				return false;
			}
		}

		public override string HelpContentId
		{
			get { return "adapter.basic.try_catch"; }
		}		

		protected override void Setup(ScriptContent script)
		{
			base.Setup(script);
			SetupModelFieldListener(KeyName, KeyDescription);
			SetupModelFieldListener(KeyLocationX, KeyTryLocationX);
			SetupModelFieldListener(KeyLocationY, KeyTryLocationY);
		}

		/// <summary>
		/// Relations of any other type get only the base handling.
		/// </summary>
		public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation)
		{
			base.OnInputRelationAdded(parentScript, relation);
			if(relation.RelationType == RelationType.TryFlow) {
				// While loading, the relation carries the saved position, so it overwrites the
				// model. For a relation added during editing, the model's current position is
				// pushed onto the new relation instead.
				if(parentScript.IsLoading) {
					UpdateModelFields(relation);
				} else {
					UpdateRelationFields(relation);
				}
			}
		}

		public void UpdateModelFields(RelationModel relation)
		{
			// The relation must be non-null and must carry both try-location fields.
			Assert.NotNull(relation, "TryFlow" );
			this.Fields[KeyLocationX].Value = relation.Fields[KeyTryLocationX].Value;
			this.Fields[KeyLocationY].Value = relation.Fields[KeyTryLocationY].Value;
		}

		public void UpdateRelationFields(RelationModel relation)
		{
			Assert.NotNull(relation, "TryFlow" );
			relation.Fields[KeyTryLocationX].Value = this.Fields[KeyLocationX].Value;
			relation.Fields[KeyTryLocationY].Value = this.Fields[KeyLocationY].Value;
		}


		private void SetupModelFieldListener(string modelFieldKey, string relationFieldKey)
		{
			// Reads TryFlow each time the field changes, so it writes to whichever relation is
			// connected at that moment and does nothing while none is.
			Fields[modelFieldKey].FieldValueChanged += delegate(IField s , FieldValueChangedEventArgs a) {
				var tryFlow = TryFlow;
				if(tryFlow != null) {
					tryFlow.Fields[relationFieldKey].Value = a.NewValue;
				}
			};
		}
	}
}
