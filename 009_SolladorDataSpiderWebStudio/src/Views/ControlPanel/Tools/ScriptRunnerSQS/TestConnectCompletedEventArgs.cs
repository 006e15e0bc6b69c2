/*
 * Event data that carries the outcome of an SQS connection test to subscribers; the
 * TestConnectResult is stored once by the constructor and exposed read-only through Result, so it
 * cannot be swapped after the event is raised.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// 接続確認完了通知イベントの引数です。
    /// </summary>
    public class TestConnectCompletedEventArgs : EventArgs
    {
        private readonly TestConnectResult result;

        /// <summary>
        /// TestConnectCompletedEventArgsクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="result">SQS接続チェクット結果。</param>
        public TestConnectCompletedEventArgs(TestConnectResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// SQS接続チェック結果を取得します。
        /// </summary>
        public TestConnectResult Result
        {
            get { return this.result; }
        }
    }
}
