/*
 * Rebuilds a wizard session from saved XML into the restored lists of a SQLWizardModel. The caller
 * sets RestoredXml and calls Init, which parses the document, reads the saved statement type and
 * marks the session as edited when the saved SQL text differs from the current one. The caller
 * then calls Restore, which reads the alias counters for a SELECT and walks the root's children.
 * For each saved table it asks the database for the table's structure and fills columns,
 * conditions and sort orders once that answer arrives, while join elements become placeholder
 * relationships. After the table requests have answered, the placeholders are swapped for the
 * restored tables and the caller's callback is posted to the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// SQLウィザードの復元用モデル。
    /// </summary>
    public class SQLWizardModelRestore
    {
        /// <summary>
        /// Set by SetEditSqlStatement. True means the SQL text differs from the one saved with the
        /// XML, and Restore then does nothing.
        /// </summary>
        private bool isEditSqlStatement;

        private XDocument xDoc;
        private XElement rootElement;

        /// <summary>
        /// Must be assigned before Init, which returns early when it is null or empty.
        /// </summary>
        private string      restoredXml;
        private string      operationSqlStatement;
        private StatementType restoredStatementType;
        private ConfigElementField field;

        private SQLWizardModel model;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SQLWizardModelRestore(SQLWizardModel model, string operationSqlStatement, ConfigElementField field)
        {
            this.model = model;
            this.operationSqlStatement = operationSqlStatement;
            this.field = field;
        }

        /// <summary>
        /// 復元時のXML文字列を取得または設定します。
        /// </summary>
        public string RestoredXml
        {
            get{ return restoredXml;}
            set{ restoredXml = value;}
        }

        /// <summary>
        /// SQLステートメント種別を取得または設定します。
        /// </summary>
        public StatementType RestoredStatementType
        {
            get { return restoredStatementType;}
            set { restoredStatementType = value;}
        }

        /// <summary>
        /// SQLステートメント種別の名称を取得します。
        /// </summary>
        public string RestoreStatementTypeName
        {
            // Maps the restored type to the XML element name that holds its statement. Any value
            // outside the four types, such as an unknown number read by SetStatementType, throws
            // here.
            get {
                if(IsRestoreStatementTypeSelect()){
                    return SQLWizardModel.TYPE_SELECT_STRING;
                }else if(IsRestoreStatementTypeInsert()){
                    return SQLWizardModel.TYPE_INSERT_STRING;
                }else if(IsRestoreStatementTypeUpdate()){
                    return SQLWizardModel.TYPE_UPDATE_STRING;
                }else if(IsRestoreStatementTypeDelete()){
                    return SQLWizardModel.TYPE_DELETE_STRING;
                }
                throw new InvalidOperationException("restoreStatementType: " + restoredStatementType);
            }
        }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        public void Init()
        {
            // Reset on every call, so an early return leaves Insert rather than a type from an
            // earlier call.
            this.restoredStatementType = StatementType.Insert;

            // 空文字なら終了
            if(string.IsNullOrEmpty(operationSqlStatement))
            {
                return;
            }

            // XML文字列が無ければ終了
            if(string.IsNullOrEmpty(restoredXml))
            {
                return;
            }

            // XDocumentの読み込み
            xDoc = XDocument.Parse(restoredXml);
            // XDocument.Parse above throws on malformed XML, so invalid saved text surfaces as an
            // exception from Init rather than as an early return.
            rootElement = xDoc.Root;

            // rootElementがnullなら終了。
            if (rootElement == null)
            {
                return;
            }

            // Both steps throw InvalidOperationException when their element is missing. Restore
            // depends on the flag and the type they set, so Init must run before Restore.
            this.SetEditSqlStatement(operationSqlStatement);
            this.SetStatementType();
        }

        /// <summary>
        /// XMLを読み込んで SQLステートメントの変数を復元します。
        /// </summary>
        public void Restore(Action callbackAction)
        {
            // Nothing is restored when Init found no XML or the SQL text differs from the saved
            // one; in both cases callbackAction is not called.
            if (rootElement == null || IsEditedSqlStatement())
            {
                return;
            }

            // Runs before the asynchronous part, so the model's saved alias counters are already
            // set when Restore returns.
            SetTableAliasUtilIndex();

            AsyncCountDownLatch.BeginInvoke(delegate(AsyncCountDownLatch latch) {
                
                // Only top-level elements with this name are restored as statements; elements for
                // other statement types are ignored.
                string requiredElementName = RestoreStatementTypeName;

                // Counts the matching elements seen so far. With two select children it becomes 1
                // and then 2, and GetChildElement fetches that same nth match.
                int xmlSortingOrder        = 0;      // xmlに記述されている順番。
                foreach (XElement element in rootElement.Elements())
                {
                    if (element.NodeType != System.Xml.XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (element.Name == requiredElementName)
                    {
                        ++xmlSortingOrder;
                        XElement statementElement = this.GetChildElement(rootElement, requiredElementName, xmlSortingOrder);
                        if (statementElement != null)
                        {
                            // CountUp here and CountDown in the callback bracket each table
                            // request. Wait below pairs with them, so the join step sees the
                            // tables those callbacks added.
                            latch.CountUp();
                            this.RestoreStatement(statementElement, delegate {
                                latch.CountDown();
                            });
                        }
                    }
                    else if(element.Name == "join")
                    {
                        // Join elements hold only table names and aliases, so they become
                        // placeholder relationships that RestoreJoinClause resolves later.
                        XElement joinElement = this.GetFirstChildElement(rootElement, "join");
                        if (joinElement != null)
                        {
                            this.CreateJoinRelationship(joinElement);
                        }
                    }
                }

                latch.Wait();

                // Swaps the join placeholders, which hold empty tables, for the restored tables
                // that the statement callbacks added.
                this.RestoreJoinClause();

                if (callbackAction != null)
                {
                    // Posted through Deployment.Current.Dispatcher so that it runs on the UI
                    // thread.
                    Deployment.Current.Dispatcher.BeginInvoke(callbackAction);
                }
                
            }, 0);
        }

        /// <summary>
        /// 編集済みのSQLステートメントかを調べる。
        /// </summary>
        public bool IsEditedSqlStatement()
        {
            return this.isEditSqlStatement;
        }

        /// <summary>
        /// 復元時の SQLステートメント [select] かを調べます。
        /// </summary>
        public bool IsRestoreStatementTypeSelect()
        {
            return this.restoredStatementType == StatementType.Select;
        }

        /// <summary>
        /// 復元時の SQLステートメント [insert] かを調べます。
        /// </summary>
        public bool IsRestoreStatementTypeInsert()
        {
            return this.restoredStatementType == StatementType.Insert;
        }

        /// <summary>
        /// 復元時の SQLステートメント [update] かを調べます。
        /// </summary>
        public bool IsRestoreStatementTypeUpdate()
        {
            return this.restoredStatementType == StatementType.Update;
        }

        /// <summary>
        /// 復元時の SQLステートメント [delete] かを調べます。
        /// </summary>
        public bool IsRestoreStatementTypeDelete()
        {
            return this.restoredStatementType == StatementType.Delete;
        }

        /// <summary>
        /// XMLを読み込んで SQLステートメントを復元します。
        /// </summary>
        private void RestoreStatement(XElement statementElement, Action callback)
        {
            Assert.NotNull(statementElement, "statementElement");
            // Only the first table child is used. Without one, the callback runs at once and
            // nothing is restored for this statement.
            XElement tableElement = this.GetFirstChildElement(statementElement, "table");
            if (tableElement != null)
            {
                CreateSelectedTable(tableElement, delegate(TableInfo table) {

                    // A null table means the structure request reported an error. The callback
                    // still runs so that the pending count is released.
                    if (table == null)
                    {
                        new InvalidOperationException("tableStructureItem is null.");
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }

                    // The branch follows the restored type, not the element name. Restore passes
                    // only elements whose name matches that type, so the two agree.
                    if (IsRestoreStatementTypeInsert())
                    {
                        CreateInsertStatement(statementElement, table);
                    }
                    else if (IsRestoreStatementTypeUpdate())
                    {
                        CreateUpdateStatement(statementElement, table);
                    }
                    else if (IsRestoreStatementTypeDelete())
                    {
                        CreateDeleteStatement(statementElement, table);
                    }
                    else if (IsRestoreStatementTypeSelect())
                    {
                        CreateSelectStatement(statementElement, table);
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                    
                });
                // Returns here so that the delegate above runs the callback and it does not run a
                // second time below.
                return;
            }
            
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 結合の復元。
        /// </summary>
        private void RestoreJoinClause()
        {
            // Each side is looked up by name and alias among the restored tables; if none matches,
            // that side becomes null.
            foreach (JoinRelationshipInfo joinInfo in model.RestoredJoinRelationshipList)
            {
                TableInfo left = model.GetRestoreSelectedTableInfo(joinInfo.LeftTable.TableName, joinInfo.LeftTable.TableAlias);
                TableInfo right = model.GetRestoreSelectedTableInfo(joinInfo.RightTable.TableName, joinInfo.RightTable.TableAlias);
                joinInfo.LeftTable = left;
                joinInfo.RightTable = right;
            }
        }

        private void SetEditSqlStatement(string operationSqlStatement)
        {
            // Compares the saved SQL text with the current one. A missing element throws, and an
            // empty saved text leaves the flag unchanged. Any difference, even one added space,
            // marks the session as edited.
            XElement sqlStatementElement = this.GetFirstChildElement(rootElement, "sqlStatement");

            if (sqlStatementElement == null)
            {
                throw new InvalidOperationException("sqlStatement element is null");
            }

            string savedSqlStatement = this.GetCDATA(sqlStatementElement);
            if (!string.IsNullOrEmpty(savedSqlStatement))
            {
                this.isEditSqlStatement = !(savedSqlStatement == operationSqlStatement);
            }
        }

        private void SetStatementType()
        {
            XElement statementTypeElement = this.GetFirstChildElement(rootElement, "statementType");

            if (statementTypeElement == null)
            {
                throw new InvalidOperationException("statementType element is null");
            }

            // The CDATA holds the enum's number. int.Parse throws on non-numeric text, and the
            // cast accepts any integer, so an unknown number is caught only later by
            // RestoreStatementTypeName.
            string savedStatementType = this.GetCDATA(statementTypeElement);
            int statementTypeId = int.Parse(savedStatementType);
            this.restoredStatementType = (StatementType)statementTypeId;
        }

        private void SetTableAliasUtilIndex()
        {
            // Alias counters are restored only for SELECT and only when a tableAliasUtil element
            // exists; otherwise the model keeps its reset values (-1 and 0).
            if (!this.IsRestoreStatementTypeSelect())
            {
                return;
            }

            XElement tableAliasUtilElement = this.GetFirstChildElement(rootElement, "tableAliasUtil");
            if (tableAliasUtilElement == null)
            {
                return;
            }

            // Both values are stored on the model; TableAliasUtil itself is not changed here.
            string firstCharIndexString = this.GetCDATA(tableAliasUtilElement, "firstCharIndex");
            model.RestoredAliasFirstCharIndex = int.Parse(firstCharIndexString);

            string indexString = this.GetCDATA(tableAliasUtilElement, "index");
            model.RestoredAliasIndex = int.Parse(indexString);
        }

        private void CreateInsertStatement(XElement statementElement, TableInfo table)
        {
            // INSERT keeps its columns and values under set. UPDATE adds where, DELETE has only
            // where, and SELECT reads get, where and orderby.
            XElement setElement = this.GetFirstChildElement(statementElement, "set");
            if (setElement != null)
            {
                CreateSelectedColumns(table, setElement);
            }
        }

        private void CreateUpdateStatement(XElement statementElement, TableInfo table)
        {
            XElement setElement = this.GetFirstChildElement(statementElement, "set");
            if (setElement != null)
            {
                CreateSelectedColumns(table, setElement);
            }

            XElement whereElement = this.GetFirstChildElement(statementElement, "where");
            if (whereElement != null)
            {
                CreateSelectedConditions(table, whereElement);
            }
        }

        private void CreateDeleteStatement(XElement statementElement, TableInfo table)
        {
            XElement whereElement = this.GetFirstChildElement(statementElement, "where");
            if (whereElement != null)
            {
                CreateSelectedConditions(table, whereElement);
            }
        }

        private void CreateSelectStatement(XElement statementElement, TableInfo table)
        {
            XElement getElement = this.GetFirstChildElement(statementElement, "get");
            if (getElement != null)
            {
                CreateSelectedColumns(table, getElement);
            }

            XElement whereElement = this.GetFirstChildElement(statementElement, "where");
            if (whereElement != null)
            {
                CreateSelectedConditions(table, whereElement);
            }

            XElement orderbyElement = this.GetFirstChildElement(statementElement, "orderby");
            if (orderbyElement != null)
            {
                CreateSelectedOrderBys(table, orderbyElement);
            }
        }

        private void CreateSelectedTable(XElement tableElement, Action<TableInfo> callbackAction)
        {
            // The name and alias come from CDATA children and the diagram position from the x and
            // y attributes, which are parsed only after the structure arrives.
            string tableName = this.GetCDATA(tableElement, "name");
            string tableAlias = this.GetCDATA(tableElement, "alias");
            string x = (string)tableElement.Attribute("x");
            string y = (string)tableElement.Attribute("y");

            Action onFailure = delegate {

            };

            // When errorInfo is set, no table is added and callbackAction is called with null.
            Action<String[][], QueryResultSetInfo> onSuccess = delegate(String[][] tableStructure, QueryResultSetInfo errorInfo)
            {
                if (errorInfo != null)
                {
                    if (callbackAction != null)
                    {
                        callbackAction(null);
                    }
                    return;
                }

                List<TableStructureItem> tableStructureItemList = new List<TableStructureItem>();
                // Each structure row must have at least six strings, passed in order as the six
                // TableStructureItem arguments.
                foreach (String[] structure in tableStructure)
                {
                    TableStructureItem tableStructureItem = new TableStructureItem(
                        structure[0], structure[1], structure[2], structure[3], structure[4], structure[5]);
                    tableStructureItemList.Add(tableStructureItem);
                }

                TableInfo tableInfo = new TableInfo(tableName, tableStructureItemList.ToArray());
                // double.Parse uses the current culture, so the saved coordinates must use its
                // decimal separator; a missing attribute makes it throw.
                tableInfo.Position = new Point(double.Parse(x), double.Parse(y));
                tableInfo.TableAlias = tableAlias;
                // The table is added before callbackAction runs, so the column restorers and
                // RestoreJoinClause can find it.
                model.AddRestoreSelectedTable(tableInfo);

                if (callbackAction != null)
                {
                    callbackAction(tableInfo);
                }   
            };


            DBConnection.GetTableStructure(field, tableName, onFailure, onSuccess);
        }

        private void CreateSelectedColumns(TableInfo table, XElement setElement)
        {
            // count says how many keyed entries to read, and the keys start at 1. For example,
            // count 2 reads "1::name", "1::value", "2::name" and "2::value". A missing count
            // attribute makes int.Parse throw.
            int count = int.Parse((string)setElement.Attribute("count"));
            for (int i = 1; i <= count; ++i)
            {
                string name = this.GetFirstChildElementCData(setElement, "column", i + "::name");
                string value = this.GetFirstChildElementCData(setElement, "column", i + "::value");

                ColumnInfo column;
                // An asterisk becomes a column built from the table alone, with no column name.
                if (name == "*")
                {
                    column = new ColumnInfo(table);
                }
                else
                {
                    column = new ColumnInfo(table, name);
                }

                // value is null when no entry has that key.
                column.ColumnValue = value;
                model.AddRestoreSelectedColumn(column);
            }
        }

        private void CreateSelectedConditions(TableInfo table, XElement conditionElement)
        {
            int count = int.Parse((string)conditionElement.Attribute("count"));
            for (int i = 1; i <= count; ++i)
            {
                string name = this.GetFirstChildElementCData(conditionElement, "column", i + "::name");
                string value = this.GetFirstChildElementCData(conditionElement, "column", i + "::value");
                string andor = this.GetFirstChildElementCData(conditionElement, "column", i + "::andor");

                ColumnInfo column = new ColumnInfo(table, name);
                ConditionInfo conditionInfo = new ConditionInfo(column, value, true);

                // The leading space is part of the comparison. " AND" sets And to true, any other
                // non-empty text such as " OR" sets it to false, and a missing or empty value
                // keeps what the constructor set.
                if (!string.IsNullOrEmpty(andor))
                {
                    conditionInfo.And = (andor == " AND");
                }

                model.AddRestoreCondition(conditionInfo);
            }
        }

        private void CreateSelectedOrderBys(TableInfo table, XElement orderbyElement)
        {
            int count = int.Parse((string)orderbyElement.Attribute("count"));
            for (int i = 1; i <= count; ++i)
            {
                string name = this.GetFirstChildElementCData(orderbyElement, "column", i + "::name");
                string value = this.GetFirstChildElementCData(orderbyElement, "column", i + "::value");

                ColumnInfo column = new ColumnInfo(table, name);
                // Only the exact text "ASC" gives ascending; "DESC" or anything else gives false.
                OrderByInfo orderByInfo = new OrderByInfo(column, (value == "ASC"));

                model.AddRestoreOrderBy(orderByInfo);
            }
        }

        private void CreateJoinRelationship(XElement joinElement)
        {
            int count = int.Parse((string)joinElement.Attribute("count"));
            for (int i = 1; i <= count; ++i)
            {
                // Each join entry i has a left and a right table, keyed "i::left" and "i::right";
                // only the left one has the mode attribute.
                XElement leftElement = GetFirstChildElement(joinElement, "table", i + "::left");
                int mode = int.Parse((string)leftElement.Attribute("mode"));
                string leftTableName = this.GetCDATA(leftElement, "name");
                string leftTableAlias = this.GetCDATA(leftElement, "alias");
                string leftColumnIndexString = this.GetCDATA(
                    leftElement,
                    "row");

                // A placeholder with no columns. RestoreJoinClause later replaces it with the
                // restored table of the same name and alias.
                TableInfo leftTable = new TableInfo(leftTableName, new TableStructureItem[] { });
                leftTable.TableAlias = leftTableAlias;

                XElement rightElement = GetFirstChildElement(joinElement, "table", i + "::right");
                string rightTableName = this.GetCDATA(rightElement, "name");
                string rightTableAlias = this.GetCDATA(rightElement, "alias");
                string rightColumnIndexString = this.GetCDATA(
                    rightElement,
                    "row");

                TableInfo rightTable = new TableInfo(rightTableName, new TableStructureItem[] { });
                rightTable.TableAlias = rightTableAlias;

                // Mode 1 is Inner, 2 is LeftOuter and 3 is RightOuter; any other number falls back
                // to Inner.
                JoinMode joinMode = JoinMode.Inner;

                if (mode == 1)
                {
                    joinMode = JoinMode.Inner;
                }
                else if (mode == 2)
                {
                    joinMode = JoinMode.LeftOuter;
                }
                else if (mode == 3)
                {
                    joinMode = JoinMode.RightOuter;
                }

                // Saved rows count from 1, so "3" becomes row index 2.
                int leftTableSelectedRow = int.Parse(leftColumnIndexString) - 1;
                int rightTableSelectedRow = int.Parse(rightColumnIndexString) - 1;
                JoinRelationshipInfo joinInfo = new JoinRelationshipInfo(
                    leftTable, leftTableSelectedRow, rightTable, rightTableSelectedRow, joinMode);

                model.AddRestoreJoinRelationship(joinInfo);
            }
        }

        private XElement GetChildElement(XElement element, string name, int targetCount)
        {
            // Returns the targetCount-th child (counting from 1) with the given name, or null when
            // there are fewer.
            int count = 0;
            foreach (XElement childElement in element.Elements())
            {
                if (childElement.NodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }

                if (childElement.Name == name)
                {
                    ++count;
                    if (count == targetCount)
                    {
                        return childElement;
                    }
                }
            }
            return null;
        }

        private XElement GetFirstChildElement(XElement element, string name)
        {
            foreach (XElement childElement in element.Elements())
            {
                if (childElement.NodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }

                if (childElement.Name == name)
                {
                    return childElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on both the element name and the key attribute; children without a key are
        /// skipped, and the result is null when nothing matches.
        /// </summary>
        private XElement GetFirstChildElement(XElement parentElement, string name, string targetKey)
        {
            foreach (XElement childElement in parentElement.Elements())
            {
                string key;
                if (childElement.NodeType == System.Xml.XmlNodeType.Element && childElement.Name == name)
                {
                    if (childElement.Attribute("key") != null)
                    {
                        key = childElement.Attribute("key").Value;
                        if (targetKey == key)
                        {
                            return childElement;
                        }
                    }
                }
            }
            return null;
        }

        private string GetFirstChildElementCData(XElement parentElement, string name, string targetKey)
        {
            foreach (XElement childElement in parentElement.Elements())
            {
                string key;
                if (childElement.NodeType == System.Xml.XmlNodeType.Element && childElement.Name == name)
                {
                    // Casting a missing attribute to string gives null, so keyless children are
                    // skipped; the method returns null when no key matches.
                    key = (string)childElement.Attribute("key");
                    if (key != null && targetKey == key)
                    {
                        return GetCDATA(childElement);
                    }
                }
            }
            return null;
        }

        private string GetCDATA(XElement parentElement, string name)
        {
            // Returns null when no child has that name.
            XElement childElement = this.GetFirstChildElement(parentElement, name);
            if (childElement != null)
            {
                return this.GetCDATA(childElement);
            }
            return null;
        }

        private string GetCDATA(XElement element)
        {
            // Only CDATA content is read; plain text children are not considered.
            XCData data = GetFirstCData(element);
            return data.Value;
        }

        private XCData GetFirstCData(XElement element)
        {
            // Scans direct child nodes only and returns the first CDATA node, or null if there is
            // none.
            foreach (XNode node in element.Nodes())
            {
                if (node.NodeType == System.Xml.XmlNodeType.CDATA)
                {
                    return (XCData)node;
                }
            }
            return null;
        }
    }
}
