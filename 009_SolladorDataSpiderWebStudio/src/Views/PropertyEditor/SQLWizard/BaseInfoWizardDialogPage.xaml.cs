/*
 * First page of the SQL wizard, where the user picks tables and columns for the statement. Columns
 * come from the table browser by button or by drag-and-drop and go into the selected-column
 * control. For statements other than Select, a type chooser can change the statement type. Each
 * change to the column list or the type recomputes whether Next and Finish are enabled. Next and
 * Finish cancel the dialog's own navigation. They set the wizard status and run ViewModel.Update,
 * and its callback, on the main thread, rebuilds the page at index 1 before advancing the dialog
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard
{
    public partial class BaseInfoWizardDialogPage : WizardDialogPage
    {
        /// <summary>
        /// Used to relabel buttons, to insert, fetch and remove the page at index 1, and to
        /// advance.
        /// </summary>
        private WizardDialog wizardDialog;

        public BaseInfoWizardDialogPage(WizardDialog wizardDialog, SQLWizardViewModel sqlWizardViewModel)
        {
            this.InitializeComponent();

            DataContext = sqlWizardViewModel;
            this.wizardDialog = wizardDialog;

            // Each handler returns true into Cancel, so the dialog never moves on its own; the
            // page advances only after the asynchronous update completes.
            NextClicked  += (s, e) => {e.Cancel = OnNextClicked();};
            FinishClicked += (s, e) => { e.Cancel = OnFinishClicked(); };

            this.TableBrowserControl.TableOrColumnDropped +=
                new EventHandler<TableOrColumnDroppedEventArgs>(OnTableOrColumnDropped);

            // The statement type chooser is shown only when the wizard starts with a non-Select
            // statement.
            if (sqlWizardViewModel.SqlStatementType == StatementType.Select)
            {
                this.StatementTypeSettingControl.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Columns are prepared for the starting statement type before the change handlers are
            // attached.
            this.SelectedColumnControl.UpdateSelectedColumns(sqlWizardViewModel.SqlStatementType);
            this.StatementTypeSettingControl.StatementTypeChanged += new StatementTypeSettingControl.StatementTypeChangedEventHandler(OnStatementTypePropertyChanged);
            this.SelectedColumnControl.SelectedColumnListChanged += new SelectedColumnControl.SelectedColumnListChanegdEventHandler(OnSelectedColumnListPropertyChanged);
        }

        public SQLWizardViewModel ViewModel { get { return (SQLWizardViewModel)DataContext; } }
        public BaseInfoWizardDialogPageViewModel BaseInfoViewModel { get { return (DataContext as SQLWizardViewModel).BaseInfoWizardDialogPageViewModel; } }

        /// <summary>
        /// Back is off because this is the first page. Forward buttons start enabled only once the
        /// status is BaseInfoDone or later, that is, when the user returns to this page. Finish is
        /// relabelled as the SQL generation action and widened to 200 to fit its caption.
        /// </summary>
        public override void InitButtons()
        {
            IsBackEnabled = false;
            // Forward buttons open only once the wizard has reached BaseInfoDone or a later
            // status, which relies on the ordering of SQLWizardStatus values.
            IsNextEnabled = ( ViewModel.SqlWizardStatus >= SQLWizardStatus.BaseInfoDone );
            IsFinishEnabled = ( ViewModel.SqlWizardStatus >= SQLWizardStatus.BaseInfoDone );
            IsCancelEnabled = true;

            wizardDialog.NextButton.Content = SQLWizardStrings.NextButton;
            wizardDialog.FinishButton.Width = 200;
            wizardDialog.FinishButton.Content=SQLWizardStrings.GenerateSqlButton;

        }
        /// <summary>
        /// The column control is updated for the new type first, so the button rules are evaluated
        /// against the updated columns.
        /// </summary>
        private void OnStatementTypePropertyChanged(object sender, StatementTypeSettingControl.StatementTypeChangedEventArgs e)
        {
            this.SelectedColumnControl.UpdateSelectedColumns(e.StmtType);
            UpdateButtonStatus();
        }

        private void OnSelectedColumnListPropertyChanged(object sender, SelectedColumnControl.SelectedColumnListChangedEventArgs e)
        {
            UpdateButtonStatus();
        }

        /// <summary>
        /// Leaves grid edit mode before the status changes. The Update callback may run off the UI
        /// thread, so page reshaping and Next are marshalled to the main thread.
        /// </summary>
        private bool OnNextClicked()
        {
            this.SelectedColumnControl.SelectedColumnGrid.ExitEditMode(false);
            ViewModel.SqlWizardStatus = SQLWizardStatus.BaseInfoDone;
            ViewModel.Update(() =>
            {
                ThreadUtil.InvokeInMainThread(() =>
                {
                    UpdateWizardPage();
                    wizardDialog.Next();
                });
            });

            return true;
        }

        /// <summary>
        /// Same steps as Next, but it marks DetailedInfoDone and then calls Next until HasNextPage
        /// is false, so the dialog ends on its last page.
        /// </summary>
        private bool OnFinishClicked()
        {
            this.SelectedColumnControl.SelectedColumnGrid.ExitEditMode(false);
            ViewModel.SqlWizardStatus = SQLWizardStatus.DetailedInfoDone;
            ViewModel.Update(() =>
            {
                ThreadUtil.InvokeInMainThread(() =>
                {
                    UpdateWizardPage();
                    while (wizardDialog.HasNextPage)
                    {
                        wizardDialog.Next();
                    }
                });
            });

            return true;
        }

        private void OnTableOrColumnDropped(object sender, TableOrColumnDroppedEventArgs e)
        {
            string tableName = e.TableName;
            string columnName = e.ColumnName;
            TableStructureItem[] structureItems = e.StructureItems;

            AddColumn(tableName, columnName, structureItems);
        }

        /// <summary>
        /// Uses the browser's current table and column. It does nothing when the data context is
        /// not a SQLWizardViewModel or no table is selected; the column name may be empty.
        /// </summary>
        private void OnAddColumnButtonClick(object sender, RoutedEventArgs e)
        {
            string tableName = TableBrowserControl.SelectedTableName;
            string columnName = TableBrowserControl.SelectedColumnName;
            TableStructureItem[] structureItems = TableBrowserControl.CurrentStructureItems;

            if (!(DataContext is SQLWizardViewModel))
                return;

            if (string.IsNullOrEmpty(tableName))
                return;

            AddColumn(tableName, columnName, structureItems);
        }

        /// <summary>
        /// With structure items at hand, the table and the chosen column are added directly.
        /// Without them, the structure is fetched through DBConnection for
        /// ViewModel.ConfigElementField. When errorInfo is set, nothing is added. Otherwise each
        /// returned string array fills a TableStructureItem from its first six entries in order,
        /// and the table is added with a null column name.
        /// </summary>
        private void AddColumn(string tableName, string columnName, TableStructureItem[] structureItems)
        {
            if(structureItems == null || !structureItems.Any())
            {
                DBConnection.GetTableStructure( ViewModel.ConfigElementField, tableName,
                    () => { },
                    (items, errorInfo) =>
                    {
                        if(errorInfo != null)
                        {
                            return;
                        }

                        var itemList = new List<TableStructureItem>();
                        // Each row needs at least six entries, or the indexing throws
                        // IndexOutOfRangeException.
                        foreach (string[] array in items)
                        {
                            var item = new TableStructureItem(array[0], array[1], array[2], array[3], array[4], array[5]);
                            itemList.Add(item);
                        }

                        var tableInfo = new TableInfo(tableName, itemList.ToArray());
                        this.SelectedColumnControl.AddSelectedColumn(tableInfo, null);
                    }
                    );
            }
            else
            {
                var structureInfo = new TableInfo(tableName, structureItems);
                this.SelectedColumnControl.AddSelectedColumn(structureInfo, columnName);
            }
        }

        /// <summary>
        /// Select and Delete need at least one column. Insert and Update also need a non-empty
        /// ColumnValue on every column, so two columns with one value "" disable both buttons. Any
        /// other statement type leaves them enabled, and Finish always mirrors Next.
        /// </summary>
        private void UpdateButtonStatus()
        {
            bool nextButtonEnabled = true;
            switch (ViewModel.SqlStatementType)
            {
                case StatementType.Select:
                case StatementType.Delete:
                    nextButtonEnabled = (ViewModel.SelectedColumnList.Count > 0);
                    break;

                case StatementType.Insert:
                case StatementType.Update:
                    if (ViewModel.SelectedColumnList.Count > 0 &&
                        ViewModel.SelectedColumnList.Any(column => string.IsNullOrEmpty(column.ColumnValue)) == false)
                    {
                        nextButtonEnabled = true;
                        break;
                    }
                    nextButtonEnabled = false;
                    break;
            }

            IsNextEnabled = nextButtonEnabled;
            IsFinishEnabled = nextButtonEnabled;
        }

        /// <summary>
        /// Index 1 is the slot right after this page. HasJoinTablesInfoPage and HasDetailedInfoPage
        /// record what sits there, and the casts on GetPageAt(1) depend on them being accurate.
        /// </summary>
        private void UpdateWizardPage()
        {
            switch (ViewModel.SqlStatementType)
            {
                case StatementType.Select:
                    List<TableInfo> tableInfoList = SQLWizardViewModel.CreateTableOptionList();
                    int tableInfoCount = tableInfoList.Count;

                    // For Select, the join page is present exactly when there are two or more
                    // tables. With one table and a join page, that page is disposed and removed.
                    // With two tables and none, one is inserted.
                    if (tableInfoCount < 2 && ViewModel.HasJoinTablesInfoPage)
                    {
                        var page = (JoinTablesInfoWizardDialogPage)wizardDialog.GetPageAt(1);
                        page.Dispose();

                        wizardDialog.RemoveAt(1);
                        ViewModel.HasJoinTablesInfoPage = false;
                    }
                    else if (tableInfoCount >= 2 && !ViewModel.HasJoinTablesInfoPage)
                    {
                        wizardDialog.Insert(1, new JoinTablesInfoWizardDialogPage(wizardDialog, ViewModel));
                        ViewModel.HasJoinTablesInfoPage = true;
                    }
                    break;


                // Insert has no condition page, so an existing detailed page is disposed and
                // removed, and the execution statement view model is updated.
                case StatementType.Insert:
                    if (ViewModel.HasDetailedInfoPage)
                    {
                        var page = (DetailedInfoWizardDialogPage)wizardDialog.GetPageAt(1);
                        page.Dispose();

                        wizardDialog.RemoveAt(1);
                        ViewModel.ExecutionInfoWizardDialogPageViewModel.ExecutionStatementControlViewModel.Update();
                        ViewModel.HasDetailedInfoPage = false;
                    }
                    break;
                case StatementType.Update:
                case StatementType.Delete:
                    // Update and Delete need a condition page, so a detailed page with the
                    // condition banner is inserted when it is missing.
                    if (ViewModel.HasDetailedInfoPage == false)
                    {
                        var page =
                            new DetailedInfoWizardDialogPage(wizardDialog, ViewModel)
                            {
                                BannerTitle = SQLWizardStrings.SetConditionTitle,
                                BannerDescription = SQLWizardStrings.SetConditionDescription
                            };
                        wizardDialog.Insert(1, page);
                        ViewModel.HasDetailedInfoPage = true;
                    }
                    break;
            }
        }
    }
}
