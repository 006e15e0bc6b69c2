namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    /// <summary>
    /// Selects which side of the system a file path refers to.
    /// </summary>
    public enum FileSystemType
    {
        /// <summary>
        /// File system on the same machine as where the document repository resides.
        /// </summary>
        DataSpider = 0,

        /// <summary>
        /// File system where the WebStduio is hosted.
        /// </summary>
        ServerLocal = 1
    }
}
