/*
 * Contract for a right-click target: a settable list of context menu items, a right-click command,
 * and that command's handlers.
 */
using Cyravex.Windows.Controls.ContextMenu;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public interface IMouseRightButtonDown
    {
        IList<ContextMenuItem> ContextMenues { get; set; }
        ICommand RightClickCommand { get; set; }
        bool OnRightClickCommandCanExecute();
        void OnRightClickCommandExecute();
    }
}
