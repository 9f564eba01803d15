using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Removes every IO-Link network that no longer connects an IO-Link device to its master, that
    /// is, one left with a single interface (networks without any are removed by
    /// <see cref="DeleteUnconnectedNetworksAutoRule"/>).
    /// </summary>
    public class RemoveEmptyIoLinkNetworkAutoRule : BaseRule
    {
        public RemoveEmptyIoLinkNetworkAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            var emptyNetworks = SolutionGraph.GetNetworks(NetworkTypes.IoLink)
                .Where(network => 1 == SolutionGraph.GetConnectedNetworkInterfaces(network).Count())
                .ToList();
            SolutionGraph.Remove(emptyNetworks);
            MarkAsDone<RemoveEmptyIoLinkNetworkAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
