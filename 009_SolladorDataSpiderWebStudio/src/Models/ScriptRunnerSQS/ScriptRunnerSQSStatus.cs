/*
 * Status of the SQS script runner; a default-initialized value reads as Enabled.
 */
namespace Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS
{

    public enum ScriptRunnerSQSStatus
    {
        /// Enabled
        Enabled,

        /// Disabled
        Disabled
    }

}
