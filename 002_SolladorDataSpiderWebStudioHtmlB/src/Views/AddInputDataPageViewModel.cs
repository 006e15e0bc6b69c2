using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Views;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// 入力データの追加に使用する対話型ウィザードのビューモデルです。
    /// </summary>
    public class AddInputDataPageViewModel
    {
        private readonly DataProcessingCallComponentModel dpComponentModel;

        /// <summary>
        /// <see cref="AddInputDataPageViewModel"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dpComponentModel">入力データを追加する対象の
        /// データ処理コンポーネントのインスタンス。</param>
        public AddInputDataPageViewModel(DataProcessingCallComponentModel dpComponentModel)
        {
            this.dpComponentModel = dpComponentModel;
        }

        /// <summary>
        /// 対話型ウィザード ページのタイトルを取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string Title { get { return "入力データの選択"; } }

        /// <summary>
        /// 対話型ウィザード ページの説明を取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string Description { get { return "追加する入力データを選択して下さい"; } }

        /// <summary>
        /// 対話型ウィザード ページのイメージ URI を取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string ImageUri
        {
            get { return "/WebStudio.HtmlBuilder;component/Images/InsertDataComponent.png"; }
        }

        /// <summary>
        /// 追加可能な入力データ名の一覧を取得します。
        /// 既に入力データフローが存在するものは含みません。
        /// </summary>
        public string[] InputDataSources
        {
            get
            {
                var ret = new List<string>();

                // Excludes outputs that already have a data flow into this component, so the same
                // source cannot be offered twice.
                ret.AddRange(this.dpComponentModel.Script.GetAllXmlOutputNames(
                    this.dpComponentModel.Name).Where(comp => this.dpComponentModel.InputDataFlows.All(flow => flow.FromModel.Name != comp)));
                // The result is a new array built on every read, so the list reflects the current
                // data flows.
                return ret.ToArray();
            }
        }

        /// <summary>
        /// ユーザーが選択した入力データ名を取得または設定します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string InputData { get; set; }
    }
}
