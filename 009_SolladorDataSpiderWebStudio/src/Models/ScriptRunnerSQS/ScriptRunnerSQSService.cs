/*
 * Manages the SQS script runner by posting asynchronous commands to the
 * "amazonSQSServiceLauncherManager" component through StudioContext. Through these commands it
 * loads, saves and tests the configuration and lists AWS regions. The constructor sends a license
 * query whose reply later sets IsLicensed, which reads false until that reply arrives. Replies to
 * load and update set ScriptRunnerSQSStatus, whose setter raises ScriptRunnerSQSStatusChanged only
 * when the value really changes. The configuration travels as a "config" Param of string
 * attributes, built by ToConfigParam and read by FromConfigParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using Param = Sollador.DataSpider.WebStudio.Models.Communication.Param;

namespace Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS
{
    public class ScriptRunnerSQSService : BaseService, IScriptRunnerSQSService
    {
        /// <summary>
        /// Starts with a no-op handler, so the setter below can raise it without a null check.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<ScriptRunnerSQSStatus>> ScriptRunnerSQSStatusChanged = (sender, e) => { };
        private ScriptRunnerSQSStatus scriptRunnerSQSStatus = ScriptRunnerSQSStatus.Disabled;
        private bool isLicensed;

        public ScriptRunnerSQSService(StudioContext context)
            : base(context)
        {
            // The request is asynchronous, so the constructor returns before isLicensed is set;
            // Boolean.Parse accepts only "true" or "false", in any case, and throws on any other
            // text.
            context.PostCommandAsync("amazonSQSServiceLauncherManager", Request.CreateCommand("isLicensed").Request, response =>
                {
                    var paramLicensed = response.Results[0].GetParam("isLicensed");
                    isLicensed = Boolean.Parse(paramLicensed.Text);
                });
        }

        public bool IsLicensed
        {
            get { return isLicensed; }
        }

        public ScriptRunnerSQSStatus ScriptRunnerSQSStatus
        {
            get { return scriptRunnerSQSStatus; }
            private set
            {
                // The event fires only on a real change: going from Disabled to Enabled raises
                // (Disabled, Enabled), and setting Enabled again raises nothing.
                if (scriptRunnerSQSStatus != value)
                {
                    var oldValue = scriptRunnerSQSStatus;
                    scriptRunnerSQSStatus = value;
                    ScriptRunnerSQSStatusChanged(this, new ValueChangedEventArgs<ScriptRunnerSQSStatus>(oldValue, scriptRunnerSQSStatus));
                }
            }
        }

        public void LoadConfig(Action<ScriptRunnerSQSConfigModel> callback)
        {
            var request = Request.CreateCommand("loadConfig").Request;
            StudioContext.PostCommandAsync("amazonSQSServiceLauncherManager", request, response =>
                {
                    // On a server error neither the status nor the callback is touched, so the
                    // caller receives no reply at all.
                    if (!CommandUtil.HasServerError(response))
                    {
                        var configParam = response.Results[0].GetParam("config");
                        var configModel = FromConfigParam(configParam);
                        ScriptRunnerSQSStatus = configModel.IsEnabled ? ScriptRunnerSQSStatus.Enabled : ScriptRunnerSQSStatus.Disabled;
                        if (callback != null)
                        {
                            callback(configModel);
                        }
                    }
                });
        }

        public void UpdateConfig(ScriptRunnerSQSConfigModel config, Action<Response> callback)
        {
            var command = new Command("updateConfig").Param(ToConfigParam(config));
            var request = new Request().Command(command);
            StudioContext.PostCommandAsync("amazonSQSServiceLauncherManager", request, response =>
                {
                    // The status is updated only on success, from the "enabled" attribute of the
                    // returned "scriptRunnerSQSStatus" param, but the callback below gets the raw
                    // response either way.
                    if (!CommandUtil.HasServerError(response))
                    {
                        var statusParm = response.Results[0].GetParam("scriptRunnerSQSStatus");
                        var isEnabled = Boolean.Parse(statusParm["enabled"]);
                        ScriptRunnerSQSStatus = isEnabled ? ScriptRunnerSQSStatus.Enabled : ScriptRunnerSQSStatus.Disabled;
                    }
                    if (callback != null)
                    {
                        callback(response);
                    }

                });
        }

        public void GetAwsRegions(Action<AwsRegion[]> callback)
        {
            var request = Request.CreateCommand("getAwsRegions").Request;
            StudioContext.PostCommandAsync("amazonSQSServiceLauncherManager", request, response =>
                {
                    // The response is not checked for a server error here; a missing "regions"
                    // param yields an empty array rather than null.
                    List<AwsRegion> regionList = new List<AwsRegion>();
                    var regionsParam = response.Results[0].GetParam("regions");
                    if (regionsParam != null)
                    foreach (var regionParam in regionsParam.GetParams("region"))
                    {
                        // Each "region" child becomes one AwsRegion built from its "code" and
                        // "name" attributes.
                        regionList.Add(new AwsRegion(regionParam["code"], regionParam["name"]));
                    }
                    if (callback != null)
                    {
                        callback(regionList.ToArray());
                    }
                });
        }

        public void TestConnect(ScriptRunnerSQSConfigModel config, Action<TestConnectResult> callback)
        {
            var command = new Command("testConnect").Param(ToConfigParam(config));
            var request = new Request().Command(command);
            StudioContext.PostCommandAsync("amazonSQSServiceLauncherManager", request, response =>
                {
                    // On a server error the result carries the returned "stackTrace" text;
                    // otherwise the shared Success instance is passed on.
                    TestConnectResult testConnectResult = CommandUtil.HasServerError(response)
                        ? TestConnectResult.CreateError(response.Results[0].GetParam("stackTrace").Text)
                        : TestConnectResult.Success;
                    if (callback != null)
                    {
                        callback(testConnectResult);
                    }
                }, true, false);
        }

        private static Param ToConfigParam(ScriptRunnerSQSConfigModel configModel)
        {
            // IsEnabled.ToString() yields "True" or "False", which Boolean.Parse in
            // FromConfigParam reads back.
            var configParam = new Param("config")
                .Attr("enabled", configModel.IsEnabled.ToString())
                .Attr("awsAccessKey", configModel.AwsAccessKey)
                .Attr("awsSecretKey", configModel.AwsSecretKey)
                .Attr("awsRegionCode", configModel.AwsRegionCode)
                .Attr("pollingQueueName", configModel.PollingQueueName);
            return configParam;
        }

        private static ScriptRunnerSQSConfigModel FromConfigParam(Param configParam)
        {
            // Boolean.Parse throws if the "enabled" attribute is missing or is not a boolean word;
            // the other attributes are copied as strings.
            var configModel = new ScriptRunnerSQSConfigModel
            {
                IsEnabled = Boolean.Parse(configParam["enabled"]),
                AwsAccessKey = configParam["awsAccessKey"],
                AwsSecretKey = configParam["awsSecretKey"],
                AwsRegionCode = configParam["awsRegionCode"],
                PollingQueueName = configParam["pollingQueueName"]
            };
            return configModel;
        }
    }

    /// <summary>
    /// Outcome of a connection test; its status is private, so callers see only Details, which
    /// holds the stack trace on error and an empty string for Success.
    /// </summary>
    public class TestConnectResult
    {
        public static TestConnectResult CreateError(string details)
        {
            return new TestConnectResult(Status.Error, details);
        }

        private TestConnectResult(Status status, string details)
        {
            this.status = status;
            this.details = details;
        }

        private enum Status
        {
            Success,
            Error
        }

        private readonly Status status;
        private readonly string details;
        public static readonly TestConnectResult Success = new TestConnectResult(Status.Success, string.Empty);

        public string Details
        {
            get { return details; }
        }
    }
}
