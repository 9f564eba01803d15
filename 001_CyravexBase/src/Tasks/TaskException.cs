using System;

namespace Cyravex.Base.Tasks
{
    /// <summary>
    /// Wraps an exception of a faulted task, naming the instance the task was started for.
    /// </summary>
    public class TaskException : Exception
    {
        public TaskException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
