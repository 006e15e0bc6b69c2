/*
 * Delayed updater for a PasswordBox. NewHandler returns a RoutedEventHandler bound to a new helper
 * with its own timer, and each pause in input pushes the Password binding to its source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public class PasswordBoxInputHelper : DelayedInputUpdater<PasswordBox, RoutedEventArgs>
    {
        public static RoutedEventHandler NewHandler() 
        {
            return new RoutedEventHandler(new PasswordBoxInputHelper().OnChanged);
        }

        public PasswordBoxInputHelper() : base()
        {
        }

        protected override BindingExpression GetBindingExpression(PasswordBox control) 
        {
            return control.GetBindingExpression(PasswordBox.PasswordProperty);
        }
    }
}
