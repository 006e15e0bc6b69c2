/*
 * Checks how the login manager turns the test server's answers into login and logout results,
 * covering a good answer, an error result and an HTTP 500 for each. Each test gets its own
 * StudioServer, since xUnit builds a new class instance per test, and Dispose drains the command
 * queue and closes it. The helpers start a call, block on its callback for up to twenty seconds,
 * and hand back what it passed, so the assertions run on the test thread.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Services;
using Xunit;

namespace WebStudio.Tests.Models
{
    [Collection("StudioServer")]
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// Built per test; its constructor points CommandUtil.BaseAddress at it and loads the
        /// answers a session start needs.
        /// </summary>
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        private LoginResult Login(out DSUser user)
        {
            LoginResult answer = null;
            DSUser who = null;
            var done = new ManualResetEventSlim(false);
            // The callback comes on another thread, so its values are kept in locals and read only
            // after done is set.
            LoginManager.Instance.Login("alice", "secret", "ja", (result, u) => { answer = result; who = u; done.Set(); });
            Assert.True(done.Wait(20000));
            user = who;
            return answer;
        }

        private static LogoutResult Logout(StudioContext context)
        {
            LogoutResult answer = null;
            var done = new ManualResetEventSlim(false);
            LoginManager.Instance.Logout(context, result => { answer = result; done.Set(); });
            Assert.True(done.Wait(20000));
            return answer;
        }

        [Fact]
        public void LoginResultFollowsTheServersAnswer()
        {
            LoginResult accepted = Login(out DSUser user);
            Assert.Equal(LoginStatus.Success, accepted.Status);
            Assert.Equal("alice", user.Name);
            Assert.False(user.IsRoot);
            Assert.Equal("dev", user.PrimaryGroup);
            // The server's groups attribute is 'dev,,ops', and the empty entry between the commas
            // is dropped.
            Assert.Equal(new[] { "dev", "ops" }, user.Groups);
            Assert.Empty(user.GroupsInCharge);
            XElement command = server.Commands("loginManager/login").Last();
            Assert.Equal(new[] { "alice", "secret", "ja" }, new[] { "id", "pwd", "lang" }.Select(n => command.Element(n).Value));
            // No session yet: the login request goes out under no user name.
            Assert.Null(command.Parent.Attribute("user"));

            // StudioServer.Error marks the result status='error' and gives the exception and a
            // stack trace "at" the class name; these fill Messasge, ClassName and Details.
            server.Answer("loginManager/login", c => StudioServer.Error("Wrong password", "x.AuthenticationException"));
            LoginResult denied = Login(out user);
            Assert.Equal(LoginStatus.NotAuthenticated, denied.Status);
            Assert.Null(user);
            Assert.Equal("Wrong password", denied.Messasge);
            Assert.Equal("x.AuthenticationException", denied.ClassName);
            Assert.Equal("at x.AuthenticationException", denied.Details);

            // Null makes the server reply HTTP 500, which comes back as an Error status named
            // after WebException, with no user.
            server.Answer("loginManager/login", c => null);
            LoginResult unreachable = Login(out user);
            Assert.Equal(LoginStatus.Error, unreachable.Status);
            Assert.Null(user);
            Assert.Equal(typeof(WebException).FullName, unreachable.ClassName);
        }

        [Fact]
        public void ASessionStartsAfterLoginAndLogoutReportsTheServersAnswer()
        {
            // server.Login logs in with language 'en' and waits until every session start step has
            // reported back; the flags below echo the default answers, e.g. triggerInfo licenses
            // 'file' only.
            StudioContext context = server.Login();
            Assert.Equal("alice", context.LoginUser.Name);
            Assert.True(context.IsRepositoryAvailable);
            Assert.True(context.IsTeamDevelopmentEnabled);
            Assert.False(context.GetService<ISystemService>().IsShowPspEnabled);
            Assert.Equal(new[] { "calendar" }, context.GetService<IWebStudioConfigService>().ControlPanelToolNames);
            Assert.Equal("UTF-8", context.GetService<ICharsetInfoService>().DefaultCharsetName);
            Assert.True(context.GetService<ITriggerService>().IsLicensed("file"));
            Assert.False(context.GetService<ITriggerService>().IsLicensed("mail"));

            Assert.Equal(LogoutStatus.Success, Logout(context).Status);
            // Within the session every command goes out under the login user's name.
            Assert.Equal("alice", (string)server.Commands("loginManager/logout").Last().Parent.Attribute("user"));

            // An error result on logout gives ServerError with its message, while an HTTP 500
            // gives CommunicationError.
            server.Answer("loginManager/logout", c => StudioServer.Error("Session expired", "x.SessionException"));
            LogoutResult refused = Logout(context);
            Assert.Equal(LogoutStatus.ServerError, refused.Status);
            Assert.Equal("Session expired", refused.Messasge);

            server.Answer("loginManager/logout", c => null);
            Assert.Equal(LogoutStatus.CommunicationError, Logout(context).Status);
        }
    }
}
