/*
 * Acts as a gate for the S7-1500 software-controller auto phase. When succeeds only if the base
 * check passes and passed facts exist for both SetUserSelectionsAutoRule and
 * CreateArticleAutoRule. Then records this rule's own passed fact, which other rules can wait on.
 */
using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto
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

            var setUserSelectionsAllesCompleteds = FactLocator.Resolve<IRulePassedFact<SetUserSelectionsAutoRule>>(this);
            // A null first element means that rule has not inserted its fact yet, so this gate
            // stays closed.
            if (setUserSelectionsAllesCompleteds.FirstOrDefault() == null)
            {
                return false;
            }

            var createArticleAutoRules = FactLocator.Resolve<IRulePassedFact<CreateArticleAutoRule>>(this);
            if (createArticleAutoRules.FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }
    }
}
