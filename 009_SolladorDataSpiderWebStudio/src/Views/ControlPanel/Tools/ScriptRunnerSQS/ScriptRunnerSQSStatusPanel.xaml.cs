/*
 * Code-behind for the SQS script runner status panel; its constructor only calls
 * InitializeComponent to build the XAML-defined content, and the class holds no other state or
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Sollador.DataSpider.WebStudio.Models.ScriptRunnerSQS;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// スクリプト実行サービスSQS版状態パネルです。
    /// </summary>
    public partial class ScriptRunnerSQSStatusPanel : UserControl
    {
        /// <summary>
        /// ScriptRunnerSQSStatusPanelクラスのインスタンスを生成します。
        /// </summary>
        public ScriptRunnerSQSStatusPanel()
        {
            InitializeComponent();
        }
    }
}
