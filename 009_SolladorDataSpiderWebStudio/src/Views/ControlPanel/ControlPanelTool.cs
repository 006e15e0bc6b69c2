/*
 * Settable data holder for one control panel tool: display name and description, image URI, key,
 * header brush, help path and an untyped view model.
 */
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel
{
    public class ControlPanelTool
    {
        public string Name { get; set; }
        public string ImageUri { get; set; }
        
        public ToolKey Key { get; set; }
        public Brush HeaderBackgroundBrush { get; set; }
        
        public string Description { get; set; }
        public string HelpPath { get; set; }

        public object ViewModel { get; set; }
    }
}
