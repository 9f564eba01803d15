using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Threading.Tasks
{
    /// <summary>
    /// single-threaded sta tasks.
    /// </summary>
    public sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        /// <summary>
        /// Creates an STA task scheduler. STA tasks will only be scheduled to threads
        /// that run in STA apartments.
        /// </summary>
        /// <param name="numberOfThreads">The number of threads that should be created 
        /// and made available for processing tasks using this scheduler.
        /// As STA is per thread based, each thread will have to be made STA 
        /// separately.
        /// </param>
        public StaTaskScheduler(int numberOfThreads = 1)
        {
            // The apartment must be set before Start, so each thread is made STA here.
            if (numberOfThreads < 1) throw new ArgumentOutOfRangeException(nameof(numberOfThreads));

            _tasks = new BlockingCollection<Task>();

            _threads = Enumerable.Range(0, numberOfThreads).Select(i =>
            {
                // Background threads do not keep the process alive.
                var thread = new System.Threading.Thread(DoWork)
                {
                    IsBackground = true,
                    Name = $"StaTaskScheduler.{i}"
                };
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                return thread;
            }).ToList();

            _threads.ForEach(t =>
            {
                t.Start();
            });
        }


        /// <summary>
        /// Gets the maximum concurrency level for a single STA.
        /// </summary>
        public override int MaximumConcurrencyLevel => _threads.Count;

        /// <summary>
        /// Disposes and cleans up all task scheduler related stuff.
        /// </summary>
        public void Dispose()
        {
            if (_tasks != null)
            {
                // Ends the consuming loops once the queue is drained, so tasks still queued run
                // before Join returns.
                _tasks.CompleteAdding();

                foreach (var t in _threads)
                {
                    try
                    {
                        t.Join();
                    }
                    catch
                    {
                    }
                }

                _tasks.Dispose();
            }
            _tasks = null;
        }

        /// <summary>
        /// Performs the work for the thread, which in this case is running the tasks synchronously.
        /// </summary>
        private void DoWork()
        {
            // Blocks until a task arrives or adding is completed.
            foreach (Task t in _tasks.GetConsumingEnumerable())
            {
                TryExecuteTask(t);
                // A faulted task is only logged as a warning through the service locator; its
                // exception is not rethrown here.
                if (t.Exception != null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>()
                        .Warning(t.Exception, t);
                }
            }
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _tasks.ToArray();
        }


        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Inlining is permitted on any STA thread, not only on this scheduler's threads.
            return (System.Threading.Thread.CurrentThread.GetApartmentState() ==
                System.Threading.ApartmentState.STA) && TryExecuteTask(task);
        }

        /// <summary>
        /// this variable is used to make the task run in a separate thread
        /// </summary>
        public static readonly TaskScheduler Default = new StaTaskScheduler(1);

        /// <summary>
        /// list of available threads in which the tasks will be queued and executed
        /// </summary>
        private readonly List<System.Threading.Thread> _threads;

        /// <summary>
        /// list of tasks which are later executed in the appropriate thread
        /// </summary>
        private BlockingCollection<Task> _tasks;
    }
}
