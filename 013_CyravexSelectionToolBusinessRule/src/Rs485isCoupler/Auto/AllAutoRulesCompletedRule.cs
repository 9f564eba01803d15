/*
 * Gate rule for the Rs485isCoupler auto rules: it fires only once CreateArticleAutoRule is marked
 * done, then marks itself done for the rules waiting on it.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Rs485isCoupler.Auto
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
            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            return base.When() && IsDone<CreateArticleAutoRule>();
        }
    }
}
