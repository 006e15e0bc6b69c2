/*
 * Holds the memory figures shown by the task manager's memory panel and lets the user trigger a
 * server-side garbage collection. Update converts a raw MemoryInfo snapshot into kilobyte values
 * and a usage ratio, and every setter raises a change notification even when the value is
 * unchanged. RunGc is reached through RunGcCommand and raises GcCompleted once the system service
 * calls back.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// メモリパネルのビューモデルです。
    /// </summary>
    public class MemoryViewModel : StudioBaseViewModel
    {
        private readonly ISystemService systemService;
        /// <summary>
        /// Created in the constructor with a reference back to this view model, so executing it
        /// calls RunGc.
        /// </summary>
        private readonly ICommand runGcCommand;

        private long max;
        private long total;
        private long used;
        private double usagePercent;

        /// <summary>
        /// MemoryViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="context">コンテキスト。</param>
        public MemoryViewModel(StudioContext context)
            : base(context)
        {
            this.systemService = context.GetService<ISystemService>();
            this.runGcCommand = new RunGcCommand(this);
        }

        /// <summary>
        /// ガベージコレクション完了通知イベントです。
        /// </summary>
        public event EventHandler GcCompleted = (sender, e) => { };

        /// <summary>
        /// 情報でビューモデルを更新します。
        /// </summary>
        /// <param name="info">情報。</param>
        public void Update(MemoryInfo info)
        {
            // Each figure is divided by 1024 with integer division, so any remainder is dropped;
            // for example 1500 becomes 1.
            this.Max = info.Max / 1024L;
            this.Total = info.Total / 1024L;
            // The local used is computed from the raw values before scaling, so the ratio below is
            // not affected by the truncation.
            long used = info.Total - info.Free;
            this.Used = used / 1024L;
            // Gives a fraction, not a 0 to 100 value: Total 1,048,576 and Free 524,288 against Max
            // 2,097,152 give used 524,288 and 0.25. Because the division is done in double, a Max
            // of 0 yields NaN or Infinity instead of throwing.
            this.UsagePercent = (double)used / (double)info.Max;
        }

        /// <summary>
        /// ガベージコレクションを実行します。
        /// </summary>
        public void RunGc()
        {
            this.systemService.RunGc(() =>
            {
                // GcCompleted starts with an empty handler, so it can be raised without a null
                // check.
                this.GcCompleted(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// ガベージコレクションコマンドを取得します。
        /// </summary>
        public ICommand RunGcCommand
        {
            get
            {
                return this.runGcCommand;
            }
        }

        /// <summary>
        /// JVMが使用できる最大のメモリ容量を取得します。[KB]
        /// </summary>
        public long Max
        {
            get
            {
                return this.max;
            }
            set
            {
                this.max = value;
                this.NotifyPropertyChanged("Max");
            }
        }

        /// <summary>
        /// 現在割り当て中のメモリ容量を取得します。[KB]
        /// </summary>
        public long Total
        {
            get
            {
                return this.total;
            }
            set
            {
                this.total = value;
                this.NotifyPropertyChanged("Total");
            }
        }

        /// <summary>
        /// 現在使用中のメモリ容量を取得します。[KB]
        /// </summary>
        public long Used
        {
            get
            {
                return this.used;
            }
            set
            {
                this.used = value;
                this.NotifyPropertyChanged("Used");
            }
        }

        /// <summary>
        /// 現在使用中のメモリ容量の割合を取得します。
        /// </summary>
        public double UsagePercent
        {
            get
            {
                return this.usagePercent;
            }
            set
            {
                this.usagePercent = value;
                this.NotifyPropertyChanged("UsagePercent");
            }
        }
    }
}
