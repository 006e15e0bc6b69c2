using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;
using System;

namespace Sollador.DataSpider.WebStudio.Services
{

    /// <summary>
    /// IsLicensed and ScriptRunnerSQSStatus are read directly; status changes are raised through
    /// ScriptRunnerSQSStatusChanged.
    /// </summary>
    public interface IScriptRunnerSQSService : IService
    {
        /// <summary>
        /// Gets a boolean value whether license is valid
        /// </summary>
        bool IsLicensed { get; }

        /// <summary>
        /// Gets ScriptRunner for Amazon SQS status
        /// </summary>
        ScriptRunnerSQSStatus ScriptRunnerSQSStatus { get; }
        /// <summary>
        /// This event will be raised when ScriptRunner for Amazon SQS status to be changed
        /// </summary>
        event EventHandler<ValueChangedEventArgs<ScriptRunnerSQSStatus>> ScriptRunnerSQSStatusChanged;

        void LoadConfig(Action<ScriptRunnerSQSConfigModel> callback);
        void UpdateConfig(ScriptRunnerSQSConfigModel configModel, Action<Response> callback);
        void GetAwsRegions(Action<AwsRegion[]> callback);
        void TestConnect(ScriptRunnerSQSConfigModel configModel, Action<TestConnectResult> callback);
    }
}
