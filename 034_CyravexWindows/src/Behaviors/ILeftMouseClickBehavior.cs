/*
 * Contract for a read-only left-click command and its execute and can-execute handlers.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public interface ILeftMouseClickBehavior
    {
        ICommand LeftMouseClickCommand { get; }
        void OnLeftMouseClickCommandExecute();
        bool OnLeftMouseClickCommandCanExecute();
    }
}
