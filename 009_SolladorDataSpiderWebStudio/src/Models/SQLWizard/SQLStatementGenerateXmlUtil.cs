/*
 * Serializes the wizard model as an XML string. The string holds an XML declaration and a
 * sqlwizard root containing: the SQL text from SQLStatementGenerateUtil.GenerateStatement in a
 * sqlStatement element, the numeric statement type, and elements describing tables, columns,
 * conditions, sort order and joins. The static GenerateStatementXml dispatches on the statement
 * type to one of four private generators, which share element builders in an abstract base. Text
 * values go into CDATA sections. Numbered entries use keys such as "1::name" and "1::value",
 * starting at 1 inside each element, with a count attribute. The document is built by string
 * concatenation, not through an XML API.
 */
using System;
using System.Linq;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// SQLステートメントをXMLで生成する
    /// </summary>
    public class SQLStatementGenerateXmlUtil
    {
        /// <summary>
        /// Connector words for the andor entries; they are written with a leading SPACE.
        /// </summary>
        private const string AND = "AND";
        private const string OR = "OR";
        private const string SPACE = " ";

        /// <summary>
        /// Only the static GenerateStatementXml can be called from outside.
        /// </summary>
        private SQLStatementGenerateXmlUtil()
        {
        }

        /// <summary>
        /// SQL文をXML形式の文字列で生成します。
        /// </summary>
        public static string GenerateStatementXml(SQLWizardModel model)
        {
            // Stays null for any statement type outside the four cases, which leads to the
            // exception below.
            SQLStatementGenerator generator = null;
            switch (model.SqlStatementType)
            {
                case StatementType.Select:
                    generator = new SelectStatementGenerator(model);
                    break;
                case StatementType.Insert:
                    generator = new InsertStatementGenerator(model);
                    break;
                case StatementType.Update:
                    generator = new UpdateStatementGenerator(model);
                    break;
                case StatementType.Delete:
                    generator = new DeleteStatementGenerator(model);
                    break;
            }

            if (generator == null)
            {
                throw new InvalidOperationException("sqlStatementType: " + model.SqlStatementType);
            }

            return generator.GenerateStatementXml();
        }

        private abstract class SQLStatementGenerator
        {
            /// <summary>
            /// Used as the starting content of every generator's StringBuilder, so each document
            /// begins with this declaration, and the root tag follows with no line break.
            /// </summary>
            protected const string XmlDeclaration = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            private readonly SQLWizardModel model;

            protected SQLStatementGenerator(SQLWizardModel model)
            {
                this.model = model;
            }

            public abstract string GenerateStatementXml();

            /// <summary>
            /// Returns "&lt;sqlwizard&gt;" when IsEndElement is false and "&lt;/sqlwizard&gt;" when
            /// it is true.
            /// </summary>
            protected string GetRootTag(bool IsEndElement)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<")
                  .Append(IsEndElement ? "/" : "")
                  .Append("sqlwizard>");
                return sb.ToString();
            }

            /// <summary>
            /// Uses the same connector rule as the text generator: " AND" for a join, " AND" or "
            /// OR" for a condition depending on its And flag, and a single space otherwise. The
            /// leading space is kept inside the CDATA value.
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

            /// <summary>
            /// SQLステートメント要素を生成します。
            /// </summary>
            protected string GenerateSqlStatementElement()
            {
                // Calls SQLStatementGenerateUtil.GenerateStatement on the stored model, so the
                // same type dispatch and the same exception apply. The SQL text keeps its tabs and
                // line feeds inside the CDATA section.
                StringBuilder sb = new StringBuilder();
                sb.Append("<sqlStatement>")
                  .Append("<![CDATA[").Append(SQLStatementGenerateUtil.GenerateStatement(model)).Append("]]>")
                  .Append("</sqlStatement>");
                return sb.ToString();
            }

            /// <summary>
            /// SQLステートメントタイプを生成します。
            /// </summary>
            protected string GenerateStatementTypeElement()
            {
                StringBuilder sb = new StringBuilder();
                // The statement type enum is written as its underlying integer, not as its name.
                sb.Append("<statementType>")
                  .Append("<![CDATA[").Append((int)model.SqlStatementType).Append("]]>")
                  .Append("</statementType>");
                return sb.ToString();
            }

            /// <summary>
            /// テーブル要素を生成します。
            /// </summary>
            protected string GenerateTableElement(TableInfo table)
            {
                StringBuilder sb = new StringBuilder();

                // The table's Position.X and Position.Y become the x and y attributes of the table
                // element.
                sb.Append("<table")
                  .Append(" x=\"").Append(table.Position.X).Append("\"")
                  .Append(" y=\"").Append(table.Position.Y).Append("\"")
                  .Append(" >");

                sb.Append("<name>")
                  .Append("<![CDATA[").Append(table.TableName).Append("]]>")
                  .Append("</name>");

                // The alias element is written only when the alias is neither null nor empty.
                string alias = table.TableAlias;
                if (!string.IsNullOrEmpty(alias))
                {
                    sb.Append("<alias>")
                      .Append("<![CDATA[").Append(alias).Append("]]>")
                      .Append("</alias>");
                }

                sb.Append("</table>");

                return sb.ToString();
            }

            /// <summary>
            /// Writes every column, with no table filter, into a set element whose count is the
            /// number of columns. Two columns give keys 1::name, 1::value, 2::name and 2::value. A
            /// value entry is written for each column even when its ColumnValue is empty.
            /// </summary>
            protected string GenerateSelectedColumns(ColumnInfo[] columns)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<set count=\"" + columns.Length + "\">");
                for (int i = 0; i < columns.Length; i++)
                {
                    sb.Append("<column key=\"").Append(i + 1).Append("::name\">")
                      .Append("<![CDATA[").Append(columns[i].ColumnName).Append("]]>")
                      .Append("</column>");

                    sb.Append("<column key=\"").Append(i + 1).Append("::value\">")
                      .Append("<![CDATA[").Append(columns[i].ColumnValue).Append("]]>")
                      .Append("</column>");
                }
                sb.Append("</set>");

                return sb.ToString();
            }

            /// <summary>
            /// Writes only the conditions whose target column's TableInfo equals the given table,
            /// numbering them from 1 in array order. The where element and its count are left out
            /// when none match.
            /// </summary>
            protected string GenerateCondition(ConditionInfo[] conditions, TableInfo table)
            {
                StringBuilder sb = new StringBuilder();
                StringBuilder conditionBuilder = new StringBuilder();
                int filteredConditionCount = 0;
                for (int i = 0; i < conditions.Length; i++)
                {
                    TableInfo conditionTable = conditions[i].TargetColumn.TableInfo;
                    // Matching uses TableInfo.Equals, whereas select columns are matched by table
                    // name and alias strings.
                    if (conditionTable.Equals(table))
                    {
                        filteredConditionCount++;
                        conditionBuilder.Append("<column key=\"").Append(filteredConditionCount).Append("::name\">")
                          .Append("<![CDATA[").Append(conditions[i].TargetColumn.ColumnName).Append("]]>")
                          .Append("</column>");

                        conditionBuilder.Append("<column key=\"").Append(filteredConditionCount).Append("::value\">")
                          .Append("<![CDATA[").Append(conditions[i].ConditionTypeAndValue).Append("]]>")
                          .Append("</column>");

                        // The andor entry is skipped only for the last condition of the whole
                        // array. Example: conditions on tables A, B, A, filtered for A, become
                        // entries 1 and 2. Entry 1 gets an andor, and entry 2 does not, because it
                        // is last overall.
                        if (i != conditions.Length - 1)
                        {
                            conditionBuilder.Append("<column key=\"").Append(filteredConditionCount).Append("::andor\">")
                                .Append("<![CDATA[").Append(GetAndOr(conditions[i])).Append("]]>")
                                .Append("</column>");
                        }
                    }
                }

                if (filteredConditionCount > 0)
                {
                    // count is the number of matched conditions, not the length of the whole
                    // array.
                    sb.Append("<where count=\"" + filteredConditionCount + "\">");
                    sb.Append(conditionBuilder);
                    sb.Append("</where>");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Selectステートメント生成クラス
        /// </summary>
        private class SelectStatementGenerator : SQLStatementGenerator
        {
            private ColumnInfo[] columns;
            private TableInfo[] tables;
            private JoinRelationshipInfo[] joins;
            private ConditionInfo[] conditions;
            private OrderByInfo[] orderBys;

            public SelectStatementGenerator(SQLWizardModel sqlWizardModel)
                : base(sqlWizardModel)
            {
                columns = sqlWizardModel.SelectedColumnList.ToArray();
                tables = sqlWizardModel.SelectedTableList.ToArray();
                joins = sqlWizardModel.JoinRelationshipList.ToArray();
                conditions = sqlWizardModel.ConditionList.ToArray();
                orderBys = sqlWizardModel.OrderByList.ToArray();
            }

            public override string GenerateStatementXml()
            {
                // A select element is written for each selected table in list order. Each one
                // holds that table's columns, conditions and sort entries. All joins follow after
                // the last table.
                StringBuilder sb = new StringBuilder(XmlDeclaration);
                sb.Append(GetRootTag(false));
                sb.Append(GenerateSqlStatementElement());
                sb.Append(GenerateStatementTypeElement());
                sb.Append(GenerateTableAliasUtilElement());

                for (int i = 0; i < tables.Length; i++)
                {
                    // Name and alias are passed as strings because columns are matched to tables
                    // by these values, not by TableInfo.Equals.
                    string tableName = tables[i].TableName;
                    string tableAlias = tables[i].TableAlias;

                    sb.Append("<select>");
                    sb.Append(GenerateTableElement(tables[i]));
                    sb.Append(GenerateSelectedColumns(tableName, tableAlias));
                    sb.Append(GenerateCondition(conditions, tables[i]));
                    sb.Append(GenerateOrderBy(tables[i]));
                    sb.Append("</select>");
                }

                sb.Append(GenerateJoin());

                sb.Append(GetRootTag(true));

                return sb.ToString();
            }


            /// <summary>
            /// TableAliasUtil要素を生成します。
            /// </summary>
            private string GenerateTableAliasUtilElement()
            {
                // Records the values returned by TableAliasUtil.GetFirstCharIndex and
                // TableAliasUtil.GetIndex inside a tableAliasUtil element.
                StringBuilder sb = new StringBuilder();
                sb.Append("<tableAliasUtil>");

                sb.Append("<firstCharIndex>");
                sb.Append("<![CDATA[").Append(TableAliasUtil.GetFirstCharIndex()).Append("]]>");
                sb.Append("</firstCharIndex>");

                sb.Append("<index>");
                sb.Append("<![CDATA[").Append(TableAliasUtil.GetIndex()).Append("]]>");
                sb.Append("</index>");

                sb.Append("</tableAliasUtil>");
                return sb.ToString();
            }

            /// <summary>
            /// 選択されたカラム要素を生成します。
            /// </summary>
            private string GenerateSelectedColumns(string tableName, string tableAlias)
            {
                StringBuilder sb = new StringBuilder();

                // The count attribute is computed by GetColumnCount, which matches aliases
                // in the same way as the loop below.
                sb.Append("<get count=\"" + GetColumnCount(tableName, tableAlias) + "\">");
                int columnIndex = 0;
                for (int i = 0; i < columns.Length; i++)
                {
                    string name = columns[i].TableInfo.TableName;
                    string alias = columns[i].TableInfo.TableAlias;

                    // A column belongs to this table when the table names match and either both
                    // aliases are null or empty, or the aliases are equal strings. Example: a
                    // table T without an alias takes the columns of T with no alias and leaves out
                    // columns of T with alias a.
                    if (name == tableName)
                    {
                        if ((string.IsNullOrEmpty(tableAlias) && string.IsNullOrEmpty(alias)) || alias == tableAlias)
                        {
                            // columnIndex counts only the matching columns, so the keys for each
                            // table start again at 1::name.
                            columnIndex++;
                            sb.Append("<column key=\"").Append(columnIndex).Append("::name\">")
                              .Append("<![CDATA[").Append(columns[i].ColumnName).Append("]]>")
                              .Append("</column>");

                            string columnValue = columns[i].ColumnValue;
                            // The value entry is left out when ColumnValue is null or empty, so a
                            // name entry can appear without a value entry. The count attribute
                            // still counts columns, not entries.
                            if (!string.IsNullOrEmpty(columnValue))
                            {
                                sb.Append("<column key=\"").Append(columnIndex).Append("::value\">")
                                  .Append("<![CDATA[").Append(columnValue).Append("]]>")
                                  .Append("</column>");
                            }
                        }
                    }
                }
                sb.Append("</get>");

                return sb.ToString();
            }

            /// <summary>
            /// Collects the sort items whose target column's TableInfo equals the table, writing
            /// the column name and ASC or DESC from the Asc flag. The orderby element is left out
            /// when none match.
            /// </summary>
            private string GenerateOrderBy(TableInfo table)
            {
                StringBuilder sb = new StringBuilder();
                StringBuilder orderByBuilder = new StringBuilder();
                int filteredCount = 0;

                for (int i = 0; i < orderBys.Length; i++)
                {
                    TableInfo orderByTable = orderBys[i].TargetColumn.TableInfo;
                    if (orderByTable.Equals(table))
                    {
                        filteredCount++;
                        orderByBuilder.Append("<column key=\"").Append(filteredCount).Append("::name\">")
                          .Append("<![CDATA[").Append(orderBys[i].TargetColumn.ColumnName).Append("]]>")
                          .Append("</column>");

                        orderByBuilder.Append("<column key=\"").Append(filteredCount).Append("::value\">")
                          .Append("<![CDATA[").Append(orderBys[i].Asc ? "ASC" : "DESC").Append("]]>")
                          .Append("</column>");
                    }
                }

                if (filteredCount > 0)
                {
                    sb.Append("<orderby count=\"" + filteredCount + "\">");
                    sb.Append(orderByBuilder);
                    sb.Append("</orderby>");
                }

                return sb.ToString();
            }

            /// <summary>
            /// Writes each join as a left and a right table element keyed "n::left" and "n::right",
            /// with n starting at 1. Both carry the join's RelationMode as an integer mode
            /// attribute. Nothing is written when there are no joins.
            /// </summary>
            private string GenerateJoin()
            {
                StringBuilder sb = new StringBuilder();
                if (joins.Length > 0)
                {
                    sb.Append("<join count=\"" + joins.Length + "\">");
                    for (int i = 0; i < joins.Length; i++)
                    {
                        sb.Append("<table key=\"").Append(i + 1).Append("::left\"");
                        sb.Append(" mode=\"").Append((int)joins[i].RelationMode).Append("\">");
                        TableInfo left = joins[i].LeftTable;

                        sb.Append("<name>")
                          .Append("<![CDATA[").Append(left.TableName).Append("]]>")
                          .Append("</name>");

                        string leftAlias = left.TableAlias;
                        // Here the alias element is written whenever the alias is not null, so an
                        // empty alias gives an empty alias element. GenerateTableElement, by
                        // contrast, skips empty aliases.
                        if (leftAlias != null)
                        {
                            sb.Append("<alias>")
                              .Append("<![CDATA[").Append(leftAlias).Append("]]>")
                              .Append("</alias>");
                        }

                        // Row indexes are stored one-based: a LeftRow of 0 is written as 1.
                        sb.Append("<row>")
                          .Append("<![CDATA[").Append(joins[i].LeftRow + 1).Append("]]>")
                          .Append("</row>");

                        sb.Append("</table>");

                        sb.Append("<table key=\"").Append(i + 1).Append("::right\"");
                        sb.Append(" mode=\"").Append((int)joins[i].RelationMode).Append("\">");
                        TableInfo right = joins[i].RightTable;

                        sb.Append("<name>")
                          .Append("<![CDATA[").Append(right.TableName).Append("]]>")
                          .Append("</name>");

                        string rightAlias = right.TableAlias;
                        if (rightAlias != null)
                        {
                            sb.Append("<alias>")
                              .Append("<![CDATA[").Append(rightAlias).Append("]]>")
                              .Append("</alias>");
                        }
                        // RightRow is shifted by one in the same way as LeftRow.
                        sb.Append("<row>")
                          .Append("<![CDATA[").Append(joins[i].RightRow + 1).Append("]]>")
                          .Append("</row>");

                        sb.Append("</table>");
                    }

                    sb.Append("</join>");
                }
                return sb.ToString();
            }

            /// <summary>
            /// Supplies the count attribute for GenerateSelectedColumns. Its two branches accept
            /// exactly the columns that the combined test in that loop accepts, so count matches
            /// the number of name entries.
            /// </summary>
            private int GetColumnCount(string tableName, string tableAlias)
            {
                int count = 0;

                for (int i = 0; i < columns.Length; i++)
                {
                    string name = columns[i].TableInfo.TableName;
                    string alias = columns[i].TableInfo.TableAlias;

                    if (name == tableName)
                    {
                        // When the table has no alias, columns of that name without an alias
                        // count. Otherwise the aliases must match exactly.
                        if (string.IsNullOrEmpty(tableAlias) && string.IsNullOrEmpty(alias))
                        {
                            count++;
                        }
                        else if (alias == tableAlias)
                        {
                            count++;
                        }
                    }
                }

                return count;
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
                // Only the first table is used below, so the table list must not be empty.
                tables = sqlWizardModel.SelectedTableList.ToArray();
                columns = sqlWizardModel.SelectedColumnList.ToArray();
            }

            public override string GenerateStatementXml()
            {
                // The insert element holds the first table and every column with its value, taken
                // from the base GenerateSelectedColumns without any table filter.
                StringBuilder sb = new StringBuilder(XmlDeclaration);
                sb.Append(GetRootTag(false));
                sb.Append(GenerateSqlStatementElement());
                sb.Append(GenerateStatementTypeElement());
                sb.Append("<insert>");

                sb.Append(GenerateTableElement(tables[0]));
                sb.Append(GenerateSelectedColumns(columns));

                sb.Append("</insert>");
                sb.Append(GetRootTag(true));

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

            public override string GenerateStatementXml()
            {
                // The update element holds the first table, every column in a set element, and
                // only the conditions that belong to the first table. Conditions on other tables
                // are not written.
                StringBuilder sb = new StringBuilder(XmlDeclaration);
                sb.Append(GetRootTag(false));
                sb.Append(GenerateSqlStatementElement());
                sb.Append(GenerateStatementTypeElement());
                sb.Append("<update>");

                sb.Append(GenerateTableElement(tables[0]));
                sb.Append(GenerateSelectedColumns(columns));
                sb.Append(GenerateCondition(conditions, tables[0]));

                sb.Append("</update>");
                sb.Append(GetRootTag(true));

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

            public override string GenerateStatementXml()
            {
                // The delete element holds the first table and its matching conditions, with no
                // column entries.
                StringBuilder sb = new StringBuilder(XmlDeclaration);
                sb.Append(GetRootTag(false));
                sb.Append(GenerateSqlStatementElement());
                sb.Append(GenerateStatementTypeElement());
                sb.Append("<delete>");

                sb.Append(GenerateTableElement(tables[0]));
                sb.Append(GenerateCondition(conditions, tables[0]));

                sb.Append("</delete>");
                sb.Append(GetRootTag(true));

                return sb.ToString();
            }
        }
    }
}
