namespace Sollador.DataSpider.WebStudio.Models.ExecLog
{
    /// <summary>
    /// Indicates the execution status of a service.
    /// </summary>
    public enum ExecutionStatus
    {
        /// <summary>
        /// Keep numbering stable.
        /// </summary>
        Succeeded = 0,
        Failed = 1,
        Running = 2,
        Interrupted = 3
    }
}
