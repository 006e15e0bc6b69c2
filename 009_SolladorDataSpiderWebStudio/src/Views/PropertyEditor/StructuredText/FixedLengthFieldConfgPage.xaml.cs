/*
 * Code-behind for the wizard page that edits one fixed-length field, bound to a
 * FixedLengthFieldConfigViewModel as its DataContext. Validation runs once on load and again on
 * each name or nibble text change. Those runs update the shared Finish button, and a Finish click
 * copies the edited values back into the field.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// 構成定義設定のウィザード画面です。
    /// </summary>
    public partial class FixedLengthFieldConfgPage : WizardDialogPage
    {
        #region フィールド
        private readonly FixedLengthFieldConfigViewModel viewModel;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="configType">設定の種類</param>
        /// <param name="field">設定を行うフィールド</param>
        /// <param name="buttonModel">ボタンモデル</param>
        /// <param name="mode">操作モード</param>
        public FixedLengthFieldConfgPage(ConfigType configType, StructuredField field, ButtonModel buttonModel, OperationMode mode)
        {
            InitializeComponent();
            // All four constructor arguments go straight to the view model, which owns the field
            // and the button model from then on.
            viewModel = new FixedLengthFieldConfigViewModel(configType, field, buttonModel, mode);
            DataContext = viewModel;
            // Validation runs after loading rather than in the constructor, so the Finish state is
            // settled only once the page is shown.
            Loaded += FixedLengthFieldConfgPage_Loaded;
            FinishClicked += FixedLengthFieldConfgPage_FinishClicked;
        }
        #endregion

        #region メソッド
        public override void InitButtons()
        {
            // Finish starts enabled; the first validation run on Loaded may disable it again
            // through the view model.
            IsFinishEnabled = true;
            IsCancelEnabled = true;
            BackButtonVisibility = Visibility.Collapsed;
            NextButtonVisibility = Visibility.Collapsed;
        }
        #endregion

        #region イベントハンドラ
        private void FixedLengthFieldConfgPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model skips validation while it is being built, so this first run is what
            // sets the initial Finish state.
            viewModel.Validation.Validate();
        }

        private void FixedLengthFieldConfgPage_FinishClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The handler never sets Cancel, so the wizard goes on to close after the field has
            // been updated.
            viewModel.Finish();
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Name and nibble text re-run the whole validation, which re-evaluates every condition
            // for the Finish button at once.
            viewModel.Validation.Validate();
        }

        private void Nibble_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.Validation.Validate();
        }
        #endregion
    }
}
