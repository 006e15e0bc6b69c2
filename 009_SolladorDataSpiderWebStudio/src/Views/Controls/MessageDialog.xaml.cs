/*
 * Shows a modal message dialog with a header, an optional summary line, the message text and an
 * optional link. The shorter constructors chain to the five-argument one, which fills the text
 * blocks, shows the link only when a callback is given, and routes link clicks through the
 * HyperlinkClick event. Show opens the dialog under an owner panel through DialogUtil, focus moves
 * to OK once it has loaded, and OK closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	/// <summary>
	/// Dialog for error messages which has a button to respond a it's message
	/// </summary>
	public partial class MessageDialog
	{
		/// <summary>
		/// Starts with an empty handler so OnHyperlinkButtonClick can raise it without a null
		/// check.
		/// </summary>
		public event EventHandler<RoutedEventArgs> HyperlinkClick = (sender, args) => {};

		public MessageDialog(string header, string message)
			: this(header, null, message)
		{
		}

		public MessageDialog(string header, string summary, string message)
			: this(header, summary, message, null, null)
		{
		}

		public MessageDialog(string header, string summary, string message, string linkText, Action hyperLinkClick)
		{
			InitializeComponent();
			InitMessages(header, summary, message);
			Loaded += OnLoaded;

			// The link appears only when a callback exists; linkText without a callback is
			// ignored.
			if (hyperLinkClick != null)
			{
				LinkText.Visibility = Visibility.Visible;
				LinkText.Content = linkText;
				
				HyperlinkClick += (sender, args) => hyperLinkClick();
			}
			else
			{
				LinkText.Visibility = Visibility.Collapsed;
			}
		}

		public void Show(Panel owner)
		{
			Infragistics.Controls.Interactions.XamDialogWindow xamDialogWindow = this;
			DialogUtil.ShowModalDialog(owner, xamDialogWindow);
		}

		private void InitMessages(string header, string summary, string message)
		{
			base.Header = header;
			this.MessageTextBlock.Text = message;
			if (string.IsNullOrEmpty(summary))
			{
				this.SummaryTextBlock.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.SummaryTextBlock.Text = summary;
			}
		}

		private void OnHyperlinkButtonClick(object sender, RoutedEventArgs e)
		{
			this.HyperlinkClick(this, e);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Focus is deferred through the dispatcher so that it runs after the current load
			// handling has finished.
			base.Dispatcher.BeginInvoke(delegate()
			{
				this.OKButton.Focus();
			});
		}

		private void OnOKButtonClick(object sender, RoutedEventArgs e)
		{
			base.Close();
		}
	}
}
