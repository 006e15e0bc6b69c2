/*
 * Declares a service that returns a SimpleCommand or DelegateCommand for a CommandKey, and
 * refreshes or clears command state.
 */
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    public interface ICommandService : Framework.Services.IService
    {
        SimpleCommand GetCommand(CommandKey key);
        DelegateCommand GetDelegateCommand(CommandKey key);
        void RefreshExecutionCommandState();
        void ClearDelegateCommand();
    }
}
