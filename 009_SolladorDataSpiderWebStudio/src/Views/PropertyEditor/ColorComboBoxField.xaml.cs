/*
 * Ties the colour combo box's error display to its view model: on first load it subscribes to
 * ErrorsChanged, so each change refreshes the combo box's errors.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class ColorComboBoxField : UserControl
	{
		public ColorComboBoxField()
		{
			InitializeComponent();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ColorMultiEditorFactory.ColorComboBoxViewModel viewModel = ControlUtil.CastDataContext<ColorMultiEditorFactory.ColorComboBoxViewModel>(this);
			viewModel.ErrorsChanged += OnErrorsChanged;

			// Unsubscribing keeps later reloads from adding a second ErrorsChanged handler.
			Loaded -= OnLoaded;
		}

		private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
		{
			this.ColorComboBox.NotifyErrorsChanged();
		}
	}
}
