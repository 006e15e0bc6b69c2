/*
 * A modal confirmation dialog showing a title, an optional summary and a message, with Yes, Yes to
 * all, No and Cancel buttons chosen by ConfirmDialogType. Construction fixes the type, fills in
 * the texts, sets a default answer and hides the unused buttons. Each button stores its option and
 * closes the window. The Closed event fires when the window state becomes Hidden, so closing by
 * any route reports the last stored option, or the default if no button was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;

using strings = Sollador.DataSpider.WebStudio.Resources.Controls.ControlsStrings;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public enum ConfirmDialogType
	{
		YesNo, YesNoCancel, YesCancel, YesYesAllNoCancel
	}

	public enum ConfirmDialogOption
	{
		Yes, YesAll, No, Cancel
	}

	/// <summary>
	/// An immutable pair of the chosen option and whether the hide-next-time checkbox was ticked.
	/// </summary>
	public class ConfirmDialogResult
	{
		private readonly ConfirmDialogOption option;
		private readonly bool hideNextTime;

		public ConfirmDialogResult(ConfirmDialogOption option, bool hideNextTime)
		{
			this.option = option;
			this.hideNextTime = hideNextTime;
		}

		public ConfirmDialogOption Option { get { return option; } }
		public bool HideNextTime { get { return hideNextTime; } }
	}

	public partial class ConfirmDialog : XamDialogWindow
	{
		#region event handler
		/// <summary>
		/// The empty default handler lets Closed be raised without a null check.
		/// </summary>
		public event ConfirmDialogClosedEventHandler Closed = (sender, e) => { };

		private readonly ConfirmDialogType type;
		private ConfirmDialogOption option;
		#endregion

		#region constructor

		public ConfirmDialog(string title, string message) :
			this(title, null, message)
		{
		}

		public ConfirmDialog(string title, string summary, string message) :
			this(title, summary, message, ConfirmDialogType.YesNo)
		{
		}

		public ConfirmDialog(string title, string summary, string message, ConfirmDialogType type) :
			this(title, summary, message, type, false, null)
		{
		}

		/// <summary>
		/// type is assigned first because InitResult and InitButtons both read it. The checkbox
		/// text is set even when the checkbox is collapsed.
		/// </summary>
		public ConfirmDialog(string title, string summary, string message, ConfirmDialogType type, bool showHideNextTimeOption, string hideNextTimeOptionMessage)
		{
			InitializeComponent();
			this.type = type;
			InitMessages(title, summary, message);
			InitResult();
			InitButtons();

			HideNextTimeOption.Visibility = showHideNextTimeOption ? Visibility.Visible : Visibility.Collapsed;
			HideNextTimeOption.Content = hideNextTimeOptionMessage;
		}

		public void Show(Panel owner)
		{
			DialogUtil.ShowModalDialog(owner, this);
		}

		#endregion

		#region initialization
		private void InitMessages(string title, string summary, string message)
		{
			Header = title;
			MessageTextBlock.Text = message;
			// A null or empty summary collapses its text block, so no blank space is left above
			// the message.
			if (String.IsNullOrEmpty(summary))
			{
				SummaryTextBlock.Visibility = Visibility.Collapsed;
			}
			else
			{
				SummaryTextBlock.Text = summary;
			}
		}

		/// <summary>
		/// Sets the answer reported when the window closes without a button press: No for YesNo and
		/// Cancel for the other three types. For example, a YesCancel dialog closed that way
		/// reports Cancel.
		/// </summary>
		private void InitResult()
		{
			switch (type)
			{
				case ConfirmDialogType.YesNo:
					option = ConfirmDialogOption.No;
					break;
				case ConfirmDialogType.YesNoCancel:
				case ConfirmDialogType.YesCancel:
				case ConfirmDialogType.YesYesAllNoCancel:
					option = ConfirmDialogOption.Cancel;
					break;
			}
		}

		private void InitButtons()
		{
			YesButton.Content = strings.YesButtonText;
			YesAllButton.Content = strings.YesAllButtonText;
			NoButton.Content = strings.NoButtonText;
			CancelButton.Content = strings.CancelButtonText;

			// YesYesAllNoCancel keeps all four buttons visible.
			switch (type)
			{
				case ConfirmDialogType.YesNo:
					CancelButton.Visibility = Visibility.Collapsed;
					YesAllButton.Visibility = Visibility.Collapsed;
					break;
				case ConfirmDialogType.YesNoCancel:
					YesAllButton.Visibility = Visibility.Collapsed;
					break;
				case ConfirmDialogType.YesCancel:
					NoButton.Visibility = Visibility.Collapsed;
					YesAllButton.Visibility = Visibility.Collapsed;
					break;
				case ConfirmDialogType.YesYesAllNoCancel:
					break;
			}
		}
		#endregion

		#region blind event handler
		private void OnYesButtonClick(object sender, RoutedEventArgs e)
		{
			option = ConfirmDialogOption.Yes;
			Close();
		}

		private void OnYesAllButtonClick(object sender, RoutedEventArgs e)
		{
			option = ConfirmDialogOption.YesAll;
			Close();
		}

		private void OnNoButtonClick(object sender, RoutedEventArgs e)
		{
			option = ConfirmDialogOption.No;
			Close();
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			option = ConfirmDialogOption.Cancel;
			Close();
		}

		private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
		{
			if (e.NewWindowState == WindowState.Hidden)
			{
				// IsChecked.Value throws if the checkbox is left in its indeterminate null state.
				Closed(this, new ConfirmDialogResult(option, HideNextTimeOption.IsChecked.Value));
			}
		}
		#endregion
	}
}
