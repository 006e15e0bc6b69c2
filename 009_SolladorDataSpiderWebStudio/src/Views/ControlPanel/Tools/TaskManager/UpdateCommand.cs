/*
 * Command behind the maximum execution count update of the script process panel, deferring
 * entirely to ScriptProcessViewModel: CanExecute returns CanUpdate and Execute calls
 * UpdateMaxExecutionCount. The view model calls NotifyCanExecuteChanged after edits, validation
 * runs and a completed save, which makes bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// 最大実行数の設定コマンドです。
    /// </summary>
    public class UpdateCommand : ICommand
    {
        private readonly ScriptProcessViewModel viewModel;

        /// <summary>
        /// このコマンドの実行可否が変化したときに発生します。
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { };
        
        /// <summary>
        /// UpdateCommandクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="viewModel">スクリプト処理パネルビューモデル。</param>
        public UpdateCommand(ScriptProcessViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// このコマンドを現在の状態で実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        /// <returns>
        /// このコマンドを実行できる場合はtrue。そうでない場合はfalse。
        /// </returns>
        public bool CanExecute(object parameter)
        {
            return this.viewModel.CanUpdate;
        }
        
        /// <summary>
        /// このコマンドの実行時に呼び出されるメソッドです。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        public void Execute(object parameter)
        {
            this.viewModel.UpdateMaxExecutionCount();
        }

        /// <summary>
        /// CanExceuteChangedイベントハンドラを呼び出します。
        /// </summary>
        public void NotifyCanExecuteChanged()
        {
            // The event starts with an empty handler, so raising it needs no null check even with
            // no subscribers.
            this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
