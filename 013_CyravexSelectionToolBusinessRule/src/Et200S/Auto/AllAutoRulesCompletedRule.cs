/*
 * Acts as a gate for the ET200S auto rules. When succeeds only once a passed fact exists for each
 * of the fifteen rules it lists, and Then records this rule's own RulePassedFact. The checks run
 * in sequence after base.When has agreed, and they stop at the first rule without a fact.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    ///     Trigger completed auto rule
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            // The fact is inserted after base.Then, following the same pattern
            // NotExistsRackAutoRule and SetDevicePropertiesAutoRule use for their own passed
            // facts.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Each check resolves the passed-fact type for one rule and fails the gate when none
            // is found. The order does not change the result, only how soon a missing fact ends
            // the check.
            if (
                FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<BrakeControlNewSlotAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<DeleteNamelessSlotsAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<DistanceModuleNewSlotAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }

            if (
                FactLocator.Resolve<IRulePassedFact<DpMasterInterfaceNewSlotAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }

            // This type is qualified with Et200S.Auto. C# names are case-sensitive, so that
            // namespace is distinct from this file's ET200S namespace, and the qualification picks
            // the type from it.
            if (
                FactLocator.Resolve<IRulePassedFact<Et200S.Auto.ImWithCpuChangeSlotNamesAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }

            if (
                FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<FindLoadGroupsAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<FkitStandardMotorStarterSolutionLocalLoadGroupAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }
            if (
                FactLocator.Resolve<IRulePassedFact<AddPenBlockAutoRule>>(this)
                    .FirstOrDefault() == null)
            {
                return false;
            }

            // These last two checks use Any, so any resolved fact satisfies them whatever its
            // value.
            if (!FactLocator.Resolve<IRulePassedFact<MaxSumCurrentAutoRule>>(this).Any())
            {
                return false;
            }

            if (!FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).Any())
            {
                return false;
            }

            // Reaching this point means all fifteen listed rules have a resolved passed fact.
            return true;
        }
    }
}
