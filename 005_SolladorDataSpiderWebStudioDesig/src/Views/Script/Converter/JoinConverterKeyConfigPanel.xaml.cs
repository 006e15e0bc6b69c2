using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// Join Converter 설정창의 키 설정 정보 탭 UI 를 보여주는 컨트롤 입니다.
    /// </summary>
    public partial class JoinConverterKeyConfigPanel
    {
        /// <summary>
        /// 좌측 소스 컬럼명 표시용 키 문자열
        /// </summary>
        private const string KeyLeftSettingDisplayName = "LeftSettingDisplayName";

        /// <summary>
        /// 우측 소스 컬럼명 표시용 키 문자열
        /// </summary>
        private const string KeyRightSettingDisplayName = "RightSettingDisplayName";

        /// <summary>
        /// UI 표시에 사용하는 뷰모델
        /// </summary>
        private JoinConverterConfigViewModel viewModel;

        /// <summary>
        /// 그리드 데이터를 삭제했을 때 참조할 그리드의 시작인덱스
        /// </summary>
        private int deleteStartingIndex;

        /// <summary>
        /// JoinConverterKeyConfigPanel 의 새 인스턴스를 생성합니다.
        /// </summary>
        public JoinConverterKeyConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 컨버터 설정창에 사용하는 뷰모델을 설정합니다.
        /// </summary>
        /// <param name="dataContext">설정 뷰모델</param>
        public void SetDataContext(JoinConverterConfigViewModel dataContext)
        {
            viewModel = dataContext;
            DataContext = viewModel;
        }

        /// <summary>
        /// 그리드에 진입할 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void KeyGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // Editing is refused until both inputs expose at least one column, because the combo
            // editors would otherwise open with an empty list to choose from.
            if (!viewModel.InputLeftColumns.Any() || !viewModel.InputRightColumns.Any())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 그리드에 인풋컨트롤이 생성되면 아이템 설정
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void KeyGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            if (e.Cell.Column.Key == KeyLeftSettingDisplayName)
            {
                var editor = (XamComboEditor)e.Editor;
                if (viewModel == null)
                {
                    return;
                }

                // The item list is assigned on every entry into edit mode, so the editor always
                // reflects the current left input columns rather than a list captured earlier.
                editor.ItemsSource = viewModel.InputLeftColumns;

                var setting = (JoinConverterConfigViewModel.KeySetting)e.Cell.Row.Data;

                // A stored SourceIndex whose column no longer exists in the input leaves the
                // editor with nothing selected instead of failing.
                if (!string.IsNullOrEmpty(setting.LeftSetting.SourceIndex))
                {
                    // SourceIndex is kept as a string, so the column Index is converted to text
                    // before comparing; for example, Index 2 matches SourceIndex "2".
                    var sourceColumn = viewModel.InputLeftColumns.FirstOrDefault(row => row.Index.ToString().Equals(setting.LeftSetting.SourceIndex));
                    if (sourceColumn != null)
                    {
                        editor.SelectedItem = sourceColumn;
                    }
                }
                // The handler is attached on each entry into edit mode and removed again when the
                // drop-down closes, so at most one subscription stays live per editor.
                editor.DropDownClosed += KeyGridEditorOnDropDownClosed;
            }

            if (e.Cell.Column.Key == KeyRightSettingDisplayName)
            {
                var editor = (XamComboEditor)e.Editor;
                if (viewModel == null)
                {
                    return;
                }

                editor.ItemsSource = viewModel.InputRightColumns;

                var setting = (JoinConverterConfigViewModel.KeySetting)e.Cell.Row.Data;

                if (!string.IsNullOrEmpty(setting.RightSetting.SourceIndex))
                {
                    // As on the left side, the match is made on the textual form of Index, and an
                    // unmatched index leaves the selection empty.
                    var sourceColumn = viewModel.InputRightColumns.FirstOrDefault(row => row.Index.ToString().Equals(setting.RightSetting.SourceIndex));
                    if (sourceColumn != null)
                    {
                        editor.SelectedItem = sourceColumn;
                    }
                }

                editor.DropDownClosed += KeyGridEditorOnDropDownClosed;
            }
        }

        /// <summary>
        /// 그리드에서 드랍다운 리스트를 닫을때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="eventArgs">이벤트인수</param>
        private void KeyGridEditorOnDropDownClosed(object sender, System.EventArgs eventArgs)
        {
            var editor = sender as XamComboEditor;
            if (editor == null)
            {
                return;
            }

            // Unsubscribing first keeps a recycled editor from piling up handlers across
            // successive edits.
            editor.DropDownClosed -= KeyGridEditorOnDropDownClosed;
            // Closing the drop-down commits the cell straight away (false means not cancelled), so
            // a single pick is enough to finish the edit.
            KeyGrid.ExitEditMode(false);
        }

        /// <summary>
        /// 그리드에서 나올 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트 인수</param>
        private void KeyGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            // A cancelled edit leaves the key setting unchanged; only a committed edit writes
            // back.
            if (e.Cell.Column.Key == KeyLeftSettingDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor)e.Editor;
                var columnInfo = editor.SelectedItem as ConverterConfigViewModel.ColumnInfo;
                var keySetting = (JoinConverterConfigViewModel.KeySetting)e.Cell.Row.Data;

                if (columnInfo != null)
                {
                    // Source and SourceIndex are always set together, so the object reference and
                    // its index string never disagree.
                    keySetting.LeftSetting.Source = columnInfo;
                    keySetting.LeftSetting.SourceIndex = columnInfo.Index.ToString();
                }
                else
                {
                    // Clearing the selection empties both fields, which marks this key side as
                    // unset; the output panel treats such a key as incomplete.
                    keySetting.LeftSetting.Source = null;
                    keySetting.LeftSetting.SourceIndex = null;
                }
            }

            if (e.Cell.Column.Key == KeyRightSettingDisplayName && !e.EditingCanceled)
            {
                var editor = (XamComboEditor)e.Editor;
                var columnInfo = editor.SelectedItem as ConverterConfigViewModel.ColumnInfo;
                var keySetting = (JoinConverterConfigViewModel.KeySetting)e.Cell.Row.Data;

                if (columnInfo != null)
                {
                    keySetting.RightSetting.Source = columnInfo;
                    keySetting.RightSetting.SourceIndex = columnInfo.Index.ToString();
                }
                else
                {
                    keySetting.RightSetting.Source = null;
                    keySetting.RightSetting.SourceIndex = null;
                }
            }
        }

        #region 조인키 삭제/추가 버튼

        /// <summary>
        /// 선택된 목록들을 가져옵니다.
        /// </summary>
        /// <param name="xamGrid">컨버터 설정창 설정 그리드</param>
        /// <returns>목록리스트</returns>
        private static IList<JoinConverterConfigViewModel.KeySetting> GetSelectedKeySettings(XamGrid xamGrid)
        {
            var selectedRows = xamGrid.SelectionSettings.SelectedRows;
            // Rows whose data is not a KeySetting come through as null entries in the list, not as
            // omissions.
            var selected = selectedRows.Select(row => row.Data as JoinConverterConfigViewModel.KeySetting)
                                       .ToList();
            return selected;
        }

        /// <summary>
        /// 조인 그룹 추가 버튼 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void KeyAddButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // The handler is subscribed just before the add so that it catches exactly the change
            // caused by this add and then detaches itself.
            viewModel.KeySettings.CollectionChanged += KeySettingsOnCollectionAdded;
            viewModel.AddKeySetting();
        }

        /// <summary>
        /// 키설정 리스트에 변경이 생기면 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="args">이벤트인수</param>
        private void KeySettingsOnCollectionAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            viewModel.KeySettings.CollectionChanged -= KeySettingsOnCollectionAdded;
            // Focusing or scrolling to the new row is left to the shared grid helper, which needs
            // the change arguments.
            XamGridEventHandlers.OnCollectionAdded(KeyGrid, args);
        }


        /// <summary>
        /// 조인 그룹 삭제 버튼 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="e">이벤트인수</param>
        private void KeyDeleteButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            var selected = GetSelectedKeySettings(KeyGrid);
            if (!selected.Any())
            {
                return;
            }

            // The position of the first selected item is captured before deletion, because after
            // removal it can no longer be looked up; the grid helper uses it to choose the row to
            // select next.
            this.deleteStartingIndex = this.viewModel.KeySettings.IndexOf(
                selected.First());
            // This is a one-shot subscription, removed in the handler after the first collection
            // change.
            viewModel.KeySettings.CollectionChanged += KeySettingsOnCollectionDeleted;
            viewModel.DeleteKeySettings(selected);
        }

        /// <summary>
        /// 키설정 리스트에 변경이 생겼을 때 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 객체</param>
        /// <param name="args">이벤트인수</param>
        private void KeySettingsOnCollectionDeleted(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Only the first change notification after a delete is handled here; if
            // DeleteKeySettings raises several, the later ones reach no handler.
            viewModel.KeySettings.CollectionChanged -= KeySettingsOnCollectionDeleted;
            XamGridEventHandlers.OnCollectionDeleted(KeyGrid, args, this.deleteStartingIndex);
            // The index is reset so that a stale value cannot carry over into the next delete.
            this.deleteStartingIndex = 0;
        }
        #endregion

    }
}
