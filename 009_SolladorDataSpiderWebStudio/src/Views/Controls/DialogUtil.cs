/*
 * Shows XamDialogWindow instances as modal dialogs inside a panel. Each shorter overload fills in
 * defaults (the main content panel, Standard type, CenterOwner, no focus finder) and passes on to
 * the five-argument overload, which applies every setting. That overload colours the modal
 * backdrop by dialog type and arranges for focus to move into the dialog after it loads. It also
 * removes the dialog from the panel once closed and finally adds it to the panel to display it.
 * DialogLoadedHandlerWrapper holds the optional focus finder and does the delayed focusing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public static class DialogUtil 
    {
        private static readonly Color StandardBackgroundColor = Colors.White;
        /// <summary>
        /// An opaque colour; it is toned down by the 0.1 opacity set for Warning below.
        /// </summary>
        private static readonly Color WarningBackgroundColor = Color.FromArgb(0xff, 0xfa, 0x80, 0x72);
        private static readonly Color ErrorBackgroundColor = Colors.Black;

        public static void ShowModalDialog(XamDialogWindow dialog) 
        {
            ShowModalDialog(Studio.MainContentPanel, dialog);
        }

        public static void ShowModalDialog(Panel owner, XamDialogWindow dialog) 
        {
            ShowModalDialog(owner, dialog, DialogType.Standard);
        }

        public static void ShowModalDialog(Panel owner, XamDialogWindow dialog, Func<XamDialogWindow, Control> focusControlFinder) 
        {
            ShowModalDialog(owner, dialog, DialogType.Standard, StartupPosition.CenterOwner, focusControlFinder);
        }

        /// <summary>
        /// owner内に制約して、モーダルダイアログを表示する。
        /// </summary>
        public static void ShowModalDialog(Panel owner, XamDialogWindow dialog, DialogType type) 
        {
            ShowModalDialog(owner, dialog, type, StartupPosition.CenterOwner); // StartupPosition.CenterScreenだとポップアップ時にDialogが表示されて後で消える。
        }

        public static void ShowModalDialog(Panel owner, XamDialogWindow dialog, DialogType type, StartupPosition position) 
        {
            ShowModalDialog(owner, dialog, type, position, null);
        }

        public static void ShowModalDialog(Panel owner, XamDialogWindow dialog, DialogType type, StartupPosition position, Func<XamDialogWindow, Control> focusControlFinder) 
        {
            dialog.IsModal = true;
            dialog.RestrictInContainer = true;
            dialog.StartupPosition = position;
            SetUpBackground(dialog, type);

            var handlerWrapper = new DialogLoadedHandlerWrapper();

            // With no finder the wrapper keeps null and falls back to DefaultFinder when the
            // dialog loads.
            if (focusControlFinder != null) {
                handlerWrapper.FocusControlFinder = focusControlFinder;
            }

            dialog.Loaded -= handlerWrapper.HandleLoaded;
            dialog.Loaded += handlerWrapper.HandleLoaded;
            // Closing removes the dialog from the owner's children, so closed dialogs do not stay
            // in the panel.
            dialog.WindowStateChanged += (s, e) => {
                if (e.NewWindowState == WindowState.Closed) {
                    owner.Children.Remove(dialog);
                }
            };

            // Adding the dialog to the owner's children is what shows it; by then everything above
            // is set up.
            owner.Children.Add(dialog);
        }

        private static void SetUpBackground(XamDialogWindow dialog, DialogType type) 
        {
            switch (type) {
                case Views.Controls.DialogType.Standard:
                    dialog.ModalBackground = new SolidColorBrush(StandardBackgroundColor);
                    dialog.ModalBackgroundOpacity = 0.3;
                    break;
                case Views.Controls.DialogType.Warning:
                    dialog.ModalBackground = new SolidColorBrush(WarningBackgroundColor);
                    dialog.ModalBackgroundOpacity = 0.1;
                    break;
                case Views.Controls.DialogType.Error:
                    dialog.ModalBackground = new SolidColorBrush(ErrorBackgroundColor);
                    dialog.ModalBackgroundOpacity = 0.3;
                    break;
                // Any other DialogType leaves the dialog's own backdrop settings untouched.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Carries the optional focus finder for one dialog. Its HandleLoaded method is what
    /// ShowModalDialog subscribes to Loaded.
    /// </summary>
    public class DialogLoadedHandlerWrapper 
    {
        public Func<XamDialogWindow, Control> FocusControlFinder { private get; set; }

        public void HandleLoaded(object sender, RoutedEventArgs e) 
        {
            var dialog = (XamDialogWindow)sender;
            
            // Choosing the control is itself queued on the dispatcher, so it runs after the Loaded
            // handlers have returned.
            dialog.Dispatcher.BeginInvoke(() => {
                var control = FocusControlFinder == null ? DefaultFinder(dialog) : FocusControlFinder(dialog); // 戻り値がnullのときは、最後にクリックしたコントロールにフォーカスが行く。
                if (control != null) {
                    dialog.Dispatcher.BeginInvoke(() => dialog.Dispatcher.BeginInvoke(() => control.Focus())); // ポップアップが表示されたときに、ここでControl.Focus()しても効かないので、遅延させている。
                }
            });
        }

        /// <summary>
        /// Takes the first focusable element under the dialog's Content, as found by ControlUtil.
        /// Content is cast to DependencyObject, so content that is not an element throws here.
        /// </summary>
        public static Control DefaultFinder(XamDialogWindow dialog) 
        {
            var container = (DependencyObject)dialog.Content;
            return ControlUtil.GetFirstFocusableChild(container);
        }
    }
}
