/*
 * A modal dialog that steps through a queue of ProgressStatusInfo items held by a
 * ProgressDialogViewModel, its DataContext. AddQueue subscribes to each item's status changes. A
 * completed item is removed, and the dialog closes once none remain; a cancelled item cancels
 * every item and closes the dialog. The cancel button and the window reaching Closed both raise
 * Cancelled, leaving the response to subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class ProgressDialog
    {
        public event EventHandler Cancelled = (sender, e) => { };

        public ProgressDialog()
        {
            InitializeComponent();

            DataContext = new ProgressDialogViewModel();
        }

        public ProgressDialogViewModel ViewModel
        {
            // Relies on DataContext still being the constructor's view model; replacing it with
            // another type makes this cast throw.
            get { return ((ProgressDialogViewModel) DataContext); }
        }

        public Visibility SummaryVisibility
        {
            get
            {
                // Reads the text the TextBlock shows now, so the result follows whatever was last
                // bound into it.
                if (!string.IsNullOrEmpty(SummaryTextBlock.Text))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

        }

        public ProgressDialogStatus DialogStatus
        {
            get { return ViewModel.DialogStatus; }
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        public void AddQueue(ProgressStatusInfo statusInfo)
        {
            statusInfo.StatusChanged += OnDialogStatusChanged;
            ViewModel.AddStatusInfo(statusInfo);
        }

        private void OnDialogStatusChanged(object s, ProgressStatusInfo.StatusChangedEventArgs e)
        {
            var statusInfo = s as ProgressStatusInfo;
            switch (e.ProgressDialogStatus)
            {
                case ProgressDialogStatus.Completed:
                    ViewModel.Complete(statusInfo);
                    // Closes only when the queue is empty; otherwise the next item becomes
                    // current.
                    if (ViewModel.CurrentStatusInfo == null)
                    {
                        Close();
                    }
                    break;
                case ProgressDialogStatus.Cancelled:
                    ViewModel.Cancel();
                    Close();
                    break;
                default:
                    break;
            }
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            Cancelled(this, EventArgs.Empty);
        }

        private void OnProgressDialogWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Closed)
            {
                Cancelled(this, EventArgs.Empty);
            }
        }
    }
}
