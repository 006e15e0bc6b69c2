/*
 * Coordinates the table list pane with the tabbed detail panel. Selecting a table clears the
 * column selection and refreshes whichever tab is showing, and switching tabs refreshes the new
 * tab for the current table. Both child view models are created here, and the tabbed panel is
 * handed the same list pane instance. Table names are fetched through the database connection
 * behind a progress dialog; the results fill the list pane before an optional initial selection
 * and callback.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class TableBrowserControlViewModel : StudioBaseViewModel
    {
        readonly TableListPaneViewModel tableListPaneViewModel;
        readonly TabbedPanelViewModel tabbedPanelViewModel;
        /// <summary>
        /// The configuration field that every table, structure and content query in this class is
        /// made against.
        /// </summary>
        readonly ConfigElementField field;

        public TableBrowserControlViewModel(StudioContext context, ConfigElementField field, string currentTableName)
            : base(context)
        {
            tableListPaneViewModel = new TableListPaneViewModel(context);
            // The tabbed panel is given the very list pane instance this class also reads its
            // selection from.
            tabbedPanelViewModel = new TabbedPanelViewModel(context, tableListPaneViewModel);

            this.field = field;

            InitListners();
        }

        public TableListPaneViewModel TableListPaneViewModel { get { return tableListPaneViewModel; } }
        public TabbedPanelViewModel TabbedPanelViewModel { get { return tabbedPanelViewModel; } }

        public string SelectedTableName
        {
            get { return tableListPaneViewModel.SelectedTableName; }
            set
            {
                // Assigning the current value is ignored, so no column reset, no reload and no
                // change notice happen.
                if (tableListPaneViewModel.SelectedTableName == value)
                {
                    return;
                }

                tableListPaneViewModel.SelectedTableName = value;
                // A new table makes any column picked from the previous one meaningless, so the
                // column selection is cleared before the tabs reload.
                SelectedColumnName = "";

                // A null or empty name still clears the column but triggers no database query.
                if (!string.IsNullOrEmpty(value))
                {
                    SeletedTableNameChanged(value);
                }

                NotifyPropertyChanged("SelectedTableName");
            }
        }

        public string SelectedColumnName
        {
            // The column selection lives on the structure tab view model; this property only
            // forwards to it and raises the change notice.
            get { return tabbedPanelViewModel.TableStructureTabViewModel.SelectedColumnName; }
            set
            {
                if (tabbedPanelViewModel.TableStructureTabViewModel.SelectedColumnName == value)
                {
                    return;
                }

                tabbedPanelViewModel.TableStructureTabViewModel.SelectedColumnName = value;

                NotifyPropertyChanged("SelectedColumnName");
            }
        }

        void InitListners()
        {
            // Switching tabs loads the newly shown tab for the table already selected, so each tab
            // fetches data only when it becomes visible.
            TabbedPanelViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SelectedTabViewModel")
                {
                    UpdateCurrentTabViewModel(tableListPaneViewModel.SelectedTableName);
                }
            };
        }

        void SeletedTableNameChanged(string tableName)
        {
            UpdateCurrentTabViewModel(tableName);
        }

        /// <summary>
        /// Only the visible tab is refreshed. For the structure and reference tabs the contents tab
        /// is also cleared, so it cannot show rows of an earlier table when opened later; the
        /// contents tab's own Update clears it before loading.
        /// </summary>
        void UpdateCurrentTabViewModel(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            if (tabbedPanelViewModel.SelectedTabViewModel == tabbedPanelViewModel.TableStructureTabViewModel)
            {
                tabbedPanelViewModel.TableStructureTabViewModel.Update(field, tableName);

                tabbedPanelViewModel.TableContentsTabViewModel.Clear();
            }

            if (tabbedPanelViewModel.SelectedTabViewModel == tabbedPanelViewModel.TableContentsTabViewModel)
            {
                tabbedPanelViewModel.TableContentsTabViewModel.Update(field, tableName);
            }

            if (tabbedPanelViewModel.SelectedTabViewModel == tabbedPanelViewModel.TableReferenceTabViewModel)
            {
                tabbedPanelViewModel.TableReferenceTabViewModel.Update(field, tableName);
                tabbedPanelViewModel.TableContentsTabViewModel.Clear();
            }
        }

        /// <summary>
        /// table 목록을 조회한다.
        /// </summary>
        /// <param name="selectedTableName">table 목록 조회 후에 선택되어야 할 테이블 이름이다. Null 일 수 있다.</param>
        public void GetTableNames(string selectedTableName, Action callbackAction)
        {
            // The first callback opens a progress dialog bound to statusInfo; the second handles
            // the returned names and shares the same status object.
            ProgressStatusInfo statusInfo = new ProgressStatusInfo(
                TableBrowserStrings.ProgressStatusRetrieveTableListTitle,
                TableBrowserStrings.ProgressStatusRetrieveTableListMessage);

            DBConnection.GetTableNames(field,
                () =>
                {
                    StudioContext.GetUiService<IStudioUiService>().ShowProgressDialog(statusInfo);
                },
                tableNames =>
                {
                    try
                    {
                        // Names are applied only while the status still holds its default value;
                        // once anything else has set it, the names are dropped and the callback
                        // does not run.
                        if (statusInfo.ProgressDialogStatus == default(ProgressDialogStatus))
                        {
                            foreach (string tableName in tableNames)
                            {
                                // Names are appended without clearing the pane first.
                                tableListPaneViewModel.Add(new TableNameItem(tableName));
                            }

                            if (!string.IsNullOrEmpty(selectedTableName))
                            {
                                // Goes through the property setter above, so the chosen table's
                                // visible tab is loaded as well.
                                SelectedTableName = selectedTableName;
                            }

                            if (callbackAction != null)
                            {
                                callbackAction();
                            }
                        }
                    }
                    finally
                    {
                        // The finally marks the status Completed whether the names were applied,
                        // skipped or threw an exception.
                        statusInfo.ProgressDialogStatus = ProgressDialogStatus.Completed;
                    }
                });
        }
    }
}
