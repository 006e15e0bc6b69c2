namespace Sollador.DataSpider.WebStudio.Models.ExecLog
{
    /// <summary>
    /// Indicates the conditional type of time clause.
    /// </summary>
    public enum TimeConditionType
    {
        /// <summary>
        /// Periodical conditional type. The . Server time is adapted.
        /// </summary>
        Period = 0,
        /// <summary>
        /// DateTime conditional type. The client time is designated by the client.
        /// </summary>
        DateTime = 1
    }
}
