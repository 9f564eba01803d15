namespace Cyravex.Transaction
{
    /// <summary>
    /// Creates a transaction.
    /// </summary>
    public class TransactionFactory : AbstractTransactionFactory
    {
        /// <summary>
        /// Creates a transaction using a recording strategy.
        /// </summary>
        /// <typeparam name="TContext">Holds the context of a transaction e.g a message.</typeparam>
        /// <typeparam name="TRec">Holds the recording object of a transaction e.g. undo-redo</typeparam>
        /// <param name="recordingStrategy">The object to record changes made.</param>
        /// <returns>A transaction in state idle.</returns>
        public override ITransaction<TContext, TRec> CreateTransaction<TContext, TRec>(IRecordingStrategy<TRec> recordingStrategy)
        {
            // Returned in the default state. Begin must be called before Commit or Rollback.
            return new Transaction<TContext, TRec> { RecordingStrategy = recordingStrategy };
        }
    }
}
