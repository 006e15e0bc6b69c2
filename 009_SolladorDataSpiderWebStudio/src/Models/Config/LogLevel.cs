namespace Sollador.DataSpider.WebStudio.Models.Config
{
    /// <summary>
    /// Indicates the log level of the suspend log.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Ordered from least to most verbose.
        /// </summary>
        NOTICE = 0,
        INFO = 1,
        FINFO = 2,
        FINEST = 3,
        DEBUG = 4
    }
}
