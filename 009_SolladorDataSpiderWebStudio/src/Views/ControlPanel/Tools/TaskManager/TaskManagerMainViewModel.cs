/*
 * Drives the task manager's once-per-second refresh: a DispatcherTimer asks the system service for
 * server diagnostics and hands each part to the child view models for memory, script executions,
 * threads and, for root users, sessions. The four children are not created here; they must be
 * assigned before Start or Dispose is called, because the tick callback and Dispose both
 * dereference them. Start and Stop only start and stop the timer.
 */
using System;
using System.Windows.Threading;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// タスクマネージャーメインパネルのビューモデルです。
    /// </summary>
    public class TaskManagerMainViewModel : StudioBaseViewModel
    {
        private readonly ISystemService systemService;
        private readonly DispatcherTimer timer;

        /// <summary>
        /// TaskManagerMainViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト。</param>
        public TaskManagerMainViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.systemService = Studio.StudioContext.GetService<ISystemService>();
            // Tick fires on the dispatcher thread that created the timer, once every second.
            this.timer = new DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 1)
            };

            this.timer.Tick += new EventHandler(this.OnTick);
        }

        /// <summary>
        /// メモリパネルのビューモデルを取得/設定する。
        /// </summary>
        public MemoryViewModel MemoryViewModel { get; set; }

        /// <summary>
        /// スクリプト処理パネルのビューモデルを取得/設定する。
        /// </summary>
        public ScriptProcessViewModel ScriptProcessViewModel { get; set; }

        /// <summary>
        /// セッションパネルのビューモデルを取得/設定する。
        /// </summary>
        public SessionViewModel SessionViewModel { get; set; }

        /// <summary>
        /// スレッド情報パネルのビューモデルを取得/設定する。
        /// </summary>
        public ThreadInfoViewModel ThreadInfoViewModel { get; set; }
        
        /// <summary>
        /// 破棄します。
        /// </summary>
        public override void Dispose()
        {
            this.MemoryViewModel.Dispose();
            this.ScriptProcessViewModel.Dispose();
            this.SessionViewModel.Dispose();
            this.ThreadInfoViewModel.Dispose();
        }

        /// <summary>
        /// 情報取得処理を開始します。
        /// </summary>
        public void Start()
        {
            this.timer.Start();
        }

        /// <summary>
        /// 情報取得処理を停止します。
        /// </summary>
        public void Stop()
        {
            this.timer.Stop();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Polling halts itself once logout starts or the session has failed; Start must be
            // called again to resume.
            if (Studio.Instance.IsLogoutInProgress || Studio.Instance.HasSessionError)
            {
                this.Stop();
                return;
            }

            // The root flag is passed to the request and checked again in the callback to decide
            // whether Sessions is updated.
            this.systemService.GetServerDiagnostics(StudioContext.LoginUser.IsRoot, (diagnostics) =>
            {
                this.MemoryViewModel.Update(diagnostics.MemoryInfo);
                this.ScriptProcessViewModel.ExecutionInfos = diagnostics.ExecutionInfos;
                this.ThreadInfoViewModel.Count = diagnostics.ThreadCount;

                if (StudioContext.LoginUser.IsRoot)
                {
                    this.SessionViewModel.Sessions = diagnostics.SessionInfos;
                }
            });
        }
    }
}
