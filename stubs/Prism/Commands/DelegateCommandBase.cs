// Stand-in for Prism 5's DelegateCommandBase (not served by any registry): the shared part of DelegateCommand
// and DelegateCommand<T>. Execute runs the handler on the caller's thread and hands back its task (done at
// once for a plain action, so its exceptions reach the caller); CanExecute asks the predicate (true without
// one). RaiseCanExecuteChanged raises CanExecuteChanged, posted to the synchronization context the command
// was created on when it is raised from another one.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Func<object, Task> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        protected DelegateCommandBase(Func<object, Task> executeMethod, Func<object, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(state => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        protected bool CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        protected Task Execute(object parameter)
        {
            return _executeMethod(parameter);
        }
    }
}
