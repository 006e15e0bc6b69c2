/*
 * Command that opens the add-input-data dialog for one data processing component and connects the
 * chosen source to it. The dialog callback receives the chosen name. An empty choice shows a
 * warning. A name that matches a component in the script adds a data flow from that component. Any
 * other name is treated as a script variable, whose flow comes from the script's origin component.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// 入力データの追加に使用する対話型ウィザードの実行コマンドです。
    /// </summary>
    public class AddInputDataCommand : ICommand
    {
        private readonly HtmlBuilderContext context;
        private readonly DataProcessingCallComponentModel dpComponentModel;

        /// <summary>
        /// コマンドの実行可否が変化したときに発生します。
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };

        /// <summary>
        /// <see cref="AddInputDataCommand"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="context"><see cref="HtmlBuilderContext"/> のインスタンス。</param>
        /// <param name="dpComponentModel">入力データを追加する対象の 
        /// <see cref="DataProcessingCallComponentModel"/> のインスタンス。</param>
        public AddInputDataCommand(
            HtmlBuilderContext context, DataProcessingCallComponentModel dpComponentModel)
        {
            this.context = context;
            this.dpComponentModel = dpComponentModel;
        }

        /// <summary>
        /// 常に true を返します。
        /// </summary>
        /// <param name="parameter">
        /// このパラメータは使用しません。
        /// </param>
        /// <returns>常に true。</returns>
        public bool CanExecute(object parameter)
        {
            // Execution is never blocked, whatever the parameter.
            return true;
        }

        /// <summary>
        /// 入力データの追加に使用する対話型ウィザードを表示し、
        /// 選択された入力データからのデータフローを追加します。
        /// </summary>
        /// <param name="param">
        /// このパラメータは使用しません。
        /// </param>
        public void Execute(object param)
        {
            context.HtmlBuilderUiService.ShowAddInputDataDialog(dpComponentModel, result =>
            {
                // Null or empty means nothing was chosen; the warning is shown and no flow is
                // added.
                if (string.IsNullOrEmpty(result))
                {
                    context.GetUiService<Services.IStudioUiService>().ShowWarningDialog("入力データの選択", "入力元データを選択して下さい。", null);
                    return;
                }

                var component = dpComponentModel.Script.GetComponentByName(result);

                // Component names are tried first, so a name used by both a component and a
                // variable binds to the component.
                if (component != null)
                {
                    dpComponentModel.Script.AddDataFlow(component, dpComponentModel);
                    return;
                }
                dpComponentModel.Script.VariableByName(result);
                // Variable input comes from the script origin component, with the chosen name and
                // main_data passed as further arguments.
                dpComponentModel.Script.AddDataFlow(
                    dpComponentModel.Script.ScriptOriginComponentModel,
                    dpComponentModel, result, "main_data");
              
            });
        }
    }
}
