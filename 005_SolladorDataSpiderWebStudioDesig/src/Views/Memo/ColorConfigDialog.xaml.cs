/*
 * Runs a modal dialog for choosing a foreground and a background color, with a text box that
 * previews both as they change, and reports the outcome through the Closed event. The constructor
 * seeds both pickers and the preview from the given colors and then wires the picker and
 * window-state handlers. The OK and Cancel buttons record a result before closing. The report is
 * raised when the window turns Hidden, carrying that result and the colors the pickers hold at
 * that moment. Callers subscribe to Closed and then call Show.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    public partial class ColorConfigDialog : XamDialogWindow
    {
        public event EventHandler<ColorConfigEventArgs> Closed;

        /// <summary>
        /// Starts as Cancel, so closing the window any way other than the OK button reports Cancel.
        /// </summary>
        private ColorConfigDialogResult result = ColorConfigDialogResult.Cancel;

        public ColorConfigDialog(Color foreground, Color background)
        {
            InitializeComponent();

            ForegroundColorPicker.SelectedColor = foreground;
            BackgroundColorPicker.SelectedColor = background;

            PreviewTextBox.Foreground = new SolidColorBrush(foreground);
            PreviewTextBox.Background = new SolidColorBrush(background);

            // Subscriptions come after the initial values are set, so seeding the pickers above
            // does not run the preview handler.
            ForegroundColorPicker.SelectedColorChanged += OnSelectedColorChanged;
            BackgroundColorPicker.SelectedColorChanged += OnSelectedColorChanged;
            WindowStateChanged += ColorConfigDialog_WindowStateChanged;
        }

        public void Show(System.Windows.Controls.Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        /// <summary>
        /// Both pickers share this handler; comparing the sender with each picker decides which
        /// preview brush is replaced.
        /// </summary>
        void OnSelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            var picker = (XamColorPicker) sender;
            if (picker == ForegroundColorPicker)
            {
                PreviewTextBox.Foreground = new SolidColorBrush(e.NewColor.Value);
            }
            else if (picker == BackgroundColorPicker)
            {
                PreviewTextBox.Background = new SolidColorBrush(e.NewColor.Value);
            }
        }

        void OKButton_Click(object sender, RoutedEventArgs e)
        {
            result = ColorConfigDialogResult.OK;
            Close();
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            result = ColorConfigDialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closed is raised only on the change to Hidden and only when something is subscribed. It
        /// reads the current picker colors even after Cancel, so receivers must check Result before
        /// using them.
        /// </summary>
        void ColorConfigDialog_WindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden && Closed != null)
            {
                Color foreground = ForegroundColorPicker.SelectedColor.Value;
                Color background = BackgroundColorPicker.SelectedColor.Value;
                Closed.Invoke(this, new ColorConfigEventArgs(result, foreground, background));
            }
        }
    }

    /// <summary>
    /// Read-only carrier for the dialog outcome; its values are fixed at construction.
    /// </summary>
    public class ColorConfigEventArgs : EventArgs
    {
        private readonly ColorConfigDialogResult result;
        private readonly Color foreground;
        private readonly Color background;

        public ColorConfigEventArgs(ColorConfigDialogResult result, Color foreground, Color background)
        {
            this.result = result;
            this.foreground = foreground;
            this.background = background;
        }

        public ColorConfigDialogResult Result
        {
            get { return result; }
        }

        public Color Foreground
        {
            get { return foreground; }
        }

        public Color Background
        {
            get { return background; }
        }
    }
}
