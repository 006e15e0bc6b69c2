/*
 * Drives the output-settings grid of the join converter dialog: it decides which cells may be
 * edited, fills each combo editor with candidate sources and writes the choice back into the row's
 * OutputSetting. An edit passes through three grid events in order: entering (may cancel), entered
 * (sets ItemsSource and the current selection, hooks DropDownClosed) and exiting (commits the
 * selection unless editing was cancelled). Closing a dropdown unhooks its own handler and ends
 * edit mode, so a pick is committed at once. The add and delete buttons each subscribe a handler
 * to the view model's collection that removes itself on the first CollectionChanged notification,
 * and delete passes deleteStartingIndex from the button to that handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// Join Converter 설정창의 출력 설정 정보 탭 UI 를 보여주는 컨트롤 입니다.
    /// </summary>
    public partial class JoinConverterOutputConfigPanel
    {
        /// <summary>
        /// 출력설정원본 종류명 표시용 키 문자열
        /// </summary>
        private const string KeySourceOfOutputString = "SourceOfOutputString";

        /// <summary>
        /// 출력설정결과 칼럼명 표시용 키 문자열
        /// </summary>
        private const string KeyDisplayName = "DisplayName";

        /// <summary>
        /// UI 표시에 사용하는 뷰모델
        /// </summary>
        private JoinConverterConfigViewModel viewModel;

        /// <summary>
        /// 그리드 데이터를 삭제했을 때 참조할 그리드의 시작인덱스
        /// </summary>
        private int deleteStartingIndex;

        /// <summary>
        /// JoinConverterOutputConfigPanel 의 새 인스턴스를 생성합니다.
        /// </summary>
        public JoinConverterOutputConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 컨버터 설정창에 사용하는 뷰모델을 설정합니다.
        /// </summary>
        /// <param name="dataContext">설정 뷰모델</param>
        public void SetDataContext(JoinConverterConfigViewModel dataContext)
        {
            // Every editing and button handler returns early while viewModel is null, so nothing
            // in this panel acts until this has been called.
            viewModel = dataContext;
            DataContext = viewModel;
        }

        #region 출력 설정 탭 이벤트

        /// <summary>
        /// 그리드에 진입할 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void OutputGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // Any cell needs both inputs to have columns; cancelling here means the entered and
            // exiting handlers never run for that cell.
            if (!viewModel.InputLeftColumns.Any() || !viewModel.InputRightColumns.Any())
            {
                e.Cancel = true;
                return;
            }

            // The result column's choices depend on the source kind picked in the other column, so
            // a row with no SourceOfOutput yet cannot pick a result.
            if (e.Cell.Column.Key == KeyDisplayName)
            {
                var setting = (JoinConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;
                if (string.IsNullOrEmpty(setting.SourceOfOutput))
                {
                    e.Cancel = true;
                    return;
                }

                // For JOIN_KEY the dropdown lists only key settings with both left and right
                // sources set (the same filter as in OutputGridCellEnteredEditMode), so editing is
                // refused when that list would be empty.
                if ("JOIN_KEY".Equals(setting.SourceOfOutput))
                {
                    if (!viewModel.KeySettings.Any(key => key.LeftSetting.Source != null && key.RightSetting.Source != null))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// 그리드에 인풋컨트롤이 생성되면 아이템 설정
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void OutputGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeySourceOfOutputString)
            {
                var editor = (XamComboEditor)e.Editor;
                if (viewModel == null)
                {
                    return;
                }

                // Options are display strings; OutputGridCellExitingEditMode maps the chosen
                // string back to its key with GetSourceOfOutputKey.
                editor.ItemsSource = JoinConverterUtil.CreateSourceOfOutputStrings();

                var setting = (JoinConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;

                if (!string.IsNullOrEmpty(setting.SourceOfOutputString))
                {
                    // Preselecting the stored string means closing the dropdown without a new pick
                    // commits the same value.
                    editor.SelectedItem = setting.SourceOfOutputString;
                }

                // Removed again by OutputGridEditorOnDropDownClosed after the first close, so one
                // subscription exists per edit.
                editor.DropDownClosed += OutputGridEditorOnDropDownClosed;
            }

            if (e.Cell.Column.Key == KeyDisplayName)
            {
                var editor = (XamComboEditor)e.Editor;
                if (viewModel == null)
                {
                    return;
                }

                var setting = (JoinConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;
                var keySettings = viewModel.KeySettings.Where(key => key.LeftSetting.Source != null && key.RightSetting.Source != null).ToList();

                // SourceOfOutput picks the list: JOIN_KEY offers key settings, LEFT and RIGHT
                // offer that side's columns; any other value leaves ItemsSource unset by this
                // code.
                if ("JOIN_KEY".Equals(setting.SourceOfOutput))
                {
                    // In the JOIN_KEY case SettingSource holds the KeySetting object itself, so it
                    // can be selected directly.
                    editor.ItemsSource = keySettings;

                    if (setting.SettingSource != null)
                    {
                        editor.SelectedItem = setting.SettingSource;
                    }
                }
                else if ("LEFT".Equals(setting.SourceOfOutput))
                {
                    editor.ItemsSource = viewModel.InputLeftColumns;

                    if (setting.SettingSource != null)
                    {
                        // For LEFT and RIGHT, SettingSource is a SourcedSetting wrapping a
                        // ColumnInfo, so the wrapped column is selected; a SettingSource of
                        // another type leaves nothing preselected.
                        var sourcedSetting = setting.SettingSource as ConverterConfigViewModel.SourcedSetting;
                        if (sourcedSetting != null)
                        {
                            editor.SelectedItem = sourcedSetting.Source;
                        }
                    }
                }
                else if ("RIGHT".Equals(setting.SourceOfOutput))
                {
                    editor.ItemsSource = viewModel.InputRightColumns;

                    if (setting.SettingSource != null)
                    {
                        var sourcedSetting = setting.SettingSource as ConverterConfigViewModel.SourcedSetting;
                        if (sourcedSetting != null)
                        {
                            editor.SelectedItem = sourcedSetting.Source;
                        }
                    }
                }

                editor.DropDownClosed += OutputGridEditorOnDropDownClosed;
            }
        }

        /// <summary>
        /// 그리드에서 드랍다운 리스트를 닫을때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="eventArgs">이벤트인수</param>
        private void OutputGridEditorOnDropDownClosed(object sender, System.EventArgs eventArgs)
        {
            var editor = sender as XamComboEditor;
            if (editor == null)
            {
                return;
            }

            // Unhooking first keeps later edits of the same editor from stacking handlers;
            // ExitEditMode(false) keeps the edit rather than cancelling it and so runs
            // OutputGridCellExitingEditMode.
            editor.DropDownClosed -= OutputGridEditorOnDropDownClosed;
            OutputGrid.ExitEditMode(false);
        }

        /// <summary>
        /// 그리드에서 나올 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void OutputGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeySourceOfOutputString && !e.EditingCanceled)
            {
                var editor = (XamComboEditor)e.Editor;
                var setting = (JoinConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;
                var strSourceOfOutput = editor.SelectedItem as string;
                var oldSourceOfOutput = setting.SourceOfOutput;
                // A null selection clears SourceOfOutput to null.
                var newSourceOfOutput = strSourceOfOutput == null
                                            ? null
                                            : JoinConverterUtil.GetSourceOfOutputKey(strSourceOfOutput);

                bool isOldOutputJoinKey = "JOIN_KEY".Equals(oldSourceOfOutput);
                bool isNewOutputJoinKey = "JOIN_KEY".Equals(newSourceOfOutput);

                // Moving between JOIN_KEY and a column kind changes the type SettingSource must
                // hold (KeySetting versus SourcedSetting), so the old value is dropped; for
                // example JOIN_KEY to LEFT clears it, while LEFT to RIGHT goes to the next branch.
                if (isOldOutputJoinKey != isNewOutputJoinKey)
                {
                    setting.SettingSource = null;
                }
                else if (oldSourceOfOutput != newSourceOfOutput && setting.SettingSource is ConverterConfigViewModel.SourcedSetting)
                {
                    // Within column kinds the stored SourceIndex is kept and resolved again
                    // against the new side; any new kind other than LEFT, null included, uses the
                    // right columns. Example: SourceIndex "2" going from LEFT to RIGHT with five
                    // right columns gives InputRightColumns[2], with two right columns gives null.
                    var sourcedSetting = setting.SettingSource as ConverterConfigViewModel.SourcedSetting;
                    var columns = "LEFT".Equals(newSourceOfOutput)
                                      ? viewModel.InputLeftColumns
                                      : viewModel.InputRightColumns;
                    int index;
                    if (int.TryParse(sourcedSetting.SourceIndex, out index))
                    {
                        // An out-of-range index sets Source to null but leaves SourceIndex text as
                        // is; an unparseable SourceIndex leaves Source unchanged.
                        sourcedSetting.Source = index < columns.Count ? columns[index] : null;
                    }
                }

                // Assigned last because the comparisons above need the old value.
                setting.SourceOfOutput = newSourceOfOutput;
            }

            if (e.Cell.Column.Key == KeyDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor)e.Editor;
                var setting = (JoinConverterConfigViewModel.OutputSetting)e.Cell.Row.Data;

                if ("JOIN_KEY".Equals(setting.SourceOfOutput))
                {
                    // No selection, or a selected item that is not a KeySetting, sets
                    // SettingSource to null here, unlike the column branch below.
                    var item = editor.SelectedItem as JoinConverterConfigViewModel.KeySetting;
                    setting.SettingSource = item;
                }
                else
                {
                    // A null selection in this branch leaves SettingSource untouched.
                    var item = editor.SelectedItem as ConverterConfigViewModel.ColumnInfo;
                    if (item != null)
                    {
                        // An existing SourcedSetting is updated in place; a new one is made only
                        // when SettingSource is null or of another type.
                        var sourcedSetting = setting.SettingSource as ConverterConfigViewModel.SourcedSetting;
                        if (sourcedSetting == null)
                        {
                            sourcedSetting = new ConverterConfigViewModel.SourcedSetting();
                        }
                        sourcedSetting.Source = item;
                        // Stored as the text of the column's Index, which the source-kind branch
                        // parses when the row changes sides.
                        sourcedSetting.SourceIndex = item.Index.ToString();
                        setting.SettingSource = sourcedSetting;
                    }
                }
            }

        }

        /// <summary>
        /// On disable, an open edit is cancelled (true) and the active cell and selection are
        /// cleared, so the up, down and delete buttons find no selected rows and return early.
        /// </summary>
        private void OutputGridIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool enabled = (bool)e.NewValue;
            if (!enabled)
            {
                OutputGrid.ExitEditMode(true);
                OutputGrid.ActiveCell = null;
                OutputGrid.SelectionSettings.SelectedRows.Clear();
            }
        }

        /// <summary>
        /// 선택된 목록들을 가져옵니다.
        /// </summary>
        /// <param name="xamGrid">컨버터 설정창 설정 그리드</param>
        /// <returns>목록리스트</returns>
        private static System.Collections.Generic.IList<JoinConverterConfigViewModel.OutputSetting> GetSelectedOutputSettings(XamGrid xamGrid)
        {
            var selectedRows = xamGrid.SelectionSettings.SelectedRows;
            // Rows whose Data is not an OutputSetting yield null entries rather than being
            // skipped.
            var selected = selectedRows.Select(row => row.Data as JoinConverterConfigViewModel.OutputSetting)
                                       .ToList();
            return selected;
        }

        /// <summary>
        /// 선택된 출력설정을 위로 이동합니다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void OutputUpButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            var selected = GetSelectedOutputSettings(OutputGrid);

            if (!selected.Any())
            {
                return;
            }

            // Movement rules for the selected rows, including ones already at an edge, are left to
            // the view model.
            viewModel.MoveUpOutputSettings(selected);
        }

        /// <summary>
        /// 선택된 출력설정을 아래로 이동합니다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void OutputDownButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            var selected = GetSelectedOutputSettings(OutputGrid);

            if (!selected.Any())
            {
                return;
            }

            viewModel.MoveDownOutputSettings(selected);
        }

        /// <summary>
        /// 출력설정 추가 버튼 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void OutputAddButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // Subscribed before AddOutputSetting so the add notification is caught; the handler
            // removes itself after the first notification it receives.
            viewModel.OutputSettings.CollectionChanged += OutputSettingsOnCollectionAdded;
            viewModel.AddOutputSetting();
        }

        /// <summary>
        /// 출력설정 에 변경이 생기면 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="args">이벤트인수</param>
        private void OutputSettingsOnCollectionAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            viewModel.OutputSettings.CollectionChanged -= OutputSettingsOnCollectionAdded;
            // Only the first notification is forwarded to the grid; any later changes are not seen
            // by this handler.
            XamGridEventHandlers.OnCollectionAdded(OutputGrid, args);
        }

        /// <summary>
        /// 출력설정 삭제 버튼 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void OutputDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            var selected = GetSelectedOutputSettings(OutputGrid);

            if (!selected.Any())
            {
                return;
            }

            // Taken before deletion, since IndexOf gives -1 for an item no longer in the
            // collection; it is the position of the first row in SelectedRows order, which need
            // not be the lowest position.
            this.deleteStartingIndex = this.viewModel.OutputSettings.IndexOf(
                selected.First());
            viewModel.OutputSettings.CollectionChanged += OutputSettingsOnCollectionDeleted;
            viewModel.DeleteOutputSettings(selected);
        }

        /// <summary>
        /// 출력설정 리스트에 변경이 생겼을 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="args">이벤트인수</param>
        private void OutputSettingsOnCollectionDeleted(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            viewModel.OutputSettings.CollectionChanged -= OutputSettingsOnCollectionDeleted;
            // Reset to 0 after use so a stale index never reaches a later delete.
            XamGridEventHandlers.OnCollectionDeleted(OutputGrid, args, this.deleteStartingIndex);
            this.deleteStartingIndex = 0;
        }
        #endregion
    }
}
