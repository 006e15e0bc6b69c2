namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// This is used as a base class for all xTileView settings elements;
    /// </summary>
    public abstract class SettingsBase : DependencyObjectNotifier
    {
        /// <summary>
        /// Gets or sets a reference to the xtileview that the settings are associacted with.
        /// </summary>
        /// <value>A reference to the XamTileView or null/Nothing.</value>
        protected internal XamTileView TileView { get; set; }
    }
}
