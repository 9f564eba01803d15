using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// An interface belongs to at most one network (<see cref="NetworkHelper.GetLogicalConnection"/>
    /// reads only the first link). This removes the further network links of an interface and then
    /// the networks that are left without any interface.
    /// </summary>
    public class DeleteRedundantNetworksAutoRule : BaseRule
    {
        public DeleteRedundantNetworksAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            var redundantLinks = new List<LogicalConnection>();
            foreach (var links in SolutionGraph.GetIdentifiableAssociations<LogicalConnection>()
                .Where(link => null != link.NetworkInterface)
                .GroupBy(link => link.NetworkInterface)
                .Where(group => group.Count() > 1)
                .ToList())
            {
                var keptLink = NetworkHelper.GetLogicalConnection(SolutionGraph, links.Key);
                redundantLinks.AddRange(links.Where(link => link != keptLink));
            }

            if (redundantLinks.Any())
            {
                var networks = redundantLinks.Select(link => link.Network).Distinct().ToList();
                foreach (var link in redundantLinks)
                {
                    SolutionGraph.Remove(link);
                }

                SolutionGraph.Remove(networks.Where(network => !SolutionGraph.GetConnectedNetworkInterfaces(network).Any()).ToList());
            }

            MarkAsDone<DeleteRedundantNetworksAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
