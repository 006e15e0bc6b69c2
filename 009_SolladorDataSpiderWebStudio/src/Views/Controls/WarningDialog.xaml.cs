/*
 * A warning dialog with a header, an optional summary, a message and OK/Cancel buttons, which
 * reports the pressed button through Closed. Construction fills in the texts and button captions,
 * and ButtonOption then decides whether Cancel is shown. A button click stores the result and
 * closes the window. When the window state becomes Hidden, Closed fires with the stored result.
 * Show opens the dialog through DialogUtil over the given panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class WarningDialog : XamDialogWindow
    {
        private WarningDialogClosedEventHandler closed = delegate { };
        /// <summary>
        /// Defaults to Cancel, so a window hidden without a button click reports Cancel.
        /// </summary>
        private WarningDialogResult result = WarningDialogResult.Cancel;
        /// <summary>
        /// The field starts as OKCancel, but button visibilities are applied only when ButtonOption
        /// is assigned; until then the markup decides them.
        /// </summary>
        private WarningDialogButtonOption buttonOption = WarningDialogButtonOption.OKCancel;

        public WarningDialog(string header, string message)
            : this(header, null, message)
        {
        }

        public WarningDialog(string header, string summary, string message)
        {
            InitializeComponent();
            InitMessages(header, summary, message);
            InitButtons();
            // Once loaded, the dialog gives focus to the OK button.
            Loaded += OnLoaded;
        }

        public event WarningDialogClosedEventHandler Closed
        {
            add { closed += value; }
            remove { closed -= value; }
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this, DialogType.Warning);
        }

        /// <summary>
        /// Assigning applies the visibilities at once. An unknown option throws after the field has
        /// changed.
        /// </summary>
        public WarningDialogButtonOption ButtonOption
        {
            get { return buttonOption; }
            set
            {
                buttonOption = value;
                InitButtonVisibilities();
            }
        }

        /// <summary>
        /// A null or empty summary collapses its text block, leaving only the header and the
        /// message.
        /// </summary>
        private void InitMessages(string header, string summary, string message)
        {
            Header = header;
            MessageTextBlock.Text = message;

            if (String.IsNullOrEmpty(summary))
            {
                SummaryTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                SummaryTextBlock.Text = summary;
            }
        }

        private void InitButtons()
        {
            OKButton.Content = ControlsStrings.OKButtonText;
            CancelButton.Content = ControlsStrings.CancelButtonText;
        }

        private void InitButtonVisibilities()
        {
            switch (buttonOption)
            {
                case WarningDialogButtonOption.OK:
                    OKButton.Visibility = Visibility.Visible;
                    CancelButton.Visibility = Visibility.Collapsed;
                    break;
                case WarningDialogButtonOption.OKCancel:
                    OKButton.Visibility = Visibility.Visible;
                    CancelButton.Visibility = Visibility.Visible;
                    break;
                default:
                    throw new ArgumentException(String.Format("Unknown WarningDialogButtonOption: {0}", buttonOption));
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on a later dispatcher pass rather than inside Loaded.
            Dispatcher.BeginInvoke(delegate() { OKButton.Focus(); });
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            result = WarningDialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            result = WarningDialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closed is raised from the state change rather than from the button handlers, so it fires
        /// however the window becomes Hidden, carrying whatever result was last stored.
        /// </summary>
        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                closed(this, new WarningDialogClosedEventArgs(result));
            }
        }
    }
}
