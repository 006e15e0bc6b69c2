using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional;
using Xunit;
using AndOr = Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional.AndOr;
using Condition = Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional.Condition;

namespace WebStudio.Tests.DesignerScript
{
    /// <summary>
    /// The condition dialogs (condition, branch, conditional loop) list sub-conditions and turn them
    /// into the step's condition. The list's view model needs a script, and so a designer (not on
    /// Linux); its rows and the way they become a condition are driven here. Targets come from the
    /// script's variables, which need a script too, so the rows here compare with constants.
    /// </summary>
    public class ConditionalConfigTests
    {
        private static readonly List<RelationExpr> IntRelations =
            new List<RelationExpr> { new RelationExpr("eq", "="), new RelationExpr("lt", "<") };

        private static SubConditionViewModel Row()
        {
            var row = new SubConditionViewModel();
            row.Init(new Dictionary<string, List<RelationExpr>> { { "int", IntRelations } },
                     new VariableModel[0], new Dictionary<ComponentModel, IOValueConstraint[]>());
            return row;
        }

        [Fact]
        public void RowsRestoredFromASavedConditionBecomeTheSameSubConditionsInOrder()
        {
            var first = Row();
            first.RelationExprs = IntRelations;
            first.MethodExpression = Condition.CompareWithConstant;
            first.RelationExpression = "lt";
            first.CompareToExpression = "10";
            first.LeftParenthesisExpression = "((";
            first.RightParenthesisExpression = ")";
            first.AndOrExpression = bool.FalseString;
            var unset = Row();

            Condition condition = ConditionalConfigViewModel.CreateCondition(null, first, unset);

            Assert.Equal(2, condition.SubConditions.Count);
            SubCondition saved = condition.SubConditions[0];
            Assert.Equal(Condition.CompareWithConstant, saved.Method);
            Assert.Equal("lt", saved.RelationExpr);
            Assert.Equal("10", saved.CompareTo);
            Assert.Equal("((", saved.LeftParenthesis);
            Assert.Equal(")", saved.RightParenthesis);
            Assert.False(saved.And);
            // a row with no relation chosen stays in the list as a constant comparison placeholder
            Assert.Equal(Condition.CompareWithConstant, condition.SubConditions[1].Method);
            Assert.Null(condition.SubConditions[1].RelationExpr);
        }

        [Fact]
        public void ExpressionsThatMatchNoChoiceAreRejectedOrLeaveTheSelectionUnset()
        {
            var row = Row();
            Assert.Throws<InvalidOperationException>(() => row.MethodExpression = "compareWithSomething");
            Assert.Throws<FormatException>(() => row.AndOrExpression = "and");
            Assert.Same(AndOr.And, row.AndOr);

            row.RelationExprs = IntRelations;
            row.RelationExpression = "eq";
            row.RelationExpression = "ne";
            Assert.Equal(0, row.RelationIndex);

            row.MethodExpression = Condition.CompareWithVariable;
            row.CompareToExpression = "nowhere";
            Assert.Equal(-1, row.CompareToIndex);

            Assert.Same(Parenthesis.LeftTriple, Parenthesis.Create(ParenthesisPlacement.Left, "( (x("));
            Assert.Equal("))))", Parenthesis.Create(ParenthesisPlacement.Right, "))))").Value);
        }
    }
}
