/*
 * Implemented by targets that respond when a tool palette item is dragged over or dropped on them.
 */
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette
{
    public interface IToolPaletteItemDropTarget
    {
        void OnToolPaletteItemDropped(PalletItemDropEventArgs e);
        void OnToolPaletteItemDragOver(PalletItemDragEventArgs e);
    }
}
