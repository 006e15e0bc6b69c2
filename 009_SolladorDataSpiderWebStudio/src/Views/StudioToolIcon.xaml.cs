/*
 * Code-behind for a tool icon. A click on its button goes to the ClickAction of the
 * StudioToolIconModel set as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class StudioToolIcon : UserControl
    {
        public StudioToolIcon()
        {
            InitializeComponent();
        }

        private void OnIconButtonClick(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is not a StudioToolIconModel, and a null ClickAction
            // throws on invocation.
            StudioToolIconModel model = (StudioToolIconModel)DataContext;
            model.ClickAction(sender, e);
        }
    }
}
