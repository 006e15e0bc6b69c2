/*
 * Wizard page for the script step, setting its own back, next, finish and cancel buttons and
 * filling its information pane with localized text; CreateScriptPageViewModel later turns Finish
 * on or off from the script name's validation result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class CreateScriptPage : WizardDialogPage
    {
        public CreateScriptPage()
        {
            // Finish starts enabled so this page can end the wizard before any validation has run.
            this.IsFinishEnabled = true;
            this.IsBackEnabled = true;

            this.InitializeComponent();
            // Runs after InitializeComponent because the information pane it fills is created when
            // the XAML loads.
            this.InitializeLocalizeValue();
        }

        public override void InitButtons()
        {
            this.IsNextEnabled = false;
            this.IsCancelEnabled = true;
        }

        #region EventHandler

        /// <summary>
        /// 병렬 스트리밍 처리 자세히 보기 클릭시 핸들러
        /// </summary>
        private void OnHyperlinkButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the help topic on parallel streaming processing.
            HelpUtil.ShowHelp(HelpUtil.ParallelStreamingProcessingPath);
        }

        #endregion

        /// <summary>
        /// 지역화 리소스 값 설정
        /// </summary>
        private void InitializeLocalizeValue()
        {
            this.WhatIsparallelStreamingProcessingInfomationPane.Header = ProjectStrings.WhatParallelStreamingProcessingHeader;
            this.WhatIsparallelStreamingProcessingInfomationPane.Message = ProjectStrings.WhatParallelStreamingProcessingDescription;
        }
    }
}
