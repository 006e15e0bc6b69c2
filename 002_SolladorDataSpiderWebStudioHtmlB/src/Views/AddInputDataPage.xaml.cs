/*
 * Code-behind of a wizard dialog page for choosing input data; its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// 入力データの追加に使用する対話型ウィザードのページです。
    /// </summary>
    public partial class AddInputDataPage : WizardDialogPage
    {
        /// <summary>
        /// <see cref="AddInputDataPage"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public AddInputDataPage()
        {
            InitializeComponent();
        }
    }
}
