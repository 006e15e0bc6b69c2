/*
 * Plain data types for the SQS script runner: an immutable AWS region code and display name, and a
 * mutable configuration bag that ScriptRunnerSQSService converts to and from the server's "config"
 * parameter.
 */
namespace Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS
{
    /// <summary>
    /// Set once through the constructor and read-only after that, so a region can be shared freely.
    /// </summary>
    public class AwsRegion
    {
        private readonly string code;
        private readonly string name;

        public AwsRegion(string code, string name)
        {
            this.code = code;
            this.name = name;
        }

        public string Code
        {
            get { return code; }
        }

        public string Name
        {
            get { return name; }
        }

    }

    public class ScriptRunnerSQSConfigModel
    {
        public bool IsEnabled { get; set; }
        public string AwsAccessKey { get; set; }
        public string AwsSecretKey { get; set; }
        public string AwsRegionCode { get; set; }
        public string PollingQueueName { get; set; }
    }
}
