/*
 * Holds the editable state of one sub-condition row: a target variable, a relation operator, a
 * comparison method, and either a constant or a second variable to compare with, plus an and/or
 * joiner and parentheses. Init must run first, because it builds the variable list and a table
 * that groups variables by type string. Selecting a target then loads the relation operators and
 * same-type variables for that type, and selects the first of each. The write-only "Expression"
 * setters turn stored text back into list indices, so their order matters: method, then target,
 * then relation and compare-to. Method, Variable, AndOr and Parenthesis are small fixed-instance
 * types, each pairing a stored value with a display string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
	/// <summary>
	/// SubCondition のための ViewModel です。
	/// </summary>
	public class SubConditionViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// MethodIndex indexes this shared list; index 0 is CompareWithConstant, so a new instance
		/// starts in constant mode.
		/// </summary>
		private static readonly List<Method> methods =
			new List<Method>() {
				Method.CompareWithConstant,
				Method.CompareWithVariable
			};
		private string displayString;
		private int methodIndex;
		private bool isComparingWithConstant;
		private bool isComparingWithVariable;
		/// <summary>
		/// Keyed by Variable.TypeString and supplied by Init; it must hold an entry for every type
		/// string present in the variables, or NotifyTargetIndexChanged throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string, List<RelationExpr>> relationExprTable;
		/// <summary>
		/// Groups every variable from Init by TypeString, so the compare-to candidates always share
		/// the target's type and include the target itself.
		/// </summary>
		private Dictionary<string, List<Variable>> variableTable;
		private List<RelationExpr> relationExprs;
		private List<Variable> variables;
		private List<Variable> compareToVariables;
		private string constant;
		private AndOr andOr;
		private Parenthesis leftParenthesis;
		private Parenthesis rightParenthesis;

		/// <summary>
		/// 値の変更を通知するイベントを保つ変数
		/// </summary>
		private PropertyChangedEventHandler propertyChanged = delegate { };
		/// <summary>
		/// These accessors forward to the field, which starts as an empty delegate so
		/// NotifyPropertyChanged can invoke it without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add		{ this.propertyChanged += value; }
			remove	{ this.propertyChanged -= value; }
		}


		/// <summary>
		/// -1 means nothing is selected; SetDefaultValues acts only while all three are still -1.
		/// </summary>
		private int targetIndex = -1;
		private int relationIndex = -1;
		private int compareToIndex = -1;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public SubConditionViewModel()
		{
			// These values are assigned through the properties so that notifications fire;
			// MethodIndex = 0 also sets the two comparing flags.
			this.DisplayString = ScriptStrings.SubConditionNotSpecifiedCondition;
			this.MethodIndex = 0;
			this.Constant = string.Empty;
			this.AndOr = AndOr.And;
			this.LeftParenthesis = Parenthesis.LeftNone;
			this.RightParenthesis = Parenthesis.RightNone;
		}

		/// <summary>
		/// DisplayString です。
		/// </summary>
		public string DisplayString
		{
			get
			{
				return this.displayString;
			}

			set
			{
				this.displayString = value;
				this.NotifyPropertyChanged("DisplayString");
			}
		}

		/// <summary>
		/// Method のリスト です。
		/// </summary>
		public List<Method> Methods
		{
			get
			{
				return methods;
			}
		}

		/// <summary>
		/// MethodExpression を string で受け取ります。
		/// </summary>
		public string MethodExpression
		{
			set
			{
				if (this.Methods == null)
				{
					throw new InvalidOperationException("Methods are not set.");
				}
				// Linear search on Method.Value; for example, a value equal to
				// Condition.CompareWithVariable selects index 1, and any unknown text throws.
				for (int i = 0, count = this.Methods.Count; i < count; i++)
				{
					Method method = this.Methods[i];
					if (method.Value == value)
					{
						this.MethodIndex = i;
						return;
					}
				}
				throw new InvalidOperationException("Method not found. method=" + value);
			}
		}

		/// <summary>
		/// Method の選択インデックスです。
		/// </summary>
		public int MethodIndex
		{
			get
			{
				return this.methodIndex;
			}

			set
			{
				this.methodIndex = value;

				// After this setter the two flags are always opposite; a value outside 0–1 throws
				// from the list indexer.
				this.IsComparingWithConstant = methods[this.methodIndex] == Method.CompareWithConstant;
				this.IsComparingWithVariable = ! this.IsComparingWithConstant;

				this.NotifyPropertyChanged("MethodIndex");
			}
		}

		/// <summary>
		/// 定数と比較するかどうか です。
		/// </summary>
		public bool IsComparingWithConstant
		{
			get
			{
				return this.isComparingWithConstant;
			}

			set
			{
				this.isComparingWithConstant = value;
				this.NotifyPropertyChanged("IsComparingWithConstant");
			}
		}

		/// <summary>
		/// 変数と比較するかどうか です。
		/// </summary>
		public bool IsComparingWithVariable
		{
			get
			{
				return this.isComparingWithVariable;
			}

			set
			{
				this.isComparingWithVariable = value;
				this.NotifyPropertyChanged("IsComparingWithVariable");
			}
		}

		/// <summary>
		/// RelationExpr のリスト です。
		/// </summary>
		public List<RelationExpr> RelationExprs
		{
			get
			{
				return this.relationExprs;
			}
			set
			{
				// Reference comparison: the change is raised only when a different list instance
				// is assigned.
				if(this.relationExprs != value)
				{
					this.relationExprs = value;
					this.NotifyPropertyChanged("RelationExprs");
				}
			}
		}

		/// <summary>
		/// 変数のリストです。
		/// </summary>
		public List<Variable> Variables
		{
			get
			{
				return this.variables;
			}
			set
			{
				this.variables = value;
				this.NotifyPropertyChanged("Variables");
			}
		}

		/// <summary>
		/// 変数のリストです。
		/// </summary>
		public List<Variable> CompareToVariables
		{
			get
			{
				return this.compareToVariables;
			}
			set
			{
				if(this.compareToVariables!= value)
				{
					this.compareToVariables= value;
					this.NotifyPropertyChanged("CompareToVariables");
				}
			}
		}

		/// <summary>
		/// TargetExpression を string で受け取ります。
		/// </summary>
		public string TargetExpression
		{
			set
			{
				if (this.Variables == null)
				{
					throw new InvalidOperationException("Variables are not set.");
				}
				// Matches by Name against the list built in Init; no match leaves TargetIndex
				// unchanged without an error, unlike MethodExpression.
				for (int i = 0, count = this.Variables.Count; i < count; ++i)
				{
					Variable variable = this.Variables[i];
					if (variable.Name == value)
					{
						this.TargetIndex = i;
						return;
					}
				}
			}
		}

		/// <summary>
		/// 変数の選択インデックスです。
		/// </summary>
		public int TargetIndex
		{
			get
			{
				return this.targetIndex;
			}
			set
			{
				this.targetIndex = value;
				this.NotifyPropertyChanged("TargetIndex");
				// The target's own notification goes out before the cascade that reloads the
				// relation and compare-to lists.
				this.NotifyTargetIndexChanged();
			}
		}

		/// <summary>
		/// RelationExpression を string で受け取ります。
		/// </summary>
		public string RelationExpression
		{
			set
			{
				// Falling back to an empty list means the search below finds nothing and
				// RelationIndex keeps its value.
				if (this.RelationExprs == null)
				{
					this.RelationExprs = new List<RelationExpr>();
				}
				// This searches the list loaded for the current target, so TargetExpression must
				// be set first or the match runs against the wrong type's operators.
				for (int i = 0, count = relationExprs.Count; i < count; ++i)
				{
					RelationExpr relation = this.relationExprs[i];
					if (relation.Value == value)
					{
						this.RelationIndex = i;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Expression の選択インデックスです。
		/// </summary>
		public int RelationIndex
		{
			get
			{
				return this.relationIndex;
			}
			set
			{
				// Negative values are ignored, so once set, the index cannot return to -1 through
				// this property.
				if (value > -1)
				{
					this.relationIndex = value;
					this.NotifyPropertyChanged("RelationIndex");
				}
			}
		}

		/// <summary>
		/// CompareToExpression を string で受け取ります。
		/// </summary>
		public string CompareToExpression
		{
			set
			{
				// In constant mode the text is stored as-is; otherwise it is matched by name among
				// the same-type variables, so MethodExpression and TargetExpression must already
				// be applied.
				if (this.IsComparingWithConstant)
				{
					this.Constant = value;
				}
				else
				{
					if (this.CompareToVariables == null)
					{
						// Assigned to the field directly, so no CompareToVariables notification is
						// raised.
						this.compareToVariables = new List<Variable>();
					}
					for (int i = 0, count = this.CompareToVariables.Count; i < count; i++)
					{
						Variable variable = this.compareToVariables[i];
						if (variable.Name == value)
						{
							this.CompareToIndex = i;
							return;
						}
					}
					// Writing the field bypasses the setter, which ignores negative values; this
					// clears the selection without raising a notification.
					this.compareToIndex = -1;
				}
			}
		}

		/// <summary>
		/// CompareTo の選択インデックスです。
		/// </summary>
		public int CompareToIndex
		{
			get
			{
				return this.compareToIndex;
			}
			set
			{
				if (value > -1)
				{
					this.compareToIndex = value;
					this.NotifyPropertyChanged("CompareToIndex");
				}
			}
		}

		/// <summary>
		/// Constant です。
		/// </summary>
		public string Constant
		{
			get
			{
				return this.constant;
			}
			set
			{
				this.constant = value;
				this.NotifyPropertyChanged("Constant");
			}
		}

		/// <summary>
		/// Contidion と Condition をつなぐ演算子です。
		/// </summary>
		public string AndOrExpression
		{
			set
			{
				// Parsing "True" in any letter case gives And and "False" gives Or; other text
				// makes bool.Parse throw.
				this.AndOr = bool.Parse(value) ? AndOr.And : AndOr.Or;
			}
		}

		/// <summary>
		/// Contidion と Condition をつなぐ演算子です。
		/// </summary>
		public AndOr AndOr
		{
			get
			{
				return this.andOr;
			}
			set
			{
				this.andOr = value;
				this.NotifyPropertyChanged("AndOr");
			}
		}

		/// <summary>
		/// 左の括弧です。
		/// 値は、() の数と同じ個数です。()は一般的な括弧。
		/// </summary>
		public string LeftParenthesisExpression
		{
			set
			{
				// Only the count of '(' characters matters; see Parenthesis.Create.
				this.LeftParenthesis = Parenthesis.Create(ParenthesisPlacement.Left, value);
			}
		}

		/// <summary>
		/// 左の括弧です。
		/// 値は、() の数と同じ個数です。()は一般的な括弧。
		/// </summary>
		public Parenthesis LeftParenthesis
		{
			get
			{
				return this.leftParenthesis;
			}
			set
			{
				this.leftParenthesis = value;
				this.NotifyPropertyChanged("LeftParenthesis");
			}
		}

		/// <summary>
		/// 右の括弧です。
		/// </summary>
		public string RightParenthesisExpression
		{
			set
			{
				this.RightParenthesis = Parenthesis.Create(ParenthesisPlacement.Right, value);
			}
		}

		/// <summary>
		/// 右の括弧です。
		/// </summary>
		public Parenthesis RightParenthesis
		{
			get
			{
				return this.rightParenthesis;
			}
			set
			{
				this.rightParenthesis = value;
				this.NotifyPropertyChanged("RightParenthesis");
			}
		}

		/// <summary>
		/// Script variables come first, then each component's variables named "component:key". The
		/// selection indices are not reset here, and Variables is assigned last so its notification
		/// arrives with variableTable already built.
		/// </summary>
		public void Init(
			Dictionary<string, List<RelationExpr>> relationExprTable,
			VariableModel[] scriptVariables,
			Dictionary<ComponentModel, IOValueConstraint[]> componentVariables)
		{
			this.relationExprTable = relationExprTable;

			var variables = new List<Variable>();
			foreach (var scriptVariable in scriptVariables)
			{
				variables.Add(Variable.GetInstance(scriptVariable));
			}
			foreach (var componentModel in componentVariables.Keys)
			{
				foreach (var componentVariable in componentVariables[componentModel])
				{
					variables.Add(Variable.GetInstance(componentModel, componentVariable));
				}
			}

			// 比較対象リストを作る
			this.variableTable = new Dictionary<string, List<Variable>>();
			// Example: variables a and b of type int and c of type string give {"int": [a, b],
			// "string": [c]}.
			foreach (var v in variables)
			{
				string typeString = v.TypeString;
				if (!variableTable.ContainsKey(typeString))
				{
					this.variableTable[typeString] = new List<Variable>();
				}
				variableTable[typeString].Add(v);
			}
			this.Variables = variables;
		}

		public void SetDefaultValues()
		{
			// Picks defaults only for an untouched row; selecting variable 0 cascades into the
			// first relation and first compare-to variable, while an empty list leaves all indices
			// at -1.
			if (this.TargetIndex == -1 &&
				this.RelationIndex == -1 &&
				this.CompareToIndex == -1)
			{
				this.TargetIndex = this.Variables.Count > 0 ? 0 : -1;
			}
		}

		private void NotifyTargetIndexChanged()
		{
			// With no variables there is nothing to index; this also covers the -1 that
			// SetDefaultValues sets in that case.
			if (this.Variables.Count == 0)
			{
				return;
			}

			var variable = this.Variables[this.TargetIndex];
			// Each target change replaces the operator list with the one for the target's type and
			// resets the relation to the first entry, discarding an earlier selection.
			this.RelationExprs = this.relationExprTable[variable.TypeString];
			if (this.RelationExprs.Count > 0)
			{
				this.RelationIndex = 0;
			}
			this.CompareToVariables = this.variableTable[variable.TypeString];
			if (this.CompareToVariables.Count > 0)
			{
				this.CompareToIndex = 0;
			}
		}

		#region Notification Methods
		/// <summary>
		/// 指定された プロパティ名の 値変更を通知します。
		/// </summary>
		/// <param name="propertyName"> プロパティ名 </param>
		private void NotifyPropertyChanged(string propertyName)
		{
			this.propertyChanged(
				this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}

	// Conditionalの条件式の定義

	public class Method
	{
		/// <summary>
		/// The private constructor limits Method to these two instances; Value is the text matched
		/// by MethodExpression, and DisplayString is the localized label.
		/// </summary>
		public static readonly Method CompareWithConstant =
			new Method(
				Condition.CompareWithConstant,
				ScriptStrings.SubConditionCompareWithConstant);
		public static readonly Method CompareWithVariable =
			new Method(
				Condition.CompareWithVariable,
				ScriptStrings.SubConditionCompareWithVariable);

		private readonly string value;
		private readonly string displayString;

		private Method(string value, string displayString)
		{
			this.value = value;
			this.displayString = displayString;
		}

		public string Value
		{
			get
			{
				return this.value;
			}
		}

		public string DisplayString
		{
			get
			{
				return this.displayString;
			}
		}
	}

	/// <summary>
	/// TypeString is the key into both lookup tables of SubConditionViewModel, so subclasses that
	/// share a TypeString are treated as comparable.
	/// </summary>
	public abstract class Variable
	{
		private readonly string name;

		protected Variable(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Maps the script variable's value type to a subclass; any other IoType throws
		/// ArgumentException.
		/// </summary>
		public static Variable GetInstance(VariableModel scriptVariable)
		{
			switch (scriptVariable.ValueType)
			{
				case IoType.String:
					return new StringVariable(scriptVariable.Name);
				case IoType.Integer:
					return new IntegerVariable(scriptVariable.Name);
				case IoType.Boolean:
					return new BooleanVariable(scriptVariable.Name);
				case IoType.Decimal:
					return new DecimalVariable(scriptVariable.Name);
				default:
					throw new System.ArgumentException(
						string.Format(
							"VariableType {0} is not supported.",
							scriptVariable.ValueType));
			}
		}

		public static Variable GetInstance(ComponentModel componentModel, IOValueConstraint componentVariable)
		{
			// For example, a component named "Reader" with key "count" yields "Reader:count".
			// Decimal is not accepted here, unlike the script-variable overload.
			var name = string.Format("{0}:{1}", componentModel.Name, componentVariable.Key);
			switch (componentVariable.IOType)
			{
				case IoType.String:
					return new StringVariable(name);
				case IoType.Integer:
					return new IntegerVariable(name);
				case IoType.Boolean:
					return new BooleanVariable(name);
				default:
					throw new System.ArgumentException(
						string.Format(
							"IoType {0} is not supported.",
							componentVariable.IOType));
			}
		}

		public abstract string TypeString { get; }

		public string Name
		{
			get
			{
				return this.name;
			}
		}
	}

	public class StringVariable : Variable
	{
		public StringVariable(string name) : base(name) { }

		public override string TypeString
		{
			get
			{
				return "string";
			}
		}
	}

	public class IntegerVariable : Variable
	{
		public IntegerVariable(string name) : base(name) { }

		public override string TypeString
		{
			get
			{
				return "int";
			}
		}
	}

	public class DecimalVariable : Variable
	{
		public DecimalVariable(string name) : base(name) { }

		public override string TypeString
		{
			get
			{
				
				return "decimal";
			}
		}
	}

	public class BooleanVariable : Variable
	{
		public BooleanVariable(string name) : base(name) { }

		public override string TypeString
		{
			get
			{
				return "boolean";
			}
		}
	}

	public class AndOr
	{
		/// <summary>
		/// The private constructor limits AndOr to these two instances; Value holds "and" or "or".
		/// </summary>
		public static readonly AndOr And =
			new AndOr("and", ScriptStrings.SubConditionAnd);
		public static readonly AndOr Or =
			new AndOr("or", ScriptStrings.SubConditionOr);

		private readonly string value;
		private readonly string displayString;

		private AndOr(string value, string displayString)
		{
			this.value = value;
			this.displayString = displayString;
		}

		public string Value
		{
			get
			{
				return this.value;
			}
		}

		public string DisplayString
		{
			get
			{
				return this.displayString;
			}
		}
	}

	/// <summary>
	/// A parenthesis run is a placement plus a repeat count; counts 0–3 use these shared instances,
	/// and larger counts get a new instance.
	/// </summary>
	public class Parenthesis
	{
		public static readonly Parenthesis LeftNone =
			new Parenthesis(ParenthesisPlacement.Left, Multiple.None);

		public static readonly Parenthesis LeftSingle =
			new Parenthesis(ParenthesisPlacement.Left, Multiple.Single);

		public static readonly Parenthesis LeftDouble =
			new Parenthesis(ParenthesisPlacement.Left, Multiple.Double);

		public static readonly Parenthesis LeftTriple =
			new Parenthesis(ParenthesisPlacement.Left, Multiple.Triple);

		public static readonly Parenthesis RightNone =
			new Parenthesis(ParenthesisPlacement.Right, Multiple.None);

		public static readonly Parenthesis RightSingle =
			new Parenthesis(ParenthesisPlacement.Right, Multiple.Single);

		public static readonly Parenthesis RightDouble =
			new Parenthesis(ParenthesisPlacement.Right, Multiple.Double);

		public static readonly Parenthesis RightTriple =
			new Parenthesis(ParenthesisPlacement.Right, Multiple.Triple);

		/// <summary>
		/// Yields the four left instances in count order, from none to triple.
		/// </summary>
		public static IEnumerable<Parenthesis> Left
		{
			get
			{
				yield return LeftNone;
				yield return LeftSingle;
				yield return LeftDouble;
				yield return LeftTriple;
			}
		}

		public static IEnumerable<Parenthesis> Right
		{
			get
			{
				yield return RightNone;
				yield return RightSingle;
				yield return RightDouble;
				yield return RightTriple;
			}
		}

		private enum Multiple
		{
			None = 0,
			Single = 1,
			Double = 2,
			Triple = 3,
		}

		private readonly ParenthesisPlacement placement;
		private readonly string value;
		private readonly string displayString;

		private Parenthesis(ParenthesisPlacement placement, Multiple multiple)
			: this(placement, (int)multiple)
		{}

		private Parenthesis(ParenthesisPlacement placement, int count)
		{
			this.placement = placement;
			this.value = ToValue(placement, count);
			// A count of 0 gives an empty value, so the localized "none" text is shown in its
			// place.
			this.displayString = this.value == string.Empty
				? ScriptStrings.SubConditionNone : this.value;
		}

		public ParenthesisPlacement Placement
		{
			get
			{
				return this.placement;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
		}

		public string DisplayString
		{
			get
			{
				return this.displayString;
			}
		}

		/// <summary>
		/// Counts only the placement's own character and ignores all others; for example, Left with
		/// "((x" gives 2 and returns LeftDouble, and null text fails the assertion.
		/// </summary>
		public static Parenthesis Create(ParenthesisPlacement placement, string text)
		{
			Sollador.DataSpider.Framework.Assertion.Assert.NotNull(text, "text");

			char singleParenthesis = ToStringValue(placement).ToCharArray().First();
			var count = text.ToCharArray().Count((ch) => ch == singleParenthesis);

			return GetParenthesis(placement, count);
		}

		/// <summary>
		/// Returning the shared statics for 0–3 keeps reference equality with LeftNone and the
		/// others; Left with 4 builds a new "((((" instance.
		/// </summary>
		private static Parenthesis GetParenthesis(ParenthesisPlacement placement, int count)
		{
			if (placement == ParenthesisPlacement.Left)
			{
				switch (count)
				{
					case 0:
						return LeftNone;
					case 1:
						return LeftSingle;
					case 2:
						return LeftDouble;
					case 3:
						return LeftTriple;
					default:
						return new Parenthesis(placement, count);
				}
			}
			else if (placement == ParenthesisPlacement.Right)
			{
				switch (count)
				{
					case 0:
						return RightNone;
					case 1:
						return RightSingle;
					case 2:
						return RightDouble;
					case 3:
						return RightTriple;
					default:
						return new Parenthesis(placement, count);
				}

			}
			else
			{
				throw new System.ArgumentException(
					String.Format("Unknown ParenthesisPlacement: {0}",
						placement));
			}
		}

		/// <summary>
		/// Repeats the single character count times; for example, Right with 2 gives "))" and a
		/// count of 0 gives an empty string.
		/// </summary>
		private static string ToValue(ParenthesisPlacement placement, int count)
		{
			string stringValue = ToStringValue(placement);
			var value = new System.Text.StringBuilder();
			for (int i = 0; i < count; i++)
			{
				value.Append(stringValue);
			}
			return value.ToString();
		}

		private static string ToStringValue(ParenthesisPlacement placement)
		{
			switch (placement)
			{
				case ParenthesisPlacement.Left:
					return "(";
				case ParenthesisPlacement.Right:
					return ")";
				default:
					throw new System.ArgumentException(
						String.Format("unknown Placement: [{0}]", placement));
			}
		}
	}
}
