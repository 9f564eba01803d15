/*
 * Base for commands that edit the change-set graph. On first use it resolves the graph and the
 * change-tracking service from the service locator and caches both per command instance. It also
 * wraps edits in Begin and Commit calls on the tracking service's transaction manager. Subclasses
 * call BeginTransaction, modify ChangeSetGraph, then call CommitTransaction with a context naming
 * the change.
 */
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Messaging;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;
using Cyravex.ServiceLocation;


namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class ChangeSetCommand : BaseCommand
    {
        private IChangeSetGraph _changeSetGraph;
        /// <summary>
        /// Resolved lazily, so later reads on the same command return the cached instance.
        /// </summary>
        protected IChangeSetGraph ChangeSetGraph
        {
            get
            {
                return _changeSetGraph ?? (_changeSetGraph = ServiceLocator.Current.GetInstance<IChangeSetGraph>());
            }
        }

        private Services.IChangeSetChangeTrackingService _changeTrackingService;
        private Services.IChangeSetChangeTrackingService ChangeTrackingService
        {
            get
            {
                return _changeTrackingService ??
                    (_changeTrackingService = ServiceLocator.Current.GetInstance<Services.IChangeSetChangeTrackingService>());
            }
        }

        protected void BeginTransaction(string contextName)
        {
            ChangeTrackingService.Manager.Transaction.Begin(contextName);
        }

        /// <summary>
        /// The context carries the text id plus the do and undo messages. Every subclass here calls
        /// this after its own BeginTransaction.
        /// </summary>
        protected void CommitTransaction(TransactionContext context)
        {
            ChangeTrackingService.Manager.Transaction.Commit(context);
        }
    }
}
