/*
 * Resolves command instances by type and announces context changes to listeners.
 */
using System;

namespace Cyravex.Windows
{
    public interface ICommandService
    {
        T GetCommand<T>() where T : IBaseCommand;

        IBaseCommand GetCommand(Type commandType);

        void RaiseContextChanged();

        event Action ContextChanged;
    }
}
