/*
 * Wraps an inner ComboBox for the property editor. It passes DefaultText through to that ComboBox.
 * On first load it subscribes to the view model's ErrorsChanged so the inner ComboBox refreshes
 * its error display.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using static Sollador.DataSpider.WebStudio.Views.PropertyConstraints.MultiEditorFactory;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class ComboBoxField : UserControl
    {
        public ComboBoxField()
        {
            InitializeComponent();
        }

        public string DefaultText
        {
            get { return ComboBox.DefaultText; }
            set { ComboBox.DefaultText = value; }
        }

        /// <summary>
        /// The DataContext must already be a ComboBoxViewModel when Loaded fires. The handler
        /// removes itself so a later reload does not subscribe a second time.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ComboBoxViewModel viewModel = this.CastDataContext<ComboBoxViewModel>();
            viewModel.ErrorsChanged += OnErrorsChanged;
            Loaded -= OnLoaded;
        }

        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ComboBox.NotifyErrorsChanged();
        }

    }
}
