/*
 * Marks the end of the automatic rule pass by inserting its own pass fact once the other automatic
 * rules have inserted theirs. When first defers to the base check and then requires a pass fact
 * from each of ten rules, returning false at the first one missing. Then only runs the base step
 * and records the fact. Unlike the device rules, it applies no device type filter.
 */
using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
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
            // Other rules can resolve this fact to learn that the whole automatic pass has
            // finished.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // Each check needs only that at least one fact of the type exists; how many there are
            // is not considered.
            IRulePassedFact<ArticleInWrongDeviceTypeRule> articleInWrongDeviceTypeRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault();
            if (null == articleInWrongDeviceTypeRulePassedFact)
                return false;

            // Despite the variable name, the fact required here is the one inserted by
            // AdaptDoRelayModuleAutoRule.
            IRulePassedFact<AdaptDoRelayModuleAutoRule> adaptPowerSupplyCurrentRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<AdaptDoRelayModuleAutoRule>>(this).FirstOrDefault();
            if (null == adaptPowerSupplyCurrentRulePassedFact)
                return false;

            // AdaptTerminalModulesAutoRule inserts its fact at the end of its Then whether or not
            // it changed the graph, so this check only waits for that rule to have run.
            IRulePassedFact<AdaptTerminalModulesAutoRule> adaptTerminalModulesRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<AdaptTerminalModulesAutoRule>>(this).FirstOrDefault();
            if (null == adaptTerminalModulesRulePassedFact)
                return false;

            IRulePassedFact<MustChangedRackLengthAutoRule> mustChangedRackLengthRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault();
            if (null == mustChangedRackLengthRulePassedFact)
                return false;

            IRulePassedFact<NotExistsRackAutoRule> notExistsRackRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault();
            if (null == notExistsRackRulePassedFact)
                return false;

            IRulePassedFact<RedundantInterfaceModuleAutoRule> redundantInterfaceModuleRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<RedundantInterfaceModuleAutoRule>>(this).FirstOrDefault();
            if (null == redundantInterfaceModuleRulePassedFact)
                return false;

            IRulePassedFact<RedundantPowerSupplyModuleAutoRule> redundantPowerSupplyModuleRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<RedundantPowerSupplyModuleAutoRule>>(this).FirstOrDefault();
            if (null == redundantPowerSupplyModuleRulePassedFact)
                return false;

            IRulePassedFact<SetArticlePropertiesAutoRule> setArticlePropertiesRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault();
            if (null == setArticlePropertiesRulePassedFact)
                return false;

            IRulePassedFact<SetDevicePropertiesAutoRule> setDevicePropertiesRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault();
            if (null == setDevicePropertiesRulePassedFact)
                return false;

            IRulePassedFact<SetSimaticSiplusCatalogRule> setSimaticSiplusCatalogRulePassedFact =
                FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault();
            if (null == setSimaticSiplusCatalogRulePassedFact)
                return false;

            // Reached only when all ten facts were found.
            return true;
        }
    }
}
