/*
 * A one-way binding converter that turns an ObservableCollection of CategoryModel into a
 * collection of tab items, one for each category. Each tab shows the category label as its header
 * and hosts a ModuleTabPanel bound to the same category. ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Collections.ObjectModel;

using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource {
	public class CategoryTabConverter :  IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A non-null bound value of any other type fails this cast. The lambda is the factory
			// the collection uses to build a TabItem for a category, with both the tab and its
			// panel bound to that category.
			return new ObservableTabItemCollection<CategoryModel, ObservableCollection<CategoryModel>>((ObservableCollection<CategoryModel>)value, category => {
					var modulePanel = new ModuleTabPanel { DataContext = category };

					return new TabItem {
						Header = category.Label,
						DataContext = category,
						Content = modulePanel,
						VerticalContentAlignment = VerticalAlignment.Stretch,
						HorizontalContentAlignment = HorizontalAlignment.Stretch
					};
				});
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotImplementedException();
		}
	}
}
