/*
 * Converts between the Param trees of the server's execLogManager replies and the ExecutionLog and
 * SearchCondition models. Reading parses attribute text with bool, long, int and enum parsers. It
 * fills each optional sub-condition only when its child param exists. Writing goes the other way,
 * turning lists into comma-joined text and times into DateTimeUtil values. Comma lists written
 * here end with a trailing comma, which Parse drops when they are read back.
 */
using System.Text;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 実行ログ管理のためのユーティリティです。
	/// </summary>
	public static class ExecLogManagerUtil {
		/// <summary>
		/// The one separator used by Parse for every comma list.
		/// </summary>
		private static readonly char[] delimiter = new[]{','};
		
		public static ExecutionLog ToExecutionLog(Param logParam) {
			// start is read only when hasStarted is true and end only when hasEnded is true;
			// otherwise each stays null.
			var start = bool.Parse(logParam["hasStarted"]);
			long? startTime = null;
			if (start) {
				 startTime = long.Parse(logParam["start"]);
			}
			
			var finish = bool.Parse(logParam["hasEnded"]);
			long? endTime = null;
			if (finish) {
				endTime = long.Parse(logParam["end"]);
			}
			
			// total, exitStatus and size are always parsed, so each must be numeric text;
			// executionStatus must be one of the four names that ExecutionStatusUtil accepts.
			var logBuilder = ExecutionLog.Create(logParam["service"])
				.Script(logParam["script"]).Id(logParam["id"]).User(logParam["user"]).Type(logParam["type"])
				.Start(startTime).End(endTime)
				.Total(long.Parse(logParam["total"]))
				.ExitStatus(int.Parse(logParam["exitStatus"]))
				.HasStarted(start).HasEnded(finish)
				.ExecutionStatus(ExecutionStatusUtil.ToExecutionStatus(logParam["executionStatus"]))
				.Size(long.Parse(logParam["size"]));
				
			return logBuilder.ToExecutionLog();
		}
		
		public static SearchCondition ToSearchCondition(Param conditionParam) {
			var name = conditionParam["name"];
			// read is parsed on every path, while matched is optional and stays null when its
			// attribute is absent.
			var readIds = Parse(conditionParam["read"]);
			
			SearchCondition condition = null;
			
			if (conditionParam.ContainsAttribute("matched")) {
				var matchedIds = Parse(conditionParam["matched"]);
				condition = SearchCondition.Create(name)
										    .Matched(matchedIds)
										    .Read(readIds).ToCondition();
			} else {
				condition = SearchCondition.Create(name)
										    .Read(readIds).ToCondition();
			}
			
			// Each sub-condition is filled from its own child param and stays null when that child
			// is missing, mirroring what ToConditionParam leaves out.
			PopulateTimeCondition(condition, conditionParam);
			PopulateResultCondition(condition, conditionParam);
			PopulateExecutorCondition(condition, conditionParam);
			PopulateServiceNameCondition(condition, conditionParam);
			PopulateExecIDCondition(condition, conditionParam);
			
			return condition;
		}
		
		private static void PopulateTimeCondition(SearchCondition condition, Param conditionParam) {
			if (conditionParam.GetParam("time") != null) {
				var timeParam = conditionParam.GetParam("time");
				// The type is parsed by enum name with case ignored, so the name written by
				// ToTimeParam reads back.
				var type = (TimeConditionType)System.Enum.Parse(typeof(TimeConditionType), timeParam["type"], true);
				var timeCondition = new TimeCondition(type);
				switch (type) {
					// Period uses number and an integer unit; DateTime uses from and to, each
					// turned into a DateTime by DateTimeUtil.FromJavaTime. Any other type sets
					// neither pair.
					case TimeConditionType.Period:
						timeCondition.Number = int.Parse(timeParam["number"]);
						timeCondition.Unit = (TimeUnit)System.Enum.ToObject(typeof(TimeUnit), int.Parse(timeParam["unit"]));
						break;
					case TimeConditionType.DateTime:
						timeCondition.FromDateTime = DateTimeUtil.FromJavaTime(long.Parse(timeParam["from"]));
						timeCondition.ToDateTime = DateTimeUtil.FromJavaTime(long.Parse(timeParam["to"]));
						break;
				}
				condition.TimeCondition = timeCondition;
			}
		}
		
		private static void PopulateResultCondition(SearchCondition condition, Param conditionParam) {
			if (conditionParam.GetParam("result") != null) {
				var resultParam = conditionParam.GetParam("result");
				var resultCondition = new ResultCondition();
				// types holds integer enum values, e.g. "1,3," adds the types whose values are 1
				// and 3.
				var typeStrings = Parse(resultParam["types"]);
				foreach (var typeString in typeStrings) {
					resultCondition.AddType((ResultType)System.Enum.ToObject(typeof(ResultType), int.Parse(typeString)));
				}			
				// Without an exitStatus attribute the exit status is null, matching ToResultParam,
				// which writes the attribute only when there is a value.
				if (resultParam.ContainsAttribute("exitStatus")) {
					resultCondition.ExitStatus = int.Parse(resultParam["exitStatus"]);
				} else {
					resultCondition.ExitStatus = null;
				}
				condition.ResultCondition = resultCondition;
			}
		}
		
		private static void PopulateExecutorCondition(SearchCondition condition, Param conditionParam) {
			if (conditionParam.GetParam("executor") != null) {
				var executorParam = conditionParam.GetParam("executor");
				// users is a comma list; an empty string gives an empty array, not null.
				condition.ExecutorCondition = new ExecutorCondition(Parse(executorParam["users"]));
			}
		}
		
		private static void PopulateServiceNameCondition(SearchCondition condition, Param conditionParam) {
			if (conditionParam.GetParam("service") != null) {
				var serviceParam = conditionParam.GetParam("service");
				condition.ServiceNameCondition = new ServiceNameCondition(serviceParam["name"], serviceParam["script"]);
			}
		}
		
		private static void PopulateExecIDCondition(SearchCondition condition, Param conditionParam) {
			if (conditionParam.GetParam("execId") != null) {
				var execIdParam = conditionParam.GetParam("execId");
				condition.ExecIDCondition = new ExecIDCondition(execIdParam["id"]);
			}
		}
		
		/// <summary>
		/// RemoveEmptyEntries drops empty pieces, so "a,b," gives two items and "" gives none.
		/// </summary>
		private static string[] Parse(string commaConcatString) {
			return commaConcatString.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Sub-conditions that are null are left out, and the parser treats a missing child param
		/// as null. The read and matched ids are not written: the server keeps them (addReadId,
		/// its own search) and adds them to the condition it answers with, which is what
		/// ToSearchCondition reads.
		/// </summary>
		public static Param ToConditionParam(SearchCondition condition) {
			var conditionParam = new Param("condition").Attr("name", condition.Name);
			if (condition.TimeCondition != null)
				conditionParam.AddParam(ToTimeParam(condition.TimeCondition));
			
			if (condition.ResultCondition != null)
				conditionParam.AddParam(ToResultParam(condition.ResultCondition));
			
			if (condition.ExecutorCondition != null)
				conditionParam.AddParam(ToExecutorParam(condition.ExecutorCondition));
			
			if (condition.ServiceNameCondition != null)
				conditionParam.AddParam(ToServiceParam(condition.ServiceNameCondition));
			
			if (condition.ExecIDCondition != null)
				conditionParam.AddParam(ToExecIdParam(condition.ExecIDCondition));
			
			return conditionParam;
		}
			
		private static Param ToTimeParam(TimeCondition timeCondition) {
			var type = timeCondition.Type;
			// The type is written by name. The default branch writes from and to for every type
			// other than Period.
			var timeParam = new Param("time").Attr("type", type.ToString());
			switch (type) {
				case TimeConditionType.Period:
					timeParam.Attr("number", timeCondition.Number.ToString())
							.Attr("unit", ((int)timeCondition.Unit).ToString());
					break;
				default:
					timeParam.Attr("from", DateTimeUtil.ToJavaTime(timeCondition.FromDateTime).ToString())
							.Attr("to", DateTimeUtil.ToJavaTime(timeCondition.ToDateTime).ToString());
					break;
			}
			return timeParam;
		}
		
		private static Param ToResultParam(ResultCondition resultCondition) {
			var types = new StringBuilder();
			foreach (var type in resultCondition.Types) {
				// Each value gets a trailing comma, e.g. values 1 and 3 give "1,3,"; an empty list
				// gives an empty string.
				types.Append((int)type).Append(",");
			}
			var resultParam = new Param("result").Attr("types", types.ToString());
			if (resultCondition.ExitStatus != null) {
				resultParam.Attr("exitStatus", resultCondition.ExitStatus.ToString());
			}
			return resultParam;
		}
		
		private static Param ToExecutorParam(ExecutorCondition executorCondition) {
			var users = new StringBuilder();
			foreach (var user in executorCondition.Users) {
				// Names are joined as they are, and Parse later splits on every comma.
				users.Append(user).Append(",");
			}
			return new Param("executor").Attr("users", users.ToString());
		}
		
		private static Param ToServiceParam(ServiceNameCondition serviceNameCondition) {
			return new Param("service")
						.Attr("name", serviceNameCondition.ServiceName)
						.Attr("script", serviceNameCondition.ScriptName);
		}
		
		private static Param ToExecIdParam(ExecIDCondition execIdCondition) {
			return new Param("execId").Attr("id", execIdCondition.ID);
		}
	}
}
