using System;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Represents a transaction with begin, abort and committing of an operation.
    /// </summary>
    /// <typeparam name="TContext">Type of the context of which affected objects should be recorded.</typeparam>
    /// <typeparam name="TRec">Type of the strategy  which records the affected objects.</typeparam>
    public interface ITransaction<TContext, out TRec> : ITransactionState, IDisposable
    {
        /// <summary>
        ///     Occurs, if the transaction has been completed successfully, but is now in commit state.
        ///     Subscribing methods of this event should not interrupt this commit.
        /// </summary>
        event Action PreviewTransactionCompleted;

        /// <summary>
        ///     Occurs, if the transaction has been aborted.
        ///     The argument is null if transaction has been aborted by calling <see cref="Rollback" /> without arguments.
        /// </summary>
        event Action<object> TransactionAborted;

        /// <summary>
        ///     Occurs, if the transaction has been completed successfully.
        /// </summary>
        event Action TransactionCompleted;

        /// <summary>
        ///     Occurs, if the transaction has been started.
        /// </summary>
        event Action TransactionStarted;

        /// <summary>
        ///     Gets the context of the transaction.
        /// </summary>
        TContext Context { get; }
        /// <summary>
        /// TRec is covariant, so a transaction recording a derived type fits a variable typed with
        /// its base.
        /// </summary>
        IRecordingStrategy<TRec> RecordingStrategy { get; }

        /// <summary>
        ///     Starts the transaction.
        /// </summary>
        [Obsolete("This method is obsolete. Call 'Begin(string contextName)' instead.", false)]
        void Begin();

        /// <summary>
        /// Preferred start, because the parameterless Begin is obsolete and points here.
        /// </summary>
        void Begin(string contextName);

        /// <summary>
        /// Starts with a context object. Commit has a context overload too, and Rollback's optional
        /// argument reaches TransactionAborted, which gets null when the argument is omitted.
        /// </summary>
        void Begin(TContext context);

        /// <summary>
        ///     Commits the transaction.
        /// </summary>
        void Commit();

        /// <summary>
        ///     Commits the transaction with another context.
        /// </summary>
        void Commit(TContext context);

        /// <summary>
        ///     Rolls the transaction back.
        /// </summary>
        void Rollback(object obj = null);
    }
}
