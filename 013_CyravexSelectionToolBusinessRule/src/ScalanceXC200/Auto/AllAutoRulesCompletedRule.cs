/*
 * Marks the ScalanceXC200 auto-rule chain finished. When passes only after base.When and once both
 * CreateDc24VoltNetworkInterfaceAutoRule and SetRackInfoAutoRule from this namespace are reported
 * done by IsDone. Then records this rule as done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto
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

            if (!IsDone<SetRackInfoAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
