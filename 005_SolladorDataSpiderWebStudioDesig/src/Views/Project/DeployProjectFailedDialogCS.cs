using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// DeployProjectFailedDialog 창.
    /// </summary>
    public partial class DeployProjectFailedDialog : Infragistics.Controls.Interactions.XamDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the DeployProjectFailedDialog class.
        /// </summary>
        /// <param name="header">The header of the information </param>
        /// <param name="message">The message of the information.</param>
        /// <param name="detail">The detail text of the information.</param>
        public DeployProjectFailedDialog(string header, string message, string detail)
            : this(header, null, message, detail)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeployProjectFailedDialog class.
        /// </summary>
        /// <param name="header">The header of the information </param>
        /// <param name="summary">The summary of the information </param>
        /// <param name="message">The message of the information.</param>
        /// <param name="detail">The detail text of the information.</param>
        public DeployProjectFailedDialog(string header, string summary, string message, string detail)
        {
            // Must come first, because the named text blocks and button are null until the XAML is
            // loaded.
            this.InitializeComponent();

            this.InitMessages(header, summary, message, detail);
            this.InitButtons();

            // Focus is set on Loaded, because the button cannot take focus before it is in the
            // visual tree.
            this.Loaded += this.OnLoaded;
        }

        /// <summary>
        /// 작업 정보 창을 보여준다.
        /// </summary>
        public void Show(System.Windows.Controls.Panel owner)
        {
            // The dialog is shown modally over the given owner panel.
            DialogUtil.ShowModalDialog(owner, this, DialogType.Question);
        }

        /// <summary>
        /// 메시지를 초기화한다.
        /// </summary>
        /// <param name="header">The header of the information </param>
        /// <param name="summary">The summary of the information </param>
        /// <param name="message">The message of the information.</param>
        /// <param name="detail">The detail text of the information.</param>
        private void InitMessages(string header, string summary, string message, string detail)
        {
            this.Header = header;
            this.MessageTextBlock.Text = message;
            this.DetailTextBlock.Text = detail;

            // A null or empty summary collapses its row, so only the message and detail are shown.
            // The three-argument constructor always takes this path.
            if (string.IsNullOrEmpty(summary))
            {
                this.SummaryTextBlock.Visibility = Visibility.Collapsed;
                return;
            }

            this.SummaryTextBlock.Text = summary;
        }

        /// <summary>
        /// 버튼을 초기화한다.
        /// </summary>
        private void InitButtons()
        {
            // The button caption comes from the localized resources, not from the XAML.
            this.OKButton.Content = ControlsStrings.OKButtonText;
        }

        #region Event Handler

        /// <summary>
        /// Loaded 이벤트에 대한 구현을 제공합니다.
        /// </summary>
        /// <param name="sender">이벤트의 소스.</param>
        /// <param name="e">이벤트 데이터.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.OKButton.Focus();
        }

        /// <summary>
        /// 확인 버튼 클릭시 호출된다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시키는 객체.</param>
        /// <param name="e">이벤트 핸들러에 전달되는 데이터.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
