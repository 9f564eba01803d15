using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error for each interface of a PROFIBUS network whose address lies outside the
    /// PROFIBUS address space ("0" to "125").
    /// </summary>
    public class InvalidAddressRule : BaseNetworkCheckRule
    {
        public InvalidAddressRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            // Without a network the helper returns the whole address space.
            var addressSpace = ProfibusHelper.GetAddressSpace(SolutionGraph, null, null);
            return NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network)
                .Where(ni => !string.IsNullOrEmpty(ni.Address) && !addressSpace.Contains(ni.Address))
                .Select(ni => new object[] { ni.Address, GetDeviceName(ni) })
                .ToList();
        }
    }
}
