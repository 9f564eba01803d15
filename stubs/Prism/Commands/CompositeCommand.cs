// Stand-in for Prism 5's CompositeCommand (not served by any registry): a command over the commands
// registered with it. The code registers none: it derives its commands from it and overrides
// CanExecute/Execute/OnCanExecuteChanged, so with none registered it can always execute and runs nothing.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
        }

        protected virtual void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
