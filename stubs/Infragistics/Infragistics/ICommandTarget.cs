// Stands in for Infragistics' ICommandTarget: an element that says which commands it takes and
// hands them their parameter.
using System.Windows.Input;

namespace Infragistics
{
    public interface ICommandTarget
    {
        bool SupportsCommand(ICommand command);

        object GetParameter(CommandSource source);
    }
}
