/*
 * Runs queued tasks on the thread pool while never using more than maxConcurrentThreads pool work
 * items at once. QueueTask appends each task to a linked list. It starts a new worker only while
 * fewer than the limit are active. Each worker drains tasks from the front until the list is
 * empty, and then decrements the active count. The list and the count are only changed under a
 * lock on _tasks. A thread-static flag marks worker threads, so tasks are run inline only there.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Cyravex.Threading.Tasks
{
    /// <summary>
    /// Provides a task scheduler that ensures a maximum concurrency level while 
    /// running on top of the thread pool.
    /// </summary>
    public class ConcurrencyRestrictionTaskScheduler : TaskScheduler
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so the flag is true only on threads running
        /// the drain loop below.
        /// </summary>
        [ThreadStatic]
        private static bool _currentThreadIsProcessingItems;

        private readonly int _maxConcurrentThreads;

        /// <summary>
        /// Counts active drain workers, not tasks. Range 0 to _maxConcurrentThreads.
        /// </summary>
        private int _queuedOrRunningTasks;

        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();

        public ConcurrencyRestrictionTaskScheduler(int maxConcurrentThreads)
        {
            if (maxConcurrentThreads < 1)
                throw new ArgumentOutOfRangeException(nameof(maxConcurrentThreads));
            _maxConcurrentThreads = maxConcurrentThreads;
        }

        protected sealed override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);

                // When the limit is reached, the task just waits in the list. An active worker
                // picks it up before it exits.
                if (_queuedOrRunningTasks < _maxConcurrentThreads)
                {
                    ++_queuedOrRunningTasks;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }

        private void NotifyThreadPoolOfPendingWork()
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                _currentThreadIsProcessingItems = true;
                try
                {
                    while (true)
                    {
                        Task item;
                        lock (_tasks)
                        {
                            if (_tasks.Count == 0)
                            {
                                // Decrements inside the same lock that found the list empty. A
                                // task queued right after this sees the reduced count and starts a
                                // new worker, so it is never left without one.
                                --_queuedOrRunningTasks;
                                break;
                            }
                            item = _tasks.First.Value;
                            _tasks.RemoveFirst();
                        }

                        // Runs outside the lock, so other threads can queue or dequeue while a
                        // task executes.
                        TryExecuteTask(item);
                    }
                }

                finally
                {
                    _currentThreadIsProcessingItems = false;
                }
            }, null);
        }

        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Refuses inlining on other threads, so tasks still run only on this scheduler's
            // workers and the limit holds.
            if (!_currentThreadIsProcessingItems)
            {
                return false;
            }

            if (taskWasPreviouslyQueued)
            {
                // Ignores the result, because TryExecuteTask returns false if a worker has already
                // taken and run the task.
                TryDequeue(task);
            }

            return TryExecuteTask(task);
        }

        protected sealed override bool TryDequeue(Task task)
        {
            lock (_tasks)
            {
                return _tasks.Remove(task);
            }
        }

        public sealed override int MaximumConcurrencyLevel => _maxConcurrentThreads;

        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            bool lockTaken = false;
            try
            {
                // Does not wait for the lock. If another thread holds it, NotSupportedException is
                // thrown instead of a possibly stale snapshot being returned.
                Monitor.TryEnter(_tasks, ref lockTaken);
                if (lockTaken)
                    return _tasks.ToArray();
                else
                    throw new NotSupportedException();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_tasks);
            }
        }
    }
}
