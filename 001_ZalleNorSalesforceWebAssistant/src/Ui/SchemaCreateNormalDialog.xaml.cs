/*
 * Shows a child window in which the user picks fields of one object, using two grids: one for
 * unselected fields and one for selected fields. The constructor stores the object wrapper and the
 * API names the caller has already chosen. run then builds a field dictionary, splits it into an
 * unselected and a selected dictionary, binds each to an ObservableCollection of SchemaDataItem
 * rows, and attaches the handlers. Buttons and double-clicks move rows between the grids, updating
 * both the bound collections and the dictionaries, while the filter controls rebuild the
 * unselected grid from its dictionary. The up and down buttons reorder only the selected grid's
 * collection, and the create button reads that order to build the upper-cased, comma-separated
 * list that getResult returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Text;
using ZalleNor.SalesforceWebAssistant.Common;
using ZalleNor.SalesforceWebAssistant.Common.Resources;
using ZalleNor.SalesforceWebAssistant.Constant;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;

namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class SchemaCreateNormalDialog : ChildWindow
    {
        /// <summary>
        /// Object whose fields the dialog lists; its field map and table details are read by the
        /// steps inside run.
        /// </summary>
        protected SObjectStructureWrapper sObjectStructureWrapper;
        /// <summary>
        /// API names the caller passes as already chosen; may be null, and each one is upper-cased
        /// before it is matched against the field maps.
        /// </summary>
        private String[] currentApiNames;
        // 対象項目名のディクショナリ
        protected Dictionary<String, FieldStructureWrapper> targetFieldsMap = new Dictionary<String, FieldStructureWrapper>();
        // データグリッド表示用
        private Dictionary<String, FieldStructureWrapper> unselectedFieldsMap = new Dictionary<String, FieldStructureWrapper>();
        /// <summary>
        /// Fields currently in the selected grid, keyed by upper-cased API name; the user's row
        /// order lives only in the grid's bound collection, not here.
        /// </summary>
        private Dictionary<String, FieldStructureWrapper> selectedFieldsMap = new Dictionary<String, FieldStructureWrapper>();
        /// <summary>
        /// Stays null until setInitialFilter points it at the same dictionary instance as
        /// unselectedFieldsMap, after which a change made through either name affects both.
        /// </summary>
        private Dictionary<String, FieldStructureWrapper> unselectedFilterMap = null;
        // ダブルクリックした時間
        private DateTime lastClickedTime = DateTime.Now - TimeSpan.FromSeconds(1);
        // ダブルクリックした行
        private String lastClickedRow=String.Empty;

        /// <summary>
        /// Set only by the protected constructor; the public constructor leaves it null.
        /// </summary>
        protected List<SObjectStructureWrapper> sObjectStructureWrapperList;

        // 選択された項目
        protected String choiceApiName;
        // 選択済みのデータグリット表示用ヘッダ
        private String[] selectedDataGridHeaderString = new String[]{
                ResourceProperties.BundleKeyCommonValueElementTypeLabel,
                ResourceProperties.BundleKeyValueApi,
                ResourceProperties.BundleKeyCommonValueColumnType,
                ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsExternalid,
                ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable,
                ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable,
                ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable};
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SchemaCreateNormalDialog(SObjectStructureWrapper sObjectStructureWrapper, String[] parentApiNames)
        {
            // Both fields must be assigned before run, because initializeVariable and the map
            // builders called inside it read them.
            this.sObjectStructureWrapper = sObjectStructureWrapper;
            this.currentApiNames = parentApiNames;
            run();
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected SchemaCreateNormalDialog(SObjectStructureWrapper sObjectStructureWrapper, String[] parentApiNames , List<SObjectStructureWrapper> sObjectStructureWrapperList)
        {
            // Same order as the public constructor; the extra list is stored before run, so
            // anything run calls can already see it.
            this.sObjectStructureWrapper = sObjectStructureWrapper;
            this.currentApiNames = parentApiNames;
            this.sObjectStructureWrapperList = sObjectStructureWrapperList;
            run();
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void run()
        {
            // InitializeComponent creates the named controls and must come first, since every
            // later step writes to them. The remaining steps depend on each other in order: the
            // field map, then the dictionaries, then the grids, then the filter.
            // initializeVariable is virtual and is called here inside the base constructor, so an
            // override runs before a derived constructor's own body.
            InitializeComponent();

            // 変数の初期化
            initializeVariable();

            // 項目の表示文言を設定
            setupBundleName();

            // 親項目情報の設定
            setupTableInfo();

            // 未選択の項目一覧を作成
            setInitialUnselectedFieldsMap();

            // 選択済みの項目一覧
            setInitialSelectedFieldsMap();

            // データグリットの表示を作成
            setupDataGrid();

            // フィルタ初期セット
            setInitialFilter();

            // イベントハンドラ
            setupEventHandler();

            // 画面の拡大・縮小対応
            this.Loaded += (s, e) => new WindowResizeClass().SetChildwindowResize(this, LayoutRoot);

        }
        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void initializeVariable()
        {
            // 対象オブジェクトの項目一覧のディクショナリ作成
            targetFieldsMap = CommonUtil.createTargetSObjectFieldMap(sObjectStructureWrapper);
        }
        /// <summary>
        /// 画面イベントハンドラ
        /// </summary>
        private void setupEventHandler()
        {
            // 未選択項目へのダブルクリック動作
            this.unSelectedDataGrid.MouseLeftButtonUp += unSelectedDataGrid_MouseLeftButtonUp;
            // 選択済みの項目へのダブルクリック動作
            this.selectedDataGrid.MouseLeftButtonUp += selectedDataGrid_MouseLeftButtonUp;
            // 未選択の項目を選択済みに移動する
            this.selectedButton.Click += selectedButton_Click;
            // 取り消しボタン押下
            this.unSelectedButton.Click += unSelectedButton_Click;
            // 1行上に移動ボタン
            this.upButton.Click += upButton_Click;
            // 1行下に移動ボタン
            this.downButton.Click += downButton_Click;
            // 最上段に移動ボタン
            this.upTopButton.Click += upTopButton_Click;
            // 最下段に移動ボタン
            this.downBottomButton.Click += downBottomButton_Click;
            // 生成
            this.createButton.Click += createButton_Click;
            // キャンセル
            this.cancelButton.Click += cancelButton_Click;

            //フィルタ搭載
            this.FilterLabel.TextChanged += FilterLabel_TextChanged;
            // The handlers are attached as the last step of run, after setInitialFilter has set
            // unselectedFilterMap, so filterUnSelected never runs while that field is still null.
            this.FilterApi.TextChanged += FilterApi_TextChanged;
            this.FilterDataType.TextChanged += FilterDataType_TextChanged;
            // Each combo box change, like each text change above, reruns filterUnSelected over the
            // whole unselected dictionary.
            this.FilterIsExternalId.SelectionChanged += FilterIsExternalId_SelectionChanged;
            this.FilterIsCreateable.SelectionChanged += FilterIsCreateable_SelectionChanged;
            this.FilterIsUpdateable.SelectionChanged += FilterIsUpdateable_SelectionChanged;
            this.FilterIsNillable.SelectionChanged += FilterIsNillable_SelectionChanged;
        }

        /// <summary>
        /// 親項目情報の設定
        /// </summary>
        private void setupTableInfo()
        {
            // Shows the object name, two spaces, and then the label in parentheses; for example,
            // name X with label Y gives "X  ( Y )".
            this.tableNameText.Content = sObjectStructureWrapper.getObjectName() + "  ( " +  sObjectStructureWrapper.getObjactLabel() + " )";
            // Each flag is passed through CommonUtil.getShowBoolValue, which turns the wrapper's
            // value into display text.
            this.createableText.Content =CommonUtil.getShowBoolValue( sObjectStructureWrapper.isCreateable());
            this.updateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isUpdateable());
            this.deleteableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isDeleteable());
            this.replicateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isReplicateable());
        }

        /// <summary>
        /// 未選択の項目一覧を作成
        /// </summary>
        private void setInitialUnselectedFieldsMap()
        {
            // With no field map, the unselected dictionary stays empty and the unselected grid
            // shows no rows.
            if (targetFieldsMap != null)
            {
                // Starts from a copy of every field and then removes the ones the caller already
                // chose, so a chosen field does not appear in the unselected grid.
                foreach (String key in targetFieldsMap.Keys)
                {
                    unselectedFieldsMap.Add(key, targetFieldsMap[key]);
                }
                if (currentApiNames != null)
                {
                    foreach (String apiName in currentApiNames)
                    {
                        // Upper-casing lets a caller's name match regardless of case; for example,
                        // "name" and "Name" both look up the key "NAME".
                        String key = apiName.ToUpper();
                        // Names that have no matching field are ignored.
                        if (unselectedFieldsMap.ContainsKey(key))
                        {
                            unselectedFieldsMap.Remove(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 選択済みの項目一覧を作成
        /// </summary>
        private void setInitialSelectedFieldsMap()
        {
            // Without caller names, the selected grid starts empty.
            if (currentApiNames == null)
            {
                return;
            }

            // Names that are not found in the field map are dropped without any message.
            foreach (String apiName in currentApiNames)
            {
                String key=apiName.ToUpper();
                if (targetFieldsMap.ContainsKey(key))
                {
                    FieldStructureWrapper fieldStructureWrapper = targetFieldsMap[key];
                    selectedFieldsMap.Add(key, fieldStructureWrapper);
                }
            }
        }
        /// <summary>
        /// データグリットの表示を作成
        /// </summary>
        private void setupDataGrid()
        {
            // Each grid gets its own ObservableCollection. The move, reorder, create and filter
            // code later casts ItemsSource back to that type and edits it in place, so the binding
            // must remain an ObservableCollection of SchemaDataItem.
            this.unSelectedDataGrid.ItemsSource = createDataItem(unselectedFieldsMap);
            this.selectedDataGrid.ItemsSource = createDataItem(selectedFieldsMap);
        }

        /// <summary>
        /// Dictionaryからデータテーブル表示用の形式に変換
        /// </summary>
        private ObservableCollection<SchemaDataItem> createDataItem(Dictionary<String, FieldStructureWrapper> fieldMap)
        {
            // Builds a fresh row object for each field on every call, so rows from separate calls
            // are never the same instances; each row holds the seven values the grid columns
            // display.
            ObservableCollection<SchemaDataItem> items = new ObservableCollection<SchemaDataItem>();
            SchemaDataItem item;
            
            // Rows follow the dictionary's enumeration order.
            foreach (String key in fieldMap.Keys)
            {
                item = new SchemaDataItem();
                item.LabelColumn = fieldMap[key].getLabel();
                item.ApiColumn = fieldMap[key].getName();
                item.DataTypeColumn = fieldMap[key].getDataType();
                item.IsExternalIdColumn = fieldMap[key].isFieldIsExternalId();
                item.IsCreateableColumn = fieldMap[key].isFieldIsCreateable();
                item.IsUpdateableColumn = fieldMap[key].isFieldIsUpdateable();
                item.IsNillableColumn = fieldMap[key].isFieldIsNillable();
                items.Add(item);
            }
            return items;

        }
        /// <summary>
        /// 初期フィルタ表示
        /// </summary>
        private void setInitialFilter()
        {
            // From here on, both names refer to one dictionary, so the filter always reads the
            // live unselected set rather than a snapshot.
            unselectedFilterMap = unselectedFieldsMap;
            // The same three-choice list backs all four flag combo boxes; CHECK_BOX_FLG_EMPTY is
            // the choice that leaves a flag unfiltered.
            List<String> checkBoxChoice = new List<string>();
            checkBoxChoice.Add(Const.CHECK_BOX_FLG_EMPTY);
            checkBoxChoice.Add(Const.CHECK_BOX_FLG_CHECK);
            checkBoxChoice.Add(Const.CHECK_BOX_FLG_UNCHECK);
            FilterIsExternalId.ItemsSource = checkBoxChoice;
            FilterIsCreateable.ItemsSource = checkBoxChoice;
            FilterIsUpdateable.ItemsSource = checkBoxChoice;
            FilterIsNillable.ItemsSource = checkBoxChoice;

        }
        #region イベントハンドラ
        /// <summary>
        /// 未選択の項目を選択済みに移動する
        /// </summary>
        private void selectedButton_Click(object sender, RoutedEventArgs e)
        {
            moveSelectedRow();
        }
        /// <summary>
        /// 取り消しボタン押下
        /// </summary>
        private void unSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            moveUnSelectedRow();
        }

        /// <summary>
        /// 未選択項目ダブルクリック
        /// </summary>
        private void unSelectedDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reacts only when exactly one row is selected, so a click during a multi-row
            // selection is never treated as a double-click.
            if 
                (unSelectedDataGrid.SelectedItems.Count == 1)
            {
                SchemaDataItem SchemaDataItem =
                    (SchemaDataItem)unSelectedDataGrid.SelectedItem;

                // 対象となるオブジェクトの"ApiName"
                String apiName = SchemaDataItem.ApiColumn;
                // ダブルクリック判定
                if (CommonUtil.isDoubleClickedRow(ref lastClickedTime, ref lastClickedRow, apiName))
                {
                    // isDoubleClickedRow receives both click fields by reference and can update
                    // them; the two grids share these fields, so clicks in either grid are
                    // compared against the same previous click.
                    moveSelectedRow();
                }
            }
        }

        /// <summary>
        /// 選択済み項目ダブルクリック
        /// </summary>
        private void selectedDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the unselected grid's handler, but a double-click moves the row back to the
            // unselected grid.
            if (selectedDataGrid.SelectedItems.Count == 1)
            {
                SchemaDataItem SchemaDataItem =
                    (SchemaDataItem)selectedDataGrid.SelectedItem;

                // 対象となるオブジェクトの"ApiName"
                String apiName = SchemaDataItem.ApiColumn;
                // ダブルクリック判定
                if (CommonUtil.isDoubleClickedRow(ref lastClickedTime, ref lastClickedRow, apiName))
                {
                    moveUnSelectedRow();
                }
            }
        }

        /// <summary>
        /// 未選択から選択済みに移動
        /// </summary>
        private void moveSelectedRow()
        {
            // Works on the bound collections directly, so the grids update through
            // ObservableCollection change notifications.
            ObservableCollection<SchemaDataItem> unSelectedItems =
            (ObservableCollection<SchemaDataItem>)(this.unSelectedDataGrid.ItemsSource);
            ObservableCollection<SchemaDataItem> selectedItems =
                (ObservableCollection<SchemaDataItem>)(this.selectedDataGrid.ItemsSource);
            // The selected rows are copied into a list first, because removing them from the bound
            // collection changes SelectedItems, which would still be being enumerated.
            List<SchemaDataItem> rows = new List<SchemaDataItem>();
            foreach (Object row in this.unSelectedDataGrid.SelectedItems)
            {
                SchemaDataItem SchemaDataItem = (SchemaDataItem)row;
                rows.Add(SchemaDataItem);
            }

            // 追加、削除
            foreach (SchemaDataItem SchemaDataItem in rows)
            {
                // Moved rows are appended to the end of the selected grid in the order they appear
                // in SelectedItems.
                selectedItems.Add(SchemaDataItem);
                unSelectedItems.Remove(SchemaDataItem);

                // データの移し替え
                string key = SchemaDataItem.ApiColumn.ToUpper();
                // unselectedFilterMap is the same dictionary as unselectedFieldsMap, so this
                // checks and removes within one set; a key that is already absent leaves both
                // dictionaries unchanged.
                if (this.unselectedFilterMap.ContainsKey(key))
                {
                    selectedFieldsMap.Add(key, unselectedFieldsMap[key]);
                    this.unselectedFieldsMap.Remove(key);
                }
            }
        }
        /// <summary>
        /// 選択済みから未選択に移動
        /// </summary>
        private void moveUnSelectedRow()
        {
            ObservableCollection<SchemaDataItem> unSelectedItems =
                (ObservableCollection<SchemaDataItem>)(this.unSelectedDataGrid.ItemsSource);
            ObservableCollection<SchemaDataItem> selectedItems =
                (ObservableCollection<SchemaDataItem>)(this.selectedDataGrid.ItemsSource);
            List<SchemaDataItem> rows = new List<SchemaDataItem>();
            foreach (Object row in this.selectedDataGrid.SelectedItems)
            {
                SchemaDataItem SchemaDataItem = (SchemaDataItem)row;
                rows.Add(SchemaDataItem);
            }

            // 追加、削除
            foreach (SchemaDataItem SchemaDataItem in rows)
            {
                // The row added here is short-lived, because filterUnSelected at the end clears
                // this collection and rebuilds it from the dictionary.
                unSelectedItems.Add(SchemaDataItem);
                selectedItems.Remove(SchemaDataItem);

                // データの移し替え
                string key = SchemaDataItem.ApiColumn.ToUpper();
                // Adding through unselectedFilterMap also adds to unselectedFieldsMap, since both
                // names hold the same instance.
                if (!unselectedFilterMap.ContainsKey(key))
                {
                    unselectedFilterMap.Add(key, selectedFieldsMap[key]);
                    this.selectedFieldsMap.Remove(key);
                }
            }

            // Rebuilding applies the current filters, so a returned field that fails them stays
            // hidden until the filters change.
            filterUnSelected();
        }

        /// <summary>
        /// 最上段に移動ボタン
        /// </summary>
        private void upTopButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row is selected, which also keeps rows[rows.Count - 1] below
            // within range.
            if (selectedDataGrid.SelectedItems.Count != 0)
            {
                // 選択された行の取得
                List<SchemaDataItem> rows = new List<SchemaDataItem>();
                foreach (Object obj in selectedDataGrid.SelectedItems)
                {
                    SchemaDataItem item = (SchemaDataItem)obj;
                    rows.Add(item);
                }
                // SelectedItems order is the order in which rows were selected, not grid order.
                // Inserting the reversed list at index 0, one row at a time, leaves the rows on
                // top in selection order; for example, selection order C, A ends with C above A.
                rows.Reverse();

                // 逆順にして最上段に持ってく
                ObservableCollection<SchemaDataItem> dataItems = (ObservableCollection<SchemaDataItem>)this.selectedDataGrid.ItemsSource;
                foreach (SchemaDataItem item in rows)
                {
                    int index = dataItems.IndexOf(item);

                    // A row that is already at the top is left in place.
                    if (index != 0)
                    {
                            dataItems.Remove(item);
                            dataItems.Insert(0, item);
                            // Setting SelectedItem collapses the selection to this one row, which
                            // is why the whole list is added back afterwards.
                            selectedDataGrid.SelectedItem = item;
                    }
                }

                // 選択されたのを元に戻す
                foreach (SchemaDataItem item in rows)
                {
                    // Restores the multi-row selection that the removals and SelectedItem
                    // assignments replaced.
                    selectedDataGrid.SelectedItems.Add(item);
                }

                // After the reversal, this is the first row in selection order, which now sits at
                // the very top.
                selectedDataGrid.ScrollIntoView(rows[rows.Count - 1], null);
            }
        }
        /// <summary>
        /// 1行上に移動ボタン
        /// </summary>
        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedDataGrid.SelectedItems.Count != 0)
            {
                // 選択された行の取得
                List<SchemaDataItem> rows = new List<SchemaDataItem>();
                foreach (Object obj in selectedDataGrid.SelectedItems)
                {
                    SchemaDataItem item = (SchemaDataItem)obj;
                    rows.Add(item);
                }

                // 行を一つ上にする
                ObservableCollection<SchemaDataItem> dataItems = (ObservableCollection<SchemaDataItem>)this.selectedDataGrid.ItemsSource;
                // Sorting by grid position processes the topmost row first, so each row moves into
                // the slot freed above it instead of trading places with a selected neighbour that
                // has not moved yet.
                rows.Sort((a, b) => dataItems.IndexOf(a).CompareTo(dataItems.IndexOf(b)));
                // min is the index of the topmost selected row, since rows are in grid order.
                // previousIndex holds the previous row's index before it moved.
                int min = dataItems.IndexOf(rows[0]);
                int previousIndex = 0;
                foreach (SchemaDataItem item in rows)
                {
                    // The index is read fresh for each row, because earlier moves shift positions.
                    int index = dataItems.IndexOf(item);

                    if (index != 0)
                    {
                        // When the first row is already at the top, a row directly below the
                        // previous one stays put, so the block does not swap within itself. For
                        // example, rows at 0 and 1: row 0 cannot move, and row 1 is skipped
                        // because previousIndex+1 equals 1.
                        if (!(min == 0 && previousIndex + 1 == index))
                        {
                            dataItems.Remove(item);
                            // Removing the row and inserting it at index - 1 moves it one place
                            // up; for example, with rows 0, 1 and 3 selected and min 0, rows 0 and
                            // 1 stay put and row 3 moves to index 2.
                            dataItems.Insert(index - 1, item);
                            selectedDataGrid.SelectedItem = item;
                        }
                    }
                    // The index from before the move is kept, so the next row is compared with
                    // where this one started.
                    previousIndex = index;
                }

                // 選択されたのを元に戻す
                foreach (SchemaDataItem item in rows)
                {
                    selectedDataGrid.SelectedItems.Add(item);
                }

                // rows[0] is the topmost selected row.
                selectedDataGrid.ScrollIntoView(rows[0], null);
            }
        }
        /// <summary>
        /// 1行下に移動ボタン 
        /// </summary>
        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedDataGrid.SelectedItems.Count != 0)
            {
                // 選択された行の取得
                List<SchemaDataItem> rows = new List<SchemaDataItem>();
                foreach (Object obj in selectedDataGrid.SelectedItems)
                {
                    SchemaDataItem item = (SchemaDataItem)obj;
                    rows.Add(item);
                }
                // 行を一つ下にする
                ObservableCollection<SchemaDataItem> dataItems = (ObservableCollection<SchemaDataItem>)this.selectedDataGrid.ItemsSource;
                // Sorting and then reversing makes the bottommost row go first, so each row moves
                // into the slot freed below it.
                rows.Sort((a, b) => dataItems.IndexOf(a).CompareTo(dataItems.IndexOf(b)));
                rows.Reverse();
                int maxIndex = dataItems.Count - 1;
                // After the reversal, rows[0] is the bottommost selected row, so min holds the
                // largest selected index, which the check below compares with maxIndex.
                int min = dataItems.IndexOf(rows[0]);
                int previousIndex = 0;

                foreach (SchemaDataItem item in rows)
                {
                    int index = dataItems.IndexOf(item);

                    if (index != maxIndex)
                    {
                        // This mirrors upButton. If the block already touches the bottom, a row
                        // directly above the previous one stays put. For example, with 5 rows and
                        // rows 3 and 4 selected, row 3 stays because previousIndex-1 equals 3.
                        if (!(min == maxIndex && previousIndex - 1 == index))
                        {
                            dataItems.Remove(item);
                            // Removing the row and inserting it at index + 1 moves it one place
                            // down; for example, with 5 rows and rows 1 and 3 selected, row 3 goes
                            // to 4 and row 1 goes to 2.
                            dataItems.Insert(index + 1, item);
                            selectedDataGrid.SelectedItem = item;
                        }
                    }
                    previousIndex = index;
                }

                // 選択されたのを元に戻す
                foreach (SchemaDataItem item in rows)
                {
                    selectedDataGrid.SelectedItems.Add(item);
                }

                // rows[0] is the bottommost selected row after the reversal.
                selectedDataGrid.ScrollIntoView(rows[0], null);
            }
        }
        /// <summary>
        /// 最下段に移動ボタン 
        /// </summary>
        private void downBottomButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedDataGrid.SelectedItems.Count != 0)
            {
                // 選択された行の取得
                List<SchemaDataItem> rows = new List<SchemaDataItem>();
                foreach (Object obj in selectedDataGrid.SelectedItems)
                {
                    SchemaDataItem item = (SchemaDataItem)obj;
                    rows.Add(item);
                }

                // 最下段に持ってく
                ObservableCollection<SchemaDataItem> dataItems = (ObservableCollection<SchemaDataItem>)this.selectedDataGrid.ItemsSource;
                // Rows are taken in SelectedItems order and each is appended to the end, so the
                // moved rows end at the bottom in selection order.
                foreach (SchemaDataItem item in rows)
                {
                    int index = dataItems.IndexOf(item);

                    // A row that is already last is left in place; after the Remove, inserting at
                    // Count appends the row.
                    if (index != dataItems.Count - 1)
                    {
                        dataItems.Remove(item);
                        dataItems.Insert(dataItems.Count, item);
                        selectedDataGrid.SelectedItem = item;
                    }
                }

                // 選択されたのを元に戻す
                foreach (SchemaDataItem item in rows)
                {
                    selectedDataGrid.SelectedItems.Add(item);
                }

                // The last row in selection order is now the bottom row.
                selectedDataGrid.ScrollIntoView(rows[rows.Count - 1], null);
            }
        }

        /// <summary>
        /// 生成ボタン押下
        /// </summary>
        private void createButton_Click(object sender, RoutedEventArgs e)
        {
            String[] selectedColumns = null;
            ObservableCollection<SchemaDataItem> dataItems = (ObservableCollection<SchemaDataItem>)this.selectedDataGrid.ItemsSource;
            // The result is read from the grid's collection, so the order set by the move buttons
            // becomes the order of the API names.
            int selectedColumnCount = dataItems.Count;

            // With nothing selected, a message is shown and DialogResult stays unset, so the
            // dialog remains open.
            if (selectedColumnCount == 0)
            {
                MessageBox.Show(ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSchemaNotSelect);
            }
            else
            {
                // 現在行選択している配列を用意する。
                selectedColumns = new String[selectedColumnCount];
                int cnt = 0;
                foreach (SchemaDataItem item in dataItems)
                {
                    // API names are taken as displayed; the upper-casing happens in
                    // createChoiceApiNamesString.
                    selectedColumns[cnt] = item.ApiColumn;
                    cnt++;
                }

                createChoiceApiNamesString(selectedColumns);
                // Setting DialogResult to true closes the child window; choiceApiName is already
                // set, so getResult can read it after the window closes.
                this.DialogResult = true;
            }
        }
        /// <summary>
        /// 構文用Api文字列生成
        /// </summary>
        private void createChoiceApiNamesString(String[] selectedColumns)
        {
            // A null array leaves choiceApiName unchanged.
            if (selectedColumns == null) return;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < selectedColumns.Count(); i++)
            {
                builder.Append(selectedColumns[i]);
                // A comma goes between names but not after the last one; for example, ["Name",
                // "Id"] gives "Name,Id" before upper-casing.
                if (!(i + 1 == selectedColumns.Count()))
                {
                    builder.Append(",");
                }
            }
            // The whole string is upper-cased, so the example above is returned as "NAME,ID".
            choiceApiName=builder.ToString().ToUpper();
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching choiceApiName, so getResult returns whatever it held before,
            // which is null if the create button never succeeded.
            this.DialogResult = false;
        }
        #endregion
        #region 公開メソッド
        /// <summary>
        /// 結果取得
        /// </summary>
        public String getResult()
        {
            // Null until the create button succeeds; after that, the upper-cased, comma-separated
            // API names in the selected grid's order.
            return choiceApiName;
        }
        #endregion

        /// <summary>
        /// 画面の表示文言を設定する
        /// </summary>
        private void setupBundleName()
        {
            // The title and labels come from ResourceProperties, so the displayed text follows the
            // resource bundle.
            SchemaCreateNormalDialogChildWindow.Title = ResourceProperties.BundleKeyCommonValueCreateSchema;
            tableInfoLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableInfo;
            craeteableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextInsert;
            updateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextUpdate;
            deletableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextDelete;
            replicateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextReplication;
            unSelectedLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextUnselectField;
            selectedButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextGoSelect;
            unSelectedButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextGoUnselect;
            selectedLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSelectField;
            createButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextOk;
            cancelButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextCancel;

            // Column i of each grid takes header i of selectedDataGridHeaderString, so the XAML
            // column order must match that array: label, API name, data type, external id,
            // createable, updateable, nillable.
            for (int i = 0; i < unSelectedDataGrid.Columns.Count; i++)
            {
                unSelectedDataGrid.Columns[i].Header = selectedDataGridHeaderString[i];
            }
            for (int i = 0; i < selectedDataGrid.Columns.Count; i++)
            {
                selectedDataGrid.Columns[i].Header = selectedDataGridHeaderString[i];
            }

        }

        /// <summary>
        /// Every filter control change reruns the full filter; the handlers differ only in their
        /// event signatures.
        /// </summary>
        void FilterLabel_TextChanged(object sender, TextChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterApi_TextChanged(object sender, TextChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterDataType_TextChanged(object sender, TextChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterIsExternalId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterIsCreateable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterIsUpdateable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            filterUnSelected();
        }
        void FilterIsNillable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            filterUnSelected();
        }
        /// <summary>
        /// Rebuilds the unselected grid from the unselected dictionary, keeping a row only if it
        /// passes every active filter. Text filters match as case-insensitive prefixes, and flag
        /// filters match exactly. A control left empty, or set to CHECK_BOX_FLG_EMPTY, filters
        /// nothing.
        /// </summary>
        private void filterUnSelected()
        {
            String fLabel = this.FilterLabel.Text;
            String fApi = this.FilterApi.Text;
            String fType = this.FilterDataType.Text;
            // The combo boxes hold the strings set in setInitialFilter, so these casts to String
            // match their contents.
            String isExternalId = (String)this.FilterIsExternalId.SelectedItem;
            String isCreate = (String)this.FilterIsCreateable.SelectedItem;
            String isUpdate = (String)this.FilterIsUpdateable.SelectedItem;
            String isNillable = (String)this.FilterIsNillable.SelectedItem;
            // The collection is cleared in place rather than replaced, so the grid stays bound to
            // the same collection that the move methods cast and edit.
            ObservableCollection<SchemaDataItem> items = (ObservableCollection<SchemaDataItem>)unSelectedDataGrid.ItemsSource;
            items.Clear();
            // createDataItem builds new rows on every call, so the rows shown after filtering are
            // new instances.
            foreach (SchemaDataItem item in createDataItem(unselectedFilterMap))
            {
                if (CommonUtil.isExistsStringValue(fLabel))
                {
                    // Prefix match that ignores case; for example, the filter "acc" keeps the
                    // label "Account Name" but drops "My Account".
                    if (!(item.LabelColumn.ToUpper().StartsWith(fLabel.ToUpper())))
                    {
                        items.Remove(item);
                        continue;
                    }
                }
                if (CommonUtil.isExistsStringValue(fApi))
                {
                    // Same prefix rule applied to the API name.
                    if (!(item.ApiColumn.ToUpper().StartsWith(fApi.ToUpper())))
                    {
                        items.Remove(item);
                        continue;
                    }
                }
                if (CommonUtil.isExistsStringValue(fType))
                {
                    // Same prefix rule applied to the data type text.
                    if (!(item.DataTypeColumn.ToUpper().StartsWith(fType.ToUpper())))
                    {
                        items.Remove(item);
                        continue;
                    }
                }
                if (CommonUtil.isExistsStringValue(isExternalId))
                {
                    if (!(Const.CHECK_BOX_FLG_EMPTY.Equals(isExternalId)))
                    {
                        // The flag value is turned into upper-case text and compared exactly with
                        // the chosen string; for a boolean column, true becomes "TRUE".
                        if (!(item.IsExternalIdColumn.ToString().ToUpper().Equals(isExternalId)))
                        {
                            items.Remove(item);
                            continue;
                        }
                    }
                }
                if (CommonUtil.isExistsStringValue(isCreate))
                {
                    if (!(Const.CHECK_BOX_FLG_EMPTY.Equals(isCreate)))
                    {
                        if (!(item.IsCreateableColumn.ToString().ToUpper().Equals(isCreate)))
                        {
                            items.Remove(item);
                            continue;
                        }
                    }
                }
                if (CommonUtil.isExistsStringValue(isUpdate))
                {
                    if (!(Const.CHECK_BOX_FLG_EMPTY.Equals(isUpdate)))
                    {
                        if (!(item.IsUpdateableColumn.ToString().ToUpper().Equals(isUpdate)))
                        {
                            items.Remove(item);
                            continue;
                        }
                    }
                }
                if (CommonUtil.isExistsStringValue(isNillable))
                {
                    if (!(Const.CHECK_BOX_FLG_EMPTY.Equals(isNillable)))
                    {
                        if (!(item.IsNillableColumn.ToString().ToUpper().Equals(isNillable)))
                        {
                            items.Remove(item);
                            continue;
                        }
                    }
                }
                // Reached only when no active filter rejected the row.
                items.Add(item);
            }
        }

    }
}
