/*
 * Marks the end of the ET200_ECO automatic phase. When succeeds only if base.When holds and a
 * passed fact exists for each of ArticleInWrongDeviceTypeRule, the GeneralInitial
 * DisableOtherAccessoiresRule and DisableRackOrderAutoRule. Then records a passed fact of its own.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<Rules.GeneralInitial.DisableOtherAccessoiresRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<DisableRackOrderAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }

        public override void Then()
        {
            base.Then();

            // Rules deriving from BaseDeviceRuleEt200Eco check for this fact before they can
            // match.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }
    }
}
