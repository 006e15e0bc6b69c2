using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// Asks for one line of text. OK first hands the text to the validation action (if any); when
    /// the action reports an error its message is shown and the dialog stays open. Closed is raised
    /// once the window is hidden, with Cancel unless OK closed it.
    /// </summary>
    public partial class TextInputDialog : XamDialogWindow
    {
        private readonly Action<TextValidateInfo> validateAction;
        private TextInputDialogResult result = TextInputDialogResult.Cancel;

        public event TextInputDialogClosedEventHandler Closed = delegate { };

        public TextInputDialog(string title, string message, Action<TextValidateInfo> validateAction)
        {
            InitializeComponent();
            this.validateAction = validateAction;
            Header = title;
            MessageTextBlock.Text = message;
        }

        public string Text
        {
            get { return InputTextBox.Text; }
            set { InputTextBox.Text = value; }
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this, d => InputTextBox);
        }

        private void Approve()
        {
            if (validateAction != null)
            {
                var info = new TextValidateInfo(Text);
                validateAction(info);
                if (info.ErrorOccured)
                {
                    ErrorTextBlock.Text = info.ErrorMessage;
                    ErrorTextBlock.Visibility = Visibility.Visible;
                    return;
                }
            }
            result = TextInputDialogResult.OK;
            Close();
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            Approve();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            result = TextInputDialogResult.Cancel;
            Close();
        }

        private void OnInputTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Approve();
            }
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                Closed(this, new TextInputDialogClosedEventArgs(result, Text));
            }
        }
    }
}
