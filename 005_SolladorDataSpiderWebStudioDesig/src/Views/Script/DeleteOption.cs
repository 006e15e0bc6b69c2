using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Element;
using Sollador.DataSpider.ComponentFactory;
using Sollador.DataSpider.Framework.Process;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Views.SecondDialog;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.CustomConfigDialog;
using System.ComponentModel;
using System.Resources;
using Sollador.DataSpider.WebStudio.Designer.Localization;
using Sollador.DataSpider.Framework.Asset;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Operation;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.ProcessOperation;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// Which connections to remove with an element: none, process-flow links, data-flow links, or
    /// both kinds together.
    /// </summary>
    public enum DeleteOption { None, ProcessFlow, DataFlow, ProcessAndDataFlow }
}
