using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    /// <summary>
    /// スキーマ参照結果を格納するデータクラスです。
    /// </summary>
    public class Referer
    {
        /// <summary>
        /// 参照しているスクリプト編集オブジェクトを取得/設定します。
        /// </summary>
        public ComponentModel Component { get; set; }

        /// <summary>
        /// 参照しているプロジェクト名を取得/設定します。
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// 参照しているスクリプト名を取得/設定します。
        /// </summary>
        public string ScriptName { get; set; }

        /// <summary>
        /// 参照しているコンポーネント名を取得します。
        /// </summary>
        public string ComponentName
        {
            // Component must be set before this is read; the name is read from the component each
            // time, not stored.
            get { return this.Component.Name; }
        }

        /// <summary>
        /// 入力/出力を取得/設定します。
        /// </summary>
        public string Io { get; set; }
    }
}
