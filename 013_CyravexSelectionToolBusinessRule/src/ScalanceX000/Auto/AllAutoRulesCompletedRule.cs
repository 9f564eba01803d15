/*
 * Marks the ScalanceX000 auto-rule chain finished. When passes only after base.When and once this
 * namespace's CreateDc24VoltNetworkInterfaceAutoRule is marked done, and Then records this rule as
 * done through MarkAsDone.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX000.Auto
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

            return true;
        }
    }
}
