using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    /// <summary>
    /// Reports a network on which more than one interface runs in the master mode of its network
    /// type. The message names the network and the master devices.
    /// </summary>
    public abstract class BaseMoreThanOneMasterRule : BaseNetworkCheckRule
    {
        protected override IEnumerable<object[]> Check(Network network)
        {
            var masters = NetworkHelper.GetMasterNetworkInterfaces(SolutionGraph, network).ToList();
            if (masters.Count > 1)
            {
                yield return new object[] { network.Name, string.Join(", ", masters.Select(GetDeviceName)) };
            }
        }
    }
}
