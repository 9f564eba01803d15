/*
 * Gates the S7-1500 auto phase by inserting a passed fact for itself only after all listed
 * prerequisite rules have completed. When checks each prerequisite in turn and stops at the first
 * one missing. Most prerequisites are proven by a RulePassedFact the rule inserted into
 * FactLocator. ResetCamDiscNumberAutoRule is checked through its IsDone mark instead.
 */
using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.SelectionTool.Business.Rules.Motion.Auto;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            // Then-Part of the super class
            base.Then();

            // Other rules test this passed fact in FactLocator to know the S7-1500 auto phase has
            // finished.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            //Rule will be executed if the Rules in the function has been executed
            var articleInWrongDeviceTypeRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault();

            // Each check returns false at once if that rule's passed fact has not been inserted,
            // so the later checks are skipped.
            if (null == articleInWrongDeviceTypeRulePassedFact)
                return false;

            var mustChangedRackLengthAutoRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault();

            if (null == mustChangedRackLengthAutoRulePassedFact)
                return false;

            var notExistsRackAutoRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault();

            if (null == notExistsRackAutoRulePassedFact)
                return false;

            var setArticlePropertiesAutoRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault();

            if (null == setArticlePropertiesAutoRulePassedFact)
                return false;

            var setDevicePropertiesAutoRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault();

            if (null == setDevicePropertiesAutoRulePassedFact)
                return false;

            var setSimaticSiplusCatalogRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault();

            if (null == setSimaticSiplusCatalogRulePassedFact)
                return false;

            var autoCompleteCamNumbersDevicePropertiesAutoRulePassedFact = FactLocator
                .Resolve<IRulePassedFact<AutoCompleteCamNumbersDevicePropertiesAutoRule>>(this).FirstOrDefault();

            if (null == autoCompleteCamNumbersDevicePropertiesAutoRulePassedFact)
                return false;

            // Here every fact is resolved and tested with Any, not FirstOrDefault; in either form,
            // at least one matching fact is enough.
            var disableSizerCpuSlotAutoRulePassedFacts = FactLocator
                .Resolve<IRulePassedFact<DisableSizerCpuSlotAutoRule>>(this);

            if (!disableSizerCpuSlotAutoRulePassedFacts.Any())
                return false;

            // ResetCamDiscNumberAutoRule marks itself done in its own When, so this check only
            // shows its When ran.
            if (!IsDone<ResetCamDiscNumberAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
