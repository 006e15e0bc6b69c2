/*
 * Lists four delete modes: none, process flow only, data flow only, or process and data flow
 * together.
 */
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models;
using System.ComponentModel;
using System.Resources;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public enum DeleteOption { None, ProcessFlow, DataFlow, ProcessAndDataFlow }
}
