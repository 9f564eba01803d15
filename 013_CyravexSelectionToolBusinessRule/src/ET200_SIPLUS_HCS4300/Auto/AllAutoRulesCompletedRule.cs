/*
 * Marks the end of the SIPLUS_HCS4300 automatic rules. When succeeds only after pass facts from
 * six auto rules have been inserted into FactLocator. Then records this rule's own pass fact.
 * Other rules can then key off that single fact instead of checking all six. The order of the six
 * checks does not change the result, because any missing fact yields false.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// The pass fact is inserted after base.Then, so whatever the base does has already run
        /// when other rules can see completion.
        /// </summary>
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            // The base conditions are checked first, so a failing base check short-circuits before
            // any fact lookup.
            if (!base.When())
            {
                return false;
            }

            // FirstOrDefault returns null when no pass fact was inserted. One missing fact is
            // enough to block completion, and one present fact of each type is enough to allow it.
            if (null == FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            if (null == FactLocator.Resolve<IRulePassedFact<CimWithCommunicationAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }
            
            if (null == FactLocator.Resolve<IRulePassedFact<RemoveCommunicationAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }
            
            if (null == FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }
            
            if (null == FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }
            
            if (null == FactLocator.Resolve<IRulePassedFact<SetSlotToCimAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            return true;
        }
    }
}
