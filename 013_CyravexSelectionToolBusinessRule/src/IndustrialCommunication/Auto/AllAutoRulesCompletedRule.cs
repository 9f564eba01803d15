/*
 * Closes the Industrial Communication automatic phase. When passes only if base.When holds and a
 * passed fact exists from each of ArticleInWrongDeviceTypeRule, DefinedNetworkComponentsAutoRule,
 * NotExistsRackAutoRule and RemoveDummyModuleRule. Then inserts this rule's own passed fact.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // A missing fact of any one type returns false at once; the order of the checks
            // decides only which one fails first, not the result.
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<DefinedNetworkComponentsAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<RemoveDummyModuleRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }
    }
}
