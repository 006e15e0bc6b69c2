namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// The state of a <see cref="TilePane"/>. Normal tiles share the grid of the page; Maximized
    /// tiles share the main area while the others are Minimized in a strip beside it; an Overlay
    /// tile takes the main area alone.
    /// </summary>
    public enum TileState
    {
        Normal = 0,
        Maximized,
        Minimized,
        Overlay
    }
}
