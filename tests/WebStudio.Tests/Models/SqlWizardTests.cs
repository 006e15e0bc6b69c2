using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using Xunit;

namespace WebStudio.Tests.Models
{
    /// <summary>
    /// Runs only where WPF's WindowsBase loads: a wizard table keeps its place on the canvas as a
    /// System.Windows.Point, so no table can be made without it.
    /// </summary>
    public sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            // xUnit skips any fact whose Skip is non-null, so a failed load turns into a skip
            // instead of a failure.
            if (!WindowsBaseLoads())
                Skip = "needs WPF's WindowsBase (System.Windows.Point), which runs on Windows only";
        }

        private static bool WindowsBaseLoads()
        {
            try
            {
                // The assembly is found through the wizard assembly's own references, so the
                // version the wizard was built against is the one loaded; First throws when there
                // is no such reference, and the catch below handles that.
                AssemblyName windowsBase = typeof(SQLWizardUtil).Assembly.GetReferencedAssemblies().First(a => a.Name == "WindowsBase");
                return Assembly.Load(windowsBase).GetType("System.Windows.Point") != null;
            }
            catch (Exception)
            {
                // Any failure, whether a missing reference, a failed load or a platform error,
                // counts as "does not load".
                return false;
            }
        }
    }

    public class SqlWizardTests
    {
        private static TableStructureItem Column(string name, string type)
        {
            // Every column gets the same fixed remaining attributes; only the name and type
            // differ.
            return new TableStructureItem(name, type, "YES", "10", "10", "0");
        }

        /// <summary>
        /// The property field the wizard asks about its database; the answers stand for the
        /// database adapter's.
        /// </summary>
        private static ConfigElementField Database(bool joinInWhere)
        {
            var field = new ConfigElementField(null, null);
            // Each call is answered by name through reply before the handler returns; any other
            // name gets a null answer.
            field.ActionPerformed += (f, param, reply) =>
            {
                var call = (MethodInvocationParam)param;
                object[] args = call.Arguments.Select(a => a.Value).ToArray();
                object answer = null;
                switch (call.Name)
                {
                    case "getDatabaseCatalog": answer = "ORCL"; break;
                    case "isJoinInWherePhrase": answer = joinInWhere; break;
                    // The bracket flag is the opposite of the WHERE flag, which gives the "FROM (
                    // ... )" wrapping in the JOIN form.
                    case "needJoinBracket": answer = !joinInWhere; break;
                    case "getInnerJoinExpression":
                        // With joinInWhere false, the arguments ("CUSTOMERS B", "A.CUSTOMER_ID",
                        // "B.ID") give "INNER JOIN CUSTOMERS B ON A.CUSTOMER_ID = B.ID", as the
                        // expected SQL shows; with it true, only the equality is returned.
                        answer = joinInWhere ? args[1] + " = " + args[2] : "INNER JOIN " + args[0] + " ON " + args[1] + " = " + args[2];
                        break;
                }
                reply(new MethodInvocationResponse("sql") { ResponseObject = answer });
            };
            return field;
        }

        private static SQLWizardModel Select(bool joinInWhere)
        {
            ConfigElementField field = Database(joinInWhere);
            bool ready = false;
            // The ready callback must run during construction, as the next assertion checks; an
            // empty statement puts the model in Add mode.
            var model = new SQLWizardModel(WizardMode.Read, "", field, () => ready = true);
            Assert.True(ready);
            Assert.Equal(EditMode.Add, model.SqlEditMode);
            Assert.Equal(joinInWhere, model.JoinInWherePhrase);
            model.SqlStatementType = StatementType.Select;
            var orders = new TableInfo("ORDERS", new[] { Column("ID", "NUMBER"), Column("CUSTOMER_ID", "NUMBER"), Column("STATUS", "VARCHAR2") }) { TableAlias = "A" };
            var customers = new TableInfo("CUSTOMERS", new[] { Column("ID", "NUMBER"), Column("NAME", "VARCHAR2") }) { TableAlias = "B" };
            model.SelectedTableList.AddRange(new[] { orders, customers });
            model.SelectedColumnList.Add(new ColumnInfo(orders, "ID"));
            model.SelectedColumnList.Add(new ColumnInfo(customers, "NAME") { SelectAs = "CUSTOMER" });
            // Column index 1 of ORDERS (CUSTOMER_ID) and index 0 of CUSTOMERS (ID) produce
            // A.CUSTOMER_ID = B.ID.
            var join = new JoinRelationshipInfo(orders, 1, customers, 0, JoinMode.Inner);
            // The join text is fetched from the field now, so it follows the joinInWhere answer
            // that the field gives.
            join.UpdateJoinExpression(field, null);
            model.JoinRelationshipList.Add(join);
            // A string column's value gets quotes; a parameter never does.
            model.ConditionList.Add(new ConditionInfo(new ColumnInfo(orders, "STATUS"), "='open'", false));
            model.ConditionList.Add(new ConditionInfo(new ColumnInfo(orders, "ID"), ">=?{from}", true));
            // False yields DESC in the generated ORDER BY.
            model.OrderByList.Add(new OrderByInfo(new ColumnInfo(orders, "ID"), false));
            return model;
        }

        [WpfFact]
        public void StatementsAreGeneratedFromTheWizardsChoices()
        {
            SQLWizardModel joined = Select(false);
            string sql = SQLStatementGenerateUtil.GenerateStatement(joined);
            // Successive conditions are chained with OR, and the join sits in brackets in FROM
            // because the database wants brackets.
            Assert.Equal("SELECT\n\tA.ID,\n\tB.NAME AS CUSTOMER\nFROM ( \n\tORDERS A\n\tINNER JOIN CUSTOMERS B ON A.CUSTOMER_ID = B.ID )\n" +
                "WHERE\n\tA.STATUS ='open' OR\n\tA.ID >=?{from}\nORDER BY\n\tA.ID DESC\n", sql);
            XElement saved = XDocument.Parse(SQLStatementGenerateXmlUtil.GenerateStatementXml(joined)).Root;
            // The XML must carry exactly the generated text, so the two generators cannot drift
            // apart.
            Assert.Equal(sql, saved.Element("sqlStatement").Value);
            Assert.Equal("10", saved.Element("statementType").Value);

            // A database that wants joins in WHERE gets every table in FROM and the join first in WHERE.
            Assert.Equal("SELECT\n\tA.ID,\n\tB.NAME AS CUSTOMER\nFROM\n\tORDERS A,\n\tCUSTOMERS B\n" +
                "WHERE\n\tA.CUSTOMER_ID = B.ID AND\n\tA.STATUS ='open' OR\n\tA.ID >=?{from}\nORDER BY\n\tA.ID DESC\n",
                SQLStatementGenerateUtil.GenerateStatement(Select(true)));

            // Grouping columns come before the ordering, as SQL requires.
            SQLWizardModel grouped = Select(true);
            grouped.GroupByList.Add(new ColumnInfo(grouped.SelectedTableList[0], "ID"));
            Assert.EndsWith("A.ID >=?{from}\nGROUP BY\n\tA.ID\nORDER BY\n\tA.ID DESC\n", SQLStatementGenerateUtil.GenerateStatement(grouped));

            // Writing statements, edited from an existing one.
            var model = new SQLWizardModel(WizardMode.Write, "DELETE FROM ORDERS", Database(false), () => { });
            Assert.Equal(EditMode.Edit, model.SqlEditMode);
            // A model opened on an existing write statement refuses to become a SELECT.
            Assert.Throws<InvalidOperationException>(() => model.SqlStatementType = StatementType.Select);
            var table = new TableInfo("ORDERS", new[] { Column("ID", "NUMBER"), Column("STATUS", "CHAR") });
            model.SelectedTableList.Add(table);
            model.SelectedColumnList.Add(new ColumnInfo(table, "ID") { ColumnValue = "?{id}" });
            model.SelectedColumnList.Add(new ColumnInfo(table, "STATUS") { ColumnValue = "'new'" });
            model.SqlStatementType = StatementType.Insert;
            // Without an alias, columns are written bare, and the INSERT text has no trailing
            // newline, unlike the other statement types.
            Assert.Equal("INSERT INTO ORDERS (\n\tID,\n\tSTATUS\n) VALUES (\n\t?{id},\n\t'new'\n)", SQLStatementGenerateUtil.GenerateStatement(model));
            // Dropping ID leaves STATUS as the only SET column, while ID moves into the WHERE
            // condition.
            model.SelectedColumnList.RemoveAt(0);
            model.ConditionList.Add(new ConditionInfo(new ColumnInfo(table, "ID"), "=?{id}", true));
            model.SqlStatementType = StatementType.Update;
            // With no alias, the condition column is qualified by the full table name.
            Assert.Equal("UPDATE ORDERS\nSET\n\tSTATUS = 'new'\nWHERE\n\tORDERS.ID =?{id}\n", SQLStatementGenerateUtil.GenerateStatement(model));
            model.SqlStatementType = StatementType.Delete;
            Assert.Equal("DELETE FROM ORDERS\nWHERE\n\tORDERS.ID =?{id}\n", SQLStatementGenerateUtil.GenerateStatement(model));
        }
    }
}
