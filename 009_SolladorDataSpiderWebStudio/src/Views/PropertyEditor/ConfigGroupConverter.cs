/*
 * Turns a bound ObservableCollection of ConfigElementGroup into an observable collection of
 * TabItems. The ObservableTabItemCollection is given a factory that builds one tab per group. Each
 * tab holds a PropertyConfigForm bound to the group's ConfigElementFields and is visible only
 * while the group's Visible is true. The conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Converters;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public class ConfigGroupConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// A dependency property, so EditorContext can be set by a XAML binding. Its change
        /// callback does nothing.
        /// </summary>
        public static readonly DependencyProperty EditorContextProperty = DependencyProperty.Register("EditorContext", typeof(EditorContext),
            typeof(ConfigGroupConverter), new PropertyMetadata((d, e) => { }));

        public EditorContext EditorContext
        {
            get { return (EditorContext)GetValue(EditorContextProperty); }
            set { SetValue(EditorContextProperty, value); }
        }

        /// <summary>
        /// value must be an ObservableCollection of ConfigElementGroup, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new ObservableTabItemCollection<ConfigElementGroup,
                        System.Collections.ObjectModel.ObservableCollection<ConfigElementGroup>>(
                        (System.Collections.ObjectModel.ObservableCollection<ConfigElementGroup>)value,
                        group =>
                        {
                            var content = new PropertyConfigForm();
                            // EditorContext is copied when each tab is built, not bound. A later
                            // change does not reach forms that already exist.
                            content.EditorContext = this.EditorContext;
                            content.SetBinding(PropertyConfigForm.ConfigElementFieldsProperty, new Binding("ConfigElementFields") { Source = group });

                            var tab = new TabItem { Header = group.Label, Content = content };
                            tab.SetBinding(UIElement.VisibilityProperty, new Binding("Visible") { Source = group, Converter = new Converters.BooleanToVisibilityConverter() });

                            return tab;
                        });
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotImplementedException();
        }
    }
}
