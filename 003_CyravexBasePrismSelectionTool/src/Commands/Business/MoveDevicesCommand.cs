/*
 * Reassigns devices to a target project by repointing their incoming parent edges in the solution
 * graph. CheckExecuteParameter throws when Target or Devices is missing, and otherwise reports
 * whether any device still has a parent project other than Target. ExecuteInternal moves each such
 * edge to Target, stamps the old and new projects with a write time, and returns Target as the
 * only fact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class MoveDevicesCommand : BusinessCommand
    {
        /// <summary>
        /// Serves both as the action context and as the name of the transaction context built in
        /// ExecuteInternal.
        /// </summary>
        private const string CommandId = "SGA.MoveDevicesOrProjects";

        public IEnumerable<Device> Devices { get; set; }

        protected override string CommandActionContext
        {
            get { return CommandId; }
        }

        public Project Target { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (null == Target)
            {
                throw new CommandException("Target is null");
            }


            if (null == Devices || !Devices.Any())
            {
                throw new CommandException("Devices is null or empty");
            }

            // True as soon as one device has a parent edge from a Project other than Target.
            // Sources that are not a Project cast to null and are ignored, so devices whose only
            // parent is Target give false.
            var noParents =  Devices.Select(device => SolutionGraph.GetIncomingEdges(device, Graph.AggregationType.Parent).Select(edge => edge.Source as Project))
                        .Any(parents => parents.Any(parent => null != parent && parent != Target));

            return noParents;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            foreach (var device in Devices)
            {
                foreach (var edge in SolutionGraph.GetIncomingEdges(device, Graph.AggregationType.Parent))
                {
                    var source = edge.Source as Project;
                    if (null != source && source != Target)
                    {
                        // The old parent is stamped before its edge is repointed, so every project
                        // that loses a device gets a new write time.
                        BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, source);
                        edge.Source = Target;
                    }
                }    
            }
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Target);

            var transactionContext = new TransactionContext(CommandId, null, null);

            return new CommandResult { TransactionContext = transactionContext, Facts = new[] { Target } };
        }
    }
}
