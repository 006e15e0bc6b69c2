/*
 * Sends execution-log and search-condition commands to the server's execLogManager endpoint and
 * turns the replies into model objects through ExecLogManagerUtil. Each public method builds a
 * one-command Request, posts it asynchronously and reads the first result of the reply. Text logs
 * take three steps: generateTextLog returns a request id, a timer polls getTextLogStatus every
 * second until the status is ENDED, and the file is then fetched over HTTP and handed to the
 * caller on the UI dispatcher.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.ExecLog {
	/// <summary>
	/// 実行履歴を管理します。
	/// </summary>
	public class ExecLogManager {
		/// <summary>
		/// Created by the static initializer, so Instance never returns null and needs no setup
		/// call.
		/// </summary>
		private static readonly ExecLogManager instance = new ExecLogManager();
		
		private ExecLogManager() {}
		
		/// <summary>
		/// このクラスのインスタンスを取得します。
		/// </summary>
		public static ExecLogManager Instance {
			get { return instance; }
		}
		
		/// <summary>
		/// 実行履歴の一覧と、検索条件の一覧を取得します。
		/// </summary>
		/// <param name="callback">実行履歴の一覧と検索条件の一覧を受け取るコールバック関数</param>
		public void GetLogsAndSearchConditions(Action<ExecutionLog[], SearchCondition[]> callback) {
			var request = new Request();
			request.AddCommand(new Command("getLogsAndSearchConditions"));

			// The reply is parsed only when a callback is given; each log param and each condition
			// param becomes one array element, in reply order.
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					var result = response.Results[0];
					var logs = new System.Collections.Generic.List<ExecutionLog>();
					foreach (var param in result.GetParams("log")) {
						logs.Add(ExecLogManagerUtil.ToExecutionLog(param));
					}
					
					var conditions = new System.Collections.Generic.List<SearchCondition>();
					foreach (var param in result.GetParams("condition")) {
						conditions.Add(ExecLogManagerUtil.ToSearchCondition(param));
					}
					
					callback(logs.ToArray(), conditions.ToArray());
				}
			}, true, true);
		}
		
		/// <summary>
		/// 検索条件を1つ取得します。
		/// </summary>
		/// <param name="conditionName">検索条件名</param>
		/// <param name="callback">検索条件を受け取るコールバック関数</param>
		public void GetSearchCondition(string conditionName, Action<SearchCondition> callback) {
			// Sends the condition name as the name attribute of a condition param; the callback
			// gets the single condition param of the first result.
			var request = Request.CreateCommand("getSearchCondition")
								.Param("condition").Attr("name", conditionName)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					var result = response.Results[0];
					var conditionParam = result.GetParam("condition");
					callback(ExecLogManagerUtil.ToSearchCondition(conditionParam));
				}
			}, true, true);
		}
		
		/// <summary>
		/// 特定の検索条件に、実行IDのチェックを行います。
		/// <para>
		/// 指定した検索条件に、指定した実行IDが含まれていた場合、
		/// 含まれていない状態にします。
		/// </para>
		/// </summary>
		/// <param name="conditionName">検索条件名</param>
		/// <param name="id">実行ID</param>
		/// <param name="callback">検索条件を受け取るコールバック関数</param>
		public void AddReadId(string conditionName, string id, Action<SearchCondition> callback) {
			// Sends the condition name and the execution id on one read param; the server's
			// updated condition comes back and is parsed like GetSearchCondition's reply.
			var request = Request.CreateCommand("addReadId")
								.Param("read").Attr("name", conditionName).Attr("id", id)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					var result = response.Results[0];
					var conditionParam = result.GetParam("condition");
					callback(ExecLogManagerUtil.ToSearchCondition(conditionParam));
				}	
			}, true, true);
		}
		
		/// <summary>
		/// 検索条件を新規登録します。
		/// </summary>
		/// <param name="condition">検索条件</param>
		/// <param name="callback">操作終了のコールバック関数</param>
		public void AddSearchCondition(SearchCondition condition, Action callback) {
			var addCmd = new Command("addSearchCondition");
			addCmd.AddParam(ExecLogManagerUtil.ToConditionParam(condition));
			var request = new Request();
			request.AddCommand(addCmd);
			// The reply is not read; the callback only signals completion.
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					callback();
				}
			}, true, true);
		}
		
		/// <summary>
		/// 検索条件を更新します。
		/// </summary>
		/// <param name="conditionName">対象検索条件の名前</param>
		/// <param name="condition">更新後の検索条件</param>
		/// <param name="callback">操作終了のコールバック関数</param>
		public void UpdateSearchCondition(string conditionName, SearchCondition condition, Action callback) {
			var updateCmd = new Command("updateSearchCondition");
			// The update param names the condition to replace, and the condition param after it
			// carries the new content, whose own name can differ from conditionName.
			updateCmd.AddParam(new Param("update").Attr("name", conditionName));
			updateCmd.AddParam(ExecLogManagerUtil.ToConditionParam(condition));
			var request = new Request();
			request.AddCommand(updateCmd);
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					callback();
				}
			}, true, true);
		}
		
		/// <summary>
		/// 検索条件を削除します。
		/// </summary>
		/// <param name="conditionName">検索条件名</param>
		/// <param name="callback">操作終了のコールバック関数</param>
		public void RemoveSearchCondition(string conditionName, Action callback) {
			var request = Request.CreateCommand("removeSearchCondition")
								.Param("remove").Attr("name", conditionName)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				if (callback != null) {
					callback();
				}
			}, true, true);
		}
		
		/// <summary>
		/// XMLログのサイズを取得します。
		/// </summary>
		/// <param name="args">引数</param>
		/// <param name="callback">ログファイルのバイト数を受け取るコールバック関数</param>
		public void GetXmlLogSize(XmlLogArgs args, Action<long> callback) {
			// The date goes as XmlLogArgs.Format text. The size text is parsed with long.Parse
			// before the callback is checked, so a missing or non-numeric size throws even when no
			// callback is given.
			var request = Request.CreateCommand("getXmlLogSize")
								.Param("log").Attr("date", args.Date.ToString(XmlLogArgs.Format)).Attr("id", args.ExecID)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				var result = response.Results[0];
				var sizeParam = result.GetParam("size");
				if (callback != null) {
					callback(long.Parse(sizeParam.Text));
				}
			}, true, true);
		}
		
		/// <summary>
		/// State shared by one text-log request across its polling ticks and its final download:
		/// the server's request id, the timer to dispose and the caller's callbacks.
		/// </summary>
		private class TextLogDownloadContext {
			public string RequestId {get; set;}
			public Timer Timer {get; set;}
			public Action<Stream> SuccessCallback {get; set;}
			public Action<Exception> ErrorCallback {get; set;}
		}
		
		/// <summary>
		/// テキストログを取得します。
		/// </summary>
		/// <param name="args">引数</param>
		/// <param name="successCallback">ログファイルをStreamで受け取るコールバック関数</param>
		/// <param name="errorCallback">エラーが起きたことをExceptionで受け取るコールバック関数</param>
		public void GetTextLog(XmlLogArgs args, Action<Stream> successCallback, Action<Exception> errorCallback) {
			// Unlike GetXmlLogSize, date, id, service and script go as separate child params
			// rather than as attributes.
			var request = Request.CreateCommand("generateTextLog")
								.Param("date", args.Date.ToString(XmlLogArgs.Format))
								.Param("id", args.ExecID)
								.Param("service", args.Service).Param("script", args.Script)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				var result = response.Results[0];
				var reqIdParam = result.GetParam("requestId");
				var reqId = reqIdParam.Text;
				var becameEndedHandler = new TextLogDownloadContext {
					RequestId = reqId, SuccessCallback = successCallback, ErrorCallback = errorCallback
				};
				// Polling starts only after the server has returned the request id; the callbacks
				// run later, from DownloadTextLog.
				StartPolling(becameEndedHandler);
			}, true, true);
		}
		
		private static void StartPolling(TextLogDownloadContext context) {
			// The first tick comes after 1000 ms and then one every 1000 ms; the context is passed
			// to each tick as the timer state.
			context.Timer = new Timer(GetTextLogStatus, context, 1000, 1000);
		}
		
		/// <summary>
		/// Runs on a timer thread once a second; each tick posts its own status request and does
		/// not wait for the previous reply.
		/// </summary>
		private static void GetTextLogStatus(object state) {
			var context = (TextLogDownloadContext)state;
			var request = Request.CreateCommand("getTextLogStatus")
								.Param("requestId", context.RequestId)
								.Request;
			StudioContext.PostCommandAsync("execLogManager", request, response => {
				var result = response.Results[0];
				var statusParam = result.GetParam("status");
				var status = statusParam.Text;
				// Any status other than ENDED leaves the timer running, so a request that never
				// ends keeps polling.
				if (status == "ENDED") {
					context.Timer.Dispose();
					DownloadTextLog(context);
				}
			}, true, true);
		}
		
		private static void DownloadTextLog(TextLogDownloadContext context) {
			// BaseAddress lets the relative textLog URL below resolve against the server address;
			// each download gets its own WebClient.
			var webClient = new WebClient {BaseAddress = CommandUtil.BaseAddress, Encoding = Encoding.UTF8};
			webClient.OpenReadCompleted += (o, e) => {
				if (e.Error == null) {
					if (context.SuccessCallback != null) {
						// Both callbacks are queued to the UI dispatcher rather than called from
						// the completion handler; the success callback gets the open response
						// stream.
						Deployment.Current.Dispatcher.BeginInvoke((Action)(() => {
							context.SuccessCallback(e.Result);
						}));
					}
				} else {
					if (context.ErrorCallback != null) {
						Deployment.Current.Dispatcher.BeginInvoke((Action)(() => {
							context.ErrorCallback(e.Error);
						}));
					}
				}
			};
			
			// The request id from generateTextLog is the last path segment, e.g. id r1 gives
			// execLogManager/textLog/r1.
			var url = string.Format("execLogManager/textLog/{0}", context.RequestId);
			webClient.OpenReadAsync(new Uri(url, UriKind.Relative));
		}
	}
}
