/*
 * Palette item contract that adds component setup: CreateComponentModel makes a ComponentModel for
 * a script, and InitComponentModel prepares an existing model for a script.
 */
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public interface OperationPaletteItem : IPaletteItemViewModel
    {
        ComponentModel CreateComponentModel(ScriptContent Script);
        void InitComponentModel(ScriptContent script, ComponentModel model);
    }
}
