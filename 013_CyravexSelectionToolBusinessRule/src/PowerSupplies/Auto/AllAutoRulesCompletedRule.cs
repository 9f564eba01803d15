using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto;

namespace Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            // Then-Part of the super class
            base.Then();

            // Uses a done mark instead of a fact; SelectivityModulesNotReasonableRule checks the
            // S7-1500 rule, not this one.
            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        /// <summary> Is called after passing the WhenPart (before the Then) to check if the rule is applicable.</summary>
        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            // All three 24 V power supply rules must be finished, in any order.
            if (!IsDone<ConnectPowerSupplyWithNetworkAutoRule>())
            {
                return false;
            }
            if (!IsDone<RemovePowerSupplyFromOrderListAutoRule>())
            {
                return false;
            }
            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
