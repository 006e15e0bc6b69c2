namespace Infragistics.Controls.Lists.Primitives
{
    /// <summary>
    /// Where a dragged tile lands relative to the tile under the pointer: swapped with it, or slid
    /// in beside it on the given side.
    /// </summary>
    public enum DropIndicatorPosition
    {
        None = 0,
        SwapCenter,
        SlideLeft,
        SlideRight,
        SlideTop,
        SlideBottom
    }
}
