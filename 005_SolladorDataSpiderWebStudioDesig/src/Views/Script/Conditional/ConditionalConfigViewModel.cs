/*
 * Backs the condition editor by converting between the table's sub-condition rows and Condition
 * models, and hands deserializing, compiling and display text to IScriptService through callbacks.
 * On construction it requests the relations supported for loop or non-loop use, stores them on the
 * ConditionViewModel and sets IsReady. UpdateViewModel turns XML into a Condition and rebuilds the
 * rows from it; UpdateProperties builds a Condition from the rows and keeps the compile and
 * serialize results. Display strings for rows arrive by callback and raise SubConditionUpdated.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional
{
	public class ConditionalConfigViewModel : INotifyPropertyChanged
	{
		public ConditionalConfigViewModel(ScriptContent scriptContent, bool loop, Action callback)
		{
			this.viewModel = new ConditionViewModel(scriptContent);
			this.script = scriptContent;
			this.scriptService = script.DesignerContext.GetService<IScriptService>();
			// Relations come back through the callback; until it runs, Relations is unset and
			// IsReady is false, and the optional callback fires only after both are set.
			this.scriptService.GetSupportedRelations(loop,
				delegate(Dictionary<string, List<RelationExpr>> relations)
				{
					viewModel.Relations = relations;
					IsReady = true;

					if (null != callback)
					{
						callback();
					}
				});
		}

		#region Properties
		/// <summary>
		/// Starts with an empty delegate so NotifyPropertyChanged can invoke it without a null
		/// check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate {};

		/// <summary>
		/// Raised each time a row's DisplayString is set from a service reply.
		/// </summary>
		public event EventHandler SubConditionUpdated;

		public ConditionViewModel Condition
		{
			get { return viewModel; }
		}

		public bool IsReady
		{
			get { return isReady; }
			set
			{
				isReady = value;
				NotifyPropertyChanged("IsReady");
			}
		}

		/// <summary>
		/// Set only in the UpdateProperties reply, so null before the first compile result.
		/// </summary>
		public string CompileResult { get; private set; }
		public string SerializeResult { get; private set; }
		#endregion

		#region Methods
		private void NotifyPropertyChanged(String propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public Condition CreateCondition()
		{
			return CreateCondition(script, viewModel.SubConditions.ToArray());
		}

		/// <summary>
		/// Builds one SubCondition per row, in row order; an index of -1 means nothing is chosen in
		/// that list. A row with no relation chosen, such as a freshly added one, becomes a
		/// SubCondition with Method set to Condition.CompareWithConstant and no other fields set.
		/// </summary>
		public static Condition CreateCondition(ScriptContent script, params SubConditionViewModel[] subConditions)
		{
			var condition = new Condition(script);

			foreach (var subCondition in subConditions)
			{
				var condSub = new SubCondition();

				if (subCondition.RelationIndex != -1)
				{
					if (subCondition.MethodIndex != -1)
					{
						condSub.Method = subCondition.Methods[subCondition.MethodIndex].Value;
					}

					if (subCondition.TargetIndex != -1)
					{
						var target = subCondition.Variables[subCondition.TargetIndex];
						condSub.Target = target.Name;
					}

					condSub.RelationExpr = subCondition.RelationExprs[subCondition.RelationIndex].Value;

					// A constant takes precedence over a chosen compare-to variable; with neither,
					// CompareTo stays unset.
					if (subCondition.IsComparingWithConstant)
					{
						condSub.CompareTo = subCondition.Constant;
					}
					else if (subCondition.CompareToIndex != -1)
					{
						var compareTo = subCondition.CompareToVariables[subCondition.CompareToIndex];
						condSub.CompareTo = compareTo.Name;
					}

					condSub.LeftParenthesis = subCondition.LeftParenthesis.Value;
					condSub.RightParenthesis = subCondition.RightParenthesis.Value;
					// Any AndOr value other than And is stored as And = false.
					condSub.And = (subCondition.AndOr == AndOr.And);
				}
				else
				{
					condSub.Method = global::Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional.Condition.CompareWithConstant;
				}

				condition.SubConditions.Add(condSub);
			}

			return condition;
		}

		/// <summary>
		/// Clears all rows and adds one per sub-condition of the given Condition, each initialized
		/// with the loaded relations and the filtered variable lists, so Relations should be loaded
		/// first.
		/// </summary>
		public void ConfigureViewModel(Condition condition)
		{
			// Targets may be string, integer, decimal or boolean; the output value constraints leave out
			// decimal.
			var variables = viewModel.GetVariablesOf(IoType.String, IoType.Integer, IoType.Decimal, IoType.Boolean);
			var outputValueConstaints = viewModel.GetOutputValueConstraintsOf(IoType.String, IoType.Integer, IoType.Boolean);

			viewModel.SubConditions.Clear();
			foreach (var subCondition in condition.SubConditions)
			{
				var subViewModel = new SubConditionViewModel();
				viewModel.SubConditions.Add(subViewModel);
				subViewModel.Init(viewModel.Relations, variables, outputValueConstaints);

				// Rows without a relation expression keep their initialized values and get no
				// display string request.
				if (!String.IsNullOrEmpty(subCondition.RelationExpr))
				{
					subViewModel.MethodExpression = subCondition.Method;
					subViewModel.TargetExpression = subCondition.Target;
					subViewModel.RelationExpression = subCondition.RelationExpr;
					subViewModel.CompareToExpression = subCondition.CompareTo;
					subViewModel.LeftParenthesisExpression = subCondition.LeftParenthesis;
					subViewModel.RightParenthesisExpression = subCondition.RightParenthesis;
					// The boolean is passed on as the text of bool.TrueString or bool.FalseString.
					subViewModel.AndOrExpression = (subCondition.And ? bool.TrueString : bool.FalseString);

					// Each row is sent as a one-row Condition, and the reply sets the text of the
					// row captured in this closure.
					this.scriptService.GetSubConditionDisplayStrings(CreateCondition(script, subViewModel),
						delegate(string[] displayStrings)
						{
							if (displayStrings.Length > 0)
							{
								subViewModel.DisplayString = displayStrings[0];
								if (this.SubConditionUpdated != null)
								{
									this.SubConditionUpdated(this, EventArgs.Empty);
								}
							}
						});
				}
			}
		}

		/// <summary>
		/// Unlike ConfigureViewModel, an empty first display string is ignored here, leaving the
		/// row's previous text.
		/// </summary>
		public void RequestDisplayStringFor(SubConditionViewModel subCondition)
		{
			var condition = CreateCondition(script, subCondition);
			this.scriptService.GetSubConditionDisplayStrings(condition, delegate(string[] displayStrings)
			{
				if (displayStrings.Length > 0 && !string.IsNullOrEmpty(displayStrings[0]))
				{
					subCondition.DisplayString = displayStrings[0];
					if (this.SubConditionUpdated != null)
					{
						this.SubConditionUpdated(this, EventArgs.Empty);
					}
				}
			});
		}

		public void UpdateProperties(Action callback)
		{
			var condition = CreateCondition(script, viewModel.SubConditions.ToArray());
			// Results are stored before the callback runs, so the callback can read CompileResult
			// and SerializeResult.
			scriptService.CompileConditinal(condition, delegate(string compileResult, string serializeResult)
			{
				this.CompileResult = compileResult;
				this.SerializeResult = serializeResult;
				if (callback != null) callback();
			});
		}

		public void UpdateViewModel(String xml, Action callback)
		{
			// The callback runs right after ConfigureViewModel returns, without waiting for the
			// display-string replies it requested.
			scriptService.DeserializeCondition(script, xml, delegate(Condition condition)
			{
				ConfigureViewModel(condition);
				if (callback != null) callback();
			});
		}
		#endregion

		#region Fields
		private readonly ConditionViewModel viewModel;
		private readonly ScriptContent script;
		private readonly IScriptService scriptService;
		private bool isReady;
		#endregion
	}
}
