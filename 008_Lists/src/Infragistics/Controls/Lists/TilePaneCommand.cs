namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// The commands a <see cref="TilePaneCommandSource"/> can name.
    /// </summary>
    public enum TilePaneCommand
    {
        Maximize = 0,
        Restore,
        ToggleTileState
    }
}
