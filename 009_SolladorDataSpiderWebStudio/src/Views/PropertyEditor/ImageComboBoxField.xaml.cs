/*
 * Ties the image combo box's error display to its view model: on first load it subscribes to
 * ErrorsChanged, so each change refreshes the combo box's errors.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class ImageComboBoxField : UserControl
	{
		public ImageComboBoxField()
		{
			InitializeComponent();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ImageMultiEditorFactory.ImageComboBoxViewModel viewModel = ControlUtil.CastDataContext<ImageMultiEditorFactory.ImageComboBoxViewModel>(this);
			viewModel.ErrorsChanged += OnErrorsChanged;

			// Unsubscribing keeps later reloads from adding a second ErrorsChanged handler.
			Loaded -= OnLoaded;
		}

		private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
		{
			this.ImageComboBox.NotifyErrorsChanged();
		}
	}
}
