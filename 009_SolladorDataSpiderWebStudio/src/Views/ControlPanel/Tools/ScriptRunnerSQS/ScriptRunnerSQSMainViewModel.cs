/*
 * Top-level view model of the SQS script runner panel that builds its two child view models, one
 * for general settings and one for service status, from the studio context when constructed. Each
 * child is created once, held in a read-only field and exposed through a getter-only property, so
 * the panel's XAML can bind each sub-panel to its own child.
 */
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// スクリプト実行サービスSQS版メインパネルのビューモデルです。
    /// </summary>
    public class ScriptRunnerSQSMainViewModel : StudioBaseViewModel
    {
        private readonly GeneralConfigViewModel generalConfigViewModel;
        private readonly ScriptRunnerSQSStatusViewModel scriptRunnerSQSStatusViewModel;

        /// <summary>
        ///  ScriptRunnerSQSMainViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト</param>
        public ScriptRunnerSQSMainViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            // Both children exist from construction onward, so bindings to these properties never
            // see null.
            this.generalConfigViewModel = new GeneralConfigViewModel(studioContext);
            this.scriptRunnerSQSStatusViewModel = new ScriptRunnerSQSStatusViewModel(StudioContext);
        }

        /// <summary>
        /// GeneralConfigViewModelのインスタンスを取得します。
        /// </summary>
        public GeneralConfigViewModel GeneralConfigViewModel
        {
            get { return this.generalConfigViewModel; }
        }

        /// <summary>
        /// ScriptRunnerSQSStatusViewModelのインスタンスを取得します。
        /// </summary>
        public ScriptRunnerSQSStatusViewModel ScriptRunnerSQSStatusViewModel
        {
            get { return this.scriptRunnerSQSStatusViewModel; }
        }
    }
}
