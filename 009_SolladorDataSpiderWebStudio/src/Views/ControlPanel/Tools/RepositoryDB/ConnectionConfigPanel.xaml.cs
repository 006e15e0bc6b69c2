/*
 * Panel that edits the repository database connection. A ConnectionConfigViewModel, created once
 * and set as DataContext, holds the settings. Apply calls Update, and the panel blinks a
 * confirmation on UpdateCompleted. Test Connect calls TestConnect, and the panel answers
 * TestConnectCompleted with a message or an error dialog. The wizard button gets a configurator
 * from IDatabaseService and shows it as a wizard; on Finish it copies the result into the view
 * model with SetConfig. Change handlers on the text, password and file-chooser inputs push each
 * edit into its binding source at once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.Database;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public partial class ConnectionConfigPanel : UserControl
    {
        #region Variables

        private readonly ConnectionConfigViewModel viewModel;

        #endregion

        #region Constructors & Destructor

        public ConnectionConfigPanel()
        {
            this.InitializeComponent();
            // The message texts are filled before the view model exists, since they need only the
            // product abbreviation.
            this.InitMessages();
            this.viewModel = new ConnectionConfigViewModel(Studio.StudioContext);
            this.viewModel.UpdateCompleted += this.OnUpdateCompleted;
            this.viewModel.TestConnectCompleted += this.OnTestConnectCompleted;
            this.DataContext = this.viewModel;
        }

        #endregion

        #region Private Methods

        private void InitMessages()
        {
            this.SummaryMessage.Text = string.Format(RepositoryDBStrings.ConnectionConfigDescription, ProductInfo.Abbreviation);
            this.UpdateCompletedMessage.Text = string.Format(RepositoryDBStrings.ConnectConfigUpdatedMessage, ProductInfo.Abbreviation);
        }

        #endregion

        #region Event Handlers

        private void OnUpdateCompleted(object sender, System.EventArgs e)
        {
            this.UpdateCompletedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(this.UpdateCompletedMessage);
        }

        private void OnTestConnectCompleted(object sender, TestConnectCompletedEventArgs e)
        {
            MessageDialog dialog;
            // Success is recognised by reference to the shared TestConnectResult.Success instance.
            // Any other result object goes to the error dialog with its Details.
            if (ReferenceEquals(e.Result, TestConnectResult.Success))
            {
                dialog = new MessageDialog(RepositoryDBStrings.TestConnectCompletedDialogHeader, RepositoryDBStrings.TestConnectCompletedDialogMessage);
                dialog.Show(Studio.MainContentPanel);
            }
            else
            {
                ErrorDialog error = new ErrorDialog(ErrorDialog.DefaultTitle, RepositoryDBStrings.ConnectionFailedErrorMessage, e.Result.Details);
                error.ShowError();
            }
        }

        private void OnApplyButtonClick(object sender, RoutedEventArgs e)
        {
            // Hidden before updating, so only the confirmation from this update blinks.
            this.UpdateCompletedMessage.Visibility = Visibility.Collapsed;
            this.viewModel.Update();
        }

        private void OnWizardButtonClick(object sender, RoutedEventArgs e)
        {
            IDatabaseService databaseService = Studio.StudioContext.GetService<IDatabaseService>();
            ConnectionPropertyConfigurator configurator = databaseService.GetPropertyConfigurator();

            // Open wizard dialog
            new PropertyConfigWizardManager<object>
            {
                // The manager's handlers build the dialog from the configurator, cast back from
                // object, and route closing to OnWizardDialogClosed. The wizard is shown over the
                // main content panel with null as its second argument.
                CreateHandler = (c, o) => this.CreateWizardDialog((ConnectionPropertyConfigurator)c),
                ClosedHandler = (s, a) => this.OnWizardDialogClosed(s, a)
            }.ShowWizard(configurator, null, Studio.MainContentPanel);
        }

        private WizardDialog CreateWizardDialog(ConnectionPropertyConfigurator configurator)
        {
            // The helper calls the factory with a group key for each page it builds; every page
            // shares the same configurator and banner image.
            WizardDialog dialog = PropertyConfigWizardHelper.CreateWizard(configurator, groupKey => new ConnectionConfigWizardPage(groupKey, configurator)
            {
                BannerImageUri = "/WebStudio.Studio;component/Images/ControlPanel/RepositoryDB/RepositoryDatabase_large.png"
            });

            dialog.Header = RepositoryDBStrings.RepositoryDBConnectionConfigWizardHeader;
            // The dialog is fixed at 400 wide and 300 high.
            dialog.Height = 300;
            dialog.Width = 400;

            return dialog;
        }

        private void OnWizardDialogClosed(object sender, WizardDialogEventArgs e)
        {
            // Only Finish applies the wizard's settings, read back through the closing page's
            // configurator; any other result discards them.
            if (e.Result == WizardDialogResult.Finish)
            {
                // Updates input from the wizard page
                ConnectionConfigWizardPage page = (ConnectionConfigWizardPage)e.Page;
                ConnectionPropertyConfigurator configurator = (ConnectionPropertyConfigurator)page.Configurator;
                this.viewModel.SetConfig(configurator);
            }
        }

        private void OnTestConnectButtonClick(object sender, RoutedEventArgs e)
        {
            this.viewModel.TestConnect();
        }

        private void OnFileChooserTextBoxPathChanged(object sender, System.EventArgs e)
        {
            this.UpdateSource((Controls.FileChooser.FileChooserTextBox)sender, Controls.FileChooser.FileChooserTextBox.PathProperty);
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateSource((TextBox)sender, TextBox.TextProperty);
        }

        private void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            this.UpdateSource((PasswordBox)sender, PasswordBox.PasswordProperty);
        }

        private void UpdateSource(FrameworkElement element, DependencyProperty dp)
        {
            // If the property has no binding, nothing happens. Otherwise the current control value
            // is written to the view model at once, instead of waiting for the binding's own
            // update trigger.
            BindingExpression expression = element.GetBindingExpression(dp);
            if (expression != null)
            {
                expression.UpdateSource();
            }
        }

        #endregion
    }
}
