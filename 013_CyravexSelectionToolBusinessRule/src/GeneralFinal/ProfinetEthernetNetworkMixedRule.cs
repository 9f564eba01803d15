/*
 * Checks one Ethernet network at a time for a mix of interface types, yielding a single warning
 * entry that holds the network name.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Warns about an Ethernet network that joins PROFINET interfaces with plain Ethernet
    /// interfaces.
    /// </summary>
    public class ProfinetEthernetNetworkMixedRule : BaseNetworkCheckRule
    {
        public ProfinetEthernetNetworkMixedRule()
        {
            RuleType = "Warning";
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Ethernet; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            var networkTypes = NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network).Select(ni => ni.NetworkType).ToList();
            // Both types must occur. Interfaces [Profinet, Ethernet] give a warning, while
            // [Profinet, Profinet] or a network without interfaces gives none. Other interface
            // types don't affect the result.
            if (networkTypes.Contains(NetworkTypes.Profinet) && networkTypes.Contains(NetworkTypes.Ethernet))
            {
                yield return new object[] { network.Name };
            }
        }
    }
}
