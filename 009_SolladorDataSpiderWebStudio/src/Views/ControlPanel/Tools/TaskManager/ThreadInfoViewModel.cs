/*
 * Holds the thread count shown by the task manager's thread panel and fetches a thread information
 * text on demand. Count is assigned by the periodic refresh, and GetThreadInfo forwards the string
 * from the system service unchanged to the caller's callback.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// スレッド情報パネルのビューモデルです。
    /// </summary>
    public class ThreadInfoViewModel : StudioBaseViewModel
    {
        private readonly ISystemService systemService;
        private int count;

        /// <summary>
        /// ThreadInfoViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト。</param>
        public ThreadInfoViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.systemService = studioContext.GetService<ISystemService>();
        }

        /// <summary>
        /// スレッド情報を取得します。
        /// </summary>
        /// <param name="callback">コールバック。</param>
        public void GetThreadInfo(Action<string> callback)
        {
            this.systemService.GetThreadInfo((info) =>
            {
                callback(info);
            });
        }

        /// <summary>
        /// スレッド数を取得/設定します。
        /// </summary>
        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                // Notifies even when the value is unchanged, so each refresh raises Count.
                this.count = value;
                this.NotifyPropertyChanged("Count");
            }
        }
    }
}
