/*
 * Sends login and logout requests to the "loginManager" endpoint and turns the first result of
 * each response into a LoginResult or LogoutResult, which it passes to the caller's callback. Both
 * flows check in the same order: a result named "CommunicationError" first, then a server error,
 * then success. Failure results carry the exception message, the class name and the stack trace,
 * read by the three helpers at the end. Only the eagerly created singleton can be used, since the
 * constructor is private.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	public class LoginManager
	{
		private static LoginManager instance = new LoginManager();

		private LoginManager()
		{
		}

		public static LoginManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Sends the user id as "id", the password as "pwd" and the language as "lang" in one
		/// "login" command, posted through CommandUtil rather than through a StudioContext. The
		/// method returns before the response arrives.
		/// </summary>
		public void Login(string user, string password, string lang, Action<LoginResult, DSUser> callback)
		{
			Command command = new Command("login");

			Param login = new Param("id");
			login.Text = user;
			command.AddParam(login);

			Param passwd = new Param("pwd");
			passwd.Text = password;
			command.AddParam(passwd);

			Param par = new Param("lang");
			par.Text = lang;
			command.AddParam(par);

			Request request = new Request();
			request.AddCommand(command);

			CommandUtil.PostCommandAsync("loginManager", request, (response) =>
			{
				// With a null callback the response is never inspected, so failures go unreported.
				if( callback != null )
				{
					Result result = response.Results[0];
					// This check runs before HasServerError, so a transport failure reports
					// LoginStatus.Error instead of NotAuthenticated.
					if( result.Name == "CommunicationError" )
					{
						LoginResult loginResult = new LoginResult(LoginStatus.Error,
							GetMessage(result), GetClassName(result), GetDetails(result));
						callback(loginResult, null);
						return;
					}
					if( CommandUtil.HasServerError(response) )
					{
						LoginResult loginResult = new LoginResult(LoginStatus.NotAuthenticated,
							GetMessage(result), GetClassName(result), GetDetails(result));
						callback(loginResult, null);
						return;
					}
					// Reached only on success. The "user" param goes through AuthUtil.ToDSUser,
					// which throws if its fields do not parse.
					Param userParam = result.GetParam("user");
					DSUser dSUser = AuthUtil.ToDSUser(userParam);
					callback(new LoginResult(LoginStatus.Success), dSUser);
				}
			}, false, false);
		}

		/// <summary>
		/// Unlike Login, this posts through the given context. A null context fails the assertion
		/// before any request is built.
		/// </summary>
		public void Logout(StudioContext context, Action<LogoutResult> callback)
		{
			Assert.NotNull(context, "StudioContext");
			Request request = new Request();
			request.AddCommand(new Command("logout"));
			context.PostCommandAsync("loginManager", request, (response) =>
			{
				if( callback != null )
				{
					Result result = response.Results[0];
					if( result.Name == "CommunicationError" )
					{
						// Logout reports a distinct CommunicationError status, whereas Login folds
						// the same case into Error.
						LogoutResult loginResult = new LogoutResult(LogoutStatus.CommunicationError,
							GetMessage(result), GetClassName(result), GetDetails(result));
						callback(loginResult);
						return;
					}
					if( CommandUtil.HasServerError(response) )
					{
						LogoutResult loginResult = new LogoutResult(LogoutStatus.ServerError,
							GetMessage(result), GetClassName(result), GetDetails(result));
						callback(loginResult);
						return;
					}
					callback(new LogoutResult(LogoutStatus.Success));
				}
			}, false, false);
		}

		/// <summary>
		/// All three helpers assume a failure result carries "exception" and "stackTrace" params.
		/// They are only called on the two failure paths.
		/// </summary>
		private static string GetMessage(Result result)
		{
			return result.GetParam("exception")["message"];
		}
		private static string GetClassName(Result result)
		{
			return result.GetParam("exception")["className"];
		}
		public static string GetDetails(Result result)
		{
			return result.GetParam("stackTrace").Text;
		}

	}
}
