/*
 * Data for one menu icon: its image path, its label and the handler that StudioMenuIcon calls on
 * click.
 */
using System.Windows;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioMenuIconModel
    {
        public string ImageUri { get; set; }
        
        public string Text { get; set; }

        public RoutedEventHandler ClickAction { get; set; }
    }
}
