/*
 * Delayed updater for a TextBox. Each NewHandler call builds a new helper with its own timer and
 * returns its TextChanged handler. A pause in typing then pushes the Text binding to its source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public class TextBoxInputHelper : DelayedInputUpdater<TextBox, TextChangedEventArgs>
    {
        public static TextChangedEventHandler NewHandler() 
        {
            return new TextChangedEventHandler(new TextBoxInputHelper().OnChanged);
        }

        public TextBoxInputHelper() : base()
        {
        }

        protected override BindingExpression GetBindingExpression(TextBox control) 
        {
            return control.GetBindingExpression(TextBox.TextProperty);
        }
    }
}
