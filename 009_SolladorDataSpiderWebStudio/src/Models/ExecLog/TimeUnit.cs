namespace Sollador.DataSpider.WebStudio.Models.ExecLog
{
    /// <summary>
    /// Indicates the time unit of a specific period.
    /// </summary>
    public enum TimeUnit
    {
        /// <summary>
        /// Ordered from shortest to longest unit.
        /// </summary>
        Hour = 0,
        Day = 1,
        Week = 2,
        Month = 3
    }
}
