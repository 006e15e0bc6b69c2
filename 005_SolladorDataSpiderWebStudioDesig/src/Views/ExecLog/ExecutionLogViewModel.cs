/*
 * Mirrors the execution log service into colored paragraphs and limits how much text they hold.
 * MessageLog and FailureInfoLog entries become paragraphs, and other log types throw. Message
 * lengths are added up until they pass MaxMessageSize. After that, each new paragraph first
 * removes an older one. The first removal replaces the paragraph right after the script-start
 * message with an "omitted" notice, and later removals delete the paragraph after that notice, so
 * the total stays constant. Reset clears the paragraphs and every counter.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ExecLog {
	public class ExecutionLogViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable {
		#region constructor
		public ExecutionLogViewModel(DesignerContext context) : base(context) {
			Assert.NotNull(context, "DesignerContext");
			execLogService = context.GetService<IExecutionLogService>();
			execLogService.LogAppended += OnLogAppended;
			execLogService.Reset += OnReset;
		}
		#endregion

		#region IDisposable
		public void Dispose() {
			execLogService.LogAppended -= OnLogAppended;
			execLogService.Reset -= OnReset;
			GC.SuppressFinalize(this);
		}
		#endregion

		#region public properties
		public ObservableCollection<Paragraph> Paragraphs {
			get { return paragraphs; }
		}
		#endregion

		#region public methods
		public void SetupCommands(IMenuProvider provider) {
		}
		#endregion

		#region private method
		private void OnLogAppended(object sender, LogEventArgs logEventArgs) {
			var log = logEventArgs.Log;
			if (log is MessageLog) {
				var messageLog = (MessageLog) log;
				AppendMessage(messageLog.Color, messageLog.Message);
				return;
			}
			if (log is FailureInfoLog) {
				var failureInfoLog = (FailureInfoLog) log;
				AppendFailureInfo(failureInfoLog.FailureInfo);
				return;
			}

			// Any log type other than the two above throws from inside the event handler.
			throw new ArgumentException("Unsupported log type. log=" + log);
		}

		private void OnReset(object sender, EventArgs eventArgs) {
			paragraphs.Clear();
			messageSize = 0;
			messageMaxSizeReached = false;
			omitted = false;
			omittedMessageInsertAt = 0;
		}

		private void AppendMessage(Color color, string message) {
			// The message that pushes the total past the cap is still added without a removal.
			// Only later messages trade one paragraph for one.
			if (messageMaxSizeReached) {
				RemoveFirstParagraph();
			} else {
				messageSize += message.Length;
				if (messageSize > MaxMessageSize) {
					messageMaxSizeReached = true;
				}
			}
			paragraphs.Add(CreateParagraph(color, message));

			// Matching the script-start resource text records the index just after it. Example: if
			// the start message lands at index 2, Count is 3, so the notice later goes at index 3
			// and everything before it is kept.
			if (message == ExecLogStrings.ExecLogStartExecuteScript) {
				omittedMessageInsertAt = paragraphs.Count;
			}
		}

		private Paragraph CreateParagraph(Color color, string message) {
			var run = new Run { Text = message };
			run.Foreground = new SolidColorBrush(color);
			var paragraph = new Paragraph();
			paragraph.Inlines.Add(run);
			return paragraph;
		}

		private void RemoveFirstParagraph() {
			// Nothing is removed while no paragraph exists past the start message's position.
			if (paragraphs.Count <= omittedMessageInsertAt) return;
			if (!omitted) {
				paragraphs[omittedMessageInsertAt] = CreateParagraph(Colors.Blue, omittedMessage);
				omitted = true;
				return;
			}
			// Deletes the oldest paragraph after the notice, so the notice itself stays in place.
			paragraphs.RemoveAt(omittedMessageInsertAt + 1);
		}

		private void AppendFailureInfo(FailureInfo failureInfo) {
			if (failureInfo == null) return;
			if (failureInfo.MessageCode != null) {
				// Failure info here produces at most two red paragraphs, and both count toward the
				// size cap.
				AppendMessage(Colors.Red, ExecLogStrings.ExecLogMessageCodeLabel + failureInfo.MessageCode);
			}
			AppendMessage(Colors.Red, failureInfo.Message);
		}
		#endregion

		#region private fields
		private readonly IExecutionLogService execLogService;
		/// <summary>
		/// The cap counts characters of message text, not paragraphs.
		/// </summary>
		private static readonly long MaxMessageSize = 1500;
		private readonly ObservableCollection<Paragraph> paragraphs = new ObservableCollection<Paragraph>();
		private long messageSize;
		private bool messageMaxSizeReached;
		private static readonly string omittedMessage = ExecLogStrings.ExecLogOmittedMessage;
		private bool omitted;
		private int omittedMessageInsertAt = 0;
		#endregion
	}
}
