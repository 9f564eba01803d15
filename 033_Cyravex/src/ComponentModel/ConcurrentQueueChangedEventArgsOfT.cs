using System;

namespace Cyravex.ComponentModel
{
    /// <summary>
    /// Describes a change of a concurrent queue: what happened and to which item.
    /// </summary>
    public class ConcurrentQueueChangedEventArgs<T> : EventArgs
    {
        public ConcurrentQueueChangedEventArgs(ConcurrentQueueChangedAction action, T changedItem)
        {
            Action = action;
            ChangedItem = changedItem;
        }

        public ConcurrentQueueChangedAction Action { get; private set; }

        /// <summary>
        /// The enqueued or dequeued item; default for <see cref="ConcurrentQueueChangedAction.Empty"/>.
        /// </summary>
        public T ChangedItem { get; private set; }
    }
}
