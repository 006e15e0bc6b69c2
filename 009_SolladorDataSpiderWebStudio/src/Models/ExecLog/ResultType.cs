namespace Sollador.DataSpider.WebStudio.Models.ExecLog
{
    /// <summary>
    /// Indicates the execution result status of a service.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Keep these numbers in step with ExecutionStatus.
        /// </summary>
        Succeeded = 0,
        Failed = 1,
        Running = 2
    }
}
