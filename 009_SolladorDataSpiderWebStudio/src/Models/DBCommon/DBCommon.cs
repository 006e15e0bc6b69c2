using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.DBCommon
{
    /// <summary>
    /// Provides the utility methods for DBConnection.
    /// </summary>
    public static class DBConnection
    {
        #region GetTableStructure

        /// <summary>
        /// Gets the table structure's data by calling GetWizardTableStructure method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="tableName">The target table name for table structure to retrieve.</param>
        /// <param name="inProgressAction">When server invoke occued, while the processing maintained.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetTableStructure(ConfigElementField field, string tableName, Action inProgressAction, Action<string[][], QueryResultSetInfo> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getWizardTableStructure");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = tableName });

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    string[][] resultSet = null;
                    QueryResultSetInfo queryResultSetInfo = null;
                    // When the callback runs, exactly one of resultSet and queryResultSetInfo is
                    // non-null and the other stays null. Any other response type throws inside the
                    // response callback, and callbackAction is not called.
                    if (methodInvocationResponse.ResponseObject is string[][])
                    {
                        resultSet = (string[][])methodInvocationResponse.ResponseObject;
                    }
                    else if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                    {
                        queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                    }
                    else
                    {
                        throw new InvalidOperationException("ResponseObject is not string[][]");
                    }

                    if (callbackAction != null)
                    {
                        callbackAction(resultSet, queryResultSetInfo);
                    }
                };

            InvokeMethod(field, param, inProgressAction, responseHandler);
        }
        #endregion

        #region GetTableContent

        /// <summary>
        /// Gets the table contents' data by calling GetWizardColumnNames method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="tableName">The target table name for table contents to retrieve.</param>
        /// <param name="inProgressAction">When server invoke occued, while the processing maintained.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetTableContent(ConfigElementField field, string tableName, Action inProgressAction, Action<string[], string[][], QueryResultSetInfo> callbackAction)
        {
            //invokeMethod    
            MethodInvocationParam param = new MethodInvocationParam("getWizardColumnNames");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = tableName });


            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    if (methodInvocationResponse.ResponseObject is string[])
                    {
                        string[] columnNames = (string[])methodInvocationResponse.ResponseObject;
                        // This is a second round trip. The column names are held in this closure
                        // until getWizardData answers, then delivered together with the rows.
                        // inProgressAction is passed as null here so the busy notification fires
                        // only once, for the first request.
                        GetData(
                            field,
                            tableName,
                            null,
                            (dataTable, contentErrorInfo) =>
                            {
                                // If getWizardData answers with a QueryResultSetInfo, the callback
                                // gets the column names, a null row table and that info.
                                if (callbackAction != null)
                                {
                                    callbackAction(columnNames, dataTable, contentErrorInfo);
                                }
                            }
                        );
                    }
                    else if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                    {
                        QueryResultSetInfo queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                        if (callbackAction != null)
                        {
                            // When the column lookup itself answers with a QueryResultSetInfo, no
                            // data request is made, and both the names and the rows reach the
                            // callback as null.
                            callbackAction(null, null, queryResultSetInfo);
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("ResponseObject is not string[]");
                    }
                };

            InvokeMethod(field, param, inProgressAction, responseHandler);
        }
        #endregion

        #region GetData

        /// <summary>
        /// Gets the table contenst' data by calling GetWizardData method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="tableName">The target table name for table contents to retrieve.</param>
        /// <param name="inProgressAction">When server invoke occued, while the processing maintained.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetData(ConfigElementField field, string tableName, Action inProgressAction, Action<string[][], QueryResultSetInfo> callbackAction)
        {

            MethodInvocationParam param = new MethodInvocationParam("getWizardData");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = tableName });

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    string[][] resultSet = null;
                    QueryResultSetInfo queryResultSetInfo = null;
                    // Same rule as the structure lookup: exactly one of the two callback arguments
                    // is non-null, and any other type throws before the callback.
                    if (methodInvocationResponse.ResponseObject is string[][])
                    {
                        resultSet = (string[][])methodInvocationResponse.ResponseObject;
                    }
                    else if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                    {
                        queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                    }
                    else
                    {
                        throw new InvalidOperationException("ResponseObject is not string[][]");
                    }

                    if (callbackAction != null)
                    {
                        callbackAction(resultSet, queryResultSetInfo);
                    }
                };

            InvokeMethod(field, param, inProgressAction, responseHandler);
        }
        #endregion

        #region GetTableForeignkeys

        /// <summary>
        /// Gets the table foreignkeys' data by calling GetWizardForeignkeys method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="tableName">The target table name for table foreignkeys to retrieve.</param>
        /// <param name="inProgressAction">When server invoke occued, while the processing maintained.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetTableForeignkeys(ConfigElementField field, string tableName, Action inProgressAction, Action<string[][], QueryResultSetInfo> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getWizardForeignkeys");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = tableName });


            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                string[][] resultSet = null;
                QueryResultSetInfo queryResultSetInfo = null;
                // Same rule as the structure lookup: exactly one of the two callback arguments is
                // non-null, and any other type throws before the callback.
                if (methodInvocationResponse.ResponseObject is string[][])
                {
                    resultSet = (string[][])methodInvocationResponse.ResponseObject;
                }
                else if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                {
                    queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not string[][]");
                }

                if (callbackAction != null)
                {
                    callbackAction(resultSet, queryResultSetInfo);
                }
            };

            InvokeMethod(field, param, inProgressAction, responseHandler);
        }
        #endregion

        #region GetTableNames

        /// <summary>
        /// Gets the table names by calling GetDataBaseTablenames method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="inProgressAction">When server invoke occued, while the processing maintained.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetTableNames(ConfigElementField field, Action inProgressAction, Action<string[]> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getDataBaseTablenames");

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    string[] responseObject = null;

                    // Unlike the table lookups, an unexpected response type does not throw.
                    // Whenever the callback runs it gets a non-null array, which is empty when no
                    // string[] came back.
                    if (methodInvocationResponse.ResponseObject is string[])
                    {
                        responseObject = (string[])methodInvocationResponse.ResponseObject;
                    }
                    else
                    {
                        responseObject = new string[0];
                    }

                    if (callbackAction != null)
                    {
                        callbackAction(responseObject);
                    }
                };
            InvokeMethod(field, param, inProgressAction, responseHandler);
        }
        #endregion

        #region GetSqlWizardStatementXml

        /// <summary>
        /// Gets the target statement xml by calling GetSqlWizardStatementXml method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetSqlWizardStatementXml(ConfigElementField field, Action<string> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getSqlWizardStatementXml");

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                string responseString = null;

                // A null ResponseObject also fails the is-check and throws, so the callback never
                // receives null.
                if (methodInvocationResponse.ResponseObject is string)
                {
                    responseString = (string)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not string");
                }

                if (callbackAction != null)
                {
                    callbackAction(responseString);
                }
            };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region GetDataBaseName

        /// <summary>
        /// Gets the target database name by calling GetDatabaseCatalog method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetDataBaseName(ConfigElementField field, Action<string> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getDatabaseCatalog");

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                string responseString = null;
                // Any non-string response becomes an empty string here instead of throwing, so the
                // callback cannot tell an unexpected response apart from an empty name.
                if (methodInvocationResponse.ResponseObject is string)
                {
                    responseString = (string)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    responseString = "";
                }

                if (callbackAction != null)
                {
                    callbackAction(responseString);
                }
            };

            InvokeMethod(field, param, responseHandler);

        }

        #endregion

        #region GetInnerJoinExpression

        /// <summary>
        /// Gets the target inner-join expression unit by calling GetInnerJoinExpression method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="joinTableName">The join-target table's name.</param>
        /// <param name="leftTableColumn">The clicked column name from left-table.</param>
        /// <param name="rightTableColumn">The clicked column name from right-table.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetInnerJoinExpression(ConfigElementField field, string joinTableName, string leftTableColumn, string rightTableColumn, Action<string> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getInnerJoinExpression");
            // Each argument carries only a type tag and a value, so keep the order joinTableName,
            // leftTableColumn, rightTableColumn.
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = joinTableName });
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = leftTableColumn });
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = rightTableColumn });

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                string responseString = null;
                if (methodInvocationResponse.ResponseObject is string)
                {
                    responseString = (string)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not string");
                }

                if (callbackAction != null)
                {
                    callbackAction(responseString);
                }
            };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region GetOuterJoinExpression

        /// <summary>
        /// Gets the target outer-join expression unit by calling GetOuterJoinExpression method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="joinTableName">The join-target table's name.</param>
        /// <param name="leftTableColumn">The clicked column name from left-table.</param>
        /// <param name="rightTableColumn">The clicked column name from right-table.</param>
        /// <param name="isLeftOuter">Determine the join-target, is located in left side.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void GetOuterJoinExpression(ConfigElementField field, string joinTableName, string leftTableColumn, string rightTableColumn, bool isLeftOuter, Action<string> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("getOuterJoinExpression");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = joinTableName });
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = leftTableColumn });
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = rightTableColumn });
            // Each argument carries only a type tag and a value, no name, so the order of these
            // AddArgument calls is what pairs each value with its meaning. The bool goes last,
            // after the same three strings the inner-join call sends.
            param.AddArgument(new MethodInvocationArgument() { Type = "bool", Value = isLeftOuter });

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                string responseString = null;
                if (methodInvocationResponse.ResponseObject is string)
                {
                    responseString = (string)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not string");
                }

                if (callbackAction != null)
                {
                    callbackAction(responseString);
                }
            };
            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region IsJoinInWherePhrase

        /// <summary>
        /// Determined the join-untit is applyed into where-phrase or not by calling IsJoinInWherePhrase method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void IsJoinInWherePhrase(ConfigElementField field, Action<bool> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("isJoinInWherePhrase");

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                bool responseBoolean = false;
                // The bool arrives boxed in ResponseObject. A missing or non-bool value throws
                // rather than defaulting to false, so a false passed to the callback always came
                // from the response.
                if (methodInvocationResponse.ResponseObject is bool)
                {
                    responseBoolean = (bool)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not bool");
                }

                if (callbackAction != null)
                {
                    callbackAction(responseBoolean);
                }
            };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region NeedJoinBracket

        /// <summary>
        /// Determined the join-unit is need to applyed the is JoinBracket by calling NeedJoinBracket method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void NeedJoinBracket(ConfigElementField field, Action<bool> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("needJoinBracket");

            Action<MethodInvocationResponse> responseHandler =
            (methodInvocationResponse) =>
            {
                bool responseBoolean = false;
                // Same rule as isJoinInWherePhrase: a missing or non-bool value throws instead of
                // being read as false.
                if (methodInvocationResponse.ResponseObject is bool)
                {
                    responseBoolean = (bool)methodInvocationResponse.ResponseObject;
                }
                else
                {
                    throw new InvalidOperationException("ResponseObject is not bool");
                }

                if (callbackAction != null)
                {
                    callbackAction(responseBoolean);
                }
            };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region ExecuteQuery

        /// <summary>
        /// Gets the executed-sql-statement's execute result data by calling ExecuteQuery method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="sql">the target sql stirng statment to preview.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void ExecuteQuery(ConfigElementField field, string sql, Action<QueryResultSetInfo> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("executeQuery");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = sql });

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    QueryResultSetInfo queryResultSetInfo = new QueryResultSetInfo();

                    // Null here means InvokeMethod received a response that was not a
                    // MethodInvocationResponse.
                    if (methodInvocationResponse == null)
                    {
                        throw new InvalidOperationException("ResponseObject is null.");
                    }

                    if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                    {
                        queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                    }
                    else
                    {
                        throw new InvalidOperationException("ResponseObject is not SQLWizardResultSet");
                    }

                    if (callbackAction != null)
                    {
                        callbackAction(queryResultSetInfo);
                    }
                };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region ExecuteUpdate

        /// <summary>
        /// Executeds the target executing-sql-statement by calling ExecuteUpdate method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="sql">the target sql stirng statment to preview.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void ExecuteUpdate(ConfigElementField field, string sql, Action<QueryResultSetInfo> callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("executeUpdate");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = sql });

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    // For an int response this fresh instance is the one the callback receives.
                    // Only its return code and message are filled in.
                    QueryResultSetInfo queryResultSetInfo = new QueryResultSetInfo();

                    if (methodInvocationResponse == null)
                    {
                        throw new InvalidOperationException("ResponseObject is null.");
                    }

                    // A QueryResultSetInfo from executeUpdate is treated as an error report. Its
                    // return code is overwritten with Failed whatever it held, on the same object
                    // the callback then receives.
                    if (methodInvocationResponse.ResponseObject is QueryResultSetInfo)
                    {
                        queryResultSetInfo = (QueryResultSetInfo)methodInvocationResponse.ResponseObject;
                        queryResultSetInfo.SQLReturnCode = QueryResultSetInfo.ExecReturnCode.Failed;
                    }
                    else if (methodInvocationResponse.ResponseObject is int)
                    {
                        queryResultSetInfo.SQLReturnCode = QueryResultSetInfo.ExecReturnCode.Completed;
                        queryResultSetInfo.UpdatedMessage = String.Format(Resources.ModelsStrings.DBCommonExecTestUpdateResultMessage, (int)methodInvocationResponse.ResponseObject);
                    }
                    else
                    {
                        throw new InvalidOperationException("ResponseObject type is invalid.");
                    }

                    if (callbackAction != null)
                    {
                        callbackAction(queryResultSetInfo);
                    }
                };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region SetSqlWizardStatement

        /// <summary>
        /// Sets the executed-sql-statement's execute result data by calling SetSqlWizardStatement method by SingleItemProperty constraint invoke event.
        /// </summary>
        /// <param name="field">The given field for invoke.</param>
        /// <param name="xml">the target xml'data statment to preview.</param>
        /// <param name="callbackAction">The target callback action to control data binding</param>
        public static void SetSqlWizardStatement(ConfigElementField field, string xml, Action callbackAction)
        {
            //invokeMethod
            MethodInvocationParam param = new MethodInvocationParam("setSqlWizardStatementXml");
            param.AddArgument(new MethodInvocationArgument() { Type = "string", Value = xml });

            Action<MethodInvocationResponse> responseHandler =
                (methodInvocationResponse) =>
                {
                    // Null here means InvokeMethod received a response that was not a
                    // MethodInvocationResponse.
                    if (methodInvocationResponse == null)
                    {
                        throw new InvalidOperationException("ResponseObject is null.");
                    }


                    // Unlike the other methods, the callback is invoked without a null check, so
                    // callers must pass one. The ResponseObject content is ignored, and any
                    // non-null response counts as completion.
                    callbackAction();
                };

            InvokeMethod(field, param, responseHandler);
        }
        #endregion

        #region  Common Method

        /// <summary>
        /// Invokes the method.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="param">The param.</param>
        /// <param name="inProgressAction">The in progress action.</param>
        /// <param name="callbackAction">The callback action.</param>
        private static void InvokeMethod(ConfigElementField field, MethodInvocationParam param, Action inProgressAction, Action<MethodInvocationResponse> callbackAction)
        {
            // This runs synchronously before the request is handed to the field, so a busy
            // indicator is shown before any response can arrive.
            if (inProgressAction != null)
            {
                inProgressAction();
            }
            // All requests go through this overload. Methods that show no progress call it
            // directly.
            InvokeMethod(field, param, callbackAction);
        }

        /// <summary>
        /// Invokes the method.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="param">The param.</param>
        /// <param name="callbackAction">The callback action.</param>
        private static void InvokeMethod(ConfigElementField field, MethodInvocationParam param, Action<MethodInvocationResponse> callbackAction)
        {
            // Nothing is returned here. Every public method in this class reports its result only
            // through callbackAction, from within the callback given to OnActionPerformed.
            field.OnActionPerformed(param, (response) =>
            {
                // Any response that is not a MethodInvocationResponse, including null, is passed
                // on as null, so every handler receives either a typed response or null.
                if (response is MethodInvocationResponse)
                {
                    if (callbackAction != null)
                    {
                        callbackAction((MethodInvocationResponse)response);
                    }
                }
                else
                {
                    if (callbackAction != null)
                    {
                        callbackAction(null);
                    }
                }
                // Clearing the captured delegate after the first call means that if
                // OnActionPerformed invokes this callback more than once, only the first response
                // reaches the handler. Later calls find it null and do nothing.
                callbackAction = null;
            });
        }
        #endregion
    }
}

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    /// <summary>
    /// FileInputFillin UI
    /// </summary>
    public partial class FileInputFillin : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileInputFillin"/> class.
        /// </summary>
        public FileInputFillin()
        {
            // PathTextBox and BrowseButton exist only after this call; Length, the style callback
            // and both choosers use them.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The UseSmallButtonStyleProperty.
        /// </summary>
        public static readonly DependencyProperty UseSmallButtonStyleProperty =
            DependencyProperty.Register("UseSmallButtonStyle", typeof(bool), typeof(FileInputFillin),
            new PropertyMetadata(false, OnUseSmallButtonStyleChanged));

        /// <summary>
        /// Gets or sets a value indicating whether [use small button style].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use small button style]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSmallButtonStyle
        {
            get { return (bool)GetValue(UseSmallButtonStyleProperty); }
            set { SetValue(UseSmallButtonStyleProperty, value); }
        }

        private int length;

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            get { return length; }
            set
            {
                length = value;
                // For a TextBox, MaxLength 0 means no limit. length is stored before MaxLength is
                // set, so a value the text box rejects still leaves the field changed.
                this.PathTextBox.MaxLength = value;
            }
        }

        private string[] fileExtensions;

        /// <summary>
        /// Gets or sets the file extensions.
        /// </summary>
        /// <value>
        /// The file extensions.
        /// </value>
        public string[] FileExtensions
        {
            get { return this.fileExtensions; }
            set { this.fileExtensions = value; }
        }

        private string fileDescription;

        /// <summary>
        /// Gets or sets the file description.
        /// </summary>
        /// <value>
        /// The file description.
        /// </value>
        public string FileDescription
        {
            get { return this.fileDescription; }
            set { this.fileDescription = value; }
        }

        private bool isServerLocal;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is server local.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is server local; otherwise, <c>false</c>.
        /// </value>
        public bool IsServerLocal
        {
            get { return this.isServerLocal; }
            set { this.isServerLocal = value; }
        }

        private FileSelectionMode mode;

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public FileSelectionMode Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }
        #endregion

        #region Evetns Listener

        /// <summary>
        /// Handles the Click event of the BrowseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // Only these two modes open a dialog; any other Mode makes the button do nothing.
            switch (this.Mode)
            {
                case FileSelectionMode.DirectoriesOnly:
                    OpenDirectoryChooser();
                    break;
                case FileSelectionMode.FilesAndDirectories:
                    OpenFileChooser();
                    break;
            }
        }

        /// <summary>
        /// Opens the directory chooser.
        /// </summary>
        public void OpenDirectoryChooser()
        {
            // IsServerLocal decides which file system the dialog browses, and the current text,
            // trimmed, is the starting directory.
            Sollador.DataSpider.WebStudio.Models.FileSystem.FileSystemType fileSystemType = IsServerLocal ? Models.FileSystem.FileSystemType.ServerLocal : Models.FileSystem.FileSystemType.DataSpider;
            Controls.DirectoryChooser.DirectoryChooserDialog chooser =
                new Controls.DirectoryChooser.DirectoryChooserDialog(this.PathTextBox.Text.Trim(), fileSystemType);

            chooser.Closed += new Controls.DirectoryChooser.DirectoryChooserDialogClosedEventHandler(directoryChooser_Closed);
            chooser.ShowDialog();
        }

        /// <summary>
        /// Handles the Closed event of the directoryChooser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser.DirectoryChooserDialogClosedEventArgs"/> instance containing the event data.</param>
        private void directoryChooser_Closed(object sender, Controls.DirectoryChooser.DirectoryChooserDialogClosedEventArgs e)
        {
            if (e.Result == Controls.DirectoryChooser.DirectoryChooserDialogResult.OK)
            {
                // Closing the dialog with any result other than OK leaves the existing path text
                // unchanged.
                this.PathTextBox.Text = e.Path;
            }
        }

        /// <summary>
        /// Opens the file chooser.
        /// </summary>
        private void OpenFileChooser()
        {
            string path = this.PathTextBox.Text.Trim();
            // For an absolute path the dialog opens in its parent folder, the one that contains
            // the current file. A relative or empty path is passed through unchanged.
            if (Models.FileSystem.FilePath.IsAbsolute(path))
            {
                path = new Models.FileSystem.FilePath(path).ParentAbsolutePath;
            }

            // Same file system choice as in OpenDirectoryChooser.
            Sollador.DataSpider.WebStudio.Models.FileSystem.FileSystemType fileSystemType = IsServerLocal ? Models.FileSystem.FileSystemType.ServerLocal : Models.FileSystem.FileSystemType.DataSpider;
            Controls.FileChooser.FileChooserDialog chooser = new Controls.FileChooser.FileChooserDialog(path, fileSystemType);
            // A single filter is built from FileExtensions and FileDescription as they are when
            // the button is clicked.
            chooser.AddFilter(new Controls.FileChooser.FileFilter(FileExtensions, FileDescription));
            chooser.Closed += new EventHandler<Controls.FileChooser.FileChooserDialogClosedEventArgs>(fileChooser_Closed);
            chooser.ShowOpenDialog();
        }

        /// <summary>
        /// Handles the closed event of the fileChooser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Sollador.DataSpider.WebStudio.Views.Controls.FileChooser.FileChooserDialogClosedEventArgs"/> instance containing the event data.</param>
        private void fileChooser_Closed(object sender, Controls.FileChooser.FileChooserDialogClosedEventArgs e)
        {
            if (e.Result == Controls.FileChooser.FileChooserDialogResult.OK)
            {
                // Closing the dialog with any result other than OK leaves the existing path text
                // unchanged.
                this.PathTextBox.Text = e.Path;
            }
        }

        /// <summary>
        /// Called when [use small button style changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnUseSmallButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with FileInputFillin as owner.
            FileInputFillin self = (FileInputFillin)d;
            bool newValue = (bool)e.NewValue;

            // Both style keys are looked up in this control's own Resources, so both must be
            // defined there. The default false never triggers this callback, so the button keeps
            // the style set in markup until UseSmallButtonStyle changes.
            self.BrowseButton.Style = (Style)(newValue ?
                self.Resources["SmallButtonStyle"] : self.Resources["DefaultButtonStyle"]);
        }
        #endregion
    }
}

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    /// <summary>
    /// Default input fillin UI
    /// </summary>
    public partial class Fillin : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Fillin"/> class.
        /// </summary>
        public Fillin()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        private int length;

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            get { return length; }
            // This value is only stored; unlike FileInputFillin.Length it is not applied to any
            // text box here.
            set { length = value; }
        }
        #endregion
    }
}

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    /// <summary>
    /// Multi-selection input fillin UI
    /// </summary>
    public partial class FillinMulti : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FillinMulti"/> class.
        /// </summary>
        public FillinMulti()
        {
            InitializeComponent();
        }
        #endregion
    }
}

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    /// <summary>
    /// Information constraint UI
    /// </summary>
    public partial class InformationConstraint : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationConstraint"/> class.
        /// </summary>
        public InformationConstraint()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            // Title and Message keep no state of their own. They read and write InfomationPane
            // directly, so they always reflect what the pane holds.
            get { return this.InfomationPane.Header; }
            set { this.InfomationPane.Header = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get { return this.InfomationPane.Message; }
            set { this.InfomationPane.Message = value; }
        }
        #endregion
    }
}

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    /// <summary>
    /// Provides the UI for the sqlwizard's label control.
    /// </summary>
    public partial class LabelControl : UserControl
    {
        #region Page Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelControl"/> class.
        /// </summary>
        public LabelControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Property Text

        /// <summary>
        /// The Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LabelControl), new PropertyMetadata(
                new PropertyChangedCallback(
                    delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                    {
                        ((LabelControl)d).TextBlock.Text = (string)e.NewValue;
                    })));

        private static PropertyChangedCallback cbb;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            // The registered callback copies each new value into TextBlock. The default is null
            // and callbacks do not fire for the default, so TextBlock shows its markup text until
            // Text is first set. Reading Text returns the dependency value, not TextBlock.Text.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion
    }
}
