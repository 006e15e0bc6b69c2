/*
 * Mirrors the error detail log service into a collection of colored paragraphs for display. The
 * constructor subscribes to the service's append and reset events, and Dispose unsubscribes them.
 * Each appended failure adds up to three paragraphs, one per message line, and a reset clears them
 * all.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ExecLog {
	public class ErrorDetailLogViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable {
		#region constructor
		public ErrorDetailLogViewModel(DesignerContext context) : base(context) {
			Assert.NotNull(context, "DesignerContext");

			errorDetailLogService = context.GetService<IErrorDetailLogService>();
			// These subscriptions let the service reference this view model until Dispose removes
			// them.
			errorDetailLogService.FailureInfoAppended += OnFailureInfoAppended;
			errorDetailLogService.Reset += OnReset;
		}
		#endregion

		#region IDisposable
		public void Dispose() {
			errorDetailLogService.FailureInfoAppended -= OnFailureInfoAppended;
			errorDetailLogService.Reset -= OnReset;
			GC.SuppressFinalize(this);
		}
		#endregion

		#region public properties
		public ObservableCollection<Paragraph> Paragraphs {
			get { return paragraphs; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Left empty, so this view adds no menu commands.
		/// </summary>
		public void SetupCommands(IMenuProvider provider) {
		}
		#endregion

		#region private method
		private void OnFailureInfoAppended(object sender, FailureInfoEventArgs failureInfoEventArgs) {
			var failureInfo = failureInfoEventArgs.FailureInfo;
			// Failure events without a FailureInfo add nothing.
			if (failureInfo == null) return;
			// The order is fixed: the optional message code label in red, the message in dark red
			// (0xFF, 0x7D, 0x00, 0x00), then the detail in red.
			if (failureInfo.MessageCode != null) {
				AppendMessage(Colors.Red, Resources.Designer.ErrorLog.ErrorLogStrings.ErrorDetailLogMessageCodeLabel + " = " + failureInfo.MessageCode);
			}
			AppendMessage(Color.FromArgb(0xFF, 0x7D, 0x00, 0x00), failureInfo.Message);
			AppendMessage(Colors.Red, failureInfo.Detail);
		}

		private void OnReset(object sender, EventArgs eventArgs) {
			paragraphs.Clear();
		}

		/// <summary>
		/// Each message becomes its own paragraph containing one colored run.
		/// </summary>
		private void AppendMessage(Color color, string message) {
			// エラー出してるやつは1行増えるけど気にしない
			var run = new Run { Text = message };
			run.Foreground = new SolidColorBrush(color);
			var paragraph = new Paragraph();
			paragraph.Inlines.Add(run);
			paragraphs.Add(paragraph);
		}
		#endregion

		#region private fields
		private readonly IErrorDetailLogService errorDetailLogService;
		private readonly ObservableCollection<Paragraph> paragraphs = new ObservableCollection<Paragraph>();
		#endregion
	}
}
