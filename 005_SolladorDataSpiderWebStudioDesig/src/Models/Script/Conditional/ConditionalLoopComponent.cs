/*
 * Holds the in-memory form of a condition used by branch and loop components. A Condition owns an
 * ordered list of SubCondition entries, each comparing a target variable with a constant or with
 * another variable. The condition keeps its script so that variable types can be looked up, lists
 * the variable names its entries use, and rewrites those names when a variable is renamed.
 * RelationExpr pairs a stored operator value with the text shown for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Conditional {
    public class Condition {

        // Be immutable
        readonly ScriptContent script;

        /// <summary>
        /// The list is exposed directly through SubConditions, so callers add and edit entries in
        /// place.
        /// </summary>
        readonly List<SubCondition> subConditions = new List<SubCondition>();

        public Condition(ScriptContent script) {
            this.script = script;
        }

        public ScriptContent Script {
            get { return script; }
        }

        public List<SubCondition> SubConditions {
            get { return subConditions; }
        }

        /// <summary>
        /// Recomputed on every read and may contain duplicates. For example, entries (Target "a",
        /// constant) and (Target "b", variable, CompareTo "c") give ["a", "b", "c"].
        /// </summary>
        public String[] UsedVariableNames {
            get {
                List<String> list = new List<string>();
                foreach (var condition in SubConditions) {
                    list.Add(condition.Target);
                    if (condition.Method == CompareWithVariable) {
                        list.Add(condition.CompareTo);
                    }
                }
                return list.ToArray();
            }
        }

        public IoType GetVariableType(String name) {
            return script.GetVariableType(name);
        }

        /// <summary>
        /// Uses exact string comparison against a freshly built UsedVariableNames array.
        /// </summary>
        public bool ContainsVariable(String name) {
            foreach (var varName in UsedVariableNames) {
                if (varName == name) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Targets are always checked, but CompareTo is checked only for entries that compare with
        /// a variable, so a constant that matches the old name is left unchanged.
        /// </summary>
        public void ReplaceIdentifiableName(String oldName, String newName) {
            foreach (var condition in SubConditions) {
                if (ComponentModelUtil.IsIdentifiableName(condition.Target, oldName)) {
                    condition.Target = ComponentModelUtil.ReplaceIdentifiableName(condition.Target, oldName, newName);
                }
                if (condition.Method == CompareWithVariable && ComponentModelUtil.IsIdentifiableName(condition.CompareTo, oldName)) {
                    condition.CompareTo = ComponentModelUtil.ReplaceIdentifiableName(condition.CompareTo, oldName, newName);
                }
            }
        }

        /// <summary>
        /// Values of SubCondition.Method. Only CompareWithVariable makes CompareTo count as a
        /// variable name.
        /// </summary>
        public static readonly String CompareWithConstant = "compareWithConstant";
        public static readonly String CompareWithVariable = "compareWithVariable";

    }

    /// <summary>
    /// One comparison in a condition. The parentheses are kept as strings, and And is a flag on
    /// each entry.
    /// </summary>
    public class SubCondition {
        public String Method { get; set; }
        public String Target { get; set; }
        public String RelationExpr { get; set; }
        public String CompareTo { get; set; }
        public String LeftParenthesis { get; set; }
        public String RightParenthesis { get; set; }
        public Boolean And { get; set; }
    }

    /// <summary>
    /// Immutable pair of an operator's stored value and its display text.
    /// </summary>
    public class RelationExpr {

        readonly String value;
        readonly String displayString;

        public RelationExpr(String value, String displayString) {
            this.value = value;
            this.displayString = displayString;
        }

        public String Value { get { return value; } }
        public String DisplayString { get { return displayString; } }
    }

}
