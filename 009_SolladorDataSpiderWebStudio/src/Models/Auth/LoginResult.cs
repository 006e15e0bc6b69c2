/*
 * An immutable outcome of a login attempt: a status, plus message, exception class name and
 * details when it failed.
 */
namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	/// <summary>
	/// <code>LoginResult</code> represents a result of login.
	/// </summary>
	public class LoginResult
	{
		private readonly LoginStatus status;
		private readonly string message;
		private readonly string className;
		private readonly string details;

		/// <summary>
		/// Used for success. Message, class name and details stay null.
		/// </summary>
		public LoginResult(LoginStatus status)
			: this(status, null, null, null)
		{
		}

		/// <summary>
		/// LoginManager fills these from the server's exception message, its class name and the
		/// stack trace text.
		/// </summary>
		public LoginResult(LoginStatus status, string message, string className, string details)
		{
			this.status = status;
			this.message = message;
			this.className = className;
			this.details = details;
		}

		public LoginStatus Status
		{
			get
			{
				return status;
			}
		}

		public string Messasge
		{
			get
			{
				return message;
			}
		}

		public string ClassName
		{
			get
			{
				return className;
			}
		}

		public string Details
		{
			get
			{
				return details;
			}
		}
	}
}
