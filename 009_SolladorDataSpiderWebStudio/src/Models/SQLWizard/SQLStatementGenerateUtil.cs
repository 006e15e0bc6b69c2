/*
 * Turns the wizard model into SQL text for a SELECT, INSERT, UPDATE or DELETE statement. The
 * static GenerateStatement picks one private generator by the model's statement type. Each
 * generator copies the lists it needs from the model into arrays in its constructor, then joins
 * the clause strings built by its Create...Phrase methods. Each clause puts its keyword first,
 * writes every item on a tab-indented line and ends with a line feed, so clause strings can be
 * appended directly. Connectors between WHERE items come from the shared GetAndOr helper in the
 * abstract base.
 */
using System;
using System.Linq;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// SQLステートメントをSELECT、INSERT、UPDATE、DELETEのそれぞれの文字列に生成します。
    /// </summary>
    public class SQLStatementGenerateUtil
    {
        /// <summary>
        /// SQL keywords written into the output; ORDER_BY and GROUP_BY carry their inner space.
        /// </summary>
        private const string SELECT = "SELECT";
        private const string FROM = "FROM";
        private const string WHERE = "WHERE";
        private const string ORDER_BY = "ORDER BY";
        private const string GROUP_BY = "GROUP BY";
        private const string INSERT_INTO = "INSERT INTO";
        private const string VALUES = "VALUES";
        private const string UPDATE = "UPDATE";
        private const string SET = "SET";
        private const string DELETE = "DELETE";

        /// <summary>
        /// Separators and layout characters; NL is a bare line feed, so the generated text contains
        /// no carriage returns.
        /// </summary>
        private const string COMMA = ",";
        private const string AND = "AND";
        private const string OR = "OR";
        private const string EQUAL = "=";
        private const string BRACKET_OPEN = "(";
        private const string BRACKET_CLOSE = ")";
        private const string SPACE = " ";
        private const string TAB = "\t";
        private const string NL = "\n";

        /// <summary>
        /// The private constructor leaves the static GenerateStatement as the only way in.
        /// </summary>
        private SQLStatementGenerateUtil()
        {
        }

        /// <summary>
        /// SQL文を生成します。
        /// </summary>
        /// <param name="sqlWizardModel">モデル</param>
        /// <returns>SQL文</returns>
        public static string GenerateStatement(SQLWizardModel sqlWizardModel)
        {
            // The generator stays null for any statement type outside the four handled cases,
            // which the check below turns into an exception.
            SQLStatementGenerator generator = null;
            switch (sqlWizardModel.SqlStatementType)
            {
                case StatementType.Select:
                    generator = new SelectStatementGenerator(sqlWizardModel);
                    break;
                case StatementType.Insert:
                    generator = new InsertStatementGenerator(sqlWizardModel);
                    break;
                case StatementType.Update:
                    generator = new UpdateStatementGenerator(sqlWizardModel);
                    break;
                case StatementType.Delete:
                    generator = new DeleteStatementGenerator(sqlWizardModel);
                    break;
            }

            if (generator == null)
            {
                // The message includes the unhandled statement type value.
                throw new InvalidOperationException("sqlStatementType: " + sqlWizardModel.SqlStatementType);
            }

            return generator.GenerateStatement();
        }

        /// <summary>
        /// Common base for the four generators: each subclass builds its whole statement in
        /// GenerateStatement, and GetAndOr supplies the connector written after a WHERE item.
        /// </summary>
        private abstract class SQLStatementGenerator
        {
            private readonly SQLWizardModel sqlWizardModel;

            protected SQLStatementGenerator(SQLWizardModel sqlWizardModel)
            {
                this.sqlWizardModel = sqlWizardModel;
            }
            public abstract string GenerateStatement();

            /// <summary>
            /// Returns the connector placed after a WHERE item, with a leading space so it sits on
            /// the same line as the item. A join is always followed by " AND". A condition gives "
            /// AND" when its And flag is set and " OR" otherwise. Any other object gives a single
            /// space. The connector after item i is decided by item i, not by the item that follows
            /// it.
            /// </summary>
            protected string GetAndOr(object obj)
            {
                if (obj is JoinRelationshipInfo)
                {
                    return SPACE + AND;
                }
                else if (obj is ConditionInfo)
                {
                    ConditionInfo condition = (ConditionInfo)obj;
                    string andor = condition.And ? AND : OR;
                    return SPACE + andor;
                }
                return SPACE;
            }
        }

        /// <summary>
        /// Selectステートメント生成クラス
        /// </summary>
        private class SelectStatementGenerator : SQLStatementGenerator
        {
            /// <summary>
            /// Arrays taken from the model's lists once, in the constructor, so items later added
            /// to or removed from those lists do not change this generator's output.
            /// </summary>
            private readonly ColumnInfo[] columns;
            private readonly TableInfo[] tables;
            private readonly JoinRelationshipInfo[] joins;
            /// <summary>
            /// When true, join relationships are written as WHERE items instead of after FROM.
            /// </summary>
            private readonly bool joinInWherePhrase;
            private readonly ConditionInfo[] conditions;
            private readonly OrderByInfo[] orderBys;
            private readonly ColumnInfo[] groupBys;
            /// <summary>
            /// When true and explicit joins are written, each join is wrapped in its own pair of
            /// parentheses.
            /// </summary>
            private readonly bool needsJoinBracket;

            public SelectStatementGenerator(SQLWizardModel sqlWizardModel)
                : base(sqlWizardModel)
            {
                columns = sqlWizardModel.SelectedColumnList.ToArray();
                tables = sqlWizardModel.SelectedTableList.ToArray();
                joins = sqlWizardModel.JoinRelationshipList.ToArray();
                joinInWherePhrase = sqlWizardModel.JoinInWherePhrase;
                needsJoinBracket = sqlWizardModel.NeedJoinBracket;
                conditions = sqlWizardModel.ConditionList.ToArray();
                orderBys = sqlWizardModel.OrderByList.ToArray();
                groupBys = sqlWizardModel.GroupByList.ToArray();
            }
            
            /// <summary>
            /// Joinが必要かどうか
            /// </summary>
            private bool NeedsJoinPhrase
            {
                get
                {
                    // Explicit joins after FROM are written only when at least one join exists and
                    // joins are not routed to WHERE. With no joins, the tables are simply listed
                    // comma-separated.
                    int joinCount = joins.Length;
                    return joinCount > 0 && !joinInWherePhrase;
                }
            }

            /// <summary>
            /// Joinのカッコが必要かどうか
            /// </summary>
            private bool NeedsJoinBracket
            {
                get
                {
                    return needsJoinBracket;
                }
            }

            /// <summary>
            /// Selectステートメントを生成します。
            /// </summary>
            /// <returns>Selectステートメント</returns>
            public override string GenerateStatement()
            {
                // The clauses are appended in a fixed order, and GROUP BY is emitted before ORDER
                // BY, as SQL requires. Every clause except FROM returns an empty string when it has
                // nothing to add. FROM is always written, even when there are no tables.
                StringBuilder sb = new StringBuilder(512);

                sb.Append(CreateSelectPhrase());
                sb.Append(CreateFromPhrase());
                // CreateJoinPhrase must come right after CreateFromPhrase, because it closes the
                // parentheses that CreateFromPhrase opens.
                sb.Append(CreateJoinPhrase());
                sb.Append(CreateWherePhrase());
                sb.Append(CreateGroupByPhrase());
                sb.Append(CreateOrderByPhrase());

                return sb.ToString();
            }

            /// <summary>
            /// SELECT〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateSelectPhrase()
            {
                StringBuilder sb = new StringBuilder(128);

                // With columns A and B this yields "SELECT\n\tA,\n\tB\n". Every column but the
                // last gets a comma, and with no columns only "SELECT\n" is written.
                sb.Append(SELECT);
                sb.Append(NL);
                for (int index = 0; index < columns.Length; index++)
                {
                    sb.Append(TAB);
                    sb.Append(columns[index].ColumnNameForSelect);
                    if (index != columns.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }
                return sb.ToString();
            }

            /// <summary>
            /// FROM〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateFromPhrase()
            {
                StringBuilder sb = new StringBuilder(64);

                sb.Append(FROM);

                if (NeedsJoinPhrase)
                {
                    sb.Append(SPACE);

                    // Writes one opening parenthesis per join, each followed by a space.
                    // CreateJoinPhrase appends a matching " )" after every join line, so the
                    // counts balance. With two joins the line starts "FROM ( ( ".
                    if (NeedsJoinBracket)
                    {
                        for (int i = 0; i < joins.Length; i++)
                        {
                            sb.Append(BRACKET_OPEN);
                            sb.Append(SPACE);
                        }
                    }

                    sb.Append(NL);
                    sb.Append(TAB);
                    // In join mode only the first table is written here, and the remaining tables
                    // are not listed. At least one table must be selected, because tables[0] is
                    // read.
                    sb.Append(tables[0].TableNameWithAlias);
                    sb.Append(NL);
                }
                else
                {
                    // Without explicit joins, every selected table is listed comma-separated, one
                    // per line. This is also the layout used when joins go into WHERE.
                    sb.Append(NL);
                    for (int index = 0; index < tables.Length; index++)
                    {
                        sb.Append(TAB);
                        sb.Append(tables[index].TableNameWithAlias);
                        if (index != tables.Length - 1)
                        {
                            sb.Append(COMMA);
                        }
                        sb.Append(NL);
                    }
                }

                return sb.ToString();
            }

            /// <summary>
            /// JOIN〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateJoinPhrase()
            {
                if (NeedsJoinPhrase)
                {
                    StringBuilder sb = new StringBuilder(128);

                    for (int index = 0; index < joins.Length; index++)
                    {
                        sb.Append(TAB);
                        // Append(object) writes the join's ToString text, so the whole content of
                        // a join line comes from JoinRelationshipInfo.
                        sb.Append(joins[index]);

                        if (NeedsJoinBracket)
                        {
                            sb.Append(SPACE);
                            // Closes one of the parentheses opened in CreateFromPhrase. With two
                            // joins both lines end in " )", matching "( ( ".
                            sb.Append(BRACKET_CLOSE);
                        }

                        sb.Append(NL);
                    }
                    return sb.ToString();
                }
                return "";
            }

            /// <summary>
            /// WHERE〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateWherePhrase()
            {
                // When joins go into WHERE they count as WHERE items alongside the conditions.
                // Otherwise CreateJoinPhrase has already written them, and only conditions count.
                // Example: 2 joins in WHERE and 1 condition give 3 items.
                int whereCount = joinInWherePhrase
                    ? joins.Length + conditions.Length
                    : conditions.Length;

                if (whereCount == 0)
                {
                    return "";
                }

                // The array holds the joins first, then the conditions, so join predicates come
                // before the conditions.
                object[] objs = GetObjectArrayForWherePhrase(whereCount);

                StringBuilder sb = new StringBuilder(64);

                sb.Append(WHERE);
                sb.Append(NL);
                for (int index = 0; index < objs.Length; index++)
                {
                    sb.Append(TAB);
                    sb.Append(objs[index].ToString());
                    if (index != objs.Length - 1)
                    {
                        // No connector follows the last item. Example: a join J followed by
                        // conditions C1 (And false) and C2 gives the lines "J AND", "C1 OR" and
                        // "C2".
                        sb.Append(GetAndOr(objs[index]));
                    }
                    sb.Append(NL);
                }

                return sb.ToString();
            }

            /// <summary>
            /// ORDERBY〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateOrderByPhrase()
            {
                // With no ORDER BY items the clause is left out entirely.
                if (orderBys.Length == 0)
                {
                    return "";
                }

                StringBuilder sb = new StringBuilder(64);
                sb.Append(ORDER_BY);
                sb.Append(NL);
                for (int index = 0; index < orderBys.Length; index++)
                {
                    sb.Append(TAB);
                    // Each item's text comes from OrderByInfo.ToString.
                    sb.Append(orderBys[index]);
                    if (index != orderBys.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }

                return sb.ToString();
            }

            /// <summary>
            /// GROUPBY〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateGroupByPhrase()
            {
                if (groupBys.Length == 0)
                {
                    return "";
                }

                StringBuilder sb = new StringBuilder(64);
                sb.Append(GROUP_BY);
                sb.Append(NL);
                for (int index = 0; index < groupBys.Length; index++)
                {
                    sb.Append(TAB);
                    // Grouping uses the table-qualified column name, not the select-list form used
                    // in CreateSelectPhrase.
                    sb.Append(groupBys[index].ColumnNameWithTableName);
                    if (index != groupBys.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }

                return sb.ToString();
            }


            /// <summary>
            /// WHERE句に並べる結合条件と条件の配列を取得します。
            /// </summary>
            /// <returns></returns>
            private object[] GetObjectArrayForWherePhrase(int count)
            {
                // count comes from CreateWherePhrase. It must equal joins.Length plus
                // conditions.Length when joins are in WHERE, or conditions.Length otherwise, so
                // that the copies below fill the array exactly.
                object[] objs = new object[count];

                int index = 0;
                if (joinInWherePhrase)
                {
                    // Joins fill the first slots, and index moves past them so the conditions
                    // start right after. When joins are not in WHERE, the conditions start at slot
                    // 0.
                    Array.Copy(joins, 0, objs, index, joins.Length);
                    index += joins.Length;
                }

                Array.Copy(conditions, 0, objs, index, conditions.Length);

                return objs;
            }
        }

        /// <summary>
        /// Insertステートメント生成クラス
        /// </summary>
        private class InsertStatementGenerator : SQLStatementGenerator
        {
            private readonly TableInfo[] tables;
            private readonly ColumnInfo[] columns;

            public InsertStatementGenerator(SQLWizardModel sqlWizardModel)
                : base(sqlWizardModel)
            {
                tables = sqlWizardModel.SelectedTableList.ToArray();
                columns = sqlWizardModel.SelectedColumnList.ToArray();
            }

            public override string GenerateStatement()
            {
                // Produces "INSERT INTO T (", one column name per line, then ") VALUES (" with one
                // value per line and a closing parenthesis. Names and values come from the same
                // columns array, so the nth name pairs with the nth value.
                StringBuilder sb = new StringBuilder(256);

                sb.Append(CreateInsertPhrase());
                sb.Append(CreateColumnPhrase());
                sb.Append(CreateValuePhrase());

                return sb.ToString();
            }

            /// <summary>
            /// INSERT〜の部分を生成します。
            /// </summary>
            private string CreateInsertPhrase()
            {
                StringBuilder sb = new StringBuilder(32);

                sb.Append(INSERT_INTO);
                sb.Append(SPACE);
                // Only the first selected table is used, written through its ToString, so the
                // table list must not be empty.
                sb.Append(tables[0]);
                sb.Append(SPACE);
                sb.Append(BRACKET_OPEN);
                sb.Append(NL);

                return sb.ToString();
            }

            /// <summary>
            /// 列名の部分を生成します。
            /// </summary>
            private string CreateColumnPhrase()
            {
                StringBuilder sb = new StringBuilder(64);

                for (int i = 0; i < columns.Length; i++)
                {
                    sb.Append(TAB);
                    sb.Append(columns[i].ColumnName);
                    if (i != columns.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }

                return sb.ToString();
            }

            /// <summary>
            /// 値の部分を生成します。
            /// </summary>
            private string CreateValuePhrase()
            {
                StringBuilder sb = new StringBuilder(128);

                // Closes the column list opened in CreateInsertPhrase before VALUES begins.
                sb.Append(BRACKET_CLOSE);
                sb.Append(SPACE);
                sb.Append(VALUES);
                sb.Append(SPACE);
                sb.Append(BRACKET_OPEN);
                sb.Append(NL);

                for (int i = 0; i < columns.Length; i++)
                {
                    sb.Append(TAB);
                    sb.Append(columns[i].ColumnValue);
                    if (i != columns.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }

                // The statement ends at this parenthesis with no trailing line feed, unlike the
                // SELECT output.
                sb.Append(BRACKET_CLOSE);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Updateステートメント生成クラス
        /// </summary>
        private class UpdateStatementGenerator : SQLStatementGenerator
        {
            private readonly TableInfo[] tables;
            private readonly ColumnInfo[] columns;
            private readonly ConditionInfo[] conditions;

            public UpdateStatementGenerator(SQLWizardModel sqlWizardModel)
                : base(sqlWizardModel)
            {
                tables = sqlWizardModel.SelectedTableList.ToArray();
                columns = sqlWizardModel.SelectedColumnList.ToArray();
                conditions = sqlWizardModel.ConditionList.ToArray();
            }

            public override string GenerateStatement()
            {
                // Writes only the first table, then SET, then an optional WHERE.
                StringBuilder sb = new StringBuilder(256);
                sb.Append(CreateUpdatePhrase());
                sb.Append(CreateSetPhrase());
                sb.Append(CreateWherePhrase());
                return sb.ToString();
            }

            /// <summary>
            /// UPDATE〜の部分を生成します。
            /// </summary>
            private string CreateUpdatePhrase()
            {
                StringBuilder sb = new StringBuilder(32);

                sb.Append(UPDATE);
                sb.Append(SPACE);
                // tables[0] is written through ToString, so at least one table is required.
                sb.Append(tables[0]);
                sb.Append(NL);

                return sb.ToString();
            }

            /// <summary>
            /// SET〜の部分を生成します。
            /// </summary>
            private string CreateSetPhrase()
            {
                StringBuilder sb = new StringBuilder(64);

                sb.Append(SET);
                sb.Append(NL);

                // Each column becomes "name = value". With columns a=1 and b=2 the lines are "\ta
                // = 1," and "\tb = 2".
                for (int i = 0; i < columns.Length; i++)
                {
                    sb.Append(TAB);
                    sb.Append(columns[i].ColumnName);
                    sb.Append(SPACE);
                    sb.Append(EQUAL);
                    sb.Append(SPACE);
                    sb.Append(columns[i].ColumnValue);
                    if (i != columns.Length - 1)
                    {
                        sb.Append(COMMA);
                    }
                    sb.Append(NL);
                }

                return sb.ToString();
            }

            /// <summary>
            /// WHERE〜の部分を生成します。
            /// </summary>
            /// <returns></returns>
            private string CreateWherePhrase()
            {
                // With no conditions there is no WHERE clause, so the UPDATE text has no row
                // filter.
                if (conditions.Length == 0)
                {
                    return "";
                }

                StringBuilder sb = new StringBuilder(64);

                sb.Append(WHERE);
                sb.Append(NL);
                for (int index = 0; index < conditions.Length; index++)
                {
                    sb.Append(TAB);
                    sb.Append(conditions[index]);

                    if (index != conditions.Length - 1)
                    {
                        // A connector follows each condition but the last, taken from that
                        // condition's And flag.
                        sb.Append(GetAndOr(conditions[index]));
                    }

                    sb.Append(NL);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Deleteステートメント生成クラス
        /// </summary>
        private class DeleteStatementGenerator : SQLStatementGenerator
        {
            private readonly TableInfo[] tables;
            private readonly ConditionInfo[] conditions;

            public DeleteStatementGenerator(SQLWizardModel sqlWizardModel)
                : base(sqlWizardModel)
            {
                tables = sqlWizardModel.SelectedTableList.ToArray();
                conditions = sqlWizardModel.ConditionList.ToArray();
            }

            public override string GenerateStatement()
            {
                // Writes DELETE FROM and the first table on one line, then an optional WHERE built
                // the same way as for UPDATE.
                StringBuilder sb = new StringBuilder(128);
                sb.Append(CreateDeletePhrase());
                sb.Append(CreateWherePhrase());
                return sb.ToString();
            }

            private string CreateDeletePhrase()
            {
                StringBuilder sb = new StringBuilder(32);

                sb.Append(DELETE);
                sb.Append(SPACE);
                sb.Append(FROM);
                sb.Append(SPACE);
                sb.Append(tables[0]);
                sb.Append(NL);

                return sb.ToString();
            }

            /// <summary>
            /// WHERE〜の部分を生成します。
            /// </summary>
            private string CreateWherePhrase()
            {
                // Without conditions the DELETE text has no WHERE clause.
                if (conditions.Length == 0)
                {
                    return "";
                }

                StringBuilder builder = new StringBuilder(64);

                builder.Append(WHERE);
                builder.Append(NL);
                for (int index = 0; index < conditions.Length; index++)
                {
                    builder.Append(TAB);
                    builder.Append(conditions[index]);

                    if (index != conditions.Length - 1)
                    {
                        builder.Append(GetAndOr(conditions[index]));
                    }

                    builder.Append(NL);
                }

                return builder.ToString();
            }
        }
    }
}
