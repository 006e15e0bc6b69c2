/*
 * Lets callers add or remove palette items on a view model that holds them.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
    public interface IPaletteItemContainerViewModel {

        void AddPaletteItem(PaletteItemViewModel item);

        void RemovePaletteItem(PaletteItemViewModel item);
    }
}
