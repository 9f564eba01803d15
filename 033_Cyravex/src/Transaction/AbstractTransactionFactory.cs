/*
 * Base for factories that build a transaction around a given recording strategy.
 */
namespace Cyravex.Transaction
{
    public abstract class AbstractTransactionFactory
    {
        public abstract ITransaction<TContext, TRec> CreateTransaction<TContext, TRec>(IRecordingStrategy<TRec> recordingStrategy);
    }
}
