namespace Sollador.DataSpider.WebStudio.Views.Explorer.Property
{
    using System;
    using Sollador.DataSpider.WebStudio.Models.FileSystem;

    /// <summary>
    /// <see cref="FilePropertyDialog"/>が閉じられた際に呼び出される<see cref="FilePropertyDialogClosedEventHandler"/>デリゲートのイベント データを表します。
    /// </summary>
    public class FilePropertyClosedEventArgs : EventArgs
    {
        /// <summary>
        /// Immutable result handed to Closed listeners.
        /// </summary>
        private readonly Entry entry;
        private readonly bool updated;

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="entry">Propertyが表示したファイルを表す<see cref="Entry"/>オブジェクト</param>
        /// <param name="updated"><paramref name="entry"/>の情報の変更が行われたかどうか</param>
        public FilePropertyClosedEventArgs(Entry entry, bool updated)
        {
            // updated is true only if Apply or OK was used during the dialog's lifetime.
            this.entry = entry;
            this.updated = updated;
        }

        /// <summary>
        /// このファイルに対しての属性の変更が行われたかどうかを示す値を取得します。
        /// </summary>
        public bool IsUpdated
        {
            get { return this.updated; }
        }

        /// <summary>
        /// <see cref="FilePropertyDialog"/>で表示されたファイルを表す
        /// <see cref="Entry"/>オブジェクトを取得します。
        /// </summary>
        public Entry Entry
        {
            get { return this.entry; }
        }
    }
}
