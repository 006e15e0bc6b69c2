/*
 * Lets the user build the condition text of a SOQL WHERE clause for one Salesforce object. The
 * constructor runs a fixed setup sequence: it fills targetFieldsMap through the overridable
 * initializeVariable, copies that map into the left-hand field grid, and starts the right-hand
 * condition grid empty. Adding fields by button or double click appends condition rows. Removing
 * rows, ending a cell edit, or changing an operator or AND/OR combo box all rebuild the text
 * through showSqlTextBox and createSql. selectedCount is shared state that must track the number
 * of condition rows, because it decides where the AND/OR joiners go. OK copies the text box into
 * sqlString for getResult and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using ZalleNor.SalesforceWebAssistant.Common;
using System.Collections.ObjectModel;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;
using ZalleNor.SalesforceWebAssistant.Common.Resources;
using System.Text;


namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class SQLCreateNormalDialog : ChildWindow
    {
        protected Common.SObjectStructureWrapper sObjectStructureWrapper;

        /// <summary>
        /// Stays null when the public one-argument constructor is used; only the protected
        /// constructor sets it.
        /// </summary>
        protected List<SObjectStructureWrapper> sObjectStructureWrapperList;

        /// <summary>
        /// Set only by createButton_Click, so getResult returns null after Cancel or before OK.
        /// </summary>
        private string sqlString;

        /// <summary>
        /// Filled by initializeVariable, which subclasses override to choose which fields are
        /// offered.
        /// </summary>
        protected Dictionary<String, FieldStructureWrapper> targetFieldsMap = new Dictionary<string, FieldStructureWrapper>();

        private Dictionary<String, FieldStructureWrapper> selectColumnFieldsMap = new Dictionary<string, FieldStructureWrapper>();

        /// <summary>
        /// Incremented for each field added and decremented for each row removed. createSql
        /// compares its row counter to this value to leave the AND/OR joiner off the last row.
        /// </summary>
        private int selectedCount = 0;

        /// <summary>
        /// These two hold the previous click's time and row API name. They start one second before
        /// construction with an empty row, and are passed by ref so CommonUtil.isDoubleClickedRow
        /// can read and replace them.
        /// </summary>
        private DateTime lastClickedTime = DateTime.Now - TimeSpan.FromSeconds(1);

        private String lastClickedRow = String.Empty;

        /// <summary>
        /// Matched to selectColumnItemsDataGrid columns by position in setupBundleName, so there
        /// must be at least as many entries as the grid has columns.
        /// </summary>
        private String[] selectColumnItemsDataGridHeaderString =
        {
            ResourceProperties.BundleKeyCommonValueElementTypeLabel
            ,ResourceProperties.BundleKeyValueApi
            ,ResourceProperties.BundleKeyCommonValueColumnType
            ,ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable
            ,ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable
            ,ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable
        };

        /// <summary>
        /// Matched to searchConditionItemsDataGrid columns by position. Index 3 (operator) and
        /// index 5 (AND/OR) are the combo box columns that setupEventHandler hooks.
        /// </summary>
        private String[] searchConditionItemsDataGridHeaderString =
        {
            ResourceProperties.BundleKeyCommonValueElementTypeLabel
            ,ResourceProperties.BundleKeyValueApi
            ,ResourceProperties.BundleKeyCommonValueColumnType
            ,ResourceProperties.BundleKeySfValueOperator
            ,ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsValue
            ,ResourceProperties.BundleKeyValueAndOr
        };


        public SQLCreateNormalDialog(SObjectStructureWrapper sObjectStructureWrapper)
        {
            this.sObjectStructureWrapper = sObjectStructureWrapper;

            run();
        }

        protected SQLCreateNormalDialog(SObjectStructureWrapper sObjectStructureWrapper, List<SObjectStructureWrapper> sObjectStructureWrapperList)
        {
            this.sObjectStructureWrapper = sObjectStructureWrapper;

            this.sObjectStructureWrapperList = sObjectStructureWrapperList;

            run();
        }

        private void run()
        {
            // Must come first, because every later step uses the named controls that
            // InitializeComponent creates.
            InitializeComponent();

            // Virtual call made while the base constructor is still running. It must precede
            // setInitialUnselectedFieldsMap, which copies the map this call fills.
            initializeVariable();

            // bundle設定ファイルから文言を設定
            setupBundleName();

            // テーブル情報表示
            setupTableInfo();

            // 抽出列に対して初期編集不可列フィールドのセット
            setInitialUnselectedFieldsMap();

            // データグリッドのセットアップ
            setupDataGrid();

            // イベントハンドリング登録
            setupEventHandler();

            // ウィンドウ表示後の イベント
            Loaded += (s, e) =>
            {
                // 表示位置調整
                WindowResizeClass windowResize = new WindowResizeClass();

                windowResize.SetChildwindowResize(this, LayoutRoot);
            };
        }

        protected virtual void initializeVariable()
        {
            targetFieldsMap = CommonUtil.createTargetSObjectFieldMap(this.sObjectStructureWrapper);
        }

        /// <summary>
        /// イベントハンドリング登録
        /// </summary>
        private void setupEventHandler()
        {
            // A single mouse-up does nothing by itself; the handler adds a row only when it
            // detects a double click on the same row.
            selectColumnItemsDataGrid.MouseLeftButtonUp += new MouseButtonEventHandler(selectColumnItemsDataGrid_MouseLeftButtonUp);
            selectedButton.Click += new RoutedEventHandler(selectedButton_Click);
            unSelectedButton.Click += new RoutedEventHandler(unSelectedButton_Click);
            searchConditionItemsDataGrid.CellEditEnded += new System.EventHandler<DataGridCellEditEndedEventArgs>(searchConditionItemsDataGrid_CellEditEnded);

            // データグリッド内のコンボボックスが選択変更された場合の イベント
            // A WPF row has its cells once it is loaded, and a template column's cell holds a
            // ContentPresenter whose child is the template's combo box.
            searchConditionItemsDataGrid.LoadingRow += (s, e) => e.Row.Loaded += (s2, e2) =>
            {
                // コンボボックス
                (VisualTreeHelper.GetChild(searchConditionItemsDataGrid.Columns[3].GetCellContent(e.Row), 0) as ComboBox).SelectionChanged -=
                    new SelectionChangedEventHandler(comoboBox_SelectionChanged);
                (VisualTreeHelper.GetChild(searchConditionItemsDataGrid.Columns[3].GetCellContent(e.Row), 0) as ComboBox).SelectionChanged +=
                    new SelectionChangedEventHandler(comoboBox_SelectionChanged);

                // コンボボックス
                (VisualTreeHelper.GetChild(searchConditionItemsDataGrid.Columns[5].GetCellContent(e.Row), 0) as ComboBox).SelectionChanged -=
                    new SelectionChangedEventHandler(comoboBox_SelectionChanged);
                (VisualTreeHelper.GetChild(searchConditionItemsDataGrid.Columns[5].GetCellContent(e.Row), 0) as ComboBox).SelectionChanged +=
                    new SelectionChangedEventHandler(comoboBox_SelectionChanged);
            };

            createButton.Click += new RoutedEventHandler(createButton_Click);
            cancelButton.Click += new RoutedEventHandler(cancelButton_Click);
        }

        /// <summary>
        /// テーブル情報表示
        /// </summary>
        private void setupTableInfo()
        {
            // Displays as "ApiName  ( Label )".
            tableNameText.Content = sObjectStructureWrapper.getObjectName() + "  ( " + sObjectStructureWrapper.getObjactLabel() + " )";
            createableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isCreateable());
            updateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isUpdateable());
            deleteableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isDeleteable());
            replicateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isReplicateable());
        }

        /// <summary>
        /// 抽出列に対して初期編集不可列フィールドのセット
        /// </summary>
        protected void setInitialUnselectedFieldsMap()
        {
            // A null map leaves the field grid empty instead of throwing.
            if (targetFieldsMap != null)
            {
                foreach (string fieldName in targetFieldsMap.Keys)
                {
                    // Dictionary.Add throws on a key that is already present, so calling this
                    // again without clearing selectColumnFieldsMap would fail on the first field.
                    selectColumnFieldsMap.Add(fieldName, targetFieldsMap[fieldName]);
                }
            }
        }

        /// <summary>
        /// データグリッドセットアップ
        /// </summary>
        private void setupDataGrid()
        {
            // The field grid is filled once here and never changes afterwards; adding a condition
            // does not remove the field from it.
            selectColumnItemsDataGrid.ItemsSource = createDataItem(selectColumnFieldsMap);

            // addSelectedRow, unSelectedButton_Click and createSql all cast ItemsSource back to
            // this collection type.
            searchConditionItemsDataGrid.ItemsSource = new ObservableCollection<CreateSQLDataItem>();
        }

        /// <summary>
        /// テーブルフィールド項目作成
        /// </summary>
        /// <param name="fieldMap"></param>
        /// <returns></returns>
        private ObservableCollection<SchemaDataItem> createDataItem(Dictionary<String, FieldStructureWrapper> fieldMap)
        {
            // Builds one row per field, in the dictionary's enumeration order.
            ObservableCollection<SchemaDataItem> data = new ObservableCollection<SchemaDataItem>();

            SchemaDataItem dataItem;
            foreach (string key in fieldMap.Keys)
            {
                dataItem = new SchemaDataItem();
                dataItem.LabelColumn = fieldMap[key].getLabel();
                dataItem.ApiColumn = fieldMap[key].getName();
                dataItem.DataTypeColumn = fieldMap[key].getDataType();
                dataItem.IsCreateableColumn = fieldMap[key].isFieldIsCreateable();
                dataItem.IsUpdateableColumn = fieldMap[key].isFieldIsUpdateable();
                dataItem.IsNillableColumn = fieldMap[key].isFieldIsNillable();

                data.Add(dataItem);
            }

            return data;

        }

        /// <summary>
        /// 「追加」ボタン押下時動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectedButton_Click(object sender, RoutedEventArgs e)
        {
            addSelectedRow();
        }

        /// <summary>
        /// リソース選択欄がダブルクリックされたときの行追加動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectColumnItemsDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs only with exactly one row selected, so a drag or Ctrl selection over several
            // rows is never treated as a double click.
            if (selectColumnItemsDataGrid.SelectedItems.Count == 1)
            {
                SchemaDataItem item = (SchemaDataItem)selectColumnItemsDataGrid.SelectedItem;

                String newClickedCell = item.ApiColumn;

                if (CommonUtil.isDoubleClickedRow(ref lastClickedTime, ref lastClickedRow, newClickedCell))
                {
                    addSelectedRow();
                }
            }
        }

        /// <summary>
        /// 検索条件に行を追加
        /// </summary>
        private void addSelectedRow()
        {
            ObservableCollection<CreateSQLDataItem> dataItems = (ObservableCollection<CreateSQLDataItem>)this.searchConditionItemsDataGrid.ItemsSource;
            List<SchemaDataItem> selectedItems = new List<SchemaDataItem>();

            SchemaDataItem rowItem;
            // Each selected field adds one condition row, even when the same field is already in
            // the condition grid, so a field can appear in several conditions.
            foreach (object selectedItem in selectColumnItemsDataGrid.SelectedItems)
            {
                rowItem = (SchemaDataItem)selectedItem;
                selectedItems.Add(rowItem);

                // Keeps selectedCount equal to the number of condition rows, which createSql
                // relies on.
                selectedCount++;
            }
            foreach (SchemaDataItem selectedItem in selectedItems)
            {
                rowItem = selectedItem;

                CreateSQLDataItem dataItem = new CreateSQLDataItem();
                dataItem.ApiColumn = rowItem.ApiColumn;
                dataItem.LabelColumn = rowItem.LabelColumn;
                dataItem.DataTypeColumn = rowItem.DataTypeColumn;
                // New rows start with empty operator, value and joiner. For a string field the
                // empty value is rendered as '' until the user edits it.
                dataItem.OperatorColumnValue = "";
                dataItem.ValueColumn = "";
                dataItem.AndOrColumnValue = "";

                dataItems.Add(dataItem);
            }

            showSqlTextBox();
        }

        /// <summary>
        /// 「削除」ボタン押下時動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<CreateSQLDataItem> dataItems = (ObservableCollection<CreateSQLDataItem>)this.searchConditionItemsDataGrid.ItemsSource;
            // The selected rows are copied first because removing from the bound collection while
            // enumerating SelectedItems would change that collection during enumeration.
            List<CreateSQLDataItem> selectedItems = new List<CreateSQLDataItem>();

            CreateSQLDataItem rowItem;
            foreach (object selectedItem in searchConditionItemsDataGrid.SelectedItems)
            {
                rowItem = (CreateSQLDataItem)selectedItem;
                selectedItems.Add(rowItem);
            
                // Decremented once per removed row, mirroring the increment in addSelectedRow.
                selectedCount--;
            }
            foreach (CreateSQLDataItem selectedItem in selectedItems)
            {
                rowItem = selectedItem;
                dataItems.Remove(rowItem);
            }

            showSqlTextBox();
        }

        /// <summary>
        /// 検索条件項目の値が変更されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchConditionItemsDataGrid_CellEditEnded(object sender, DataGridCellEditEndedEventArgs e)
        {
            showSqlTextBox();
        }

        /// <summary>
        /// コンボボックス選択変更検知の動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comoboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            showSqlTextBox();
        }

        /// <summary>
        /// SQLテキストエリアの内容を表示させる
        /// </summary>
        private void showSqlTextBox()
        {
            // Regenerates the whole text from the grid on each change, so any edits typed into the
            // text box are lost.
            String sql = createSql();

            sqlTextBox.Text = sql;
        }

        /// <summary>
        /// SQLテキストを作成する
        /// </summary>
        /// <returns></returns>
        private String createSql()
        {
            StringBuilder sb = new StringBuilder();

            int count = 0;

            // Rows are emitted in grid order, each as "api operator value".
            foreach (CreateSQLDataItem dataItem in
                searchConditionItemsDataGrid.ItemsSource)
            {
                count++;

                String api = dataItem.ApiColumn;
                String operatorString = dataItem.OperatorColumnValue;
                String value = dataItem.ValueColumn;
                String andOr = dataItem.AndOrColumnValue;
                String dataType = dataItem.DataTypeColumn;

                sb.Append(api);
                sb.Append(" ");
                sb.Append(operatorString);
                sb.Append(" ");

                // クォートを入れる必要がある場合は入れる
                if (CommonUtil.isStringType(dataType))
                {
                    // For a string field with value abc and operator =, this yields Name = 'abc';
                    // an existing leading or trailing quote is not doubled.
                    sb.Append(appendQuote(value));
                }
                else
                {
                    // For a non-string field, a value of '5' becomes 5.
                    sb.Append(removeQuote(value));
                }

                // With three rows and selectedCount 3, rows 1 and 2 are each followed by a
                // newline, the joiner and another newline, while row 3 ends the text.
                if (count < selectedCount)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(andOr);
                    sb.Append(Environment.NewLine);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 引数の文字列両端に「'」を付加する。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private String appendQuote(String value)
        {
            StringBuilder sb = new StringBuilder();

            // Checks each end separately. "abc" becomes "'abc'", "'abc" becomes "'abc'", and the
            // empty string becomes "''". A lone "'" both starts and ends with a quote, so it comes
            // back unchanged. The value must not be null, because StartsWith is called on it.
            if (!value.StartsWith("'"))
            {
                sb.Append("'");
            }

            sb.Append(value);

            if (!value.EndsWith("'"))
            {
                sb.Append("'");
            }

            return sb.ToString();
        }


        /// <summary>
        /// 引数の文字列両端に「'」が付きの場合取り除く
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private String removeQuote(String value)
        {
            String unquoted;

            char[] Trim_tag = { '\'' };
            // Trims every leading and trailing single quote, not just one pair: "''5'" becomes
            // "5". Quotes inside the value are kept.
            unquoted = value.TrimStart(Trim_tag);
            unquoted = unquoted.TrimEnd(Trim_tag);

            return unquoted;
        }

        private void createButton_Click(object sender, RoutedEventArgs e)
        {
            // Takes the text box contents as they are at this moment rather than calling createSql
            // again.
            this.sqlString = sqlTextBox.Text;

            // Setting DialogResult closes the ChildWindow; the caller then reads the text with
            // getResult.
            this.DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public String getResult()
        {
            return sqlString;
        }

        /// <summary>
        /// Bundle設定ファイルから文言を取得しセットする
        /// </summary>
        private void setupBundleName()
        {
            sQLCreateNormalDialogChildWindow.Title = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextCreateSoqlSearchConditions;
            tableInfoLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableInfo;
            craeteableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextInsert;
            updateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextUpdate;
            deletableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextDelete;
            replicateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextReplication;
            selectColumnItemsLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSelectConditionsField;
            selectedButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsAdd;
            unSelectedButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsDelete;
            searchConditionItemsLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSearchConditionsReservation;
            sqlStringLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSoqlSearchConditionsInWhere;
            createButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextOk;
            cancelButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextCancel;

            // The loop runs once per grid column and indexes the header array by the same
            // position, so a grid with more columns than array entries would throw here.
            for (int i = 0; i < selectColumnItemsDataGrid.Columns.Count; i++)
            {
                selectColumnItemsDataGrid.Columns[i].Header = selectColumnItemsDataGridHeaderString[i];
            }

            for (int i = 0; i < searchConditionItemsDataGrid.Columns.Count; i++)
            {
                searchConditionItemsDataGrid.Columns[i].Header = searchConditionItemsDataGridHeaderString[i];
            }
        }
    }
}
