/*
 * Contract for an object that offers a list of context menu items and a right-click command with
 * its execute and can-execute methods.
 */
using Cyravex.Windows.Controls.ContextMenu;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;

namespace Cyravex.Windows.Prism.Behaviors
{
    public interface IMouseRightButtonDown
    {
        IList<ContextMenuItem> ContextMenues { get; set; }

        DelegateCommand RightClickCommand { get; set; }

        bool OnRightClickCommandCanExecute();

        void OnRightClickCommandExecute();
    }
}
