/*
 * Contract for a double-click command target with its own execute and can-execute handlers.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public interface IDoubleClickReceiver
    {
        ICommand DoubleClickCommand { get; set; }
        void OnDoubleClickCommandExecute();
        bool OnDoubleClickCommandCanExecute();
    }
}
