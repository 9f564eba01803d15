/*
 * Makes every derived rule fire only after the auto rules have completed. When runs the base
 * check, then requires a passed fact for AllAutoRulesCompletedRule, then runs the subclass's
 * When1, and stops at the first false; Then simply forwards to Then1.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Rules.Auto;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.Base
{
    public abstract class BaseBusinessRule : Rule.Rule
    {
        protected BaseBusinessRule()
        {
            RuleType = RuleTypes.Error.ToString();
            Name = GetType().Name;
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }

            var allAutoRulesPassedFacts = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            // If no passed fact exists, the auto rules are not done, so the subclass check is
            // skipped entirely.
            if (!allAutoRulesPassedFacts.Any())
            {
                return false;
            }

            if (When1() == false)
            {
                return false;
            }

            return true;
        }

        public override void Then()
        {
            Then1();
        }

        public abstract bool When1();

        public abstract void Then1();
    }
}
