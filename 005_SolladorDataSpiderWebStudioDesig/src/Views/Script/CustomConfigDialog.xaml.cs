/*
 * Shows a dialog for editing a component's custom configuration through a CustomConfigViewModel
 * bound to its Panel. OK is enabled only while the view model reports no errors. Pressing OK
 * applies the changes, raises Finished, closes the dialog, then raises PostFinished. Any other
 * hiding of the window, including Cancel, raises Cancelled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
	public partial class CustomConfigDialog : XamDialogWindow
	{
		public event EventHandler Finished = delegate { };
		public event EventHandler PostFinished = delegate { };
		public event EventHandler Cancelled = delegate { };

		private readonly CustomConfigViewModel viewModel;

		public CustomConfigDialog(
			ComponentModel model, string title, string label, string description)
		{
			this.InitializeComponent();

			this.Header = title;

			this.viewModel = new CustomConfigViewModel(model, label, description);
			this.Panel.DataContext = this.viewModel;

			// Assumes the first tab hosts a PropertyConfigForm; the cast throws otherwise. Its
			// editor context is built from the model's script.
			var tabItem = (TabItem)this.Panel.GroupsTab.Items[0];
			var propertyConfigForm = (PropertyConfigForm)tabItem.Content;
			propertyConfigForm.EditorContext = new ScriptEditorContext(model.Script, null);

			this.viewModel.ErrorsChanged += (s, e) =>
				this.OKButton.IsEnabled = !this.viewModel.HasErrors;

			// ウィンドウが閉じられたのを、キャンセルボタンが押された判定にするには……
			this.WindowStateChanged += (sender, args) =>
			{
				// Hiding is the single point where Cancelled is raised, so the Cancel button and
				// the window's own close both count as cancel.
				if (args.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
				{
					if (!this.finished)
					{
						// 明示的に OK ボタンを押下していない場合、キャンセルボタン押下とみなす。
						this.Cancelled(this, EventArgs.Empty);
					}
				}
			};
		}

		/// <summary>
		/// Set by OK before Close so that the hidden-state handler does not also raise Cancelled.
		/// </summary>
		private bool finished = false;

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.viewModel.Apply();
			this.finished = true;
			this.Finished(this, EventArgs.Empty);

			this.Close();

			// Raised after Close, so its handlers run once the dialog is hidden.
			this.PostFinished(this, EventArgs.Empty);
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
