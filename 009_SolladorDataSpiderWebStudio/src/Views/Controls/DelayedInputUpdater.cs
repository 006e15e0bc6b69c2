/*
 * Debounces input. Every change event restarts a 500 ms DispatcherTimer, and only when that time
 * passes with no further change is the control's bound property pushed to its source. Subclasses
 * supply the binding expression for their control type.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Data;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    /// <summary>
    /// 入力待ち時間を設けて、その間の入力を捨てます。
    /// </summary>
    public abstract class DelayedInputUpdater<TControl, TEventArgs> 
        where TControl: Control
        where TEventArgs: EventArgs
    {
        /// <summary>
        /// この時間にタイマーがTickするたびに、TextBoxのBindingExpressionがUpdateされる。
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer() { 
            Interval = new TimeSpan(0, 0, 0, 0, 500) // msec
        };
        private TControl control;

        public DelayedInputUpdater() {
            // 入力待ち時間が過ぎた時の処理
            timer.Tick += OnTick;
        }

        /// <summary>
        /// Calling Stop before Start restarts the full interval, so changes arriving every 300 ms
        /// never let it tick. Only the latest sender is kept.
        /// </summary>
        protected void OnChanged(object sender, TEventArgs args) 
        {
            // 入力待ち時間の終了を待つ
            timer.Stop();
            // 入力待ち時間を開始する
            timer.Start();
            // 入力待ちのあと入力の後片付けをするコントロールを記憶
            control = (TControl)sender;
        }

        protected void OnTick(object sender, EventArgs args) 
        {
            // 入力待ち時間の終了を待つ
            timer.Stop();

            if (control != null) {
                // 入力項目をDataSourceにUpdate
                GetBindingExpression(control).UpdateSource();
            }
        }

        /// <summary>
        /// コントロールからBindingExpressionを返します。
        /// </summary>
        protected abstract BindingExpression GetBindingExpression(TControl control);
    }
}
