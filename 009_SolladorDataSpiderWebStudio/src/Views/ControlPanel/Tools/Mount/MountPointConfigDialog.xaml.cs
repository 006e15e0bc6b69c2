/*
 * Dialog that creates a mount point. Its MountPointConfigModel, held as DataContext, keeps the
 * chosen mount type, device and path. The code-behind turns check-box clicks into the model's Type
 * and shows a description whenever the model reports a type change. It also reruns validation on
 * path edits and fills the device or path box from a directory chooser. Complete calls the model's
 * Mount, and the window closes when the model raises Updated. On close, the Closed event tells the
 * caller through IsUpdated whether Mount was requested.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using InfragisticsControls = Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    /// <summary>
    /// Interaction logic for MountPointConfigDialog.xaml
    /// </summary>
    public partial class MountPointConfigDialog : InfragisticsControls.XamDialogWindow
    {
        /// <summary>
        /// The empty delegate lets the event be raised with no subscribers.
        /// </summary>
        public event MountPointConfigClosedEventHandler Closed = delegate { };

        #region Variables

        /// <summary>
        /// Becomes true only in Mount; Cancel leaves it false.
        /// </summary>
        private bool updated;

        #endregion

        #region Constructors & Destructor

        public MountPointConfigDialog()
        {
            this.InitializeComponent();
            this.InitDescriptions();

            MountPointConfigModel model = new MountPointConfigModel();
            // Subscribed before the model becomes DataContext, so type changes the model reports
            // update MountTypeDescription.
            model.MountTypeChanged += this.OnMountTypeChanged;
            this.DataContext = model;

            // Without a repository only SimpleLFS stays selectable, because the ExtendedLFS and
            // DBFS options are disabled.
            if (!Studio.StudioContext.IsRepositoryAvailable)
            {
                this.ExtendedLFS.IsEnabled = false;
                this.DBFS.IsEnabled = false;
            }

            this.Loaded += this.OnLoaded;
        }

        #endregion

        #region Private Methods

        void Mount()
        {
            MountPointConfigModel model = (MountPointConfigModel)this.DataContext;
            // The handler is attached before Mount, so it is in place when the model reports
            // completion.
            model.Updated += delegate { this.Close(); };
            model.Mount();
            this.updated = true;
        }

        private void InitDescriptions()
        {
            this.MountPointConfigDescription.Text = string.Format(MountStrings.MountPointConfigDescription, ProductInfo.Abbreviation);
            this.MountPointPathMappingDescription.Text = string.Format(MountStrings.MountPointPathMappingDescription, ProductInfo.Abbreviation);
        }

        #endregion

        #region Event Listener

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MountPointConfigModel model = (MountPointConfigModel)this.DataContext;
            // Queued on the dispatcher rather than set directly, so SimpleLFS is selected after
            // the current Loaded processing finishes.
            this.Dispatcher.BeginInvoke(() => model.Type = MountType.SimpleLFS);
        }

        private void OnMountTypeChanged(object sender, MountTypeChangedEventArgs e)
        {
            string description = null;
            // A type not listed leaves description null, which clears the text block.
            switch (e.Type)
            {
                case MountType.SimpleLFS:
                    description = MountStrings.MountTypeSimpleLFSDescription;
                    break;
                case MountType.ExtendedLFS:
                    description = MountStrings.MountTypeExtendedLFSDescription;
                    break;
                case MountType.DBFS:
                    description = MountStrings.MountTypeDBFSDescription;
                    break;
            }

            this.MountTypeDescription.Text = description;
        }

        private void OnMountTypeCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            MountPointConfigModel model = (MountPointConfigModel)this.DataContext;
            // Senders are matched by reference against the three check boxes. The first match sets
            // the type and returns, and any other sender changes nothing.
            if (sender == this.SimpleLFS)
            {
                model.Type = MountType.SimpleLFS;
                return;
            }

            if (sender == this.ExtendedLFS)
            {
                model.Type = MountType.ExtendedLFS; ;
                return;
            }

            if (sender == this.DBFS)
            {
                model.Type = MountType.DBFS;
                return;
            }
        }

        private void OnCompleteButtonClick(object sender, RoutedEventArgs e)
        {
            this.Mount();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnWindowStateChanged(object sender, InfragisticsControls.WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == InfragisticsControls.WindowState.Closed)
            {
                this.Closed(this, new MountPointConfigClosedEventArgs(this.updated));
            }
        }

        private void OnPathTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            MountPointConfigModel model = (MountPointConfigModel)this.DataContext;
            model.ValidationService.Validate();
        }

        private void OnDeviceBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            // The device is chosen from the server-local file system, while the path browser below
            // uses the DataSpider file system. Both seed the chooser with the trimmed current text
            // and change their box only on OK.
            DirectoryChooserDialog dialog = new DirectoryChooserDialog(this.DeviceTextBox.Text.Trim(), FileSystemType.ServerLocal);
            dialog.Closed += delegate(object s, DirectoryChooserDialogClosedEventArgs ev)
            {
                if (ev.Result == DirectoryChooserDialogResult.OK)
                {
                    DeviceTextBox.Text = ev.Path;
                }
            };
            dialog.ShowDialog();
        }

        private void OnPathBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            DirectoryChooserDialog dialog = new DirectoryChooserDialog(this.PathTextBox.Text.Trim(), FileSystemType.DataSpider);
            dialog.Closed += delegate(object s, DirectoryChooserDialogClosedEventArgs ev)
            {
                if (ev.Result == DirectoryChooserDialogResult.OK)
                {
                    PathTextBox.Text = ev.Path;
                }
            };
            dialog.ShowDialog();
        }

        #endregion
    }
}
