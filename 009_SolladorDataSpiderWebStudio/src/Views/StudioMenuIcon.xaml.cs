/*
 * Code-behind for a menu icon. A click on its button goes to the ClickAction of the
 * StudioMenuIconModel set as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class StudioMenuIcon : UserControl
    {
        public StudioMenuIcon()
        {
            InitializeComponent();
        }

        private void OnIconButtonClick(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is not a StudioMenuIconModel, and a null ClickAction
            // throws on invocation.
            StudioMenuIconModel model = (StudioMenuIconModel)DataContext;
            model.ClickAction(sender, e);
        }
    }
}
