/*
 * Dialog that edits the path of a mount point for a given device. The constructor wraps the device
 * and path in a MountPointChangeModel, which becomes the DataContext. Each edit of the path text
 * reruns the model's validation, and Browse fills the text box from a directory chooser. Complete
 * asks the model to apply the change, and the window closes once the model raises Updated. When
 * the window state becomes Closed, the Closed event reports through IsUpdated whether Complete was
 * used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser;
using InfragisticsControls = Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    /// <summary>
    /// Form to input change mount-point path.
    /// </summary>
    public partial class MountPointChangeDialog : InfragisticsControls.XamDialogWindow
    {
        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event MountPointChangeClosedEventHandler Closed = delegate { };

        #region Variables

        /// <summary>
        /// Only ApplyChanges sets this to true; Cancel and any other way of closing leave it false.
        /// </summary>
        private bool updated;

        #endregion

        #region Constructors & Destructor

        public MountPointChangeDialog(string device, string path)
        {
            this.InitializeComponent();

            this.DataContext = new MountPointChangeModel(device, path);
            this.SetMessage();
        }

        #endregion

        #region Private Methods

        private void SetMessage()
        {
            MountPointChangeModel model = (MountPointChangeModel)this.DataContext;
            // With no device, the error asking for a new path replaces the usual prompt; otherwise
            // the device is formatted into the prompt text.
            this.Message.Text = string.IsNullOrEmpty(model.Device) ? MountStrings.NewPathRequiredErrorMessage : string.Format(MountStrings.MountPointChangeDialogMessage, model.Device);
        }

        private void ApplyChanges()
        {
            MountPointChangeModel model = (MountPointChangeModel)this.DataContext;
            // The close handler is attached before UpdateChanges, so it is already in place when
            // the model reports the update.
            model.Updated += delegate { this.Close(); };
            model.UpdateChanges();

            this.updated = true;
        }

        #endregion


        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.NewPathTextBox.Focus();
        }

        private void OnCompleteButtonClick(object sender, RoutedEventArgs e)
        {
            this.ApplyChanges();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnWindowStateChanged(object sender, InfragisticsControls.WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == InfragisticsControls.WindowState.Closed)
            {
                this.Closed(this, new MountPointChangeClosedEventArgs(this.updated));
            }
        }

        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            // The chooser opens at the trimmed current text.
            DirectoryChooserDialog dialog = new DirectoryChooserDialog(this.NewPathTextBox.Text.Trim());
            dialog.Closed += delegate(object s, DirectoryChooserDialogClosedEventArgs ev)
            {
                if (ev.Result == DirectoryChooserDialogResult.OK)
                {
                    // Only an OK result writes the path back; setting Text raises TextChanged just
                    // as typing does.
                    this.NewPathTextBox.Text = ev.Path;
                }
            };
            dialog.ShowDialog();
        }

        private void OnNewPathTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            MountPointChangeModel model = (MountPointChangeModel)this.DataContext;
            model.ValidationService.Validate();
        }

        #endregion
    }
}
