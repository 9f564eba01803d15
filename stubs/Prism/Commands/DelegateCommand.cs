// Stand-in for Prism 5's DelegateCommand and DelegateCommand<T> (not served by any registry): commands over
// an execute action (or an async handler) and an optional can-execute predicate; see DelegateCommandBase.
using System;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// A null executeMethod or canExecuteMethod is accepted here; Prism 5 throws
        /// ArgumentNullException for either, and its one-argument constructor passes a predicate
        /// that always returns true.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => Run(executeMethod), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod())
        {
        }

        public Task Execute()
        {
            return base.Execute(null);
        }

        internal static Task Run(Action action)
        {
            action();
            return Task.FromResult<object>(null);
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : this((Func<T, Task>)(t => DelegateCommand.Run(() => executeMethod(t))), canExecuteMethod)
        {
        }

        private DelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod((T)o))
        {
        }

        public static DelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
        {
            return new DelegateCommand<T>(executeMethod, canExecuteMethod);
        }

        public Task Execute(T parameter)
        {
            return base.Execute(parameter);
        }
    }
}
