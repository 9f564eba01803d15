/*
 * Acts as a gate for the auto rules: its condition holds only when passed facts from
 * NotExistsRackAutoRule, DisableRackOrderAutoRule and RemoveCablesAutoRule can all be resolved,
 * and its action inserts its own passed fact so other rules can test for its completion in the
 * same way.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only presence matters: each resolved fact is checked against null and never read, so
            // the three checks could run in any order.
            var deviceRackResult = FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault();
            if (deviceRackResult == null)
            {
                return false;
            }

            var rackOrderResult = FactLocator.Resolve<IRulePassedFact<DisableRackOrderAutoRule>>(this).FirstOrDefault();
            if (rackOrderResult == null)
            {
                return false;
            }

            var removeCablesResult = FactLocator.Resolve<IRulePassedFact<RemoveCablesAutoRule>>(this).FirstOrDefault();
            if (removeCablesResult == null)
            {
                return false;
            }

            return true;
        }
    }
}
