/*
 * Builds one change tracking manager for the change set graph when constructed: the manager gets a
 * transaction created with an XGraph recording strategy, then registers the graph as its subject.
 */
using System.Collections.Generic;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.ComponentModel;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    /// <summary>
    /// Tracks the change set graph: inside a transaction its changes are recorded for the
    /// transaction context.
    /// </summary>
    public class ChangeSetChangeTrackingService : IChangeSetChangeTrackingService
    {
        #region Constructors

        public ChangeSetChangeTrackingService(IChangeSetGraph changeSetGraph)
        {
            Manager = new ChangeTrackingManager<TransactionContext, IEnumerable<object>>();

            var transactionManager = new TransactionManager<TransactionContext, IEnumerable<object>>();
            // The transaction is assigned before the graph is registered, so the graph is never
            // registered with a manager that lacks one.
            Manager.Transaction = transactionManager.CreateTransaction(new TransactionFactory(), new XGraphRecordingStrategy());
            Manager.RegisterSubject(changeSetGraph);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Set only in the constructor, so every caller of this instance shares one manager and
        /// transaction.
        /// </summary>
        public ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager { get; }

        #endregion Properties
    }
}
