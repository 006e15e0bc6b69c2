/*
 * Specializes the palette item loader for the script designer. Each item param from the palette
 * response is skipped, or becomes a script component item or a module operation item. The choice
 * depends on its type attribute and on PSP support. The PSP test is widened for module operations,
 * so that either an input or an output flag counts.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script {
    public class ToolPaletteItemLoader : ToolPaletteItemLoaderBase {
        public ToolPaletteItemLoader(IServices services, ScriptContent script)
            : base(services, script) {
        }

        protected override PaletteItemViewModel CreatePaletteItem(Param item) {
            // In a parallel streaming script, items that fail IsPspSupported return null, and the
            // base loader leaves null items out.
            if (!CheckSupportsPsp(item)) {
                return null;
            }

            PaletteItemViewModel paletteItem = null;
            // No type attribute means a script component and type moduleOperation means a module
            // operation; any other type stays null, so the item is dropped.
            if (!item.ContainsAttribute("type")) {
                paletteItem = new ScriptComponentPaletteItemViewModel(Services,
                    item["name"], item["label"], item["baseName"]);
            } else if (item["type"].Equals("moduleOperation")) {
                paletteItem = new ModuleOperationPaletteItemViewModel(Services,
                    item["moduleName"], item["operationName"],
                    item["label"],
                    IsPspSupported(item),
                    item["baseName"]);
            }
            return paletteItem;
        }

        protected override bool IsPspSupported(Param item) {
            if (!item.ContainsAttribute("type")) {
                return base.IsPspSupported(item);
            }

            if (!item["type"].Equals("moduleOperation")) {
                return base.IsPspSupported(item);
            }

            // Either flag counts, compared after ToLower: inputPspSupported "True" alone gives
            // true, while both attributes missing gives false.
            return ((item.ContainsAttribute("inputPspSupported")
                       && "true".Equals(item["inputPspSupported"].ToLower()))
                   || (item.ContainsAttribute("outputPspSupported")
                      && "true".Equals(item["outputPspSupported"].ToLower())));
        }
    }
}
