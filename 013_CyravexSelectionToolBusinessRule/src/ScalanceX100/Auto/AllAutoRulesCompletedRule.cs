/*
 * When passes only after the base check succeeds and the ScalanceX100
 * CreateDc24VoltNetworkInterfaceAutoRule in this namespace has been marked done. Then marks this
 * rule done in turn, so it closes the ScalanceX100 auto stage.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX100.Auto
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
