using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// PortAndSecuritypanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PortAndSecurityPanel : UserControl
    {
        private readonly WebContainerConfigViewModel viewModel;

        /// <summary>
        /// PortAndSecurityPanel 생성자
        /// </summary>
        public PortAndSecurityPanel()
        {
            InitializeComponent();

            InitDescriptions();

            // The password char is taken from the XAML box, so this must run after
            // InitializeComponent.
            viewModel = new WebContainerConfigViewModel(KeyStorePasswordBox.PasswordChar);
            // Subscribed before DataContext is set so a save completing early still shows the
            // message.
            viewModel.ChangesSaved += OnChangesSaved;
            DataContext = viewModel;
        }

        /// <summary>
        /// Description 의 텍스트를 초기화한다.
        /// </summary>
        private void InitDescriptions()
        {
            // Each resource string holds a format placeholder that is filled with the product
            // abbreviation.
            PortDescription.Text = string.Format(DSServerStrings.PortNumberDescription, ProductInfo.Abbreviation);
            SslPortDescription.Text = string.Format(DSServerStrings.SSLPortNumberDescription, ProductInfo.Abbreviation);
            KeyStoreDescription.Text = string.Format(DSServerStrings.KeyStorePasswordDescription, ProductInfo.Abbreviation);
            SaveCompletedMessage.Text = string.Format(DSServerStrings.PortAndSecurityRequiresRebootMessage, ProductInfo.Abbreviation);
        }

        /// <summary>
        /// 변경된 값을 저장했을 경우 발생하는 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnChangesSaved(object sender, System.EventArgs e)
        {
            SaveCompletedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(SaveCompletedMessage);
        }

        /// <summary>
        /// Port 텍스트 박스가 포커스를 얻었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnPortTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Only root may edit; non-root users keep the box read-only even when it has focus.
            if (viewModel.IsLoginUserRoot)
            {
                PortTextBox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Port 텍스트 박스가 포커스를 잃었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnPortTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Always returns to read-only, so editing is possible only while focused by root.
            PortTextBox.IsReadOnly = true;
        }

        /// <summary>
        /// Port 텍스트 박스의 문자열이 변했을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnPortTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            int port;
            // Only marks invalid here; a valid number never sets IsPortValid to true, so that must
            // happen elsewhere. Empty text and values such as "80a" both count as invalid.
            if (string.IsNullOrEmpty(PortTextBox.Text) || !int.TryParse(PortTextBox.Text, out port))
            {
                viewModel.IsPortValid = false;
            }

            // Runs after the flag update so validation sees the current state.
            ValidationUtil.Validate(PortTextBox);
        }

        /// <summary>
        /// SSL Port 텍스트 박스가 포커스를 얻었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnSslPortTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // SSL fields use CanEditSslConfig rather than the root check used for the port.
            if (viewModel.CanEditSslConfig)
            {
                SslPortTextBox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// SSL Port 텍스트 박스가 포커스를 잃었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnSslPortTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            SslPortTextBox.IsReadOnly = true;
        }

        /// <summary>
        /// SSL Port 텍스트 박스의 문자열이 변했을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnSslPortTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            int port;
            // Same rule as the port box: empty or non-integer text clears IsSslPortValid.
            if (string.IsNullOrEmpty(SslPortTextBox.Text) || !int.TryParse(SslPortTextBox.Text, out port))
            {
                viewModel.IsSslPortValid = false;
            }

            ValidationUtil.Validate(SslPortTextBox);
        }

        /// <summary>
        /// Dummy 텍스트 박스가 포커스를 얻었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnDummyTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // The dummy box stands in for the password box until editing is allowed, then swaps it
            // in and moves focus to it.
            if (viewModel.CanEditSslConfig)
            {
                DummyTextBox.Visibility = Visibility.Collapsed;
                KeyStorePasswordBox.Visibility = Visibility.Visible;
                KeyStorePasswordBox.Focus();
            }
        }

        /// <summary>
        /// KeyStore 패스워드 박스가 포커스를 잃었을 때의 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnKeyStorePasswordBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Swapping back on lost focus restores the dummy display after each edit.
            DummyTextBox.Visibility = Visibility.Visible;
            KeyStorePasswordBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 적용 버튼의 Click 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            // Hidden before saving so the blink on ChangesSaved is seen again on every successful
            // apply.
            SaveCompletedMessage.Visibility = Visibility.Collapsed;
            viewModel.ApplyChanges();
        }
    }
}
