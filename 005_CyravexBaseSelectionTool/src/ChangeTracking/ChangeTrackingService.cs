/*
 * Sets up one change-tracking manager per service instance and exposes it through a get-only
 * property. The manager's transaction is attached once, in the constructor.
 */
using Cyravex.ComponentModel;
using Cyravex.Transaction;
using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Base.SelectionTool.ChangeTracking
{
    public class ChangeTrackingService : IChangeTrackingService
    {
        public ChangeTrackingService()
        {
            Manager = new ChangeTrackingManager<TransactionContext, IEnumerable<object>>();

            var transactionManager = new TransactionManager<TransactionContext, IEnumerable<object>>();
            // The TransactionManager is only a local here. The transaction it creates records
            // through the graph strategy and stays on Manager.
            Manager.Transaction = transactionManager.CreateTransaction(new TransactionFactory(), new GraphRecordingStrategy());
        }

        public ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager { get; }
    }
}
