using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// TeamDevelopmentPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TeamDevelopmentPanel : UserControl
    {
        private readonly TeamDevelopmentViewModel viewModel;

        /// <summary>
        /// TeamDevelopmentPanel 생성자
        /// </summary>
        public TeamDevelopmentPanel()
        {
            InitializeComponent();

            viewModel = new TeamDevelopmentViewModel();
            // Subscribed before DataContext is set so the save message is wired before any binding
            // can trigger a save.
            viewModel.Saved += OnSaved;
            DataContext = viewModel;
            // Runs after InitializeComponent because it sets headers on named XAML panes.
            InitializeLocalizeValue();
        }

        /// <summary>
        /// 설정값을 저장했을 때 발생하는 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnSaved(object sender, EventArgs e)
        {
            SaveCompletedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(SaveCompletedMessage);
        }

        /// <summary>
        /// 적용 버튼의 Click 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            // Hidden first so the blink from OnSaved is visible again after each apply.
            SaveCompletedMessage.Visibility = Visibility.Collapsed;
            viewModel.Save();
        }

        /// <summary>
        /// Click 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnHyperlinkButtonClick(object sender, RoutedEventArgs e)
        {
            HelpUtil.ShowHelp(HelpUtil.TeamDevelopmentPath);
        }

        private void InitializeLocalizeValue()
        {
            AboutTeamDevelopmentInfomationPane.Header = DSServerStrings.AboutTeamDevelopment;
            AboutTeamDevelopmentInfomationPane.Message = DSServerStrings.TeamDevelopmentDescription;
            AboutUsingNewSetupsInfomationPane.Header = DSServerStrings.AboutUsingNewSetups;
            AboutUsingNewSetupsInfomationPane.Message = DSServerStrings.AboutUsingNewSetupsDescription;
        }
    }
}
