/*
 * Drives a multi-page SQL wizard for one configuration field. The constructor reads any existing
 * SQL text from the field and builds a SQLWizardModel. The model's callback either starts a fresh
 * wizard or restores lists from the statement XML that DBConnection returns, and then creates the
 * four page view models. Page view models hold the editable state while the wizard runs; Update
 * copies that state back into the shared model, running the join-expression refresh
 * asynchronously. Progress is tracked by a status that public callers can only move forward.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
    using Sollador.DataSpider.WebStudio.Models;
    using Sollador.DataSpider.WebStudio.Models.DBCommon;
    using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
    using Sollador.DataSpider.WebStudio.Models.Properties;
    using Sollador.DataSpider.WebStudio.Models.SQLWizard;
    using Sollador.DataSpider.WebStudio.Services;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
    using System.Collections.Generic;
    using System.Linq;
    using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
    using Sollador.DataSpider.Framework.Util;

    /// <summary>
    /// Owns the shared SQLWizardModel and the page view models, which each receive this instance so
    /// they can read and write the common state.
    /// </summary>
    public class SQLWizardViewModel : StudioBaseViewModel
    {
        private SQLWizardModel sqlWizardModel;

        private BaseInfoWizardDialogPageViewModel baseInfoWizardDialogPageViewModel;
        private JoinTablesInfoWizardDialogPageViewModel joinTablesInfoWizardDialogPageViewModel;
        private DetailedInfoWizardDialogPageViewModel detailedInfoWizardDialogPageViewModel;
        private ExecutionInfoWizardDialogPageViewModel executionInfoWizardDialogPageViewModel;
         
        /// <summary>
        /// Page-visibility flags: the join page starts shown and the detailed page starts hidden,
        /// but callers may change either one.
        /// </summary>
        private bool hasJoinTablesInfoPage;
        private bool hasDetailedInfoPage;

        /// <summary>
        /// Wizard progress; the constructor assigns it directly, while outside code goes through
        /// SqlWizardStatus, which only lets it advance.
        /// </summary>
        private SQLWizardStatus status;
        private QueryResultSetInfo resultSet;
        private EditorContext editorCotext;

        public SQLWizardViewModel(StudioContext context, WizardMode mode, ConfigElementField field, EditorContext editorContext, System.Action callbackAction)
            : base(context)
        {
            this.editorCotext = editorContext;

            this.hasJoinTablesInfoPage = true;
            this.hasDetailedInfoPage = false;

            // Alias numbering starts over for each wizard; a restored statement later moves it on
            // with SetInitialIndex.
            TableAliasUtil.Reset();

            string sqlStatement = "";

            var elementProperty = field.Property;
            this.resultSet = new QueryResultSetInfo();
            
            // Only a SimpleProperty carries SQL text; any other property, or none, leaves the
            // statement empty, and an empty statement never enters the restore branch.
            if (elementProperty != null && elementProperty is SimpleProperty)
            {
                sqlStatement = (elementProperty as SimpleProperty).Value;
            }

            // The lambda picks the wizard's starting state. Every path that completes ends in
            // CreateViewModels, which in turn calls the caller's callbackAction.
            sqlWizardModel = new SQLWizardModel(mode, sqlStatement, field, () =>
            {   
                // With no database name there is nothing to restore against, so the wizard starts
                // fresh in the default statement type for the mode.
                if (string.IsNullOrEmpty(sqlWizardModel.DatabaseName))
                {
                    status = SQLWizardStatus.Start;

                    InitStatementType(mode);
                    CreateViewModels(field, () => 
                    {
                        if (callbackAction != null) callbackAction();
                    });

                    return;
                }

                // An existing statement can only be reopened through its stored wizard XML, which
                // is fetched asynchronously for the field.
                if (sqlStatement != "")
                {
                    SQLWizardModelRestore restoreModel = new SQLWizardModelRestore(sqlWizardModel, sqlStatement, field);

                    DBConnection.GetSqlWizardStatementXml(field, (statementXml) => 
                    {
                        // No stored XML means the statement cannot be rebuilt into wizard lists,
                        // so it falls back to a fresh start.
                        if (string.IsNullOrEmpty(statementXml))
                        {
                            status = SQLWizardStatus.Start;

                            InitStatementType(mode);
                            CreateViewModels(field, () => 
                            {
                                if (callbackAction != null) callbackAction();
                            });
                        }
                        else
                        {
                            // Restoring a complete statement puts the wizard at its final step;
                            // this direct assignment skips the forward-only setter.
                            status = SQLWizardStatus.ExecutionInfoDone;
                            restoreModel.RestoredXml = statementXml;
                            restoreModel.Init();
                            // When restoreModel.IsEditedSqlStatement reports true, the user is
                            // asked to confirm. Only a Yes answer resets the wizard and builds the
                            // pages from scratch.
                            if (restoreModel.IsEditedSqlStatement())
                            {
                                var service = this.StudioContext.GetUiService<IStudioUiService>();
                                service.ShowConfirmDialog(
                                    SQLWizardStrings.SqlModifiedDialogTitle,
                                    SQLWizardStrings.SqlModifiedDialogMessage,
                                    (result) =>
                                {
                                    if (result.Option == ConfirmDialogOption.Yes)
                                    {
                                        status = SQLWizardStatus.Start;
                                        InitStatementType(mode);

                                        CreateViewModels(field, () => 
                                        {
                                            if (callbackAction != null) callbackAction();
                                        });
                                    }
                                });
                            }
                            else
                            {
                                restoreModel.Restore(
                                    () =>
                                    {
                                        // The restored type is set through the property, so it
                                        // ends up in sqlWizardModel.SqlStatementType as well as in
                                        // RestoredStatementType.
                                        this.SqlStatementType = restoreModel.RestoredStatementType;

                                        sqlWizardModel.RestoredStatementType = restoreModel.RestoredStatementType;
                                        // Each working list is a new List built from its Restored
                                        // counterpart, so adding or removing items in the wizard
                                        // leaves the Restored lists unchanged.
                                        sqlWizardModel.SelectedTableList = new List<TableInfo>(sqlWizardModel.RestoredSelectedTableList);
                                        // For Delete, the column list gets exactly one ColumnInfo
                                        // built from the first restored table. This requires
                                        // RestoredSelectedTableList to hold at least one table.
                                        if (this.SqlStatementType == StatementType.Delete)
                                        {
                                            sqlWizardModel.SelectedColumnList = new List<ColumnInfo>();
                                            TableInfo table = sqlWizardModel.RestoredSelectedTableList[0];
                                            ColumnInfo column = new ColumnInfo(table);
                                            sqlWizardModel.SelectedColumnList.Add(column);
                                        }
                                        else
                                        {
                                            sqlWizardModel.SelectedColumnList = new List<ColumnInfo>(sqlWizardModel.RestoredSelectedColumnList);
                                        }
                                        sqlWizardModel.JoinRelationshipList = new List<JoinRelationshipInfo>(sqlWizardModel.RestoredJoinRelationshipList);
                                        sqlWizardModel.ConditionList = new List<ConditionInfo>(sqlWizardModel.RestoredConditionList);
                                        sqlWizardModel.OrderByList = new List<OrderByInfo>(sqlWizardModel.RestoredOrderByList);

                                        // Moves the alias counters past the restored aliases, so
                                        // aliases created later continue from there instead of
                                        // from the reset done at construction.
                                        TableAliasUtil.SetInitialIndex(sqlWizardModel.RestoredAliasFirstCharIndex, sqlWizardModel.RestoredAliasIndex);

                                        CreateViewModels(field, () => 
                                        {
                                            if (callbackAction != null) callbackAction();
                                        });
                                    }
                                );
                            }
                        }
                    });
                }
                else
                {
                    status = SQLWizardStatus.Start;

                    InitStatementType(mode);
                    CreateViewModels(field, () =>
                    {
                        if (callbackAction != null) callbackAction();
                    });
                }
            });
        }

        public SQLWizardModel SqlWizardModel
        {
            get { return sqlWizardModel; }
        }

        public BaseInfoWizardDialogPageViewModel BaseInfoWizardDialogPageViewModel
        {
            get { return baseInfoWizardDialogPageViewModel; }
        }

        public JoinTablesInfoWizardDialogPageViewModel JoinTablesInfoWizardDialogPageViewModel
        {
            get { return joinTablesInfoWizardDialogPageViewModel; }
        }

        public DetailedInfoWizardDialogPageViewModel DetailedInfoWizardDialogPageViewModel
        {
            get { return detailedInfoWizardDialogPageViewModel; }
        }

        public ExecutionInfoWizardDialogPageViewModel ExecutionInfoWizardDialogPageViewModel
        {
            get { return executionInfoWizardDialogPageViewModel; }
        }

        public ConfigElementField ConfigElementField
        {
            get { return sqlWizardModel.ConfigElementField; }
        }

        public EditorContext EditorContext
        {
            get { return editorCotext; }
        }

        /// <summary>
        /// The setter moves status forward only: an assigned value that compares lower than or
        /// equal to the current one is ignored. For example, once ExecutionInfoDone is reached,
        /// assigning Start here has no effect.
        /// </summary>
        public SQLWizardStatus SqlWizardStatus
        {
            get { return this.status; }
            set 
            {
                if (status < value)
                {
                    status = value;
                }
            }
        }

        public StatementType SqlStatementType
        {
            get
            {
                return sqlWizardModel.SqlStatementType;
            }
            set
            {
                sqlWizardModel.SqlStatementType = value;
            }
        }

        public EditMode SqlEditMode
        {
            get
            {
                return sqlWizardModel.SqlEditMode;
            }
        }

        public QueryResultSetInfo ResultSetInfo 
        {
            get { return this.resultSet; }
            set { this.resultSet = value; }
        }

        public bool HasJoinTablesInfoPage
        {
            get { return this.hasJoinTablesInfoPage; }
            set { this.hasJoinTablesInfoPage = value; }
        }

        public bool HasDetailedInfoPage
        {
            get { return this.hasDetailedInfoPage; }
            set { this.hasDetailedInfoPage = value; }
        }

        /// <summary>
        /// Read from static state in SelectedColumnControlViewModel, not from this instance's
        /// model.
        /// </summary>
        public List<TableInfo> SelectedTableList
        {
            get { return SelectedColumnControlViewModel.GetCurrentSelectedTableList(); }
        }

        /// <summary>
        /// This property and the two list properties that follow copy the page view model's
        /// collection, so a caller that changes the result leaves the page untouched.
        /// </summary>
        public List<ColumnInfo> SelectedColumnList
        {
            get { return new List<ColumnInfo>(BaseInfoWizardDialogPageViewModel.SelectedColumnControlViewModel.SelectedColumnList); }
        }

        public List<JoinRelationshipInfoViewModel> JoinRelationshipList
        {
            get { return new List<JoinRelationshipInfoViewModel>(JoinTablesInfoWizardDialogPageViewModel.RelationshipList); }
        }

        public bool NeedJoinBracket
        {
            get { return sqlWizardModel.NeedJoinBracket; }
            set { sqlWizardModel.NeedJoinBracket = value; }
        }

        public bool JoinInWherePhrase
        {
            get { return sqlWizardModel.JoinInWherePhrase; }
            set { sqlWizardModel.JoinInWherePhrase = value; }
        }

        public bool JoinInWherePhraseAsked
        {
            get { return sqlWizardModel.JoinInWherePhraseAsked; }
        }

        public List<ConditionInfoViewModel> ConditionList
        {
            get { return new List<ConditionInfoViewModel>(DetailedInfoWizardDialogPageViewModel.WhereClauseSettingControlViewModel.ConditionList); }
        }

        public List<OrderByInfoViewModel> OrderByList
        {
            get { return new List<OrderByInfoViewModel>(DetailedInfoWizardDialogPageViewModel.OrderByClauseSettingControlViewModel.SortList); }
        }

        /// <summary>
        /// Unlike the neighbouring list properties, this one hands back the detailed page's list
        /// itself, not a copy.
        /// </summary>
        public List<ColumnInfo> GroupByList
        {
            get { return DetailedInfoWizardDialogPageViewModel.GroupByList; }
        }

        /// <summary>
        /// Merges the selected tables and then the joined tables into one list, keeping first
        /// occurrences and skipping duplicates by Contains. Example: selected [A, B] and joined [B,
        /// C] give [A, B, C]. A null source is skipped; if both are null the result is empty.
        /// </summary>
        public static List<TableInfo> CreateTableOptionList()
        {
            List<TableInfo> result = new List<TableInfo>();

            List<TableInfo> selectedTableList = SelectedColumnControlViewModel.GetCurrentSelectedTableList();
            List<TableInfo> joinTableList = JoinTablesInfoWizardDialogPageViewModel.GetCurrentJoinedTableList();

            if (selectedTableList != null)
            {
                foreach (TableInfo ti in selectedTableList)
                {
                    if (!result.Contains(ti)) result.Add(ti);
                }
            }
            if (joinTableList != null)
            {
                foreach (TableInfo ti in joinTableList)
                {
                    if (!result.Contains(ti)) result.Add(ti);
                }
            }

            return result;
        }

        /// <summary>
        /// View models are refreshed before the models because UpdateModels reads the page lists.
        /// The execution statement view is refreshed only when a callback is given.
        /// </summary>
        public void Update(System.Action callbackAction)
        {
            UpdateViewModels();
            UpdateModels(() =>
            {
                if (callbackAction != null)
                {
                    ExecutionInfoWizardDialogPageViewModel.ExecutionStatementControlViewModel.Update();
                    callbackAction();
                }
            });
        }

        public void UpdateViewModels()
        {
            // Each page first prunes or refreshes its own entries against the current table
            // choices, then the models are rebuilt from them.
            JoinTablesInfoWizardDialogPageViewModel.Update();
            DetailedInfoWizardDialogPageViewModel.OrderByClauseSettingControlViewModel.Update();
            DetailedInfoWizardDialogPageViewModel.WhereClauseSettingControlViewModel.Update();
        }

        /// <summary>
        /// The three synchronous copies run first; callbackAction runs only after the asynchronous
        /// join update reports completion.
        /// </summary>
        public void UpdateModels(System.Action callbackAction)
        {
            UpdateSelectedColumnsModel();
            UpdateConditionsModel();
            UpdateOrderBysModel();
            UpdateJoinRelationshipsModel(() =>
            {
                if (callbackAction != null) callbackAction();
            });
        }

        public void UpdateSelectedColumnsModel()
        {
            // Tables come from the merged selected and joined list, not from the base page alone.
            sqlWizardModel.SelectedTableList = CreateTableOptionList();
            sqlWizardModel.SelectedColumnList = SelectedColumnList;
        }

        /// <summary>
        /// Rebuilds the join list from the page's relationship view models, then recomputes every
        /// join expression before calling back.
        /// </summary>
        public void UpdateJoinRelationshipsModel(System.Action callbackAction)
        {
            sqlWizardModel.JoinRelationshipList 
                = new List<JoinRelationshipInfo>(JoinRelationshipList.Select(item => item.Model));

            // With no joins there is nothing to wait for, so the callback runs at once.
            if (sqlWizardModel.JoinRelationshipList != null && sqlWizardModel.JoinRelationshipList.Count > 0)
            {
                AsyncCountDownLatch.BeginInvoke((latch) =>
                {
                    foreach (var joinModel in sqlWizardModel.JoinRelationshipList)
                    {
                        // The latch is counted up once per join before its update starts and
                        // counted down once in that update's completion callback, so Wait returns
                        // after every join has reported back.
                        latch.CountUp();

                        joinModel.UpdateJoinExpression(
                            sqlWizardModel.ConfigElementField, 
                            () => 
                            {
                                latch.CountDown();
                            });
                    }
                    latch.Wait();

                    if (callbackAction != null) callbackAction();
                },
                0);
            }
            else
            {
                if (callbackAction != null) callbackAction();
            }

            
        }

        /// <summary>
        /// Rebuilds the model's condition list from the WHERE page's current entries, in their
        /// displayed order; the ORDER BY method below does the same with the sort entries.
        /// </summary>
        public void UpdateConditionsModel()
        {
            sqlWizardModel.ConditionList
                = new List<ConditionInfo>(ConditionList.Select(item => item.Model));
        }

        public void UpdateOrderBysModel()
        {
            sqlWizardModel.OrderByList
                = new List<OrderByInfo>(OrderByList.Select(item => item.Model));
        }

        /// <summary>
        /// Keeps the result and shows its error stack trace on the execution page's error view.
        /// </summary>
        public void UpdateResultSet(QueryResultSetInfo resultSetInfo)
        {
            ResultSetInfo = resultSetInfo;
            ExecutionInfoWizardDialogPageViewModel.ExecutionErrorControlViewModel.ErrorStackTrace = resultSetInfo.ErrorStackTrace;
        }

        /// <summary>
        /// The Clear methods empty the model's existing lists in place; each list must already
        /// exist.
        /// </summary>
        public void ClearJoinRelationshipsModel()
        {
            sqlWizardModel.JoinRelationshipList.Clear();
        }

        public void ClearConditionsModel()
        {
            sqlWizardModel.ConditionList.Clear();
        }

        public void ClearOrderBysModel()
        {
            sqlWizardModel.OrderByList.Clear();
        }

        /// <summary>
        /// Replaces the result with an empty QueryResultSetInfo.
        /// </summary>
        public void ClearResultSet()
        {
            ResultSetInfo = new QueryResultSetInfo();
        }

        /// <summary>
        /// Read mode starts as Select and Write mode as Insert; any other mode leaves the statement
        /// type as it is.
        /// </summary>
        private void InitStatementType(WizardMode mode)
        {
            if (mode == WizardMode.Read)
            {
                SqlStatementType = StatementType.Select;
            }
            else if (mode == WizardMode.Write)
            {
                SqlStatementType = StatementType.Insert;
            }
        }

        /// <summary>
        /// Builds all four page view models on the static Studio.StudioContext and hands each one
        /// this instance. The base page must exist before SelectedColumnList is read, because that
        /// property goes through it.
        /// </summary>
        private void CreateViewModels(ConfigElementField field, System.Action callbackAction)
        {
            baseInfoWizardDialogPageViewModel = new BaseInfoWizardDialogPageViewModel(Studio.StudioContext, field, this);
            joinTablesInfoWizardDialogPageViewModel = new JoinTablesInfoWizardDialogPageViewModel(Studio.StudioContext, this);
            detailedInfoWizardDialogPageViewModel = new DetailedInfoWizardDialogPageViewModel(Studio.StudioContext,this);
            executionInfoWizardDialogPageViewModel = new ExecutionInfoWizardDialogPageViewModel(Studio.StudioContext,this);

            string selectedTableName = "";
            // In Edit mode the table of the first selected column is passed on so the base page
            // can preselect it; otherwise an empty name is passed.
            if (SqlEditMode == EditMode.Edit
                && SelectedColumnList != null && SelectedColumnList.Count > 0)
            {
                selectedTableName = SelectedColumnList[0].TableName;
            }
            baseInfoWizardDialogPageViewModel.GetTableNames(selectedTableName, ()=> 
            {
                if (callbackAction != null) callbackAction();
            });
        }

	}
}
