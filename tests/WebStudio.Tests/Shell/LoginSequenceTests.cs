/*
 * Drives the login sequence against a scripted StudioServer and checks the order of the post-login
 * calls and the shared state they leave behind. The constructor scripts the licence, trigger-retry
 * and product answers to record their names through Step, and it stores a designer config for
 * alice. Execute runs LoginSequence on the MainThread, then drains the command queue before the
 * tests read the steps or the sent commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
using Sollador.DataSpider.WebStudio.Views;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Shell
{
    /// <summary>
    /// The login page's job: log in, then run the post-login steps one after another (licence
    /// package, trigger retry, product details with the session, designer settings) and hand the
    /// result and the session back.
    /// </summary>
    [Collection("StudioServer")]
    public class LoginSequenceTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();
        private readonly MainThread mainThread = new MainThread();
        /// <summary>
        /// Filled by the scripted answers in the order the server gets them; every add and every
        /// read takes a lock on the list.
        /// </summary>
        private readonly List<string> steps = new List<string>();

        public LoginSequenceTests()
        {
            UserLanguageManager.Init();
            // Each answer passes through Step, so the recorded order is the order in which the
            // server received these three commands.
            server.Answer("licenseManager/getLicensePackageType", c => Step("license", "<package name='Test' type='Standalone'/>"));
            server.Answer("triggerRetryManager/checkAvailable", c => Step("triggerRetry", "<available>true</available>"));
            server.Answer("systemManager/getProductionInfo", c => Step("product",
                "<production abbreviation='DS' context='studio' description='d' title='t' vendor='v' copyright='c' version='1.0'/>"));
            using (var http = new HttpClient())
            {
                // Blocking on Result makes the config exist before the constructor returns, and
                // EnsureSuccessStatusCode throws on a non-success status so the test fails up
                // front. The projectHistorySize of 7 is what the accepted-login test reads back.
                http.PostAsync(CommandUtil.BaseAddress + "designerService/config/alice", new StringContent(
                    "<config><executionType>default</executionType><typeSwitchEnabled>false</typeSwitchEnabled>" +
                    "<xmlLogEnabled>false</xmlLogEnabled><showExecutingNonDefaultTypeWarning>true</showExecutingNonDefaultTypeWarning>" +
                    "<logLevel>INFO</logLevel><projectHistorySize>7</projectHistorySize><showCommitConfirmDialog>true</showCommitConfirmDialog></config>"))
                    .Result.EnsureSuccessStatusCode();
            }
        }

        public void Dispose()
        {
            // Drain runs first so no command is left waiting when the thread stops taking work and
            // the server goes away.
            mainThread.Drain();
            mainThread.Dispose();
            server.Dispose();
        }

        private string Step(string name, string answer)
        {
            lock (steps) steps.Add(name);
            return answer;
        }

        private Tuple<LoginResult, StudioContext> Execute()
        {
            var info = new LoginInfo { User = "alice", Password = "secret" };
            // Selects Japanese by its position in the page's list; the accepted-login test expects
            // its code, ja, in the login command.
            info.SelectedIndex = Array.IndexOf(info.Languages, UserLanguage.Japanese);
            // Await posts the call to the MainThread and blocks until the callback passes the pair
            // back, failing after 20 seconds.
            var answer = mainThread.Await<Tuple<LoginResult, StudioContext>>(done =>
                new LoginSequence(info).Execute((result, context) => done(Tuple.Create(result, context))));
            // Draining after the callback waits for any command still queued, so the steps and the
            // server's command log are final before the asserts.
            mainThread.Drain();
            return answer;
        }

        [Fact]
        public void AnAcceptedLoginRunsThePostLoginStepsInTurnAndHandsOverTheSession()
        {
            var answer = Execute();

            Assert.Equal(LoginStatus.Success, answer.Item1.Status);
            Assert.Equal("alice", answer.Item2.LoginUser.Name);
            Assert.True(answer.Item2.IsRepositoryAvailable);
            lock (steps) Assert.Equal(new[] { "license", "triggerRetry", "product" }, steps);
            // The language sent is the one chosen on the page.
            Assert.Equal("ja", server.Commands("loginManager/login").Last().Element("lang").Value);
            Assert.Equal(LicensePackageType.Standalone, LicenseInfo.Type);
            Assert.True(TriggerRetryManager.Instance.IsAvailable);
            Assert.Equal("DS", ProductInfo.Abbreviation);
            Assert.Equal(7, DesignerConfigManager.Instance.ConfigModel.ProjectHistorySize);
        }

        [Fact]
        public void ARefusedOrFailedLoginRunsNoFurtherStepAndGivesNoSession()
        {
            server.Answer("loginManager/login", c => StudioServer.Error("Wrong password", "x.AuthenticationException"));
            var refused = Execute();
            Assert.Equal(LoginStatus.NotAuthenticated, refused.Item1.Status);
            Assert.Null(refused.Item2);

            // A null answer gives Error, not NotAuthenticated, so the two outcomes are told apart.
            server.Answer("loginManager/login", c => null);
            var failed = Execute();
            Assert.Equal(LoginStatus.Error, failed.Item1.Status);
            Assert.Null(failed.Item2);

            // Neither run reached the licence step, so no scripted answer recorded anything.
            lock (steps) Assert.Empty(steps);
        }
    }
}
