/*
 * Builds the four menu commands of the environment toolbar and serves them by key. Add, edit and
 * delete are enabled for root users, and each forwards execution to the matching notify method on
 * the view model. Reload is enabled by the view model's own reload flag and reloads the variables.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Environment;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Environment
{
    /// <summary>
    /// 환경 Toolbar에 사용하는 명령을 구현하는 클래스입니다.
    /// </summary>
    public class EnvironmentCommands
    {
        private readonly Dictionary<CommandKey, MenuCommand> commandTable = 
            new Dictionary<CommandKey, MenuCommand>();

        /// <summary>
        /// EnvironmentCommand 생성자
        /// </summary>
        /// <param name="viewModel">EnvironmentVariableMainViewModel 뷰 모델</param>
        public EnvironmentCommands(EnvironmentVariableMainViewModel viewModel)
        {
            // IsEnabled takes the root flag's value at construction time, so it is not recomputed
            // here if the login user changes.
            var addCommand = new MenuCommand {Label = EnvironmentStrings.Add, IsEnabled = viewModel.IsLoginUserRoot};
            addCommand.ExecuteInvoked += (s, e) => viewModel.NotifyAddCommandExecuted();
            commandTable[CommandKey.Add] = addCommand;

            var editCommand = new MenuCommand {Label = EnvironmentStrings.Edit, IsEnabled = viewModel.IsLoginUserRoot};
            editCommand.ExecuteInvoked += (s, e) => viewModel.NotifyEditCommandExecuted();
            commandTable[CommandKey.Edit] = editCommand;

            var deleteCommand = new MenuCommand { Label = EnvironmentStrings.Delete, IsEnabled = viewModel.IsLoginUserRoot };
            deleteCommand.ExecuteInvoked += (s, e) => viewModel.NotifyDeleteCommandExecuted();
            commandTable[CommandKey.Delete] = deleteCommand;

            // Reload is the only command created without a label.
            var reloadCommand = new MenuCommand { IsEnabled = viewModel.CanExecuteReload };
            reloadCommand.ExecuteInvoked += (s, e) => viewModel.ReloadVariables();
            commandTable[CommandKey.Reload] = reloadCommand;
        }

        /// <summary>
        /// 주어진 키에 대응되는 명령을 가져옵니다.
        /// </summary>
        public MenuCommand this[CommandKey key]
        {
            get
            {
                // A key with no registered command makes the dictionary indexer throw
                // KeyNotFoundException.
                return commandTable[key];
            }
        }
    }
}
