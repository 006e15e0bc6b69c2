/*
 * Data for one tool icon: its image path, its label and the handler that StudioToolIcon calls on
 * click.
 */
using System.Windows;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioToolIconModel
    {
        public string ImageUri { get; set; }
        
        public string Text { get; set; }

        public RoutedEventHandler ClickAction { get; set; }
    }
}
