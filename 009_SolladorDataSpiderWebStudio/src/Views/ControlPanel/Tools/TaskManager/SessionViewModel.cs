/*
 * Holds the session list shown by the task manager's session panel and lets a root user end a
 * session. The current session's ID is fetched once, asynchronously, at construction and only for
 * root users, so CurrentSessionId is null for other users and until the reply arrives. Sessions is
 * pushed in from outside on each refresh and ignored while a grid column is being resized.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// セッションパネルのビューモデルです。
    /// </summary>
    public class SessionViewModel : StudioBaseViewModel
    {
        private readonly ISystemService systemService;
        private SessionInfo[] sessions;
        private string currentSessionId;
        
        /// <summary>
        /// SessionViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト。</param>
        public SessionViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.systemService = studioContext.GetService<ISystemService>();

            if (this.IsLoginUserRoot)
            {
                this.systemService.GetSessionId((id) =>
                {
                    this.currentSessionId = id;
                });
            }
        }

        /// <summary>
        /// セッションリスト再取得通知イベントです。
        /// </summary>
        public event EventHandler SessionInfosReloaded = (sender, e) => { };

        /// <summary>
        /// セッションを強制終了します。
        /// </summary>
        /// <param name="id">セッションID。</param>
        public void Invalidate(string id)
        {
            // Calls from a non-root user do nothing, and the result callback is empty, so neither
            // case is reported back.
            if (this.IsLoginUserRoot)
            {
                this.systemService.InvalidateSession(id, (result) =>
                {
                });
            }
        }

        /// <summary>
        /// グリッドのカラムサイズ変更中か否かを示す値を取得/設定します。
        /// </summary>
        public bool IsColumnResizing { get; set; }

        /// <summary>
        /// セッション情報配列を取得/設定します。
        /// </summary>
        public SessionInfo[] Sessions
        {
            get
            {
                return this.sessions;
            }
            set
            {
                // Dropped, not queued, during column resizing; the next assignment replaces the
                // list.
                if (this.IsColumnResizing)
                {
                    return;
                }

                this.sessions = value;
                this.NotifyPropertyChanged("Sessions");
                this.SessionInfosReloaded(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// カレントセッションID取得する。
        /// </summary>
        public string CurrentSessionId
        {
            get { return this.currentSessionId; }
        }

        private bool IsLoginUserRoot
        {
            get
            {
                // Reads the login user through Studio.StudioContext.
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }
    }
}
