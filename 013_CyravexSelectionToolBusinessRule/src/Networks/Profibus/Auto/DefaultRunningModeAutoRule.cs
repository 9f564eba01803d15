using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto
{
    /// <summary>
    /// Auto rule that sets the unset running modes of PROFIBUS interfaces to Master or Slave, one
    /// automatic master per network (see <see cref="RuleHelper.SetDefaultRunningModeProfibus"/>).
    /// </summary>
    public class DefaultRunningModeAutoRule : BaseRule
    {
        public DefaultRunningModeAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var networkInterfaces = FactLocator.Resolve<NetworkInterface>(this)
                .Where(ni => NetworkTypes.Profibus == ni.NetworkType && string.IsNullOrEmpty(ni.RunningMode)).ToList();

            // The completion fact is inserted whether or not Then runs, so the gate rule can fire.
            FactLocator.Insert(new RuleConditionCompletedFact<DefaultRunningModeAutoRule>(), this);
            if (!networkInterfaces.Any())
                return false;

            WhenResults.Add(new RuleConstraint(networkInterfaces, this));
            return true;
        }

        public override void Then()
        {
            base.Then();

            var networkInterfaces = GetWhenResultObjects<IEnumerable<NetworkInterface>>().First();
            RuleHelper.SetDefaultRunningModeProfibus(ProductService, SolutionGraph, networkInterfaces);

            FactLocator.Insert(new RulePassedFact<DefaultRunningModeAutoRule>(), this);
        }
    }
}
