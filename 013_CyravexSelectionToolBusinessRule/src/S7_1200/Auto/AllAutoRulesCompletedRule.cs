using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{

    /// <summary>
    /// Fires once every listed rule has inserted its passed fact, and then inserts its own as the
    /// signal that the auto setup is done.
    /// </summary>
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
            // The checks below only test that each fact exists, so any order of completion works.
            // A rule added to the auto set must also be added here, or this rule fires before that
            // rule has finished.
            if (!base.When()) return false;

            // This fact is produced by rule ArticleInWrongDeviceTypeRule.
            // This rule is not an auto rule.
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if ChangeSlotCountByCpuAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<ChangeSlotCountByCpuAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if MustChangedRackLengthAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if NotExistsRackAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if SetArticlePropertiesAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if SetDevicePropertiesAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if SetSimaticSiplusCatalogRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
                return false;

            // Check if SetSignalBoardSlotToCpuAutoRule is passed before going on.
            if (FactLocator.Resolve<IRulePassedFact<SetSignalBoardSlotToCpuAutoRule>>(this).FirstOrDefault() == null)
                return false;

            // This rule does not filter by device type, so it relies on the device-filtered rules
            // having passed.
            return true;
        }
    }
}
