/*
 * Rule that marks the migration as completed by inserting a MigrationCompletedFact once the base
 * conditions hold and passed-facts exist for all five postprocessing rules: power supply, CPU,
 * width, IM and temperature.
 */
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices;
using Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules
{
    public class AllMigrationPostprocessingCompletedRule : BaseCreateMigrationRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // All five checks must succeed, and the && chain stops at the first missing
            // passed-fact.
            return FactLocator.Exists<RulePassedFact<PowerSupplyInsufficientRule>>(this) &&
                   FactLocator.Exists<RulePassedFact<WithoutCPURule>>(this) &&
                   FactLocator.Exists<RulePassedFact<WidthLimitRule>>(this) &&
                   FactLocator.Exists<RulePassedFact<WithoutImRule>>(this) &&
                   FactLocator.Exists<RulePassedFact<TemperatureLimitRule>>(this);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new MigrationCompletedFact(), this);
        }
    }
}
