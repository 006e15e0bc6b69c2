namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// How the maximize command changes a tile: Toggle switches it between Maximized and Normal,
    /// SetMaximized only maximizes it.
    /// </summary>
    public enum TileStateCommandMode
    {
        Toggle = 0,
        SetMaximized
    }
}
