using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.Auto
{
    /// <summary>
    /// Fires after the auto rules ahead of it and marks them as completed, so the business rules,
    /// which wait for this rule's passed fact, may run.
    /// </summary>
    public class AllAutoRulesCompletedRule : Base.BaseRule
    {
        public override bool When1()
        {
            return !FactLocator.Exists<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
        }

        public override void Then1()
        {
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }
    }
}
