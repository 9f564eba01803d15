using System;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Thrown when a transaction manager cannot replace its transaction.
    /// </summary>
    public class TransactionManagerException : Exception
    {
        public TransactionManagerException(string message)
            : base(message)
        {
        }
    }
}
