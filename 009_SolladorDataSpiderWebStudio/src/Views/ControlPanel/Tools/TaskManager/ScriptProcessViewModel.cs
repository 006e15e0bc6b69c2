/*
 * Backs the task manager's script process panel: it edits the server's maximum number of
 * concurrent script executions and shows the running executions. The current limit is fetched
 * asynchronously at construction and kept as a baseline; each edit is compared with that baseline
 * to decide whether there is an unsaved change. UpdateCommand is enabled only for a root user with
 * no validation errors and such a change, and a completed save makes the saved value the new
 * baseline.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// スクリプト処理パネルのビューモデルです。
    /// </summary>
    public class ScriptProcessViewModel : StudioBaseViewModel
    {
        private readonly ISystemService systemService;
        private readonly UpdateCommand updateCommand;
        private readonly ValidationService validationService;

        private int maxExecutionCount;
        /// <summary>
        /// Last count known to be stored on the server, either loaded at construction or saved by
        /// UpdateMaxExecutionCount; edits are compared against it.
        /// </summary>
        private int initialMaxCount;
        private ExecutionInfo[] executionInfos;
        /// <summary>
        /// Stays false until the server's count arrives, which keeps earlier assignments from being
        /// validated or marked as user changes.
        /// </summary>
        private bool initialized;
        private bool hasChange;

        /// <summary>
        /// ScriptProcessViewModelクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="studioContext">コンテキスト。</param>
        public ScriptProcessViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.updateCommand = new UpdateCommand(this);
            this.validationService = new ValidationService();
            this.validationService.ValidationExecuted += new System.EventHandler(this.OnValidationExecuted);

            this.systemService = studioContext.GetService<ISystemService>();
            this.systemService.GetMaxExecutionCount((int count) =>
            {
                // The private setter is used so the loaded value is neither validated nor treated
                // as an edit, and initialized is set last for the same reason.
                this.initialMaxCount = count;
                this.SetMaxExecutionCount(count);
                this.initialized = true;
            });
        }

        /// <summary>
        /// 実行中一覧再取得通知イベントです。
        /// </summary>
        public event EventHandler ExecutionInfosReloaded = (sender, e) => { };

        /// <summary>
        /// 最大実行数を設定します。
        /// </summary>
        public void UpdateMaxExecutionCount()
        {
            this.systemService.SetMaxExecutionCount(this.MaxExecutionCount, () =>
            {
                // Runs only after the server confirms; the saved value becomes the baseline, so
                // the command disables until the next edit.
                this.initialMaxCount = this.MaxExecutionCount;
                this.hasChange = false;
                this.updateCommand.NotifyCanExecuteChanged();
            });
        }

        /// <summary>
        /// 実行中のスクリプトを強制終了します。
        /// </summary>
        /// <param name="id">実行ID。</param>
        public void KillExecution(string id)
        {
            // The callback ignores the result, so nothing here reports a failed kill.
            this.systemService.KillExecution(id, (result) =>
            {
            });
        }

        /// <summary>
        /// 更新コマンドを取得します。
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                return this.updateCommand;
            }
        }

        /// <summary>
        /// 検証サービスを取得します。
        /// </summary>
        public ValidationService ValidationService
        {
            get
            {
                return this.validationService;
            }
        }

        /// <summary>
        /// 更新可能か否かを示す値を取得します。
        /// </summary>
        public bool CanUpdate
        {
            get
            {
                // Example: with baseline 4, a root user entering 6 with no validation errors makes
                // this true; entering 4 again makes it false.
                return this.IsLoginUserRoot && !this.validationService.HasErrors && this.hasChange;
            }
        }

        /// <summary>
        /// ログインユーザーがroot権限を持っているかを示す値を取得します。
        /// </summary>
        public bool IsLoginUserRoot
        {
            get
            {
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        /// <summary>
        /// 最大実行数を取得します。
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessageResourceType = typeof(TaskManagerStrings), ErrorMessageResourceName = "MaxExecNotIntErrorMessage")]
        public int MaxExecutionCount
        {
            get
            {
                return this.maxExecutionCount;
            }
            set
            {
                // Validation runs only once the initial server value has been loaded.
                if (this.initialized)
                {
                    ValidationUtil.ValidateProperty(this, value, "MaxExecutionCount");
                }

                // A value that differs from the baseline is stored and counts as a change only
                // after initialization; a value equal to the baseline just clears the change flag.
                if (this.initialMaxCount != value)
                {
                    this.SetMaxExecutionCount(value);

                    //// テキスト変更にを受けてここに入ってきたとき変更はユーザーが加えたもになる。
                    this.hasChange = this.initialized;
                }
                else
                {
                    this.hasChange = false;
                }

                this.updateCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// グリッドのカラムサイズ変更中か否かを示す値を取得/設定します。
        /// </summary>
        public bool IsColumnResizing { get; set; }

        /// <summary>
        /// スクリプト実行情報の配列を取得/設定します。
        /// </summary>
        public ExecutionInfo[] ExecutionInfos
        {
            get
            {
                return this.executionInfos;
            }

            set
            {
                // While a grid column is being resized, an incoming array is dropped rather than
                // queued, so the list stays as it was until a later assignment arrives.
                if (this.IsColumnResizing)
                {
                    return;
                }

                this.executionInfos = value;
                this.NotifyPropertyChanged("ExecutionInfos");
                this.ExecutionInfosReloaded(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores and announces the count without validation and without touching the change flag;
        /// used by the initial load and by user edits that differ from the baseline.
        /// </summary>
        private void SetMaxExecutionCount(int value)
        {
            this.maxExecutionCount = value;
            this.NotifyPropertyChanged("MaxExecutionCount");
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Validation may have added or cleared errors, which CanUpdate reads, so the command
            // is told to re-query.
            this.updateCommand.NotifyCanExecuteChanged();
        }
    }
}
