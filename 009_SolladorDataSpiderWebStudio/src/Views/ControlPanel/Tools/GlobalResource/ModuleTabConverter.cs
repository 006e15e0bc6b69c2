/*
 * Turns a bound ObservableCollection<ModuleModel> into an ObservableTabItemCollection. Each module
 * gets a TabItem labelled with its Label, holding a ResourceListPanel whose DataContext is that
 * module. The panel's selection and double-click events are forwarded to the module as
 * NotifySelectionChanged and NotifySelectionCompleted. The conversion only runs from model to
 * view.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Views.Controls;
using ObservableTabItemCollection =
    Sollador.DataSpider.WebStudio.Views.Controls.ObservableTabItemCollection<Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource.ModuleModel,
        System.Collections.ObjectModel.ObservableCollection<Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource.ModuleModel>>;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{

    public class ModuleTabConverter: IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The value must be an ObservableCollection<ModuleModel>; any other type makes the
            // cast throw InvalidCastException.
            return new ObservableTabItemCollection(
                (ObservableCollection<ModuleModel>)value, module =>
                {
                    var listPanel = new ResourceListPanel
                    {
                        DataContext = module
                    };
                    // Each handler captures its own module, so every tab reports only to the
                    // module that created it.
                    listPanel.ItemSelectionChanged += (s, e) => 
                        module.NotifySelectionChanged(e.Item);
                    listPanel.ItemDoubleClicked += (s, e) => 
                        module.NotifySelectionCompleted(e.Item);
                                  
                    return new TabItem
                    {
                        Header = module.Label,
                        Content = listPanel,
                        VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch
                    };
                } );
        }

        /// <summary>
        /// Always throws, so a binding that uses this converter can only work one way.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
