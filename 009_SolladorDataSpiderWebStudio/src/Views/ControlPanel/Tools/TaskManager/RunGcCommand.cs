using System;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
    /// <summary>
    /// ガべージコレクションコマンドです。
    /// </summary>
    public class RunGcCommand : ICommand
    {
        private readonly MemoryViewModel viewModel;

        /// <summary>
        /// このコマンドの実行可否が変化したときに発生します。
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        /// <summary>
        /// RunGcCommandクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="viewModel">メモリビューモデル。</param>
        public RunGcCommand(MemoryViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// このコマンドを現在の状態で実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        /// <returns>
        /// このコマンドを実行できる場合は true。それ以外の場合は false
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Collection may be triggered at any time, without a root check, so CanExecuteChanged
            // is never raised.
            return true;
        }
        
        /// <summary>
        /// このコマンドの実行時に呼び出されるメソッドです。
        /// </summary>
        /// <param name="parameter">このコマンドで使用されるデータ。</param>
        public void Execute(object parameter)
        {
            this.viewModel.RunGc();
        }
    }
}
