using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Removes every IO-Link network that no longer connects an IO-Link device, that is, one left
    /// with only its master (or nothing).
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
                .Where(network => SolutionGraph.GetConnectedNetworkInterfaces(network).All(ni => RunningModes.IoLink.IoLinkDevice != ni.RunningMode))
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
