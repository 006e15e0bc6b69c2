/*
 * Pairs a tool's UserControl with callbacks for activation (taking a StudioToolOpenArg), tab
 * closing and close-button clicks; this class invokes none of them itself.
 */
using System;
using System.Windows.Controls;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioTool
    {
        public UserControl UserControl { get; set; }

        public Action<StudioToolOpenArg> ActivatedAction { get; set; }

        public Action TabClosedAction { get; set; }

        public Action CloseBottonClickAction { get; set; }
    }
}
