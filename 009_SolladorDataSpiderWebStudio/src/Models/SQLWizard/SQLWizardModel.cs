/*
 * Holds the state of one SQL wizard session: the mode it was opened in, the statement type, and
 * the tables, columns, conditions, sort orders, joins and groupings being edited. It also keeps a
 * parallel set of "restored" lists that SQLWizardModelRestore fills from saved XML. The
 * constructor asks DBConnection, through chained callbacks, for the database name, whether join
 * conditions go in the WHERE clause and whether joined columns need brackets, and only then calls
 * the caller's callback, so those values should be read after it fires. The working lists are
 * handed out by reference and replaced whole through their setters. The restored lists only grow
 * through the AddRestore methods and are searched by GetRestoreSelectedTableInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    /// <summary>
    /// SQLVis の Model です。
    /// </summary>
    public class SQLWizardModel
    {
        /// <summary>
        /// SELECT文ノード名。
        /// </summary>
        public const string TYPE_SELECT_STRING = "select";

        /// <summary>
        /// INSERT文ノード名。
        /// </summary>
        public const string TYPE_INSERT_STRING = "insert";

        /// <summary>
        /// UPDATE文ノード名。
        /// </summary>
        public const string TYPE_UPDATE_STRING = "update";

        /// <summary>
        /// DELETE文ノード名。
        /// </summary>
        public const string TYPE_DELETE_STRING = "delete";

        /// <summary>
        /// Fixed at construction; the SqlStatementType setter checks every new value against it.
        /// </summary>
        private readonly WizardMode mode;
        private StatementType statementType;

        private string sqlStatement;
        private string dbName;

        private bool joinInWherePhrase;
        /// <summary>
        /// Becomes true once the database has answered the join question in the constructor, or
        /// once the JoinInWherePhrase setter has run; it stays false when the database name comes
        /// back null or empty.
        /// </summary>
        private bool joinInWherePhraseAsked;
        private bool needJoinBracket;

        private readonly ConfigElementField field;
        private SQLWizardResult wizardResult;
        private EditMode sqlEditMode;

        /// <summary>
        /// Working lists edited by the wizard. The getters return the live list, so changes made by
        /// callers show here without a setter call; the setters swap in a different list object.
        /// </summary>
        private List<TableInfo>      selectedTableList    = new List<TableInfo>();
        private List<ColumnInfo>     selectedColumnList   = new List<ColumnInfo>();
        private List<ConditionInfo>  conditionList        = new List<ConditionInfo>();
        private List<OrderByInfo>    orderByList          = new List<OrderByInfo>();
        private List<JoinRelationshipInfo> joinRelationshipList = new List<JoinRelationshipInfo>();
        private List<ColumnInfo>     groupByList          = new List<ColumnInfo>();

        /// <summary>
        /// Rebuilt from saved XML by SQLWizardModelRestore; the restored statement type defaults to
        /// Insert.
        /// </summary>
        private StatementType restoredStatementType = StatementType.Insert;
        private List<TableInfo>      restoredSelectedTableList    = new List<TableInfo>();
        private List<ColumnInfo>     restoredSelectedColumnList   = new List<ColumnInfo>();
        private List<ConditionInfo>  restoredConditionList        = new List<ConditionInfo>();
        private List<OrderByInfo>    restoredOrderByList          = new List<OrderByInfo>();
        private List<JoinRelationshipInfo> restoredJoinRelationshipList = new List<JoinRelationshipInfo>();
        private List<ColumnInfo>     restoreGroupByList           = new List<ColumnInfo>();

        /// <summary>
        /// Start at TableAliasUtil's reset position (-1 and 0, meaning the next alias is "A").
        /// SQLWizardModelRestore.SetTableAliasUtilIndex overwrites them when a saved SELECT has a
        /// tableAliasUtil element.
        /// </summary>
        private int restoredTableAliasUtilFirstCharIndex = TableAliasUtil.GetResetFirstCharIndex();
        private int restoredTableAliasUtilIndex = TableAliasUtil.GetResetIndex();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SQLWizardModel(WizardMode mode, string sqlStatement, ConfigElementField field, Action callbackAction)
        {
            this.mode         = mode;
            this.field        = field;
            this.sqlStatement = sqlStatement;
            // Starts with empty SQL text and XML, so SqlWizardResult is non-null before the wizard
            // writes a result.
            this.wizardResult = new SQLWizardResult(string.Empty, string.Empty);
            // Only an exact empty string starts a new statement (Add). Any other text, including
            // null, is edited (Edit).
            this.sqlEditMode  = (sqlStatement == string.Empty) ? EditMode.Add : EditMode.Edit;
            
            // SQLガイドを起動したタイミングで, DB接続を取得し, JOIN条件をWHERE句にjoinする必要があるかを取得する．
            DBConnection.GetDataBaseName(field, delegate(string str) {

                this.dbName = str;
                // A null or empty name ends the chain early: the callback still runs, but both
                // join settings keep their default false and JoinInWherePhraseAsked stays false.
                if (string.IsNullOrEmpty(this.dbName))
                {
                    callbackAction();
                    return;
                }
                // Each query is started inside the previous one's callback, so each answer is
                // stored before the next question is asked. callbackAction runs once, after
                // needJoinBracket has been set.
                DBConnection.IsJoinInWherePhrase(field, delegate(bool joinInWherePhrase) {

                    this.joinInWherePhrase      = joinInWherePhrase;
                    this.joinInWherePhraseAsked = true;
                    DBConnection.NeedJoinBracket(field, delegate(bool needJoinBracket) {
                        this.needJoinBracket = needJoinBracket;
                        callbackAction();
                    });
                });
            });
        }

        /// <summary>
        /// DSConfigのXMLのModel.
        /// </summary>
        public ConfigElementField ConfigElementField
        {
            get { return this.field; }
        }
        
        /// <summary>
        /// 編集モードを取得または設定します．
        /// </summary>
        public EditMode SqlEditMode
        {
            set { sqlEditMode = value; }
            get { return sqlEditMode; }
        }
        
        /// <summary>
        /// SQLWizardの結果のModelを取得または設定します．
        /// </summary>
        public SQLWizardResult SqlWizardResult
        {
            set { wizardResult = value; }
            get { return wizardResult; }
        }

        /// <summary>
        /// DB名を取得します．
        /// </summary>
        public string DatabaseName
        {
            // Null until the GetDataBaseName callback in the constructor stores the name.
            get { return dbName; }
        }

        /// <summary>
        /// SQLWizardのモードの取得します．
        /// </summary>
        public WizardMode WizardMode
        {
            get { return mode; }
        }

        /// <summary>
        /// SQLステートメント種別を取得または設定します。
        /// </summary>
        public StatementType SqlStatementType
        {
            get { return statementType; }
            set
            {
                // Read mode accepts only Select; Write and InParameter accept anything except
                // Select; any other mode accepts every type. A rejected value throws and leaves
                // statementType unchanged.
                if (mode == WizardMode.Read && value != StatementType.Select)
                {
                    throw new System.InvalidOperationException("mode: " + mode + ", statementType: " + statementType);
                }
                else if (mode == WizardMode.Write && value == StatementType.Select)
                {
                    throw new System.InvalidOperationException("mode: " + mode + ", statementType: " + statementType);
                }
                else if (mode == WizardMode.InParameter && value == StatementType.Select)
                {
                    throw new System.InvalidOperationException("mode: " + mode + ", statementType: " + statementType);
                }

                statementType = value;
            }
        }

        /// <summary>
        /// JOIN句の際にJOINした列を括弧で括るか否かを取得または設定します．
        /// </summary>
        public bool NeedJoinBracket
        {
            get {
                return needJoinBracket;
            }
            set {
                this.needJoinBracket = value;
            }
        }
        
        /// <summary>
        /// JOIN条件をWHERE句に記述するかを取得または設定します．
        /// これが true の場合は，SQLのJOIN句は作成されず，WHERE句にJOINした列を記入します．
        /// </summary>
        public bool JoinInWherePhrase
        {
            get {
                return joinInWherePhrase;
            }
            set {
                // Setting the value by hand also marks the question as answered.
                this.joinInWherePhrase = value;
                this.joinInWherePhraseAsked = true;
            }
        }
        
        /// <summary>
        /// DB接続から，JOIN条件をWHERE句にjoinする必要があるかを質問したかを取得します．
        /// </summary>
        public bool JoinInWherePhraseAsked
        {
            get {
                return joinInWherePhraseAsked;
            }
        }

        /// <summary>
        /// 復元時のエイリアスの初期開始文字 を取得または設定します。
        /// </summary>
        public int RestoredAliasFirstCharIndex
        {
            // Holds a saved value for TableAliasUtil's leading-letter counter; -1 means aliases
            // have no leading letter.
            get { return restoredTableAliasUtilFirstCharIndex; }
            set { restoredTableAliasUtilFirstCharIndex = value; }
        }

        /// <summary>
        /// 復元時のエイリアスのインデックス を取得または設定します。
        /// </summary>
        public int RestoredAliasIndex
        {
            get { return restoredTableAliasUtilIndex; }
            set { restoredTableAliasUtilIndex = value; }
        }

        /// <summary>
        /// 選択中テーブルリストを取得または設定します。
        /// </summary>
        public List<TableInfo> SelectedTableList
        {
            set { selectedTableList = value; }
            get { return selectedTableList; }
        }

        /// <summary>
        /// 選択中項目リストを取得または設定します。
        /// </summary>
        public List<ColumnInfo> SelectedColumnList
        {
            set { selectedColumnList = value; }
            get { return selectedColumnList; }
        }

        /// <summary>
        /// 選択中条件リストを取得または設定します。
        /// </summary>
        public List<ConditionInfo> ConditionList
        {
            set { conditionList = value; }
            get { return conditionList; }
        }

        /// <summary>
        /// 選択中ソートリストを取得または設定します。
        /// </summary>
        public List<OrderByInfo> OrderByList
        {
            set { orderByList = value; }
            get { return orderByList; }
        }

        /// <summary>
        /// 選択中結合リストを取得または設定します。
        /// </summary>
        public List<JoinRelationshipInfo> JoinRelationshipList
        {
            set { joinRelationshipList = value; }
            get { return joinRelationshipList; }
        }

        /// <summary>
        /// 選択中グループリストを取得または設定します。
        /// </summary>
        public List<ColumnInfo> GroupByList
        {
            set { groupByList = value; }
            get { return groupByList; }
        }

        /// <summary>
        /// 復元時の SQLステートメント種別を取得または設定します。
        /// </summary>
        public StatementType RestoredStatementType
        {
            get { return restoredStatementType; }
            set { restoredStatementType = value; }
        }

        /// <summary>
        /// 復元時に選択されたテーブルリストを取得します。
        /// </summary>
        public List<TableInfo> RestoredSelectedTableList
        { 
            // Getters only: these lists are filled through the AddRestore methods and are not
            // replaced.
            get { return restoredSelectedTableList; }
        }

        /// <summary>
        /// 復元時に選択された列リストを取得します。
        /// </summary>
        public List<ColumnInfo> RestoredSelectedColumnList
        {
            get { return restoredSelectedColumnList; }
        }

        /// <summary>
        /// 復元時に選択された条件リストを取得します。
        /// </summary>
        public List<ConditionInfo> RestoredConditionList
        {
            get { return restoredConditionList; }
        }

        /// <summary>
        /// 復元時に選択された結合リストを取得します。
        /// </summary>
        public List<JoinRelationshipInfo> RestoredJoinRelationshipList
        {
            get { return restoredJoinRelationshipList; }
        }

        /// <summary>
        /// 復元時に選択されたソートリストを取得します。
        /// </summary>
        public List<OrderByInfo> RestoredOrderByList
        {
            get { return restoredOrderByList; }
        }

        /// <summary>
        /// 復元時の列を追加します。
        /// </summary>
        public void AddRestoreSelectedColumn(ColumnInfo columnInfo)
        {
            restoredSelectedColumnList.Add(columnInfo);
        }

        /// <summary>
        /// 復元時のテーブルを追加します。
        /// </summary>
        public void AddRestoreSelectedTable(TableInfo tableInfo)
        {
            // Adds the table even if one with the same name and alias already exists;
            // GetRestoreSelectedTableInfo then returns the earliest one.
            restoredSelectedTableList.Add(tableInfo);
        }

        /// <summary>
        /// 復元時の条件を追加します。
        /// </summary>
        public void AddRestoreCondition(ConditionInfo conditionInfo)
        {
            restoredConditionList.Add(conditionInfo);
        }

        /// <summary>
        /// 復元時のソートを追加します。
        /// </summary>
        public void AddRestoreOrderBy(OrderByInfo orderByInfo)
        {
            restoredOrderByList.Add(orderByInfo);
        }

        /// <summary>
        /// 復元時の結合を追加します。
        /// </summary>
        public void AddRestoreJoinRelationship(JoinRelationshipInfo joinInfo)
        {
            restoredJoinRelationshipList.Add(joinInfo);
        }

        /// <summary>
        /// 復元時の指定テーブル名、テーブル別名からTableInfoを取得します。
        /// </summary>
        public TableInfo GetRestoreSelectedTableInfo(string tableName, string alias)
        {
            // Returns the first restored table whose name matches. A null alias accepts any alias;
            // otherwise the alias must match exactly. With tables (T, "A") and (T, "B"), asking
            // for (T, null) gives the first, (T, "B") gives the second, and (T, "C") gives null.
            foreach (TableInfo tableInfo in restoredSelectedTableList)
            {
                if (tableInfo.TableName == tableName)
                {
                    if(alias == null)
                    {
                        return tableInfo;
                    }
                    else if(tableInfo.TableAlias == alias)
                    {
                        return tableInfo;
                    }
                }
            }
            return null;
        }
    }
}
