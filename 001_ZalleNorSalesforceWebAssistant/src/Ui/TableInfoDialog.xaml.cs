/*
 * Shows the schema of one object picked from a combo box and can print it. The constructor builds
 * the controls, then fills the combo with a placeholder entry followed by one "name（label）" entry
 * per object. Each entry is also stored in sObjectsDictionary under its upper-cased text. Picking
 * a real entry removes the placeholder, looks the object up, fills the header labels and rebuilds
 * the grid from the object's fields. Printing pages those same grid rows. tblKey holds the current
 * combo text and is shared by selection and printing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using ZalleNor.SalesforceWebAssistant.Common.Resources;
using ZalleNor.SalesforceWebAssistant.Common;
using System.Collections.ObjectModel;
using ZalleNor.SalesforceWebAssistant.Ui.Parts;
using System.Windows.Printing;
using System.Text;

namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public partial class TableInfoDialog : ChildWindow
    {

        #region variable
        /// <summary>
        /// Placeholder text shown before any object is picked. Selection and printing compare
        /// against it to mean "nothing chosen".
        /// </summary>
        private string FIRST_ITEM_NAME = ResourceProperties.BundleKeyCommonSalesforceAssistantFirstItemName;
        /// <summary>
        /// Set from the combo's selected item. PrintButton_Click calls ToString on it, so it must
        /// hold a value before printing.
        /// </summary>
        private string tblKey;
        private SObjectStructureWrapper sObjectStructureWrapper;
        private List<SObjectStructureWrapper> sObjectStructureWrapperList;
        
        // key TableName ，Value  SObjectStructureWrapper
        private Dictionary<string, SObjectStructureWrapper> sObjectsDictionary = new Dictionary<string, SObjectStructureWrapper>();
        
        // Key FieldName ,Value  FieldStructureWrapper
        private Dictionary<string, FieldStructureWrapper> tableFieldsMap = new Dictionary<string, FieldStructureWrapper>();
        
        /// <summary>
        /// One instance reused for every selection: createDataItem clears and refills it, and it
        /// stays the grid's ItemsSource.
        /// </summary>
        private ObservableCollection<SchemaDataItem> schemaDataItems = new ObservableCollection<SchemaDataItem>();
        /// <summary>
        /// The combo's item source. The placeholder sits at index 0 until the first real pick
        /// removes it.
        /// </summary>
        private ObservableCollection<string> tableNames = new ObservableCollection<string>();

        /// <summary>
        /// Entry i labels grid column i in setupBundleName. The array must have at least as many
        /// entries as the grid has columns, or the loop there goes out of range.
        /// </summary>
        private string[] tableDataGridHeaderString = new string[] { ResourceProperties.BundleKeyCommonValueElementTypeLabel,
                                                                    ResourceProperties.BundleKeyValueApi,
                                                                    ResourceProperties.BundleKeyCommonValueColumnType,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleDigits,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsExternalid,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsCreateable,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsUpdateable,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsNullable,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleIsDefaultedOnCreate,
                                                                    ResourceProperties.BundleKeyCommonSalesforceAssistantTableHeaderTitleReferenceToDot};

        #endregion

        #region constructor
        /// <summary>
        /// run must come first, because InitializeComponent creates selectTblNameCombo. The list
        /// must be stored before setTableNames reads it.
        /// </summary>
        public TableInfoDialog(List<SObjectStructureWrapper> sObjectStructureWrapperList)
        {
            run();
            this.sObjectStructureWrapperList = sObjectStructureWrapperList;
            setTableNames();
        }

        /// <summary>
        /// Builds the controls, puts the resource texts on them, and attaches edge-drag resizing
        /// once the window has loaded.
        /// </summary>
        private void run()
        {
            InitializeComponent();
            setupBundleName();
            this.Loaded += delegate
            {
                var w = new WindowResizeClass();
                w.SetChildwindowResize(this, LayoutRoot);
            };
        }
        #endregion

        #region event
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the ChildWindow.
            DialogResult = false;
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            // While the placeholder is selected, nothing is printed; its text is shown in a
            // message instead.
            if (tblKey.ToString() == FIRST_ITEM_NAME)
            {
                MessageBox.Show(tblKey.ToString());
                return;
            }
            PrintDocument doc = new PrintDocument();
            ObservableCollection<SchemaDataItem> tableItem = tableDataGrid.ItemsSource as ObservableCollection<SchemaDataItem>;

            // idx and rowCount are captured by the PrintPage handler and survive from page to
            // page. Each new page therefore resumes at the first row not yet placed.
            int idx = 0;
            int rowCount = 0;

            doc.PrintPage += (s, eArgs) =>
            {
                StackPanel print = new StackPanel();
                print.Width = eArgs.PrintableArea.Width;

                // Every page repeats the object header before its rows.
                TableInfoPrintView tableInfoView = new TableInfoPrintView();
                tableInfoView.tableNameText.Content = sObjectStructureWrapper.getObjectName() + "  ( " + sObjectStructureWrapper.getObjactLabel() + " )";
                tableInfoView.createableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isCreateable());
                tableInfoView.updateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isUpdateable());
                tableInfoView.deleteableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isDeleteable());
                tableInfoView.replicateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isReplicateable());

                print.Children.Add(tableInfoView);
                int height = Convert.ToInt32(eArgs.PrintableArea.Height);
                int width = Convert.ToInt32(eArgs.PrintableArea.Width);
                // Page capacity in 25-unit rows after taking 70 off the height. For example, a
                // printable height of 1000 gives (1000 - 70) / 25 = 37.
                int recordStartPoint = (height - 45 - 25) / 25;
                // Each full 15 characters of the longer of label or API name counts as one extra
                // row on the page.
                int strCutSize = 15;


                while (idx < tableItem.Count)
                {
                    rowCount++;
                    SchemaDataItem row = tableItem[idx];

                    int labelSize = row.LabelColumn.Length;
                    int ApiSize = row.ApiColumn.Length;
                    int sizeController = 0;

                    // Example: label of 10 characters and API name of 40 characters gives 40 / 15
                    // = 2. With the rowCount++ above, that row costs 3.
                    if (labelSize < ApiSize)
                    {
                        sizeController = ApiSize / strCutSize;
                    }
                    else
                    {
                        sizeController = labelSize / strCutSize;
                    }

                    rowCount = rowCount + sizeController;
                    // Checked before idx++, so a row that does not fit stays at idx and is printed
                    // first on the next page, with the count restarted at 0.
                    if (rowCount > recordStartPoint)
                    {
                        eArgs.HasMorePages = true;
                        rowCount = 0;
                        break;
                    }

                    idx++;
                    tableInfoView.Items.Add(row);

                    // Rows that would pass capacity already broke above, so this fires only when
                    // the page is exactly full (rowCount equal to recordStartPoint). It ends the
                    // page after the row just added.
                    if (rowCount % recordStartPoint == 0 && rowCount > 1)
                    {
                        eArgs.HasMorePages = true;
                        rowCount = 0;
                        break;
                    }
                }

                // When the loop ends because every row has been placed, HasMorePages is left unset
                // and the print job finishes with this page.
                eArgs.PageVisual = print;
            };

            // The print job's name is a resource prefix, the selected combo text, and a closing
            // "]".
            doc.Print(ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableInfoLeft + tblKey + "]");
        }
        #endregion

        #region Make TableInfo
        /// <summary>
        /// The full-width parentheses are part of the display text, and the upper-cased display
        /// text is the dictionary key. Two objects with the same name and label would make Add
        /// throw.
        /// </summary>
        private void setTableNames()
        {
            tableNames.Add(FIRST_ITEM_NAME.ToString());
            int size = sObjectStructureWrapperList.Count;

            // With an empty list, the combo offers only the placeholder.
            if (size > 0)
            {
                string objName = null;
                string label = null;
                string tableName = null;
                for (int i = 0; i < size; i++)
                {
                    objName = sObjectStructureWrapperList[i].getObjectName();
                    label = sObjectStructureWrapperList[i].getObjactLabel();
                    tableName = (objName + "（" + label + "）");
                    tableNames.Add(tableName);
                    sObjectsDictionary.Add(tableName.ToUpper(), sObjectStructureWrapperList[i]);
                }
            }
            selectTblNameCombo.ItemsSource = tableNames;
            // Starts with the placeholder selected, so no object is shown until the user picks
            // one.
            selectTblNameCombo.SelectedIndex = 0;
        }

        private void tableSelectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tblKey = (string)selectTblNameCombo.SelectedItem;
            
            if(!tblKey.Equals(FIRST_ITEM_NAME) )
            {
                // Removes the placeholder after the first real pick so it cannot be chosen again.
                // On later picks, Remove finds nothing and changes nothing.
                tableNames.Remove(FIRST_ITEM_NAME);
                selectTblNameCombo.ItemsSource = tableNames;

                // The upper-cased lookup matches how setTableNames stored the keys.
                sObjectStructureWrapper = sObjectsDictionary[tblKey.ToUpper()];

                setupTableInfo();
                setTableDataGrid();
            }
        }

        private void setupTableInfo()
        {
            tableNameText.Content = sObjectStructureWrapper.getObjectName() + "  ( " + sObjectStructureWrapper.getObjactLabel() + " )";
            createableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isCreateable());
            updateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isUpdateable());
            deleteableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isDeleteable());
            replicateableText.Content = CommonUtil.getShowBoolValue(sObjectStructureWrapper.isReplicateable());
        }
        #endregion

        #region set DataGrid
        private void setTableDataGrid()
        {
            // Clearing the map drops the previous object's fields before the new ones are added.
            this.tableFieldsMap.Clear();
            List<FieldStructureWrapper> fields = new List<FieldStructureWrapper>();
            fields = sObjectStructureWrapper.getFields();

            int fieldCount = fields.Count;
            for (int row = 0; row < fieldCount; row++)
            {
                // Keys are upper-cased field names. Two names that differ only in case would make
                // Add throw.
                string key = fields[row].getName().ToUpper();
                tableFieldsMap.Add(key, fields[row]);

            }

            tableDataGrid.ItemsSource = createDataItem(tableFieldsMap);
        }


        /// <summary>
        /// Adds one SchemaDataItem per map entry to the shared collection and returns that same
        /// collection. Because it is already the grid's source, the Clear empties the grid until
        /// the loop refills it.
        /// </summary>
        private ObservableCollection<SchemaDataItem> createDataItem(Dictionary<string, FieldStructureWrapper> fieldMap)
        {
            schemaDataItems.Clear();
            SchemaDataItem item;
            string dataType;
            StringBuilder sb;

            // Despite its name, the loop variable holds the upper-cased API-name key, not the
            // label.
            foreach (string label in fieldMap.Keys)
            {
                item = new SchemaDataItem();
                item.LabelColumn = fieldMap[label].getLabel();
                item.ApiColumn = fieldMap[label].getName();
                item.DataTypeColumn = fieldMap[label].getDataType();

                // Upper-casing makes the type matching below ignore case.
                dataType = fieldMap[label].getDataType().ToUpper();

                // These types have no meaningful size, so the size column shows "-".
                if (dataType.Equals("DATE") || dataType.Equals("DATETIME") || dataType.Equals("BOOLEAN") || dataType.Equals("BASE64"))
                {
                    item.DigitNumberColumn = "-";
                }
                else if (dataType.Equals("INT"))
                {
                    item.DigitNumberColumn = fieldMap[label].getDigits().ToString();
                }
                else if (dataType.Equals("DOUBLE") || dataType.Equals("PERCENT") || dataType.Equals("CURRENCY"))
                {
                    // Example: precision 18 and scale 2 show as "16,2".
                    item.DigitNumberColumn = (fieldMap[label].getPrecision() - fieldMap[label].getScale()).ToString() + "," + fieldMap[label].getScale();
                }
                else
                {
                    // Every other type, such as text, shows its length.
                    item.DigitNumberColumn = fieldMap[label].getLength().ToString();
                }

                item.IsExternalIdColumn = fieldMap[label].isFieldIsExternalId();
                item.IsCreateableColumn = fieldMap[label].isFieldIsCreateable();
                item.IsUpdateableColumn = fieldMap[label].isFieldIsUpdateable();
                item.IsNillableColumn = fieldMap[label].isFieldIsNillable();
                item.IsDefaultedOnCreateColumn = fieldMap[label].isFieldIsDefaultedOnCreate();

                // A null list shows "-". An empty array gives an empty string.
                if (fieldMap[label].getReferenceTos() != null)
                {
                    sb = new StringBuilder();
                    for (int j = 0; j < fieldMap[label].getReferenceTos().Length; j++)
                    {
                        sb.Append(fieldMap[label].getReferenceTos()[j]);
                        // The separator goes only between entries, so ["A","B"] becomes "A, B".
                        if (!(j + 1 == fieldMap[label].getReferenceTos().Length))
                        {
                            sb.Append(", ");
                        }
                    }
                    item.ReferenceToColumn = sb.ToString();
                }
                else
                {
                    item.ReferenceToColumn = "-";
                }

                schemaDataItems.Add(item);

            }
            return schemaDataItems;
        }
        #endregion



        /// <summary>
        /// Puts the localized resource texts on the title, the labels, the buttons and the column
        /// headers.
        /// </summary>
        private void setupBundleName()
        {
            TableInfoDialogChildWindow.Title = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableInfo;
            tableInfoLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableInfo;

            tableselectLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextSelectTable;
            tableNameLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableName;
            craeteableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextInsert;
            updateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextUpdate;
            deletableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextDelete;
            replicateableLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextReplication;

            tableStructureLabel.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextTableStructure;
            
            PrintButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextPrint;
            CloseButton.Content = ResourceProperties.BundleKeyCommonSalesforceAssistantDialogTextClose;

            ///Header setting 
            for (int i = 0; i < tableDataGrid.Columns.Count; i++)
            {
                // Relies on tableDataGridHeaderString having an entry for every column.
                tableDataGrid.Columns[i].Header = tableDataGridHeaderString[i];
            }

        }

        
    }
}
