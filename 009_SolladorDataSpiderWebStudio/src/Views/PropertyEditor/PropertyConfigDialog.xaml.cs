/*
 * A dialog that edits a configuration through an IPropertyConfigViewModel, which is its data
 * context, and reports the outcome through two events. OK asks the view model to apply; only when
 * the view model invokes the callback does the dialog mark itself finished, raise Finished and
 * close. When the window turns Hidden before that, Cancelled is raised instead.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;
using System.Windows.Browser;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class PropertyConfigDialog : XamDialogWindow
	{
		private readonly IPropertyConfigViewModel viewModel;
		/// <summary>
		/// Set only inside the apply callback, so the window-state handler can tell a completed OK
		/// from a cancel.
		/// </summary>
		private bool finished;


		/// <summary>
		/// Both events start with an empty delegate, so Invoke works with no subscribers.
		/// </summary>
		public event EventHandler<FinishedEventArgs> Finished = delegate { };
		public event EventHandler Cancelled = delegate { }; 

		public PropertyConfigDialog(IPropertyConfigViewModel viewModel)
		{
			this.InitializeComponent();

			var ccv = (ConfigGroupConverter)ContentPanel.LayoutRoot.Resources["ConfigGroupConverter"];
			ccv.EditorContext = viewModel.EditorContext;

			
			this.OKButton.Click += this.OnOkButtonClicked;
			this.CancelButton.Click += this.OnCancelButtonClicked;

			this.viewModel = viewModel;
			this.DataContext = viewModel;
			ContentPanel.NameField.TextChanged += TextBoxInputHelper.NewHandler();

			viewModel.ErrorsChanged += (s, e) => {
				// Keeps OK usable only while the view model reports no errors.
				OKButton.IsEnabled = !viewModel.HasErrors;
			};

			WindowStateChanged += (sender, args) => {
				if(args.NewWindowState == WindowState.Hidden && !finished) {
					Cancelled.Invoke(this, EventArgs.Empty);
				}
			};
		}

		public string NameLabel {
			get {
				return ContentPanel.NameLabel.Text;
			}
			set {
				ContentPanel.NameLabel.Text = value;
			}
		}

		protected void OnOkButtonClicked(object sender, RoutedEventArgs e)
		{
			// Disabled so a second click cannot start another apply while one is pending; here
			// only the ErrorsChanged handler enables it again.
			OKButton.IsEnabled = false;
			viewModel.Apply(() => {
				finished = true;
				Finished.Invoke(this, CreateFinishedEventArgs());
				this.Close();
			});
		}

		protected void OnCancelButtonClicked(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		protected virtual FinishedEventArgs CreateFinishedEventArgs() {
			// Pairs the name field's text with the view model's current properties.
			return new FinishedEventArgs(this.ContentPanel.NameField.Text, this.viewModel.GetProperties());
		}

		public void AddCommonField(string label, Control editor) {
			ConfigDialogUtil.AddField(ContentPanel.CommonInputPanel, label, editor);
		}
	}	

	public class FinishedEventArgs : EventArgs {
		private readonly string name;
		private readonly Models.Properties.Property[] properties;

		public FinishedEventArgs(string name, Models.Properties.Property[] properties) {
			this.name = name;
			this.properties = properties;
		}

		public string Name {
			get {
				return name;
			}
		}

		public Models.Properties.Property[] Properties {
			get {
				return properties;
			}
		}
	}
}
