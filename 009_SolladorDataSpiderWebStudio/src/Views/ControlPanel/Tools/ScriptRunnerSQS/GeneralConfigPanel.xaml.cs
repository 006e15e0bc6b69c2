/*
 * Code-behind for the SQS script runner general settings panel. Each user edit, whether a checkbox
 * click, text or password change, or combo selection, calls the view model's Validate, which
 * refreshes whether Apply and Test Connect are allowed. Once loaded, the panel listens for the
 * view model's update and test-connect results and shows them: a blinking message after a save, a
 * message dialog on a successful connection, and an error dialog with details on failure.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.ScriptRunnerSQS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;
using Sollador.DataSpider.WebStudio;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
  public partial class GeneralConfigPanel : UserControl
  {
    public GeneralConfigPanel()
    {
      InitializeComponent();
      // The view model is reached through DataContext, so the event subscriptions wait for Loaded
      // instead of running in the constructor.
      Loaded += OnLoaded;
    }

    public GeneralConfigViewModel ViewModel
    {
      get { return ControlUtil.CastDataContext<GeneralConfigViewModel>(this); }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      ViewModel.UpdateCompleted += OnUpdateCompleted;
      ViewModel.TestConnectCompleted += OnTestConnectCompleted;
    }

    private void OnCheckBoxClick(object sender, RoutedEventArgs e)
    {
      ViewModel.Validate();
    }

    private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
      ViewModel.Validate();
    }

    private void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
    {
      ViewModel.Validate();
    }

    private void OnComboBoxSelectionChanged(object sender, RoutedEventArgs e)
    {
      ViewModel.Validate();
    }

    private void OnTestConnectButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModel.TestConnect();
    }
    
    private void OnUpdateCompleted(object sender, EventArgs e)
    {
      // The message is made visible first, so the blink animation has something to show.
      UpdateCompletedMessage.Visibility = Visibility.Visible;
      AnimationUtil.Blink(UpdateCompletedMessage);
    }

    private void OnApplyButtonClick(object sender, RoutedEventArgs e)
    {
      // The earlier confirmation is hidden on each apply, so the message that appears later
      // belongs to this save.
      UpdateCompletedMessage.Visibility = Visibility.Collapsed;
    }

    private void OnTestConnectCompleted(object sender, TestConnectCompletedEventArgs e)
    {
      // Only Success gets the message dialog. Every other result falls through to the error
      // dialog, which carries the result's Details.
      if (e.Result == TestConnectResult.Success)
      {
        var dialog = new MessageDialog(ScriptRunnerSQSStrings.TestConnectCompletedDialogHeader, ScriptRunnerSQSStrings.TestConnectCompletedDialogMessage);
        dialog.Show(Studio.MainContentPanel);
        return;
      }

      var errorDialog = new ErrorDialog(ErrorDialog.DefaultTitle, ScriptRunnerSQSStrings.ConnectionFailedErrorMessage, e.Result.Details);
      errorDialog.ShowError();
    }
  }
}
