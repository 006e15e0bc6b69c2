/*
 * Carries the date, execution id, service and script that identify a log on the server. The values
 * are set through a builder that writes into one instance, returned by Args.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// XMLログの取得やテキストログの作成で使用される引数を表します。
	/// </summary>
	public class XmlLogArgs {
		/// <summary>
		/// The pattern used to send Date: a four-digit year, then a two-digit month and day, with
		/// no separators; the time of day is dropped.
		/// </summary>
		public const string Format = "yyyyMMdd";
		
		public XmlLogArgs() {}
		
		public static XmlLogArgsBuilder CreateArgs() {
			return new XmlLogArgsBuilder();
		}
		
		public class XmlLogArgsBuilder {
			private readonly XmlLogArgs args;
			public XmlLogArgsBuilder() {
				args = new XmlLogArgs();
			}
			public XmlLogArgsBuilder Date(DateTime date) {
				args.Date = date;
				return this;
			}
			public XmlLogArgsBuilder ExecID(string execID) {
				args.ExecID = execID;
				return this;
			}
			public XmlLogArgsBuilder Service(string service) {
				args.Service = service;
				return this;
			}
			public XmlLogArgsBuilder Script(string script) {
				args.Script = script;
				return this;
			}
			
			public XmlLogArgs Args { get { return args; } }
		}
		
		public DateTime Date { get; set; }
		public string ExecID { get; set; }
		public string Service { get; set; }
		public string Script { get; set; }
	}
}
