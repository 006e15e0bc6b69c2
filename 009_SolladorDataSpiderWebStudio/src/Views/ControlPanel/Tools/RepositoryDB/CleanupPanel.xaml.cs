/*
 * Panel that runs a repository cleanup through CleanupViewModel and, when the cleanup completes,
 * shows a blinking message with the reported count. The view model is created once in the
 * constructor, subscribed to and set as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public partial class CleanupPanel : UserControl
    {
        #region Variables

        private readonly CleanupViewModel viewModel;

        #endregion

        #region Constructors & Destructor

        public CleanupPanel()
        {
            this.InitializeComponent();
            this.viewModel = new CleanupViewModel(Studio.StudioContext);
            this.viewModel.CleanupCompleted += this.OnCleanupCompleted;
            this.DataContext = this.viewModel;
        }

        #endregion

        #region Private Methods

        private void OnCleanupCompleted(object sender, CleanupCompletedEventArgs e)
        {
            // e.Count is formatted into the completion text, which is then made visible and
            // blinked.
            this.CleanupCompletedMessage.Text = string.Format(RepositoryDBStrings.CleanupCompletedMessage, e.Count);
            this.CleanupCompletedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(this.CleanupCompletedMessage);
        }

        #endregion

        #region Event Handlers

        private void OnCleanupButtonClick(object sender, RoutedEventArgs e)
        {
            // Hidden before starting, so a message from an earlier run is not shown while this
            // cleanup is underway.
            this.CleanupCompletedMessage.Visibility = Visibility.Collapsed;
            this.viewModel.CleanupRepository();
        }

        #endregion
    }
}
