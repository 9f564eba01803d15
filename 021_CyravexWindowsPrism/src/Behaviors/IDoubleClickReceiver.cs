/*
 * Contract for an object that exposes a double-click command together with its execute and
 * can-execute methods.
 */
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Windows.Prism.Behaviors
{
    public interface IDoubleClickReceiver
    {
        DelegateCommand DoubleClickCommand
        {
            get;
            set;
        }

        void DoubleClick();
        bool CanDoubleClick();
    }
}
