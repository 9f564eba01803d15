/*
 * Auto rule that fires only when the base check passes and both the 24 V interface creation rule
 * and the coupler port rule are marked done. Its Then runs the base Then and then marks this rule
 * done in turn.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override void Then()
        {
            base.Then();

            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            if (!IsDone<AdjustPnPnCouplerNetworkInterfaces>())
            {
                return false;
            }

            return true;
        }
    }
}
