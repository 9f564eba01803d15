using System;
using System.Threading.Tasks;
using Cyravex.Logging;

namespace Cyravex.Base.Tasks
{
    /// <summary>
    /// Logs the exceptions of faulted tasks without changing the task that is returned.
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        ///     Adds an exception handler if the passed task executes in-error to the passed logger instance with the given
        ///     classinstance information.
        /// </summary>
        /// <typeparam name="T">The return type of the given task.</typeparam>
        /// <param name="task">The task for which to provide exception handling.</param>
        /// <param name="logger">A logger instance.</param>
        /// <param name="classInstance">The class instance for which the task was started.</param>
        /// <returns>The task instance for which an exception handler was registered.</returns>
        public static Task<T> ExceptionHandler<T>(this Task<T> task, ILogger logger, object classInstance)
        {
            // Without a logger or an owner, no handler is attached and the task is returned
            // unchanged.
            if (logger == null || classInstance == null)
            {
                return task;
            }

            // The continuation runs only when the task faults. Marking every inner exception as
            // handled keeps an unobserved fault from being raised later.
            task.ContinueWith(tsk =>
            {
                if (tsk.Exception == null)
                {
                    return;
                }

                // Flatten unwraps nested aggregate exceptions so that each inner error is logged
                // on its own.
                tsk.Exception.Flatten().Handle(ex =>
                {
                    logger.Error(new TaskException("Task exception in " + classInstance, ex), classInstance);
                    return true;
                });
            },
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled |
                TaskContinuationOptions.NotOnRanToCompletion);

            return task;
        }

        /// <summary>
        ///     Adds an exception handler if the passed task executes in-error to the passed logger instance with the given
        ///     classinstance information.
        /// </summary>
        /// <param name="task">The task for which to provide exception handling.</param>
        /// <param name="logger">A logger instance.</param>
        /// <param name="classInstance">The class instance for which the task was started.</param>
        /// <returns>The task instance for which an exception handler was registered.</returns>
        public static Task ExceptionHandler(this Task task, ILogger logger, object classInstance)
        {
            // Same rule as the generic version: nothing is attached without a logger and an owner.
            if (logger == null || classInstance == null)
            {
                return task;
            }

            // Runs only on fault, and synchronously on the thread that completes the task.
            task.ContinueWith(tsk =>
            {
                if (tsk.Exception == null)
                {
                    return;
                }

                tsk.Exception.Flatten().Handle(ex =>
                {
                    logger.Error(new TaskException("Task exception in " + classInstance, ex), classInstance);
                    return true;
                });
            },
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled |
                TaskContinuationOptions.NotOnRanToCompletion);
            return task;
        }
    }
}
