/*
 * Code-behind for the SQS script runner main panel; the constructor only loads the XAML-defined
 * layout through InitializeComponent and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.ScriptRunnerSQS
{
    /// <summary>
    /// スクリプト実行サービスSQS版メインパネルです。
    /// </summary>
    public partial class ScriptRunnerSQSMainPanel : UserControl
    {
        /// <summary>
        /// ScriptRunnerSQSMainPanelクラスのインスタンスを生成します。
        /// </summary>
        public ScriptRunnerSQSMainPanel()
        {
            InitializeComponent();
        }
    }
}
