/*
 * Shows a popup beside whichever attached control has focus, so the user can pick a variable
 * expression to insert into that control. AttachTo hooks focus events. Gaining focus records the
 * control, places the popup just past its right edge and opens the popup; losing focus closes it.
 * The popup's child switches between the assistant button and the assistant panel, and each switch
 * returns focus to the recorded control. The static helpers write a chosen expression into a
 * TextBox or PasswordBox, and pass sorted environment variable names to an assistant.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Environment;
using Infragistics.Controls.Interactions;
using Infragistics.Controls.Interactions.Primitives;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable
{
    public class VariableInputAssistant : VariableInputAssistantBase
    {
        /// <summary>
        /// The control that most recently gained focus, set in OnGotFocus. It is the control that
        /// receives focus back and the target passed with a selected expression; it stays null
        /// until an attached control has gained focus.
        /// </summary>
        private Control popupControl;

        public VariableInputAssistant()
        {
        }

        /// <summary>
        /// Each handler is removed before it is added, so attaching the same control twice still
        /// leaves one handler per event and a focus change opens or closes the popup once.
        /// </summary>
        public override void AttachTo(Control control)
        {
            Assert.NotNull(control, "Control");
            control.GotFocus -= OnGotFocus;
            control.GotFocus += OnGotFocus;
            control.LostFocus -= OnLostFocus;
            control.LostFocus += OnLostFocus;
        }

        /// <summary>
        /// The panel is reset before it replaces the button, so each opening starts with cleared
        /// panel state.
        /// </summary>
        protected override void HandleAssistantButtonClick(object sender, EventArgs e)
        {
            AssistantPanel.Reset();
            
            Popup.Child = AssistantPanel;
            popupControl.Focus();
        }

        /// <summary>
        /// Swaps the button back in and refocuses the recorded control, then reports the selection
        /// with that control as its target.
        /// </summary>
        protected override void HandleVariableSelected(object sender, VariableSelectedEventArgs e)
        {
            Popup.Child = AssistantButton;
            popupControl.Focus();

            NotifyVariableSelected(popupControl, e.Expression);
        }

        protected override void HandleAssistantPanelClosed(object sender, EventArgs e)
        {
            Popup.Child = AssistantButton;
            popupControl.Focus();
        }

        /// <summary>
        /// The toggle, panel reset and refocus are posted to the dispatcher instead of running
        /// inside the event.
        /// </summary>
        protected override void HandleExpanderChanging(object sender, VariableExpanderEventArgs e)
        {
            // HACK: Focus will be returned when Expander is expanded.
            popupControl.Dispatcher.BeginInvoke(delegate()
            {
                Expander expander = e.Expander;
                expander.IsExpanded = !expander.IsExpanded;
                
                // Reset panel if necessary after changed expander.
                AssistantPanel.Reset();
                popupControl.Focus();
            });
        }

        /// <summary>
        /// Walks up from obj to the nearest DialogRootPanel and returns its dialog window, or null
        /// when obj is not inside one.
        /// </summary>
        private static XamDialogWindow GetParentDialog(DependencyObject obj)
        {
            DialogRootPanel panel = ControlUtil.FindParent<DialogRootPanel>(obj);
            if (panel == null)
            {
                return null;
            }

            return panel.DialogWindow;
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            popupControl = (Control) sender;
            ScrollHelper.AddHandler(popupControl);

            // Any exception from the transform or from opening the popup is swallowed, which
            // leaves the popup closed or placed as before.
            try
            {
                GeneralTransform trans = popupControl.TransformToVisual(ApplicationContext.Application.RootVisual);
                // The point (ActualWidth + 2, 0) in control coordinates lies two pixels right of
                // the control's top-right corner. For example, an unscaled 200-wide control whose
                // top-left is at (50, 30) in the root gives offsets (252, 30).
                Point point = trans.Transform(new Point(popupControl.ActualWidth + 2, 0));
                Popup.HorizontalOffset = point.X;
                Popup.VerticalOffset = point.Y;
                Popup.IsOpen = true;
            }
            catch { }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
    }

    /// <summary>
    /// Handlers that write a chosen expression into the control carried in
    /// VariableSelectedEventArgs.Control, plus a loader for environment variable names.
    /// </summary>
    public static class VariableInputAssistantUtil
    {
        public static void TextBoxHandler(object sender, VariableSelectedEventArgs e)
        {
            Insert((TextBox) e.Control, e.Expression);
        }

        /// <summary>
        /// Appends at the end of the password rather than at a caret: "abc" with "%{X}" becomes
        /// "abc%{X}".
        /// </summary>
        public static void PasswordBoxHandler(object sernder, VariableSelectedEventArgs e)
        {
            PasswordBox passwordBox = (PasswordBox) e.Control;
            passwordBox.Password = passwordBox.Password.Insert(passwordBox.Password.Length, e.Expression);
        }

        /// <summary>
        /// Inserts at the caret and moves the caret past the inserted text. With "abcd",
        /// SelectionStart 2 and "${x}", Text becomes "ab${x}cd" and SelectionStart becomes 6; any
        /// selected text is kept and follows the expression.
        /// </summary>
        public static void Insert(TextBox textBox, string expression)
        {
            Assert.NotNull(textBox, "TextBox");
            Assert.NotNull(expression, "Expression");

            // Insert expression into selected position.
            int pos = textBox.SelectionStart;
            textBox.Text = textBox.Text.Insert(pos, expression);
            textBox.SelectionStart = pos + expression.Length;
        }

        /// <summary>
        /// The names reach the assistant only when EnvironmentManager invokes the callback.
        /// Environments are sorted by their own comparison before being reduced to names.
        /// </summary>
        public static void SetEnvironmentVariables(IVariableInputAssistant assistant)
        {
            EnvironmentManager.Instance.GetVariables(environments =>
                {
                    Array.Sort(environments);
                    string[] names = ArrayUtil.Convert(environments, env => env.Name);
                    assistant.SetEnvironmentVariables(names);
                });
        }
    }
}
