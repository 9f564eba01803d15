/*
 * Auto rule that fires only once an IRulePassedFact for CreateArticleAutoRule can be resolved. It
 * then inserts its own RulePassedFact, so other rules can wait on the completion of that step.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Et200_Im174.Auto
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
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only the presence of the fact matters; its content is not read.
            var createArticleAutoRule = FactLocator.Resolve<IRulePassedFact<CreateArticleAutoRule>>(this).FirstOrDefault();
            if (null == createArticleAutoRule)
            {
                return false;
            }

            return true;
        }
    }
}
