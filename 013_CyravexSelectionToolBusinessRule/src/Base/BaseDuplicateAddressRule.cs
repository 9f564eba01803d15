using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    /// <summary>
    /// Reports an error for each address that two or more interfaces of one network share. The
    /// message names the address and the devices that use it.
    /// </summary>
    public abstract class BaseDuplicateAddressRule : BaseNetworkCheckRule
    {
        protected BaseDuplicateAddressRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Whether the interface takes part in the check; every addressed interface by default.
        /// </summary>
        protected virtual bool IsChecked(NetworkInterface networkInterface)
        {
            return true;
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            return NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network)
                .Where(ni => !string.IsNullOrEmpty(ni.Address) && IsChecked(ni))
                .GroupBy(ni => ni.Address)
                .Where(group => group.Count() > 1)
                .Select(group => new object[] { group.Key, string.Join(", ", group.Select(GetDeviceName)) })
                .ToList();
        }
    }
}
