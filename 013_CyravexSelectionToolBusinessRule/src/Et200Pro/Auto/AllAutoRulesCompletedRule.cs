/*
 * Acts as a gate that passes only after a fixed set of other auto rules have reported completion.
 * After base.When, When looks for a RulePassedFact of each of ten rule types and returns false at
 * the first one not found. Then only records this rule's own passed fact.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.SelectionTool.Business.Rules.Motion.Auto;
using Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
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
            if (!base.When())
            {
                return false;
            }

            // Each check resolves the facts visible to this rule and counts a non-null first
            // element as present. The order changes only how early a missing fact ends the test,
            // not the result.
            if (null == FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<AdaptFailsafeTypeAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<ImWithCpuChSlotNamesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAndHeightAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            // AddBackplaneBusForMotorstarterkAutoRule also inserts a fact of this type, so its
            // completion satisfies this check too.
            if (null == FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<AddPlugForDirectConnectionAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

           if (null == FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<AutoCompleteCamNumbersDevicePropertiesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<DisableSizerCpuSlotAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            // Reached only when all ten facts were found.
            return true;
        }

    }
}
