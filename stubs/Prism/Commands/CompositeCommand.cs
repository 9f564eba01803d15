// Stand-in for Prism 5's CompositeCommand (not served by any registry): a command over the commands
// registered with it. It can execute when each of them can (so, with none, always), Execute runs those that
// can, and a change in one of them raises its own CanExecuteChanged. The code derives its commands from it
// and overrides CanExecute/Execute/OnCanExecuteChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _registeredCommands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            _registeredCommands.Add(command);
            command.CanExecuteChanged += (sender, e) => OnCanExecuteChanged();
            OnCanExecuteChanged();
        }

        public virtual bool CanExecute(object parameter)
        {
            return _registeredCommands.All(command => command.CanExecute(parameter));
        }

        public virtual void Execute(object parameter)
        {
            foreach (ICommand command in _registeredCommands.ToList().Where(command => command.CanExecute(parameter)))
            {
                command.Execute(parameter);
            }
        }

        protected virtual void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
