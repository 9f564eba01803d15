namespace Cyravex.Transaction
{
    /// <summary>
    /// Represents an idetifier for the transaction states.
    /// </summary>
    public enum TransactionState
    {
        /// <summary>
        /// No transaction state.
        /// </summary>
        None,

        /// <summary>
        /// Transaction has begun.
        /// </summary>
        Started,

        /// <summary>
        /// Transaction has completed successfully.
        /// </summary>
        Completed,

        /// <summary>
        /// Transaction has been aborted.
        /// </summary>
        Aborted
    }
}
