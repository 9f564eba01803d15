using System.Collections.Concurrent;
using Cyravex.ComponentModel;

namespace Cyravex.Collections.Concurrent
{
    /// <summary>
    /// A thread-safe queue that reports every enqueue and dequeue through <see cref="QueueChanged"/>,
    /// and reports <see cref="ConcurrentQueueChangedAction.Empty"/> when a dequeue leaves it empty.
    /// The event is raised on the thread that changed the queue, after the change.
    /// </summary>
    public class ObservableConcurrentQueue<T> : ConcurrentQueue<T>
    {
        public event ConcurrentQueueChangedEventHandler<T> QueueChanged;

        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            OnQueueChanged(ConcurrentQueueChangedAction.Enqueue, item);
        }

        public new bool TryDequeue(out T result)
        {
            if (!base.TryDequeue(out result))
            {
                return false;
            }
            OnQueueChanged(ConcurrentQueueChangedAction.Dequeue, result);
            if (IsEmpty)
            {
                OnQueueChanged(ConcurrentQueueChangedAction.Empty, default(T));
            }
            return true;
        }

        private void OnQueueChanged(ConcurrentQueueChangedAction action, T item)
        {
            QueueChanged?.Invoke(this, new ConcurrentQueueChangedEventArgs<T>(action, item));
        }
    }
}
