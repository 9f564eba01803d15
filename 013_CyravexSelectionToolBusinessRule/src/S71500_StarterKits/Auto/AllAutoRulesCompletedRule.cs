/*
 * Marks the end of the starter-kit auto phase. When passes whenever the base check does, and Then
 * inserts the passed fact that ProductAvailabilityInfoRule requires before it runs.
 */
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500_StarterKits.Auto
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
            if (base.When() == false)
            {
                return false;
            }

            return true;
        }
    }
}
