/*
 * Marks the end of the Auto rule stage. Its condition adds nothing beyond the base check, and
 * firing inserts the passed fact that ProductAvailabilityInfoRule requires before it looks at any
 * S7_1200_StarterKits device.
 */
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Logger = Cyravex.Logging.Logger;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200_StarterKits.Auto
{
	public class AllAutoRulesCompletedRule : BaseRule
	{
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return true;
        }
    }
}
