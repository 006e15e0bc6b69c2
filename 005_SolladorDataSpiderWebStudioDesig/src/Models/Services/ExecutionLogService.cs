/*
 * Turns script execution events into coloured log entries for an execution log view. The
 * constructor subscribes to the execution service. Each message-level handler wraps the message in
 * a MessageLog with its own colour and passes it to AppendLog, which raises LogAppended. A
 * component ending with failure info becomes a FailureInfoLog, and a message reset clears the log
 * by raising Reset. A compile failure opens an error dialog instead of writing a log entry.
 * Handlers run on whatever thread the execution service raises its events on.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using StudioResources = Sollador.DataSpider.WebStudio.Resources.StudioStrings;
using DesignerResources = Sollador.DataSpider.WebStudio.Resources.Designer.ExecLog.ExecLogStrings;
using DesignerStrings = Sollador.DataSpider.WebStudio.Resources.Designer.DesignerStrings;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    /// <summary>
    /// <c>IExecutionLogService</c> 에 대한 구현체이다.
    /// </summary>
    public class ExecutionLogService : DesignerBaseService, IExecutionLogService
    {
        private readonly IScriptExecutionService executionService;

        /// <summary>
        /// Empty default handlers let these events be raised when nothing is subscribed.
        /// </summary>
        public event EventHandler<LogEventArgs> LogAppended = delegate { };
        public event EventHandler Reset = delegate { };


        public ExecutionLogService(DesignerContext context, IScriptExecutionService executionService)
            : base(context)
        {
            // Checked before any subscription, so a null service fails here rather than with a
            // NullReferenceException on the next line.
            Assert.NotNull(executionService, "ScriptExecutionService");
            this.executionService = executionService;
            // Each message level has its own handler; a level not subscribed here never reaches
            // the log.
            this.executionService.CompileFailed += OnCompileFailed;
            this.executionService.ComponentEnded += OnComponentEnded;
            this.executionService.MessageReset += OnMessageReset;
            this.executionService.ErrorMessageReceived += OnErrorMessageReceived;
            this.executionService.NoticeMessageReceived += OnNoticeMessageReceived;
            this.executionService.WarnMessageReceived += OnWarnMessageReceived;
            this.executionService.FwarnMessageReceived += OnFwarnMessageReceived;
            this.executionService.InfoMessageReceived += OnInfoMessageReceived;
            this.executionService.FinfoMessageReceived += OnFinfoMessageReceived;
            this.executionService.FinestMessageReceived += OnFinestMessageReceived;
            this.executionService.DebugMessageReceived += OnDebugMessageReceived;
            this.executionService.DevMessageReceived += OnDevMessageReceived;
        }

        /// <see cref="IExecutionLogService.AppendLog(Log)"/>
        public void AppendLog(Log log)
        {
            LogAppended(this, new LogEventArgs(log));
        }

        /// <see cref="IExecutionLogService.Clear()"/>
        public void Clear()
        {
            Reset(this, System.EventArgs.Empty);
        }

        private void OnCompileFailed(object sender, CompileFailEventArgs args)
        {
            // The two resource lines are joined with a newline before string.Format, so
            // placeholders in either part are filled with args.Message; args.Detail goes to the
            // dialog separately.
            StudioUiService.ShowErrorDialog(StudioResources.ErrorWindowDefaultTitle,
                                            string.Format(DesignerResources.ExecLogCompileFailedErrorDialogMessage0 + "\n" +
                                                          DesignerResources.ExecLogCompileFailedErrorDialogMessage1,
                                                          args.Message),
                                            args.Detail);
        }

        private void OnComponentEnded(object sender, ComponentEndEventArgs args)
        {
            // Only failed components leave a log entry; successful ends are ignored here.
            if (args.FailureInfo != null)
            {
                AppendLog(new FailureInfoLog(args.FailureInfo));
            }
        }

        private void OnMessageReset(object sender, System.EventArgs args)
        {
            // A reset from the execution service empties the log through the same Reset event that
            // a direct Clear call raises.
            Clear();
        }

        private void OnErrorMessageReceived(object sender, MessageEventArgs args)
        {
            // Each level's colour is fixed in its handler, so changing one affects only that
            // level's entries.
            AppendLog(new MessageLog(Colors.Red, args.Message));
        }
        private void OnWarnMessageReceived(object sender, MessageEventArgs args)
        {
            // Every FromArgb colour here uses alpha 255, so all entries are drawn fully opaque.
            AppendLog(new MessageLog(Color.FromArgb(255, 128, 0, 0), args.Message));
        }
        private void OnFwarnMessageReceived(object sender, MessageEventArgs args)
        {
            AppendLog(new MessageLog(Color.FromArgb(255, 198, 96, 0), args.Message));
        }
        private void OnNoticeMessageReceived(object sender, MessageEventArgs args)
        {
            // Notice and info both use black, so entries of these two levels look the same in the
            // log.
            AppendLog(new MessageLog(Colors.Black, args.Message));
        }
        private void OnInfoMessageReceived(object sender, MessageEventArgs args)
        {
            AppendLog(new MessageLog(Colors.Black, args.Message));
        }
        private void OnFinfoMessageReceived(object sender, MessageEventArgs args)
        {
            AppendLog(new MessageLog(Color.FromArgb(255, 64, 64, 64), args.Message));
        }
        private void OnFinestMessageReceived(object sender, MessageEventArgs args)
        {
            // Finest and debug are both greys; debug's channel value of 168 is lighter than
            // finest's 128.
            AppendLog(new MessageLog(Color.FromArgb(255, 128, 128, 128), args.Message));
        }
        private void OnDebugMessageReceived(object sender, MessageEventArgs args)
        {
            AppendLog(new MessageLog(Color.FromArgb(255, 168, 168, 168), args.Message));
        }
        private void OnDevMessageReceived(object sender, MessageEventArgs args)
        {
            AppendLog(new MessageLog(Color.FromArgb(255, 0, 128, 64), args.Message));
        }
    }
}
