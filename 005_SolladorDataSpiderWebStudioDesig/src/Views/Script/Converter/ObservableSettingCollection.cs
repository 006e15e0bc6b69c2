/*
 * Adds bulk removal and one-step up or down moves for a set of chosen items to an Infragistics
 * extended observable collection. Each operation resolves items to their current indices with
 * IndexOf. Multi-item operations run between BeginUpdate and EndUpdate inside try/finally, so
 * every BeginUpdate is paired with an EndUpdate. A move shifts each chosen item by one place,
 * while a block already pressed against the top or bottom edge stays where it is.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Collections;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter
{
    /// <summary>
    /// 設定コレクションのテンプレートクラスです。
    /// </summary>
    /// <typeparam name="T">設定メタデータの型</typeparam>
    public class ObservableSettingCollection<T> : ObservableCollectionExtended<T>
    {
        /// <summary>
        /// 設定を削除します。
        /// </summary>
        /// <param name="settings">削除する設定オブジェクトのコレクション</param>
        public void Remove(ICollection<T> settings)
        {
            // A single item is removed directly, outside the update bracket. An empty collection
            // takes the batch path and removes nothing.
            if (settings.Count == 1)
            {
                // 要素が一つの場合はそのまま削除
                int index = IndexOf(settings.First<T>());
                RemoveAt(index);
                return;
            }

            // 複数の場合はバッチ操作で処理を行う. 
            this.BeginUpdate();

            try
            {
                foreach (T item in settings)
                {
                    // The index is looked up again for each item because every RemoveAt shifts the
                    // positions of the later items.
                    int index = IndexOf(item);
                    RemoveAt(index);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// 指定された設定を上に移動する。
        /// </summary>
        /// <param name="settings">移動する設定オブジェクトのコレクション</param>
        public void MoveUp(ICollection<T> settings)
        {
            this.BeginUpdate();

            try
            {
                // This maps each index to its item. Dictionary.Add throws ArgumentException if
                // settings holds the same item twice, because both copies resolve to one index.
                Dictionary<int, T> removeAndInsertItems = new Dictionary<int, T>();
                foreach (T item in settings)
                {
                    int index = IndexOf(item);
                    removeAndInsertItems.Add(index, item);
                }

                // 上からとりかえると入れ換えにならないため, 下に向けて処理を行う.
                foreach (int itemIndex in removeAndInsertItems.Keys.OrderBy(i => i))
                {
                    // An item moves only if an unchosen slot lies above it, which holds when fewer
                    // chosen items sit above than itemIndex. Example with chosen {0,1,3}: 0 and 1
                    // fail (0<0, 1<1) and stay, while 3 passes (2<3) and moves to 2.
                    if (removeAndInsertItems.Count(pair => pair.Key < itemIndex) < itemIndex)
                    {
                        T item = removeAndInsertItems[itemIndex];
                        RemoveAt(itemIndex);
                        int newIndex = itemIndex - 1;
                        Insert(newIndex < 0 ? 0 : newIndex, item);
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// 指定された設定を下に移動する。
        /// </summary>
        /// <param name="settings">移動する設定オブジェクトのコレクション</param>
        public void MoveDown(ICollection<T> settings)
        {
            this.BeginUpdate();

            try
            {
                Dictionary<int, T> removeAndInsertItems = new Dictionary<int, T>();
                foreach (T item in settings)
                {
                    int index = IndexOf(item);
                    removeAndInsertItems.Add(index, item);
                }

                // 下からとりかえると入れ換えにならないため, 上に向けて処理を行う.
                int maxIndex = this.Count - 1;

                foreach (int itemIndex in removeAndInsertItems.Keys.OrderByDescending(i => i))
                {
                    // This mirrors MoveUp: an item moves only if an unchosen slot lies below it.
                    // Example with 5 items and chosen {2,4}: 4 fails (0<0), while 2 passes (1<2)
                    // and moves to 3.
                    if (removeAndInsertItems.Count(pair => pair.Key > itemIndex) < maxIndex - itemIndex)
                    {
                        T item = removeAndInsertItems[itemIndex];
                        RemoveAt(itemIndex);
                        int newIndex = itemIndex + 1;

                        // RemoveAt leaves one item fewer. With 5 items, moving index 3 leaves 4
                        // items and a newIndex of 4, so the item is appended with Add.
                        if (newIndex >= this.Count)
                        {
                            this.Add(item);
                        }
                        else
                        {
                            Insert(newIndex, item);
                        }
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }
    }
}
