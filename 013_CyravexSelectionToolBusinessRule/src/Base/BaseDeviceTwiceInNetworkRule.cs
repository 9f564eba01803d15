using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    /// <summary>
    /// Reports an error for each device that is connected to one network by more than one of its
    /// interfaces.
    /// </summary>
    public abstract class BaseDeviceTwiceInNetworkRule : BaseNetworkCheckRule
    {
        protected BaseDeviceTwiceInNetworkRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            return NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network)
                .Select(ni => NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, ni))
                .Where(device => null != device)
                .GroupBy(device => device)
                .Where(group => group.Count() > 1)
                .Select(group => new object[] { group.Key.Name, network.Name })
                .ToList();
        }
    }
}
