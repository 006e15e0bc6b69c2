/*
 * Shows a script run result as a modal dialog with a message (or a default text), an optional
 * message code whose help page the link opens, and optional details in an expander. The expander
 * drives the size. The first layout pass fixes the collapsed size and minimum size. Expanding
 * restores the last expanded size, or 400x300 the first time, and allows resizing. Collapsing
 * shrinks the dialog back and locks its size again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.WebStudio.Designer.Models.Document;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script {
    public partial class ScriptRunResultDialog : XamDialogWindow {

        /// <summary>
        /// Used when the message is null, empty or whitespace.
        /// </summary>
        private static readonly string DefaultMessage = WebStudio.Resources.StudioStrings.ErrorWindowDefaultMessage;

        private const double InitialWidth = 400;
        private static readonly Size InitialExpandedSize = new Size(400, 300);

        /// <summary>
        /// Size.Empty means the dialog has not been measured yet; it is set once, on the first
        /// layout update.
        /// </summary>
        private Size _collapsedSize = Size.Empty;
        /// <summary>
        /// Stays Size.Empty until the first collapse, so the first expand falls back to
        /// InitialExpandedSize.
        /// </summary>
        private Size _previousSize = Size.Empty;
        private string _helpPath = HelpUtil.MessageAllPath;

        public ScriptRunResultDialog(string title, string message, string messageCode, string details) {
            InitializeComponent();
            Init(title, message, messageCode, details);
        }

        public void Show(Panel owner) {
            DialogUtil.ShowModalDialog(owner, this, DialogType.Standard, Infragistics.Controls.Interactions.StartupPosition.Manual, GetDetailsExpanderToggleButton);
        }

        private void Init(string header, string message, string messageCode, string details) {

            Header = header;

            MessageText.Text = string.IsNullOrWhiteSpace(message) ? DefaultMessage : message;
            if (string.IsNullOrWhiteSpace(messageCode)) {
                MessageCodeText.Visibility = Visibility.Collapsed;
            } else {
                MessageCodeText.Content = messageCode;
                // The callback replaces _helpPath; until it runs, the link keeps the default path.
                DocumentManager.Instance.GetHelpPathFromMessageCode(Sollador.DataSpider.WebStudio.Views.Studio.StudioContext, messageCode, path => _helpPath = path); 
            }

			// IsNullOrEmpty, unlike the checks above, so whitespace-only details still show the
			// expander.
			if (string.IsNullOrEmpty(details)) {
				DetailsExpander.Visibility = Visibility.Collapsed;
			} else {
				DetailsTextBox.Text = details;
			}

            IsResizable = false;
            Width = InitialWidth;

        }

        private void OnHyperlinkButtonClick(object sender, RoutedEventArgs e) {
            HelpUtil.ShowHelp(_helpPath);
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e) {
            Close();
        }

        private void OnDetailsExpanded(object sender, RoutedEventArgs e) {
			if (_previousSize == Size.Empty) {
				Width = InitialExpandedSize.Width;
				Height = InitialExpandedSize.Height;
			} else {
				Width = _previousSize.Width;
				Height = _previousSize.Height;
			}
            IsResizable = true;
        }

        private void OnDetailsCollapsed(object sender, RoutedEventArgs e) {
            // Stores the size the user may have changed, so expanding again restores it.
            _previousSize = RenderSize;
            Width = _collapsedSize.Width;
            Height = _collapsedSize.Height;
            IsResizable = false;
        }

        private void OnLayoutUpdated(object sender, EventArgs e) {
            // The size from the first pass, with details collapsed, becomes the minimum size for
            // all later resizing.
            if (_collapsedSize == Size.Empty) {
                _collapsedSize = RenderSize;
                MinWidth = _collapsedSize.Width;
                MinHeight = _collapsedSize.Height;
            }
        }

		/// <summary>
		/// Passed to ShowModalDialog; it returns the first ToggleButton that ControlUtil.FindChild
		/// finds inside the expander.
		/// </summary>
		private static Control GetDetailsExpanderToggleButton(XamDialogWindow dialog) {
			var expander = ((ScriptRunResultDialog)dialog).DetailsExpander;
			return ControlUtil.FindChild<ToggleButton>(expander);
		}
    }
}
