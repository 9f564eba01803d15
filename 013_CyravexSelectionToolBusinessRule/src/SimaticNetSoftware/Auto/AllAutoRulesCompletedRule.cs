/*
 * Closes the chain of auto rules. When fires only if the base checks pass and a passed fact from
 * SetUserSelectionsAutoRule is present. Then publishes this rule's own passed fact so that later
 * rules can depend on it.
 */
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Graph;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.SimaticNetSoftware.Auto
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

            // Inserted with this rule as its source, so rules that resolve
            // IRulePassedFact<AllAutoRulesCompletedRule> can find it.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // check availability of dependency
            var ruleDependency = FactLocator.Resolve<IRulePassedFact<SetUserSelectionsAutoRule>>(this).FirstOrDefault();
            if (ruleDependency == null)
                return false;

            return true;
        }
    }

}
