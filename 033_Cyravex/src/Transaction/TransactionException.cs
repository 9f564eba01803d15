using System;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Thrown when a transaction is used out of order, e.g. committed before it was begun.
    /// </summary>
    public class TransactionException : Exception
    {
        public TransactionException(string message)
            : base(message)
        {
        }
    }
}
