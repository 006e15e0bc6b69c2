/*
 * Extends a schema referer row with update-state columns. Only the Result setter raises
 * PropertyChanged, so bindings refresh for Result, while Writable, Lock and IsLocked change
 * without notification.
 */
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    /// <summary>
    /// 更新可能に拡張されたデータクラスです。
    /// </summary>
    public class RefererForUpdate : Referer, INotifyPropertyChanged
    {
        private string result;

        /// <summary>
        /// プロパティ変更時に呼ばれるイベントです。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// 書き込み可/不可状態を取得/設定します。
        /// </summary>
        public string Writable { get; set; }

        /// <summary>
        /// ロック可能状態を取得/設定します。
        /// </summary>
        public string Lock { get; set; }

        /// <summary>
        /// ロック済みかどうかを取得/設定します。
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 結果を取得/設定します。
        /// </summary>
        public string Result
        {
            get
            {
                return this.result;
            }

            set
            {
                this.result = value;
                // The notification fires on every assignment, even when the new value equals the
                // old one.
                this.NotifyPropertyChanged("Result");
            }
        }

        /// <summary>
        /// プロパティ変更を通知します。
        /// </summary>
        /// <param name="info">プロパティ名</param>
        private void NotifyPropertyChanged(string info)
        {
            // PropertyChanged starts with an empty handler, so this call never meets a null event,
            // even with no subscribers.
            this.PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
