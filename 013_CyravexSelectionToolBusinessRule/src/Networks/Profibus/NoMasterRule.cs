/*
 * Checks each PROFIBUS network for a missing master and yields the network name once.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error for a PROFIBUS network with connected interfaces but no master.
    /// </summary>
    public class NoMasterRule : BaseNetworkCheckRule
    {
        public NoMasterRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            // Both conditions matter. An empty network passes, and so does any network with at
            // least one master, whatever its slave count.
            if (NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network).Any()
                && !NetworkHelper.GetMasterNetworkInterfaces(SolutionGraph, network).Any())
            {
                yield return new object[] { network.Name };
            }
        }
    }
}
