/*
 * Buffers entities in a concurrent queue and hands them to the subclass's Persist in batches. Each
 * queue-change event checks the count, and once it reaches MaxBulkSize the whole queue is drained
 * into one batch. Dispose drains and persists whatever is left. With MaxBulkSize 3, the third Add
 * leads to one Persist call with three entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Concurrent;
using Cyravex.ComponentModel;

namespace Cyravex.ServiceModel
{
    public abstract class BulkPersistenceProvider<T> : IDisposable
    {
        private readonly ObservableConcurrentQueue<T> _entities;

        public int MaxBulkSize
        {
            get;
        }

        protected BulkPersistenceProvider(int maxBulkSize)
        {
            // Zero or negative sizes are rejected; a size of 1 persists on every Add.
            if (maxBulkSize <= 0)
            {
                throw new ArgumentException(string.Format("The given bulk size is less than 1. (Value: {0})", 
                                                          maxBulkSize));
            }

            MaxBulkSize = maxBulkSize;
            _entities = new ObservableConcurrentQueue<T>();
            _entities.QueueChanged += OnEntitiesChanged;
        }

        public void Add(T entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            _entities.Enqueue(entity);
        }

        public abstract void Persist(IEnumerable<T> entities);

        public void Dispose()
        {
            PersistAllInternal();

            if (_entities != null)
            {
                _entities.QueueChanged -= OnEntitiesChanged;
            }
        }

        private void OnEntitiesChanged(object sender, ConcurrentQueueChangedEventArgs<T> args)
        {
            if (_entities.Count >= MaxBulkSize)
            {
                PersistAllInternal();
            }
        }

        private void PersistAllInternal()
        {
            var entries = new List<T>();
            T entry;

            // Drains everything queued at this moment, which can be more than MaxBulkSize if other
            // threads enqueued in the meantime.
            while (_entities.TryDequeue(out entry))
            {
                entries.Add(entry);
            }

            // Persist is never called with an empty batch.
            if (entries.Any())
            {
                Persist(entries);
            }
        }
    }
}
