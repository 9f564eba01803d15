using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.Auto
{
    /// <summary>
    /// Auto rule that gives the connected Ethernet and PROFINET interfaces without a subnet mask
    /// the default mask (see <see cref="RuleHelper.SetDefaultSubnetMaskProfinet"/>).
    /// </summary>
    public class DefaultSubnetMaskAutoRule : BaseRule
    {
        public DefaultSubnetMaskAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var networkInterfaces = FactLocator.Resolve<NetworkInterface>(this)
                .Where(ni => (NetworkTypes.Ethernet == ni.NetworkType || NetworkTypes.Profinet == ni.NetworkType)
                             && string.IsNullOrEmpty(ni.SubnetMask) && NetworkHelper.IsConnected(SolutionGraph, ni))
                .ToList();

            // The completion fact is inserted whether or not Then runs, so the gate rule can fire.
            FactLocator.Insert(new RuleConditionCompletedFact<DefaultSubnetMaskAutoRule>(), this);
            if (!networkInterfaces.Any())
                return false;

            WhenResults.Add(new RuleConstraint(networkInterfaces, this));
            return true;
        }

        public override void Then()
        {
            base.Then();

            RuleHelper.SetDefaultSubnetMaskProfinet(GetWhenResultObjects<IEnumerable<NetworkInterface>>().First());

            FactLocator.Insert(new RulePassedFact<DefaultSubnetMaskAutoRule>(), this);
        }
    }
}
