/*
 * Holds one WHERE condition on a ColumnInfo: an operator, a value and the rendered clause text.
 * The text constructor splits input such as ">=10" into operator and value with regular
 * expressions and strips quotes for text columns. Whenever ConditionValue or ConditionType is set,
 * whereClause is rebuilt from the column's qualified name, the operator phrase and the value,
 * quoted when the column is text-typed and the value is neither quoted nor a parameter.
 */
namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    public class ConditionInfo
    {
        private ColumnInfo targetColumn;
        // condition type
        private ConditionMode conditionType;
        private string conditionValue;
        // whole condition clause (or phrase), starting with COLUMN condition_type condition_value
        private string whereClause;

        /// <summary>
        /// Whether the condition is combined with AND; it is kept apart and never written into
        /// whereClause.
        /// </summary>
        private bool and;

        /// <summary>
        /// Looked up by the numeric ConditionMode value, so each phrase's position must match its
        /// enum member.
        /// </summary>
        private readonly string[] conditionTypePhraseList = new string[] { "", "=", "!=", ">", "<", ">=", "<=" };

        public ConditionInfo(ColumnInfo selectedColumn, string condition, bool and)
        {
            this.targetColumn = selectedColumn;
            this.conditionType = ConditionMode.None;
            this.conditionValue = condition;
            this.and = and;
            // SetConditionType must run before ParseCondition, which cuts the operator off only
            // when a type was recognised, and both must run before the clause is generated.
            SetConditionType(condition);
            ParseCondition(condition);
            whereClause = GenerateWhereClause();
        }

        public ConditionInfo(ColumnInfo selectedColumn)
        {
            this.targetColumn = selectedColumn;
            // A new condition starts as an equality with an empty value, so its clause is "tab.col
            // =" followed by the possibly quoted empty value.
            this.conditionType = ConditionMode.EqualTo;
            this.conditionValue = "";
            this.and = true;
            whereClause = GenerateWhereClause();
        }

        /// <summary>
        /// Setting the column doesn't regenerate whereClause; it keeps naming the old column until
        /// ConditionValue or ConditionType is set.
        /// </summary>
        public ColumnInfo TargetColumn
        {
            get
            {
                return targetColumn;
            }
            set
            {
                targetColumn = value;
            }
        }

        public string ConditionValue
        {
            get
            {
                return conditionValue;
            }
            set
            {
                conditionValue = value;
                whereClause = GenerateWhereClause();
            }
        }

        public string ConditionTypeAndValue
        {
            get
            {
                // With no recognised operator the raw text is used as is, e.g. "IS NULL" renders
                // as "tab.col IS NULL".
                if (ConditionType == ConditionMode.None)
                {
                    return conditionValue;
                }
                return GenerateConditionTypeAndValue();
            }
        }

        public bool And
        {
            get
            {
                return and;
            }
            set
            {
                and = value;
            }
        }

        public ConditionMode ConditionType
        {
            get
            {
                return conditionType;
            }
            set
            {
                // Values below None are ignored, leaving both the type and the clause unchanged.
                if (value < ConditionMode.None)
                {
                    return;
                }
                conditionType = value;
                whereClause = GenerateWhereClause();
            }
        }

        public string WhereClause
        {
            get
            {
                return whereClause;
            }
            set
            {
                // A direct assignment replaces the clause text, which is overwritten again the
                // next time ConditionValue or ConditionType is set.
                whereClause = value;
            }
        }

        public bool IsQuoteRequired()
        {
            if (targetColumn.IsDataTypeString() == false)
            {
                return false;
            }

            if (SQLWizardUtil.IsQuoted(conditionValue) || SQLWizardUtil.IsSQLParameter(conditionValue))
            {
                return false;
            }

            return true;
        }

        public string GenerateWhereClause()
        {
            return targetColumn.ColumnNameWithTableName + " " + ConditionTypeAndValue;
        }

        public override string ToString()
        {
            return GenerateWhereClause();
        }

        private void SetConditionType(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return;
            }

            // Text columns need the whole value in single quotes right after the operator, e.g.
            // "='abc'"; other columns need non-space characters, e.g. ">5". Input such as "= 5"
            // matches nothing and leaves the type None.
            string leadingPatternFormat = targetColumn.IsDataTypeString() ? "^{0}'.*?'$" : @"^{0}\S+?$";

            string patternEq = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.EqualTo]);
            string patternNotEq = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.NotEqualTo]);
            string patternGt = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.GreaterThan]);
            string patternLt = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.LessThan]);
            string patternGtEq = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.GreaterThanOrEqualTo]);
            string patternLtEq = string.Format(leadingPatternFormat, conditionTypePhraseList[(int)ConditionMode.LessThanOrEqualTo]);

            // ">=" and "<=" are tried before ">" and "<" because the one-character patterns also
            // match the two-character operators: ">=10" fits the ">" pattern with "=10" as its
            // value.
            if (SQLWizardUtil.MatchRegex(patternEq, condition).Success)
            {
                conditionType = ConditionMode.EqualTo;
            }
            else if (SQLWizardUtil.MatchRegex(patternNotEq, condition).Success)
            {
                conditionType = ConditionMode.NotEqualTo;
            }
            else if (SQLWizardUtil.MatchRegex(patternGtEq, condition).Success)
            {
                conditionType = ConditionMode.GreaterThanOrEqualTo;
            }
            else if (SQLWizardUtil.MatchRegex(patternLtEq, condition).Success)
            {
                conditionType = ConditionMode.LessThanOrEqualTo;
            }
            else if (SQLWizardUtil.MatchRegex(patternGt, condition).Success)
            {
                conditionType = ConditionMode.GreaterThan;
            }
            else if (SQLWizardUtil.MatchRegex(patternLt, condition).Success)
            {
                conditionType = ConditionMode.LessThan;
            }
        }

        private void ParseCondition(string condition)
        {
            if (this.conditionType == ConditionMode.None)
            {
                return;
            }

            if (string.IsNullOrEmpty(condition))
            {
                return;
            }

            // length of each phrase is different based on the ConditionType.
            // EQ, LT, GT has 1 character, NEQ, LTE, GTE has 2 characters.
            // So strings after this substring is conditionValue.
            conditionValue = condition.Substring(conditionTypePhraseList[(int)ConditionType].Length);
            if (targetColumn.IsDataTypeString() == true)
            {
                // For text columns the remainder after the operator, e.g. "'abc'", is passed to
                // SQLWizardUtil.RemoveQuotes.
                conditionValue = SQLWizardUtil.RemoveQuotes(conditionValue);
            }
        }

        private string GenerateConditionTypeAndValue()
        {
            // Example: a numeric column with value 10 and GreaterThan gives ">10"; a text column
            // with value abc and EqualTo gives "=" followed by QuoteString's result.
            string value = IsQuoteRequired() ? SQLWizardUtil.QuoteString(conditionValue) : conditionValue;
            return conditionTypePhraseList[(int)ConditionType] + value;
        }
    }
}
