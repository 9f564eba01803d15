/*
 * Composite command that lets callers raise CanExecuteChanged whenever they choose; its Dispose
 * method does nothing.
 */
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class BaseCommand : CompositeCommand, IBaseCommand
    {
        public void Dispose()
        {
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }
    }
}
