/*
 * Fills in missing PROFIBUS addresses. When collects the distinct networks of PROFIBUS interface
 * facts whose address is null or empty, always inserts its condition-completed fact, and stores
 * the whole network list as one constraint. Then asks the helper to set default addresses network
 * by network, adds a violation for each network where the helper returns false, and finally
 * inserts the passed fact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto
{
    /// <summary>
    /// Auto rule that gives the PROFIBUS interfaces without an address a free address of their
    /// network (see <see cref="RuleHelper.SetDefaultAddressProfibus"/>). A network that runs out
    /// of addresses gets a violation.
    /// </summary>
    public class DefaultAddressAutoRule : BaseRule
    {
        public DefaultAddressAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var networks = FactLocator.Resolve<NetworkInterface>(this)
                .Where(ni => NetworkTypes.Profibus == ni.NetworkType && string.IsNullOrEmpty(ni.Address))
                .Select(ni => NetworkHelper.GetNetwork(SolutionGraph, ni))
                .Where(network => null != network).Distinct().ToList();

            // This is inserted before the empty check, so the completed fact exists even when
            // there is nothing to address.
            FactLocator.Insert(new RuleConditionCompletedFact<DefaultAddressAutoRule>(), this);
            if (!networks.Any())
                return false;

            WhenResults.Add(new RuleConstraint(networks, this));
            return true;
        }

        public override void Then()
        {
            base.Then();

            // The single constraint holds the whole list, so First yields all the networks at
            // once.
            foreach (var network in GetWhenResultObjects<IEnumerable<Network>>().First())
            {
                if (!RuleHelper.SetDefaultAddressProfibus(SolutionGraph, network))
                    ConstraintViolations.Add(new RuleConstraintViolation(network, this));
            }

            FactLocator.Insert(new RulePassedFact<DefaultAddressAutoRule>(), this);
        }
    }
}
