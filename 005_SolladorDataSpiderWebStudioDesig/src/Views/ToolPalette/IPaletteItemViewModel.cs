/*
 * Describes a tool palette entry's display and interaction: label, tooltip and image, state flags,
 * editing switched by StartEditing and StopEditing, a double-click action and an untyped command
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette
{
    public interface IPaletteItemViewModel
    {
        string Label { get; }
        string ToolTip { get; }
        Uri ImageUri { get; }
        bool IsEditable { get; }
        bool IsEditing { get; }
        bool IsDraggable { get; }
        bool IsExpanded { get; }
        void StartEditing();
        void StopEditing();

        Action DoubleClickAction { get; }
        IEnumerable CommandItems { get; }
    }
}
