/*
 * Acts as the gate that fires only after all of the HCS4200 auto rules have reported success. When
 * first runs the base check. It then looks up a passed fact for each of eight auto rules in the
 * fact locator and returns false at the first one that is missing. Then inserts this rule's own
 * passed fact, so later rules can wait on it the same way. The order of the checks does not change
 * the result, only how early the check stops.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;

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
        /// A null from FirstOrDefault means no fact of that type has been inserted yet.
        /// SetRackInfoAutoRule and SetSlotToCimAutoRule call MarkAsDone instead of inserting the
        /// fact themselves.
        /// </summary>
        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }

            var factLocator = FactLocator;

            // All Rules must be passed
            // NotExistsRackAutoRule
            if (factLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // CimWithCommunicationAutoRule
            if (factLocator.Resolve<IRulePassedFact<CimWithCommunicationAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // RemoveCommunicationAutoRule
            if (factLocator.Resolve<IRulePassedFact<RemoveCommunicationAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // SetDevicePropertiesAutoRule
            if (factLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // SetArticlePropertiesAutoRule
            if (factLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // SetRackInfoAutoRule
            if (factLocator.Resolve<IRulePassedFact<SetRackInfoAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Waits for the rule that removes a pseudo-article module from any rack that also
            // holds an interface module.
            if (factLocator.Resolve<IRulePassedFact<RemoveSingleCommunicationModuleAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // SetSlotToCimAutoRule
            if (factLocator.Resolve<IRulePassedFact<SetSlotToCimAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }
    }
}
