/*
 * Places logical networks that don't yet have a vertical drawing position. Then resolves the
 * global placement service and throws a rule exception when it is missing. It then asks the
 * service, once per unplaced network, for a Y position based on that network's connected
 * interfaces. The rule is marked as done only after every network has been placed.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Gives every logical network without a drawing position ("NetworkingPositionY") the position
    /// that the placement service finds for a new logical network of its interfaces.
    /// </summary>
    public class NetworkPlacementAutoRule : BaseRule
    {
        public NetworkPlacementAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            var placementService = FactLocator.ResolveGlobal<INetworkDevicePlacementService>();
            if (null == placementService)
            {
                throw new RuleException(this, "network device placement service not set as global");
            }

            foreach (var network in SolutionGraph.GetIdentifiables<Network>()
                .Where(n => NetworkTypes.LogicalPhysicalTypes.Contains(n.NetworkType) && !n.NetworkingPositionY.HasValue).ToList())
            {
                var networkInterfaces = SolutionGraph.GetConnectedNetworkInterfaces(network).ToList();
                network.NetworkingPositionY = placementService.FindYPositionForNewLogicalNetwork(SolutionGraph, networkInterfaces);
            }

            MarkAsDone<NetworkPlacementAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
