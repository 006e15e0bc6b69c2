/*
 * Runs periodic automatic backups of modified projects using a one-shot System.Threading.Timer
 * that has to be re-armed after every firing. When the timer fires while the context is locked,
 * the backup is put off through KeepAlive. Otherwise the main thread locks the context, starts a
 * worker thread that backs up each loaded, modified project, and pauses the timer until
 * RestartTimer or KeepAlive arms it again. The worker unlocks the context when it finishes, and
 * shows an error dialog if the backup fails.
 */
using System;
using System.Threading;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    class AutoBackupProcess : IDisposable
    {
        /// <summary>
        /// These locks are static, so they are shared by all instances: only one backup pass runs
        /// at a time, and timer changes are serialized against disposal.
        /// </summary>
        static readonly object ExecLock = new object();
        static readonly object TimerLock = new object();

        readonly ISystemService systemService;
        readonly IContextService contextService;
        readonly IWorkspaceService workspaceService;
        readonly Timer timer;
        bool inProgress;
        bool disposed;
        bool enabled;
        int intervalMinutes;
        long dueTimeMilliSeconds; // DueTimeMilliSeconds = IntervalMinutes * 60 * 1000;
        DateTime dateTimeKeepAliveInhibited;

        internal AutoBackupProcess(ISystemService systemService, IContextService contextService,
            IWorkspaceService workspaceService, bool enabled, int intervalMinutes)
        {
            this.systemService = systemService;
            this.contextService = contextService;
            this.workspaceService = workspaceService;
            // IsEnabled must be set before IntervalMinutes, because that setter reads enabled to
            // work out the due time, and both must be set before the timer is created. For
            // example, 10 minutes gives 600000 ms, while a disabled process gets Timeout.Infinite
            // and the timer starts out stopped.
            this.IsEnabled = enabled;
            this.IntervalMinutes = intervalMinutes;
            this.timer = new Timer(OnBackupTimerCallback, null, dueTimeMilliSeconds, Timeout.Infinite);
            this.dateTimeKeepAliveInhibited = DateTime.Now;
        }

        #region IDisposable members

        public void Dispose()
        {
            lock (TimerLock)
            {
                if (disposed) return;
                disposed = true;
                // The timer is stopped before it is disposed, and this happens under TimerLock so
                // that RestartTimer and PauseTimer never touch a disposed timer.
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timer.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        internal bool IsEnabled
        {
            get { return enabled; }
            private set { enabled = value; }
        }

        internal long DueTimeMilliSeconds
        {
            get { return dueTimeMilliSeconds; }
        }

        internal int IntervalMinutes
        {
            get { return intervalMinutes; }
            private set
            {
                intervalMinutes = value;
                // When the process is disabled, the due time becomes Timeout.Infinite whatever the
                // interval is.
                dueTimeMilliSeconds = enabled ? intervalMinutes * 60 * 1000 : Timeout.Infinite;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each accepted call pushes the next backup a full interval further out. The call is then
        /// throttled to once per quarter interval: with 8 minutes, further calls are ignored for
        /// 120000 ms.
        /// </summary>
        internal void KeepAlive() // timer will never execute. Because restart timer prevents timer to execute.
        {
            if (!IsEnabled) return;
            DateTime dateTimeNow = DateTime.Now;
            if (dateTimeNow < dateTimeKeepAliveInhibited) return;
            RestartTimer();
            systemService.SendPingCommand(null);
            dateTimeKeepAliveInhibited = dateTimeNow.AddMilliseconds(dueTimeMilliSeconds / 4);
        }

        // 경고: RestartTimer는 타이머를 시작시키는 기능까지 담당한다.
        internal void RestartTimer()
        {
            lock (TimerLock)
            {
                if (disposed) return;
                timer.Change(dueTimeMilliSeconds, Timeout.Infinite);
            }
        }

        internal void PauseTimer()
        {
            lock (TimerLock)
            {
                if (disposed) return;
                timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        internal void ConfigureTimer(bool newEnabledValue, int newIntervalMinutes)
        {
            // When the process stays disabled, an interval change is not applied here. The setters
            // run in this order so that the due time is computed from the new enabled value.
            long newDueTimeMilliseconds = newIntervalMinutes * 60 * 1000;
            if (IsEnabled != newEnabledValue || (newEnabledValue && dueTimeMilliSeconds != newDueTimeMilliseconds))
            {
                IsEnabled = newEnabledValue;
                IntervalMinutes = newIntervalMinutes;
                RestartTimer();
            }
        }

        #endregion

        #region Event Handlers

        void OnBackupTimerCallback(object state)
        {
            // Runs on a thread pool thread, which is why the real work is marshalled to the main
            // thread below.
            if (disposed) return;
            Action timerEvent = null;
            // While the context is locked, no backup runs. KeepAlive re-arms the timer, so the
            // attempt comes again later.
            if (contextService.IsLocked)
            {
                KeepAlive();
                return;
            }
            if (timerEvent == null)
            {
                timerEvent = () =>
                { // execute on a dispatcher thread. but workspace operation execute a worker thread.
                    if (disposed) return;
                    contextService.IsLocked = true;
                    Execute(state);
                    // Execute returns once the worker has started, so the timer is paused while
                    // the backup is still running and stays paused until it is re-armed.
                    PauseTimer();//no need to execute until take action.
                };
            }
            ThreadUtil.InvokeInMainThread(timerEvent);
        }

        #endregion

        void Execute(object state)
        {
            // A pass that is already running makes this call a no-op, which avoids overlapping
            // backups.
            if (inProgress) return;
            var thread = new Thread(() =>
            {
                if (disposed) return;
                lock (ExecLock)
                {
                    inProgress = true;
                    try
                    {
                        foreach (ProjectModel project in contextService.Workspace.Projects)
                        {
                            // Only projects that are loaded and have unsaved changes are backed
                            // up; every other project is skipped.
                            if (project.Status == ProjectStatus.Loaded && project.IsModified)
                            {
                                workspaceService.CreateProjectBackupSync(project);
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // On failure, the context is unlocked and the error dialog is shown on the
                        // main thread, since dialogs are UI objects.
                        ThreadUtil.InvokeInMainThread(() =>
                        {
                            contextService.IsLocked = false;
                            var dialog = new ErrorDialog(error);
                            dialog.ShowError();
                        });
                    }
                    finally
                    {
                        inProgress = false;
                        // This runs on both success and failure, so the context is always unlocked
                        // once a pass ends.
                        ThreadUtil.InvokeInMainThread(() => contextService.IsLocked = false);
                    }
                } // End of lock.
            });
            thread.Start();
        }
    }
}
