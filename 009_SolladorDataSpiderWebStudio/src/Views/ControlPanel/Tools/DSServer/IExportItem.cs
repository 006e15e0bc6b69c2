/*
 * A checkable item with id, name and image URI; IsCheckedChanged signals changes to IsChecked.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public interface IExportItem
    {
        event EventHandler IsCheckedChanged;
        String Id { get; }
        String Name { get; }
        String ImageUri { get; }
        bool IsChecked { get; set; }
    }
}
