using System;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Represents interface for the transaction manager.
    /// </summary>
    /// <typeparam name="TContext">Type of the context of which affected objects should be recorded.</typeparam>
    /// <typeparam name="TRec">Type of the strategy which records the affected objects.</typeparam>
    public interface ITransactionManager<TContext, TRec> : IDisposable
    {
        /// <summary>
        /// Gets the current active transaction.
        /// </summary>
        ITransaction<TContext, TRec> Transaction { get; }

        /// <summary>
        /// Creates a transaction which can manage the effects.
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="recordingStrategy"></param>
        /// <returns></returns>
        ITransaction<TContext, TRec> CreateTransaction(AbstractTransactionFactory factory,
            IRecordingStrategy<TRec> recordingStrategy);
    }
}
