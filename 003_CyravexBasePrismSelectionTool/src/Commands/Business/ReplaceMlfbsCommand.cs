/*
 * Replaces mlfbs across a solution according to the string-to-string MlfbMapping. The replacement
 * covers both the solution graph and the stored user-selection configurations, and then the
 * solution's last write time is updated. Both execution and can-execute require a non-null,
 * non-empty mapping. The result has the solution as its only fact and sets UnhandleErrors. After
 * the transaction context, the app component is reset to a cleared business state.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// This commands replaces the mlfbs used in a solution.
    /// </summary>
    public class ReplaceMlfbsCommand : BusinessCommand
    {
        /// <summary>
        /// The name of changing mlfbs transaction command. 
        /// </summary>
        private const string MlfbsChanged = "SGA.MlfbsChanged";

        protected override string CommandActionContext
        {
            get { return "replace mlfbs"; }
        }

        /// <summary>
        /// The mlfb mapping.
        /// </summary>
        public Dictionary<string, string> MlfbMapping { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
            SolutionGraphAppComponent.ResetToClearedBusinessState();
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // Same check as CheckExecuteParameter, so the command is offered only when an execute
            // would not be rejected for a missing or empty mapping.
            return CheckExecuteParameter();
        }

        protected override bool CheckExecuteParameter()
        {
	        return MlfbMapping != null && MlfbMapping.Any();
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            MlfbHelper.ReplaceMlfbs(SolutionGraph, MlfbMapping);

            UserSelectionPersistenceHelper.ReplaceAllMlfbsInUserSelectionConfigurations(SolutionGraph, MlfbMapping);

            Solution solution = SolutionHelper.GetSolution(SolutionGraph);
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, solution);
            // Two separate IdentifiableChangedMessage instances, both naming the solution, fill
            // the transaction context's two message slots.
            TransactionContext transactionContext = new TransactionContext(MlfbsChanged,
                                                                          new IdentifiableChangedMessage(
                                                                              this, solution),
                                                                          new IdentifiableChangedMessage(
                                                                              this, solution));

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new[] { solution },
                UnhandleErrors = true
            };
        }
    }
}
