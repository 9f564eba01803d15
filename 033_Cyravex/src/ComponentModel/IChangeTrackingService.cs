/*
 * Contract exposing a change-tracking manager over transaction contexts and object sequences.
 */
namespace Cyravex.ComponentModel
{
    using System.Collections.Generic;

    using Cyravex.Transaction;

    public interface IChangeTrackingService
    {
        ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager { get; }
    }
}
