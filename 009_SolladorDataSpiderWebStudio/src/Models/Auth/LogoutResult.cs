/*
 * An immutable outcome of a logout attempt: a status, plus message, exception class name and
 * details when it failed.
 */
namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	/// <summary>
	/// <code>LogoutResult</code> represents a result of logout.
	/// </summary>
	public class LogoutResult
	{
		private readonly LogoutStatus status;
		private readonly string message;
		private readonly string className;
		private readonly string details;

		/// <summary>
		/// Used for success. The three detail strings stay null.
		/// </summary>
		public LogoutResult(LogoutStatus status)
			: this(status, null, null, null)
		{
		}

		/// <summary>
		/// LoginManager supplies these for CommunicationError and ServerError outcomes.
		/// </summary>
		public LogoutResult(LogoutStatus status, string message, string className, string details)
		{
			this.status = status;
			this.message = message;
			this.className = className;
			this.details = details;
		}

		public LogoutStatus Status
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
