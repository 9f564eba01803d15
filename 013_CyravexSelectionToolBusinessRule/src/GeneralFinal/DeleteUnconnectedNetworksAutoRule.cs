/*
 * Removes every network that has no connected network interface from the solution graph and then
 * marks the rule done. When always matches.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    ///   Delete networks without connections See task #41282
    /// </summary>
    public class DeleteUnconnectedNetworksAutoRule : BaseRule
    {
        #region Methods

        public override void Then()
        {
            // The Where is deferred, so the connection check runs when Remove enumerates the
            // sequence.
            IEnumerable<Network> unconnectedNetworks = SolutionGraph.GetIdentifiables<Network>()
                .Where(network => !SolutionGraph.GetConnectedNetworkInterfaces(network).Any());
            SolutionGraph.Remove(unconnectedNetworks);
            // Marks the rule done even when no network was removed.
            MarkAsDone<DeleteUnconnectedNetworksAutoRule>();
        }

        public override bool When()
        {
            return true;
        }

        #endregion Methods
    }
}
