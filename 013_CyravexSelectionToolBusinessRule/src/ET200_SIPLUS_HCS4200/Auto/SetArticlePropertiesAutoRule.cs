/*
 * Runs the shared article-property logic of BaseSetArticlePropertiesAutoRule, limited to HCS4200
 * devices. It then inserts this rule's passed fact so that AllAutoRulesCompletedRule can proceed.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override void Then()
        {
            base.Then();            
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }

        public override bool When()
        {
            var whenReturn = base.When();

            if (whenReturn == false)
            {
                return false;
            }

            // The device filter applies only after base.When has passed.
            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
