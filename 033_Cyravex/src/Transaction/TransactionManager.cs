/*
 * Keeps one current transaction, built through a caller-supplied factory. A new one can be created
 * only when the previous one is not in the Started state. Disposing the manager disposes that
 * transaction and forgets it.
 */
using System;

namespace Cyravex.Transaction
{
    public class TransactionManager<TContext, TRec> : ITransactionManager<TContext, TRec>, IDisposable
    {
        private Transaction<TContext, TRec> _transaction;

        #region ITransactionManager<TContext,TRec>

        public ITransaction<TContext, TRec> Transaction => _transaction;

        public ITransaction<TContext, TRec> CreateTransaction(AbstractTransactionFactory factory, IRecordingStrategy<TRec> recordingStrategy)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }
            if (recordingStrategy == null)
            {
                throw new ArgumentNullException(nameof(recordingStrategy));
            }

            // A completed or aborted transaction is simply replaced here and is not disposed
            // first.
            if (_transaction != null && _transaction.State == TransactionState.Started)
            {
                throw new TransactionManagerException("a transaction is running");
            }

            // Because of the as-cast, a factory that returns another ITransaction type leaves
            // _transaction null, and this method then returns null.
            _transaction = factory.CreateTransaction<TContext, TRec>(recordingStrategy) as Transaction<TContext, TRec>;

            return _transaction;

        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Clears the transaction's events, context and recording strategy before the reference
            // is dropped.
            _transaction?.Dispose();
            _transaction = null;
        }

        #endregion
    }
}
