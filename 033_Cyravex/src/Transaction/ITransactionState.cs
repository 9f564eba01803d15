namespace Cyravex.Transaction
{
    /// <summary>
    /// Represents a property of a transaction state.
    /// </summary>
    public interface ITransactionState
    {
        /// <summary>
        /// Gets the current state of the transaction.
        /// </summary>
        TransactionState State { get; }
    }
}
