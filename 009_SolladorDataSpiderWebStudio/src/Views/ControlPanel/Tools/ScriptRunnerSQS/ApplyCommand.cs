/*
 * Implements the apply action of the general settings panel as a WPF command bound to a
 * GeneralConfigViewModel. The command is enabled only when the view model reports a root login
 * user, pending changes and valid input, and running it hands off to ApplyChanges. The command
 * does not hook into automatic requerying, so its owner calls NotifyCanExecuteChanged when those
 * flags move.
 */
using System;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// 設定適用コマンドです。
    /// </summary>
    public class ApplyCommand : ICommand
    {
        private readonly GeneralConfigViewModel viewModel;

        /// <summary>
        /// このコマンドの実行可否が変化したときに発生します。
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        /// <summary>
        /// ApplyCommandクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="viewModel">設定変更ビューモデル。</param>
        public ApplyCommand(GeneralConfigViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// このコマンドを現在の状態で実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        /// <returns>
        /// このコマンドを実行できる場合は true。それ以外の場合は false。
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // All three flags must be true; for example, valid unsaved edits by a non-root user
            // still leave the command disabled.
            return this.viewModel.IsLoginUserRoot && this.viewModel.HasChanges && this.viewModel.IsValid;
        }

        /// <summary>
        /// このコマンドの実行時に呼び出されるメソッドです。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        public void Execute(object parameter)
        {
            this.viewModel.ApplyChanges();
        }

        /// <summary>
        /// CanExceuteChangedイベントハンドラを呼び出します。
        /// </summary>
        public void NotifyCanExecuteChanged()
        {
            this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
