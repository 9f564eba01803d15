using Cyravex.DesignPatterns;
using Cyravex.Transaction;
using System;

namespace Cyravex.Base.SelectionTool
{
    /// <summary>
    /// a logic layer component that wraps the solution graph. It also behaves as an 
    /// oberver and can observe some subjects relevant to domain of 
    /// ApplicationController
    /// </summary>
    public interface ISolutionGraphAppComponent : IObserver, IDisposable
    {
        /// <summary>
        /// rule support method
        /// </summary>
        void FireAllRules(params object[] facts);

        /// <summary>
        /// If unhandleErrors is true, violations are passed on as unhandled errors.
        /// </summary>
        void SendRuleConstraintViolations(bool unhandleErrors, params IIdentifiable<string>[] facts);

        /// <summary>
        /// CloseTransaction, OpenTransaction and RollbackTransaction are meant to be used in pairs
        /// around changes to the wrapped graph.
        /// </summary>
        void CloseTransaction();

        void CloseTransaction(TransactionContext context);

        void Init();

        void OpenTransaction(string transactionContext);

        void RollbackTransaction();

        /// <summary>
        /// Puts the wrapped graph back to a cleared business state.
        /// </summary>
        void ResetToClearedBusinessState();
    }
}
