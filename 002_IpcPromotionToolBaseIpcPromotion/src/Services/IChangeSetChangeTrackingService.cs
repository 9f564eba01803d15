/*
 * Exposes one change-tracking manager, keyed by transaction context, whose tracked payload is a
 * sequence of objects.
 */
using System.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public interface IChangeSetChangeTrackingService
    {
        #region Properties

        ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager { get; }

        #endregion Properties
    }
}
