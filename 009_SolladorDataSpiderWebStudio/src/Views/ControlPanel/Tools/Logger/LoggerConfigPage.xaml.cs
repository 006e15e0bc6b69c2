/*
 * Code-behind for the wizard page that creates a new logger configuration or edits an existing
 * one, with all data held in a LoggerConfigViewModel. The banner image and text depend on whether
 * the view model is in create mode. Page events go to the view model: opening initializes it,
 * going back clears its groups and finishing saves it. When an existing logger's name has changed,
 * finishing is stopped and a warning dialog asks for confirmation, and the save happens only if
 * the user clicks OK.
 */
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Logger;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
    public partial class LoggerConfigPage : WizardDialogPage
    {
        private readonly LoggerConfigViewModel viewModel;

        public LoggerConfigPage(LoggerConfigViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            // Bindings in the XAML resolve against the view model.
            DataContext = viewModel;
            InitBanner();
            Opened += OnLoggerConfigPageOpened;
            BackClicked += OnLoggerConfigPageBackClicked;
            FinishClicked += OnLoggerConfigPageFinishClicked;
        }

        private void InitBanner()
        {
            if (viewModel.IsCreateMode)
            {
                BannerImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Logger/Add_large.png";
                BannerTitle = LoggerStrings.NewLogConfigPageBannerTitle;
                BannerDescription = LoggerStrings.NewLogConfigPageBannerDescription;
            }
            else
            {
                BannerImageUri = "/WebStudio.Studio;component/Images/ControlPanel/Logger/Logger_large.png";
                BannerTitle = LoggerStrings.EditLogConfigPageBannerTitle;
                BannerDescription = LoggerStrings.EditLogConfigPageBannerDescription;
            }
        }

        private void OnLoggerConfigPageOpened(object sender, System.EventArgs e)
        {
            viewModel.Initialize();
        }

        private void OnLoggerConfigPageBackClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Groups are emptied when the user leaves backward, so no stale entries stay in the
            // list.
            viewModel.Groups.Clear();
        }

        private void OnLoggerConfigPageFinishClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!viewModel.IsCreateMode && viewModel.HasNameChanged )
            {
                // Cancelling keeps the wizard open while the warning dialog waits for the user;
                // nothing is saved yet.
                e.Cancel = true;
                ShowRenameWarningDialog();
            } else
            {
                viewModel.SaveLogger();
            }
        }
        
        private void ShowRenameWarningDialog()
        {
            WarningDialog dialog = new WarningDialog(LoggerStrings.RenameWarningDialogHeader
                                                     , LoggerStrings.RenameWarningDialogSummary
                                                     , LoggerStrings.RenameWarningDialogMessage);
            dialog.Closed += OnWarningDialogClosed;
            dialog.Show(GetLoggerLayoutRoot(Studio.Instance));
        }


        void OnWarningDialogClosed(object sender, WarningDialogClosedEventArgs e)
        {
            // Any result other than OK leaves the page open and unsaved.
            if (e.Result == WarningDialogResult.OK)
            {
                viewModel.SaveLogger();
                // Finish is called here because the original finish click was cancelled.
                Finish();
            }
        }

        private Panel GetLoggerLayoutRoot(System.Windows.DependencyObject obj)
        {
            // The dialog is placed in the layout root of the LoggerMainPanel found under the
            // studio instance.
            LoggerMainPanel control = ControlUtil.FindChild<LoggerMainPanel>(obj);
            return control.LayoutRoot;
        }

        public override void InitButtons()
        {
            viewModel.SetButtonState();
        }

        private void OnNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit of the name reruns validation, which can change what the wizard allows
            // next.
            viewModel.ValidationService.Validate();
        }
    }
}
