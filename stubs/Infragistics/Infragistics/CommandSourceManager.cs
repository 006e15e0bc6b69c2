// Stands in for Infragistics' CommandSourceManager: tells the live commands of a type that their
// CanExecute may have changed.
using System;
using System.Collections.Generic;

namespace Infragistics
{
    public static class CommandSourceManager
    {
        private static readonly List<WeakReference<CommandBase>> _commands = new List<WeakReference<CommandBase>>();

        internal static void Register(CommandBase command)
        {
            lock (_commands)
            {
                _commands.RemoveAll(r => !r.TryGetTarget(out CommandBase _));
                _commands.Add(new WeakReference<CommandBase>(command));
            }
        }

        public static void NotifyCanExecuteChanged(Type commandType)
        {
            List<CommandBase> matches = new List<CommandBase>();
            lock (_commands)
            {
                foreach (WeakReference<CommandBase> r in _commands)
                    if (r.TryGetTarget(out CommandBase command) && commandType.IsInstanceOfType(command))
                        matches.Add(command);
            }
            foreach (CommandBase command in matches)
                command.RaiseCanExecuteChanged();
        }
    }
}
