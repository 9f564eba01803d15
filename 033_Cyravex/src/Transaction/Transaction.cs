using System;
using System.Runtime;
using System.Runtime.ExceptionServices;

namespace Cyravex.Transaction
{
    /// <summary>
    /// A transaction with a strict start-commit/rollback pattern.
    /// The generic parameters express the context of the transaction and the changes made within the transaction.
    /// </summary>
    /// <typeparam name="TContext">Holds the context of a transaction e.g. a Message</typeparam>
    /// <typeparam name="TRec">Holds the recording object of the changes made e.g. undo-redo</typeparam>
    public class Transaction<TContext, TRec> : ITransaction<TContext, TRec>, ITransactionState, IDisposable
    {
        /// <summary>
        /// State starts at the enum default. RecordingStrategy is assigned afterwards, as
        /// TransactionFactory does.
        /// </summary>
        public Transaction()
        {
        }

        #region Implementation of ITransaction<TContext, TRec>

        /// <summary>
        /// Starts the transaction.
        /// It follows a commit or a rollback.
        /// </summary>
        [Obsolete("This method is obsolete. Call 'Begin(string contextName)' instead.")]
        public void Begin()
        {
            Begin(default(TContext));
        }

        /// <summary>
        /// ContextName is set only after Begin succeeds, so the "is running" message in Begin names
        /// the transaction that is still running.
        /// </summary>
        public void Begin(string contextName)
        {
            Begin(default(TContext));
            ContextName = contextName;
        }

        /// <summary>
        /// Commits the ongoing transaction with the given context.
        /// It is needed to finish a transaction with accepting changes.
        /// </summary>
        /// <exception cref="TransactionException">If their is no running transaction.</exception>
        public void Commit()
        {
            // Committing this way replaces Context with the default value.
            Commit(default(TContext));
        }

        /// <summary>
        /// Gets the context of a transaction.
        /// </summary>
        public TContext Context { get; private set; }
        /// <summary>
        /// Gets or sets the object which records changes.
        /// </summary>
        public IRecordingStrategy<TRec> RecordingStrategy { get; set; }
        /// <summary>
        /// Rolls the ongoing transaction back.
        /// If changes were already made they will be reverted.
        /// </summary>
        /// <param name="obj">Holds an optional rollback context. (case transaction aborted, undo e.g. message added)</param>
        /// <exception cref="TransactionException">If their is no running transaction.</exception>
        public void Rollback(object obj = null)
        {
            // Only a started transaction can be rolled back. A second rollback throws.
            if (TransactionState.Started != this.State)
            {
                throw new TransactionException("transaction not started");
            }
            this.State = TransactionState.Aborted;
            // Handlers already see State as Aborted.
            TransactionAborted?.Invoke(obj);
            // Removes the subscription that Begin added.
            AppDomain.CurrentDomain.FirstChanceException -= OnTransactionException;

        }

        /// <summary>
        /// Gets or sets the transaction state.
        /// </summary>
        public TransactionState State { get; set; }

        #pragma warning disable

        public event Action PreviewTransactionCompleted;
        public event Action<object> TransactionAborted;
        public event Action TransactionCompleted;
        public event Action TransactionStarted;
        #pragma warning restore
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Clears context, handlers and strategy but leaves State unchanged.
        /// </summary>
        public void Dispose()
        {
            Context = default(TContext);
            PreviewTransactionCompleted = null;
            TransactionAborted = null;
            TransactionCompleted = null;
            TransactionStarted = null;
            RecordingStrategy = null;
        }

        #endregion

        #region ITransationState

        public string ContextName { get; private set; }

        #endregion

        #region private
        /// <summary>
        /// Begins the undoable transaction.
        /// </summary>
        /// <param name="context">Holds the context of a transaction e.g. a message.</param>
        public void Begin(TContext context)
        {
            // Begin is allowed from any state except Started, so the object can be reused after a
            // commit or a rollback.
            if (TransactionState.Started == this.State)
            {
                throw new TransactionException($"a transaction '{ContextName}' is running");
            }
            Context = context;
            // Changes recorded in the previous run are discarded.
            RecordingStrategy?.Clear();
            this.State = TransactionState.Started;
            TransactionStarted?.Invoke();
            // This subscription is removed by Commit, by Rollback, or by the first exception seen
            // after Begin.
            AppDomain.CurrentDomain.FirstChanceException += OnTransactionException;
        }

        /// <summary>
        /// Commits the ongoing transaction with the given context.
        /// It is needed to finish a transaction with accepting changes.
        /// </summary>
        /// <param name="context">Holds the context of a transaction e.g. a Message.</param>
        /// <exception cref="TransactionException">If their is no running transaction.</exception>
        public void Commit(TContext context)
        {
            // Context is assigned before the state check, so it changes even when Commit throws.
            Context = context;
            if (this.State != TransactionState.Started)
            {
                throw new TransactionException("transaction not started");
            }

            // Preview handlers still see State as Started.
            PreviewTransactionCompleted?.Invoke();
            this.State = TransactionState.Completed;
            TransactionCompleted?.Invoke();
            AppDomain.CurrentDomain.FirstChanceException -= OnTransactionException;
        }

        private void OnTransactionException(object sender, FirstChanceExceptionEventArgs e)
        {
            // Fires for any first-chance exception in the app domain, on any thread. It only
            // unsubscribes and leaves State untouched.
            AppDomain.CurrentDomain.FirstChanceException -= OnTransactionException;
        }

        #endregion
    }
}
