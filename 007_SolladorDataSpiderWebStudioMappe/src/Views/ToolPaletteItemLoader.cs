/*
 * Turns palette Param entries into mapper palette items. Entries that fail the PSP check, or whose
 * "type" is not "logicIcon", produce null. Logic-icon entries become LogicIconPaletteItemViewModel
 * objects built from their name, class and mapping type, together with whether PSP is supported.
 */
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class ToolPaletteItemLoader : ToolPaletteItemLoaderBase
    {
        public ToolPaletteItemLoader(IServices services, ScriptContent script) : base(services, script) { }

        protected override PaletteItemViewModel CreatePaletteItem(Param item)
        {
            // Entries are filtered on PSP support before their type is examined.
            if (!CheckSupportsPsp(item))
            {
                return null;
            }

            LogicIconPaletteItemViewModel paletteItem = null;
            // Any other type value falls through and returns the null set above.
            if (item["type"].Equals("logicIcon"))
            {
                paletteItem = new LogicIconPaletteItemViewModel(Services, item["name"], item["class"], item["mappingType"], IsPspSupported(item));
            }

            return paletteItem;
        }
    }
}
