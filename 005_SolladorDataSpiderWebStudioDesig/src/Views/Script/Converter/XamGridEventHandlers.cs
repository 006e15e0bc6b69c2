/*
 * Keeps XamGrid row selection in step with changes to the bound collection. After an add, the new
 * row is selected, its first cell is made active and the grid enters edit mode. After a delete,
 * the row now at the removed position is selected, with a fallback to the last row when that
 * position is past the end.
 */
using System.Collections.Specialized;
using System.Linq;
using Infragistics.Collections;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// グリッドのイベントハンドラクラスです。
    /// </summary>
    public class XamGridEventHandlers
    {
        /// <summary>
        /// String ジョイン定義グリッドにコレクションの追加時に呼び出されます。
        /// </summary>
        /// <param name="xamGrid">Grid ojbect</param>
        /// <param name="args">CollectionChangedEventArgs</param>
        public static void OnCollectionAdded(XamGrid xamGrid, NotifyCollectionChangedEventArgs args)
        {
            // RowのSelectionオブジェクトは、他のアウトラインにないのでビヘイビアーを作るよりも直接触った方がよさそう。
            int targetIndex = args.NewStartingIndex;

            // 現状のモデルと変更後のモデルを同期させる。
            ((CollectionBase<Row>)xamGrid.Rows)[targetIndex].IsSelected = true;

            // セル先頭にフォーカスを移動する。
            xamGrid.Rows[targetIndex].Cells.First<CellBase>().IsActive = true;
            // Edit mode opens on the cell made active just above, so editing starts in the first
            // cell of the new row.
            xamGrid.EnterEditMode();
        }

        /// <summary>
        /// コレクション削除時に、グリッド上の挙動を同期させます。
        /// </summary>
        /// <param name="xamGrid">Grid ojbect</param>
        /// <param name="args">CollectionChangedEventArgs</param>
        /// <param name="startingIndex">曖昧な Ordinal オーバーフローを防ぐための Index</param>
        public static void OnCollectionDeleted(XamGrid xamGrid, NotifyCollectionChangedEventArgs args, int startingIndex)
        {
            // RowのSelectionオブジェクトは、他のアウトラインにないのでビヘイビアーを作るよりも直接触った方がよさそう。
            // 削除された場合は、その下のアイテムを Select する。
            int targetIndex = args.OldStartingIndex;

            // 他データを用いた置換操作の場合は OldStartingIndex オーバーフローが起こる。
            if (args.Action == NotifyCollectionChangedAction.Replace)
            {
                // For Replace, the startingIndex supplied by the caller is used in place of
                // OldStartingIndex.
                targetIndex = startingIndex;
            }

            // WPF/Silverlight境界アサーションエラーがたまに発生するのでライブラリ代替
            if (xamGrid.Rows.Count > targetIndex)
            {
                // Example: when two rows remain after removing index 1 of three, index 1 is now
                // the row that moved up, and that row is selected.
                xamGrid.Rows[targetIndex].IsSelected = true;
            }
            else
            {
                // 下のアイテムがないとき＝最後のアイテムを削除したとき。(WPF/Silverlight境界アサーションエラー対応)
                Row lastRow = xamGrid.Rows.LastOrDefault();

                // An empty grid has no last row, so nothing is selected.
                if (lastRow != null)
                {
                    lastRow.IsSelected = true;
                }
            }
        }
    }
}
