/*
 * Acts as a gate that fires only after each of the twelve listed auto rules has inserted its
 * RulePassedFact. It then inserts a single passed fact of its own, so later rules can wait on that
 * one fact instead of on every auto rule. When stops at the first missing fact. Because every
 * check must pass, the order of the checks does not change the result, only how soon When returns
 * false.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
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

        /// <summary>
        /// A missing fact simply means that rule has not passed yet. When returns false so the gate
        /// can be evaluated again later.
        /// </summary>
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
            // The rule type is written with its Et200Mp namespace, so the ET200_MP rule of that
            // name is the one resolved.
            if (FactLocator.Resolve<IRulePassedFact<Et200Mp.ModuleInWrongSlotRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<Is32ModulesAllowedAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<ChangeSlotCountByImAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<RenameSlotsByImAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<ChangeSlotZeroVisibilityAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<AddPlugForDirectConnectionAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            // This is reached only when every required passed fact has been found.
            return true;
        }
    }
}
